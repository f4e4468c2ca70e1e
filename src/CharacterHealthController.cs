/*
 * Shows a character's health bar and applies, syncs and reacts to damage. Start hooks
 * TakeDamageEffect, OnGetHealthBonus and Die into the inherited callbacks. TakeDamageEffect
 * applies damage itself through DoUpdateHPToMain for AI or offline play, or otherwise sends it
 * over the network, and credits the attacker with ability points. DoUpdateHPToMain subtracts,
 * broadcasts the result, and at zero records the killer and calls onDie. The remote-side UpdateHP
 * and AddHealth accept only a lower value and only a higher value respectively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterHealthController : BaseHealth {
	public SpriteRenderer health;
	public Color colorHealthPlayer;
	public Color colorHealthEnemy;
	public TMPro.TextMeshPro textHealth;

	/// <summary>
	/// Bar scale per health point, so currentHealth × healthUnit is 1 at full health: with
	/// initHealth 500 it is 0.002, and 250 health draws half a bar. Reset uses 0.98 instead of 1.
	/// </summary>
	private float healthUnit;

	private CharacterMainController characterMainController;

	private CharacterMainController _lastKiller;

	private MeshRenderer renderFront;
	private MeshRenderer renderBack;

	private Color colorNormal = Color.white;

	public Action OnPlayerDie;

	private float timeOutDefalut = 0.15f;

	/// <summary>
	/// Alternates between 1 and -1 to toggle the low-health blink colour every timeOutDefalut
	/// seconds.
	/// </summary>
	private int index = 1;

	private bool isInitHealth = false;
	private CHARACTER_SIDE currentSide;

	private float timeOut;

	void Awake() {
		characterMainController = GetComponentInParent<CharacterMainController>();
		renderFront = characterMainController.frontAnimator.GetComponent<MeshRenderer>();
		renderBack = characterMainController.backAnimator.GetComponent<MeshRenderer>();
	}

	void Start () {
		currentHealth = initHealth;
		healthUnit = 1f / initHealth;

		onTakeDamage = TakeDamageEffect;
		onGetHealth = OnGetHealthBonus;
		onDie = Die;
	}

	public void SetHealthColor(CHARACTER_SIDE side) {
		currentSide = side;
		if (side == CHARACTER_SIDE.MAIN_PLAYER) {
			colorNormal = GameConfigurations.Instance.colorHealthPlayer;
		} else if (side == CHARACTER_SIDE.ALLY) {
			colorNormal = GameConfigurations.Instance.colorHealthAlly;
		} else if (side == CHARACTER_SIDE.ENEMY) {
			colorNormal = GameConfigurations.Instance.colorHealthEnemy;
		}

		health.color = colorNormal;
	}

	public void Reset() {
		currentHealth = initHealth;
		healthUnit = 0.98f / initHealth;
	}

	private void TakeDamageEffect(float damage, ObjectGiveDamage objectDamage) {
		if (objectDamage != null && objectDamage.targetCharacter) {
			// Otherwise health here is left unchanged, and the damage, current health and
			// attacker's online ID go out through Online_SendHPToMainUpdate.
			if (CharacterController.AIController || !PhotonNetwork.connected) {
				DoUpdateHPToMain(damage, objectDamage.targetCharacter);
			}
			else {
				CharacterController.Online_SendHPToMainUpdate(damage, currentHealth, objectDamage.targetCharacter.OnlineController.playerData.PlayerInfor.OnlineID);
			}
		}

		if (CharacterController.isMainPlayer) {
			GUIManager.Instance.panelTakeDamgage.gameObject.SetActive(true);
			GUIManager.Instance.panelTakeDamgage.Active();
		}
		if (objectDamage != null) {
			// The scaling applies only to the attacker's ability points, onGiveDamage and the
			// damage report; health was already handled above with the raw amount.
			if (objectDamage.typeGiveDamage == GIVE_DAMAGE_TYPE.ABILITY) {
				damage *= GameConst.ABILITY_DAMAGE_POINT_GAIN;
			}

			CharacterMainController attacker = objectDamage.targetCharacter;
			if (attacker != null) {
				attacker.AbilityController.AddDamage(damage);
				// onGiveDamage is raised only for plain attacks, not for abilities or skills.
				if (objectDamage.typeGiveDamage != GIVE_DAMAGE_TYPE.ABILITY && objectDamage.typeGiveDamage != GIVE_DAMAGE_TYPE.SKILL) {
					if (attacker.onGiveDamage != null) {
						attacker.onGiveDamage(damage, this);
					}
				}
				attacker.Online_SendDamageDealt(damage);
			}
		}

		characterMainController.UpdateAnimator_isTakeDamage();
		// StartCoroutine cannot run on an inactive object.
		if (gameObject.activeSelf) {
			StartCoroutine(IETakeDamage());
		}
	}

	private void OnGetHealthBonus(float health) {
		CharacterController.Online_AddHealth(health, currentHealth);
	}

	private void Update() {
		health.transform.localScale = new Vector3(currentHealth * healthUnit, 1, 0);
		textHealth.text = ((int) currentHealth) + string.Empty;
		if (currentSide != CHARACTER_SIDE.MAIN_PLAYER) {
			return;
		}

		// Main player only: below 30% of max health, e.g. under 300 of 1000, the bar switches
		// between its normal colour and red every 0.15 s.
		if (currentHealth < initHealth * 0.3f) {
			if (timeOut > 0) {
				timeOut -= Time.deltaTime;
			}
			else {
				health.color = index == 1 ? colorNormal : Color.red;
				index = -index;
				timeOut = timeOutDefalut;
			}
		}
		else {
			health.color = colorNormal;
		}
	}

	/// <summary>
	/// The next tint replaces the white inside the loop in the same frame, so the character stays
	/// tinted for about 0.15 s and the taking-damage flag is held for that long.
	/// </summary>
	IEnumerator IETakeDamage() {
		characterMainController.StatusChecking.SetTakingDamage(true);
		for (int i = 0; i < 3; i++) {
			characterMainController.SetRenderColor(new Color(1, 0.5f, 0.5f, 1));
			yield return new WaitForSeconds(0.05f);
			characterMainController.SetRenderColor(Color.white);
		}

		characterMainController.StatusChecking.SetTakingDamage(false);
	}

	public void Die() {
		characterMainController.SetRenderColor(Color.white);
		characterMainController.Die(_lastKiller);

		if (OnPlayerDie != null)
			OnPlayerDie();
	}

	/// <summary>
	/// Only the first call takes effect.
	/// </summary>
	public void SetHP(int hp) {
		if (isInitHealth) return;
		initHealth = hp;
		currentHealth = initHealth;
		healthUnit = 1f / initHealth;
		isInitHealth = true;
	}

	public void UpdateHP(float _currentHp) {
		currentHealth = _currentHp;
	}

	/// <summary>
	/// An unknown attacker ID falls back to PvPManager.MyPlayer as the killer.
	/// </summary>
	public void UpdateHPtoMain(float _dam, float _currentHp, int attackID) {
		CharacterMainController _attackCharacter = PvPManager.Instance.GetOtherCharacterByID(attackID);
		if (_attackCharacter == null) {
			Debug.LogError("My PLAYER?");
			_attackCharacter = PvPManager.MyPlayer;
		}
		DoUpdateHPToMain(_dam, _attackCharacter);
	}

	/// <summary>
	/// Ignored once health is at zero, so a dead character is not killed again here. Negative
	/// damage heals: 95 - (-10) = 105 is broadcast, then capped to an initHealth of 100, with no
	/// damage text.
	/// </summary>
	void DoUpdateHPToMain(float _dam, CharacterMainController killer) {
		if (currentHealth <= 0) return;

		currentHealth -= _dam;
		CharacterController.Online_SendHPToAll(_dam, currentHealth, killer.OnlineController.playerData.PlayerInfor.OnlineID);

		if (currentHealth <= 0) {
			currentHealth = 0;
			_lastKiller = killer;
			if (onDie != null) {
				onDie();
			}
			return;
		}
		else {
			StartCoroutine(IETakeDamage());
		}

		if (currentHealth > initHealth) {
			currentHealth = initHealth;
		}

		if (_dam > 0) {
			TextDamage textDamage = SimplePool.Spawn<TextDamage>(Singleton<IngamePoolObject>.Instance.textDamage);
			textDamage.transform.position = textHealth.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.2f), 0.3f, 0);
			if (characterMainController.isMainPlayer) {
				textDamage.SetColor(Color.red);
			}
			else {
				textDamage.SetColor(Color.white);
			}

			textDamage.SetDamage((int) _dam);
		}
	}

	/// <summary>
	/// Only lowers health, and equal or higher values are ignored. Reaching zero clamps health but
	/// does not call onDie.
	/// </summary>
	public void UpdateHP(float _dam, float _currentHp) {
		if (_currentHp >= currentHealth) {
			return;
		}

		currentHealth = _currentHp;
		if (currentHealth <= 0) {
			currentHealth = 0;
		}
		else {
			StartCoroutine(IETakeDamage());
		}

		if (currentHealth > initHealth) {
			currentHealth = initHealth;
		}

		if (_dam > 0) {
			TextDamage textDamage = SimplePool.Spawn<TextDamage>(Singleton<IngamePoolObject>.Instance.textDamage);
			textDamage.transform.position = textHealth.transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.2f), 0.3f, 0);
			if (characterMainController.isMainPlayer) {
				textDamage.SetColor(Color.red);
			}
			else {
				textDamage.SetColor(Color.white);
			}

			textDamage.SetDamage((int) _dam);
		}
	}

	public float GetHealthPercent() {
		return currentHealth / initHealth;
	}

	/// <summary>
	/// currentHp is the new absolute value; it is applied only if higher and is capped at
	/// initHealth.
	/// </summary>
	public void AddHealth(float healthBonus, float currentHp) {
		if (currentHp <= currentHealth) {
			return;
		}

		currentHealth = currentHp;
		if (currentHealth > initHealth) {
			currentHealth = initHealth;
		}
	}

	/// <summary>
	/// Sets both max and current health to the truncated product, which heals to full: 1000 × 1.15
	/// gives 1150 of 1150.
	/// </summary>
	public void ChangeBaseHealth(float percent) {
		Debug.Log("Change Base Health: " + percent + " --- " + gameObject.name);
		currentHealth = (int) (initHealth * percent);
		initHealth = (int) (currentHealth);
		healthUnit = 1f / initHealth;
	}
}
