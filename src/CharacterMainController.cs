/*
 * Acts as the hub MonoBehaviour for one character: it holds its movement, shooting, weapon,
 * health, skill, ability, passive, render and status components and forwards most calls to them.
 * Each LateUpdate it drives the front and back animators from the move, attack and targeting
 * state. SetupOnlineData builds the character from a PlayerOnlineInfor record: skin, weapon,
 * skills, ability, passives, HP, speed and pooled prefabs. Shots, dashes, HP changes and effects
 * are relayed through CharacterNetworkViewSync when one is present. OnEnable calls ResetAll, so
 * each reactivation restores animators, controls, render colour and ammo, and Start loads the wall
 * layer that the line-of-sight checks test against.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon;
using Sirenix.OdinInspector;

public class CharacterMainController : BaseCharacter
{
	/// <summary>
	/// Signature of onGiveDamage; OnDamageDealt invokes it with the damage amount and null as the
	/// damaged object.
	/// </summary>
	public delegate void GiveDamage(float damage, CharacterHealthController objectGotDamage);

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterMoveController moveController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterShootController shootController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterWeaponController weaponController;

	[SerializeField]
	private CharacterHealthController healthController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterHealerController healerController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterSkillController skillController;

	public bool isRealPlayer = true;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterNetworkViewSync _onlineController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterAbilityController abilityController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterPassiveController passiveController;

	[BoxGroup("Controller")]
	[SerializeField]
	private RendersController rendersController;

	[BoxGroup("Controller")]
	[SerializeField]
	private CharacterCheckStatus statusChecking;

	[Header("Data")]
	private CharacterData data;

	/// <summary>
	/// Selects the local-UI path in Shoot, where selected skills and abilities take priority over a
	/// normal shot, and makes ResetAll also reset the GUI.
	/// </summary>
	public bool isMainPlayer = false;

	public bool isAvoidEffect = false;

	public GameUtils.GameActionCallBack OnDieCallback;

	public GameUtils.GameActionCallBack OnKillOtherPlayerCallback;

	[SerializeField]
	private CharacterAIMainController _AIController;

	[Header("Skin View")]
	[BoxGroup("View")]
	public SpriteRenderer handSpriteFront;

	[BoxGroup("View")]
	public SpriteRenderer armSpriteFront;

	[BoxGroup("View")]
	public SpriteRenderer handSpriteBack;

	[BoxGroup("View")]
	public SpriteRenderer armSpriteBack;

	[Header("View")]
	[BoxGroup("View")]
	public Animator frontAnimator;

	[BoxGroup("View")]
	public Animator backAnimator;

	[BoxGroup("View")]
	public SpriteRenderer spriteRenderer_effect;

	[BoxGroup("View")]
	public TextMeshPro textMesh_playerName;

	[BoxGroup("View")]
	public TextMeshPro textMesh_score;

	[BoxGroup("View")]
	public SpriteRenderer spriteRender_scoreView;

	[BoxGroup("View")]
	public GameObject characterMainView;

	[BoxGroup("View")]
	public MeshRenderer frontRenderer;

	[BoxGroup("View")]
	public MeshRenderer backRenderer;

	public GameObject circleRune;

	[Header("ViewConfig")]
	[BoxGroup("View")]
	public bool anim_canAttackMove = true;

	/// <summary>
	/// Seconds of continuous idling before UpdateAnimator fires the Idle2 trigger; timeOut
	/// accumulates toward it.
	/// </summary>
	private float timeOutIdle = 2f;

	public GiveDamage onGiveDamage;

	private Vector3 _spawnPoint;

	private bool _spawnPointIsSet = false;

	/// <summary>
	/// Rebuilt on every SetRenderColor call and shared by the front and back renderers.
	/// </summary>
	private MaterialPropertyBlock block;

	private bool isMoving;

	private bool isAttacking;

	private bool isTargeting;

	private bool isIdle;

	private int skillID;

	private float view_animDuration;

	private float timeOut;

	private SkeletonAnimator _skeAnimFront;

	private SkeletonAnimator _skeAnimBack;

	private bool isInitSpeed;

	private bool isInitHealth;

	/// <summary>
	/// Scratch reference reused by the loop in Die while it detaches effect children.
	/// </summary>
	private Transform obj;

	/// <summary>
	/// Looping blink tween started by SetCanTakeDamage(false); it is killed before a new one starts
	/// or when damage is re-enabled.
	/// </summary>
	private Tweener _TweenCanTakeDamEffect;

	/// <summary>
	/// The distance, range, currentPos and weaponRange fields are scratch values shared by the
	/// CheckCanShoot methods; each call overwrites them, so they hold only the last check's
	/// numbers.
	/// </summary>
	private Vector3 distance;

	private float range;

	private Vector3 currentPos;

	private float weaponRange;

	public ButtonAvatar buttonAvatar;

	/// <summary>
	/// Each component getter below returns the serialized reference, or on first use fetches it
	/// with GetComponent on this GameObject and caches it. Methods that read the backing fields
	/// directly, such as moveController or shootController, do not get this fallback.
	/// </summary>
	public CharacterNetworkViewSync OnlineController
	{
		get
		{
			if (_onlineController == null)
			{
				_onlineController = GetComponent<CharacterNetworkViewSync>();
			}
			return _onlineController;
		}
	}

	public CharacterAIMainController AIController
	{
		get
		{
			if (_AIController == null)
			{
				_AIController = GetComponent<CharacterAIMainController>();
			}
			return _AIController;
		}
	}

	public CharacterMoveController MoveController
	{
		get
		{
			if (moveController == null)
			{
				moveController = GetComponent<CharacterMoveController>();
			}
			return moveController;
		}
	}

	public CharacterHealthController HealthController
	{
		get
		{
			if (healthController == null)
			{
				healthController = GetComponent<CharacterHealthController>();
			}
			return healthController;
		}
	}

	public CharacterShootController ShootController
	{
		get
		{
			if (shootController == null)
			{
				shootController = GetComponent<CharacterShootController>();
			}
			return shootController;
		}
	}

	public CharacterWeaponController WeaponController
	{
		get
		{
			if (weaponController == null)
			{
				weaponController = GetComponent<CharacterWeaponController>();
			}
			return weaponController;
		}
	}

	public CharacterSkillController SkillController
	{
		get
		{
			if (skillController == null)
			{
				skillController = GetComponent<CharacterSkillController>();
			}
			return skillController;
		}
	}

	public CharacterAbilityController AbilityController
	{
		get
		{
			if (abilityController == null)
			{
				abilityController = GetComponent<CharacterAbilityController>();
			}
			return abilityController;
		}
	}

	public RendersController RendersController
	{
		get
		{
			if (rendersController == null)
			{
				rendersController = GetComponent<RendersController>();
			}
			return rendersController;
		}
	}

	public CharacterCheckStatus StatusChecking
	{
		get
		{
			if (statusChecking == null)
			{
				statusChecking = GetComponent<CharacterCheckStatus>();
			}
			return statusChecking;
		}
	}

	public CharacterHealerController CharacterHealerController
	{
		get
		{
			if (healerController == null)
			{
				healerController = GetComponent<CharacterHealerController>();
			}
			return healerController;
		}
	}

	/// <summary>
	/// Reads and writes the health controller's field directly, without the lazy GetComponent
	/// fallback of HealthController.
	/// </summary>
	public bool CanTakeDamageFromClient
	{
		get
		{
			return healthController.canTakeDamageFromClient;
		}
		set
		{
			healthController.canTakeDamageFromClient = value;
		}
	}

	/// <summary>
	/// Hides the score view and returns early when inactive, leaving the text unchanged. A null
	/// sprite keeps the current one. Text containing '(' is coloured by the integer before it: "7
	/// (x)" is cut at index 2 to "7", parsed as 7, and 7 is under 10, so color5 is used. Values 0-2
	/// give color1, 3-4 color3, 5-9 color5, and 10 or more color10. int.Parse throws if that prefix
	/// is not an integer.
	/// </summary>
	public void UpdateScore(bool active, string score, Sprite sprite = null)
	{
		spriteRender_scoreView.gameObject.SetActive(active);
		if (!active)
		{
			return;
		}
		if (sprite != null)
		{
			spriteRender_scoreView.sprite = sprite;
		}
		textMesh_score.text = score;
		if (score.Contains("("))
		{
			int num = score.IndexOf('(');
			score = score.Remove(num, score.Length - num).Trim();
			int num2 = int.Parse(score);
			if (num2 < 3)
			{
				textMesh_score.color = GameConfigurations.Instance.color1;
			}
			else if (num2 < 5)
			{
				textMesh_score.color = GameConfigurations.Instance.color3;
			}
			else if (num2 < 10)
			{
				textMesh_score.color = GameConfigurations.Instance.color5;
			}
			else
			{
				textMesh_score.color = GameConfigurations.Instance.color10;
			}
		}
		else
		{
			// Scores without parentheses always use the lowest-tier colour.
			textMesh_score.color = GameConfigurations.Instance.color1;
		}
	}

	public void UpdateDisplaynameColor(Color color)
	{
		textMesh_playerName.color = color;
	}

	public void UpdateCharacterColor(Color color)
	{
	}

	/// <summary>
	/// Records the current position as the point that SpawnPoint_Get returns to.
	/// </summary>
	public void SpawnPoint_set()
	{
		_spawnPoint = base.transform.position;
		_spawnPointIsSet = true;
	}

	public void SpawnPoint_set(Vector3 spawnPoint)
	{
		_spawnPoint = spawnPoint;
		_spawnPointIsSet = true;
	}

	/// <summary>
	/// Teleports back to the recorded point; if neither SpawnPoint_set overload has run, the call
	/// does nothing.
	/// </summary>
	public void SpawnPoint_Get()
	{
		if (_spawnPointIsSet)
		{
			base.transform.position = _spawnPoint;
		}
	}

	public void UpdateEffectColor(Color color)
	{
		spriteRenderer_effect.color = color;
	}

	/// <summary>
	/// Precedence is the explicit name, then DisplayName, then PlayerName. Nothing changes when
	/// there is no network controller or it has no PlayerInfor.
	/// </summary>
	public void UpdateDisplayname(string name = null)
	{
		if (OnlineController != null && OnlineController.playerData.PlayerInfor != null)
		{
			if (name != null)
			{
				textMesh_playerName.text = name;
			}
			else if (OnlineController.playerData.PlayerInfor.DisplayName != null)
			{
				textMesh_playerName.text = OnlineController.playerData.PlayerInfor.DisplayName.ToString();
			}
			else
			{
				textMesh_playerName.text = OnlineController.playerData.PlayerInfor.PlayerName.ToString();
			}
		}
	}

	/// <summary>
	/// A MaterialPropertyBlock overrides _Color per renderer without creating material instances;
	/// both renderers receive the same block.
	/// </summary>
	public void SetRenderColor(Color color)
	{
		block = new MaterialPropertyBlock();
		block.SetVector("_Color", color);
		frontRenderer.SetPropertyBlock(block);
		backRenderer.SetPropertyBlock(block);
	}

	/// <summary>
	/// Measures from where the muzzle would be if the character stood at shotPoint: the muzzle's
	/// offset from the character is added to shotPoint. With the character at (0,0), the muzzle at
	/// (0.5,1) and shotPoint (3,2), currentPos is (3.5,3). z is zeroed so only the 2D distance
	/// counts.
	/// </summary>
	public bool CheckCanShootToTargetFromOtherPoint(Vector3 target, Vector3 shotPoint)
	{
		WeaponData weaponData = weaponController.GetWeaponData();
		weaponRange = weaponController.currentRange;
		currentPos = weaponController.AttackmentCurrent.position - base.transform.position + shotPoint;
		distance = target - currentPos;
		distance.z = 0f;
		range = distance.magnitude;
		// The range test is inclusive, so a target exactly at weaponRange still passes.
		if (range <= weaponRange)
		{
			// Hurled shots pass the range test with no obstacle raycast.
			if (weaponController.currentShootType == SHOOT_TYPE.HURL)
			{
				return true;
			}
			// Base mask of blocking layers. Penetrating bullets test only this mask; all other
			// bullet types also test the layer added below.
			LayerMask mask = 4096;
			if (weaponController.weaponStat.BulletType != BULLET_TYPE.PENATRATE)
			{
				mask = (LayerMask)((int)mask | 0x800000);
			}
			// The ray stops at the target distance, so a blocker beyond the target does not fail the
			// check.
			RaycastHit2D raycastHit2D = Physics2D.Raycast(currentPos, distance, range, mask);
			if (raycastHit2D.collider == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same check as the version above, measured from the weapon controller's own position and
	/// using the current weapon's range and bullet type.
	/// </summary>
	public bool CheckCanShootToTarget(Vector3 target)
	{
		weaponRange = weaponController.currentRange;
		currentPos = weaponController.transform.position;
		distance = target - currentPos;
		distance.z = 0f;
		range = distance.magnitude;
		if (range <= weaponRange)
		{
			if (weaponController.currentShootType == SHOOT_TYPE.HURL)
			{
				return true;
			}
			LayerMask mask = 4096;
			if (weaponController.weaponStat.BulletType != BULLET_TYPE.PENATRATE)
			{
				mask = (LayerMask)((int)mask | 0x800000);
			}
			RaycastHit2D raycastHit2D = Physics2D.Raycast(currentPos, distance, range, mask);
			if (raycastHit2D.collider == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The caller supplies the shoot type and range. Both mask layers are always tested here,
	/// whatever the bullet type.
	/// </summary>
	public bool CheckCanShootToTarget(SHOOT_TYPE shootType, float currentrRange, Vector3 target)
	{
		currentPos = weaponController.transform.position;
		distance = target - currentPos;
		distance.z = 0f;
		range = distance.magnitude;
		if (range <= currentrRange)
		{
			if (shootType == SHOOT_TYPE.HURL)
			{
				return true;
			}
			LayerMask mask = 4096;
			mask = (LayerMask)((int)mask | 0x800000);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(currentPos, distance, range, mask);
			if (raycastHit2D.collider == null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when no groundLayer collider lies on the line from the current muzzle to checkPoint;
	/// false when the weapon has no current attachment point.
	/// </summary>
	public bool CheckCanShot(Vector3 checkPoint)
	{
		if (shootController.CharacterWeapon.AttackmentCurrent == null)
		{
			return false;
		}
		return Physics2D.Linecast(shootController.CharacterWeapon.AttackmentCurrent.position, checkPoint, groundLayer).collider == null;
	}

	/// <summary>
	/// Tests the straight line from the character to checkPoint against groundLayer and logs a
	/// warning on every call.
	/// </summary>
	public bool CheckCanMove(Vector3 checkPoint)
	{
		RaycastHit2D raycastHit2D = Physics2D.Linecast(base.transform.position, checkPoint, groundLayer);
		Debug.LogWarning("checkCanMove need update");
		return raycastHit2D.collider == null;
	}

	/// <summary>
	/// The setter mirrors the value into the front animator's SkillID parameter only; the back
	/// animator is not updated.
	/// </summary>
	public int Animator_SkillID
	{
		get
		{
			return skillID;
		}
		set
		{
			Debug.Log("<color=green>set skill value = </color>" + value);
			skillID = value;
			frontAnimator.SetInteger("SkillID", value);
		}
	}

	/// <summary>
	/// Hands every TestBe state behaviour on the front animator this character and the
	/// BotAIMainController on the same object, which is passed even when absent, so those
	/// behaviours can call back into them.
	/// </summary>
	private void Awake()
	{
		TestBe[] behaviours = frontAnimator.GetBehaviours<TestBe>();
		BotAIMainController component = GetComponent<BotAIMainController>();
		if (behaviours != null)
		{
			TestBe[] array = behaviours;
			foreach (TestBe testBe in array)
			{
				testBe.character = this;
				testBe.aiController = component;
			}
		}
	}

	public float View_AnimatorDuration
	{
		get
		{
			return view_animDuration;
		}
		set
		{
			view_animDuration = value;
		}
	}

	/// <summary>
	/// Prefers the front animator when it is the only one or is itself active (activeSelf, not
	/// hierarchy); otherwise the back animator is used.
	/// </summary>
	public Animator View_AnimatorCurrent
	{
		get
		{
			if (backAnimator == null)
			{
				return frontAnimator;
			}
			if (frontAnimator != null && frontAnimator.gameObject.activeSelf)
			{
				return frontAnimator;
			}
			return backAnimator;
		}
	}

	/// <summary>
	/// The current state's length multiplied by the animator's playback speed.
	/// </summary>
	public float View_Animator_currentDuration()
	{
		return View_AnimatorCurrent.GetCurrentAnimatorStateInfo(0).length * View_AnimatorCurrent.speed;
	}

	/// <summary>
	/// Sets the speed so the current clip stretches or shrinks to runTime: a duration of 1.2 with
	/// runTime 0.6 gives speed 2. A runTime of zero or less falls back to speed 1.
	/// </summary>
	public void View_Animator_SyncSpeed(float runTime)
	{
		float num = View_Animator_currentDuration() / runTime;
		if (runTime <= 0f)
		{
			num = 1f;
		}
		View_AnimatorCurrent.speed = num;
	}

	/// <summary>
	/// Uses View_AnimatorDuration as the target length and writes the result both to the AnimSpeed
	/// parameter and to Animator.speed. A state of length 1 at speed 1 with a target of 0.5 gives
	/// 2; without a positive target the speed is 1.
	/// </summary>
	public void View_Animator_SyncSpeedFromState(AnimatorStateInfo stateInfo)
	{
		float num = 1f;
		Debug.Log("sync speed di may : " + stateInfo.length);
		if (view_animDuration > 0f)
		{
			num = stateInfo.length * View_AnimatorCurrent.speed / view_animDuration;
		}
		else
		{
			num = 1f;
		}
		View_AnimatorCurrent.SetFloat("AnimSpeed", num);
		View_AnimatorCurrent.speed = num;
	}

	public SkeletonAnimator SkeletonAnimatorFront
	{
		get
		{
			if (_skeAnimFront == null)
			{
				_skeAnimFront = frontAnimator.GetComponent<SkeletonAnimator>();
			}
			return _skeAnimFront;
		}
	}

	public SkeletonAnimator SkeletonAnimatorBack
	{
		get
		{
			if (_skeAnimBack == null)
			{
				_skeAnimBack = backAnimator.GetComponent<SkeletonAnimator>();
			}
			return _skeAnimBack;
		}
	}

	public void UpdateAnimator_isTakeDamage()
	{
		rendersController.ShowAllRenderInTime(1f);
	}

	/// <summary>
	/// Runs every LateUpdate. Moving means a non-zero move direction. isTargeting is refreshed only
	/// when a weapon controller is assigned, otherwise it keeps its last value. Only animators
	/// active in the hierarchy receive the bools.
	/// </summary>
	private void UpdateAnimator()
	{
		isMoving = moveController.getCurrentDirection() != Vector3.zero;
		isAttacking = shootController.GetAttacking();
		if (weaponController != null)
		{
			isTargeting = weaponController.IsTargeting();
		}
		if (frontAnimator.gameObject.activeInHierarchy)
		{
			frontAnimator.SetBool("isMoving", isMoving);
			frontAnimator.SetBool("Attacking", isAttacking);
		}
		if ((bool)backAnimator && backAnimator.gameObject.activeInHierarchy)
		{
			backAnimator.SetBool("isMoving", isMoving);
			backAnimator.SetBool("Attacking", isAttacking);
		}
		isIdle = !isMoving && !isAttacking && !isTargeting;
		// While idle, time accumulates; once it exceeds timeOutIdle, Idle2 fires and the timer
		// restarts, so Idle2 repeats about every 2 seconds of idling. Any movement, attack or
		// targeting clears the timer.
		if (isIdle)
		{
			timeOut += Time.deltaTime;
			if (!(timeOut > timeOutIdle))
			{
				return;
			}
			if (frontAnimator != null && frontAnimator.gameObject.activeSelf)
			{
				frontAnimator.SetTrigger("Idle2");
			}
			if (backAnimator != null)
			{
				if (backAnimator.gameObject.activeSelf)
				{
					backAnimator.SetTrigger("Idle2");
				}
			}
			timeOut = 0f;
		}
		else
		{
			timeOut = 0f;
		}
	}

	public void AnimTakeDamage()
	{
		frontAnimator.SetTrigger("TakeDamage");
		if (backAnimator != null)
		{
			backAnimator.SetTrigger("TakeDamage");
		}
	}

	/// <summary>
	/// Freezes movement and turning, then forces the front view visible and the back view hidden
	/// before the Win bool plays; AnimLose below follows the same steps with Lose.
	/// </summary>
	public void AnimWin()
	{
		moveController.StopMove();
		moveController.canLookonMove = false;
		moveController.canMove = false;
		frontAnimator.gameObject.SetActive(true);
		backAnimator.gameObject.SetActive(false);
		frontAnimator.SetBool("Win", true);
	}

	public void AnimLose()
	{
		moveController.StopMove();
		moveController.canLookonMove = false;
		moveController.canMove = false;
		frontAnimator.gameObject.SetActive(true);
		backAnimator.gameObject.SetActive(false);
		frontAnimator.SetBool("Lose", true);
	}

	/// <summary>
	/// Raises Ultimate on both animators and marks the character as using an ability in the status
	/// checker. StopUltimate reverses this and also restores turning and all skill buttons.
	/// </summary>
	public void StartUltimate()
	{
		frontAnimator.SetBool("Ultimate", true);
		if (backAnimator != null)
		{
			backAnimator.SetBool("Ultimate", true);
		}
		statusChecking.SetUsingAbility(true);
	}

	public void StopUltimate()
	{
		frontAnimator.SetBool("Ultimate", false);
		if (backAnimator != null)
		{
			backAnimator.SetBool("Ultimate", false);
		}
		MoveController.canLookonMove = true;
		statusChecking.SetUsingAbility(false);
		Singleton<GUIManager>.Instance.buttonSkillManager.EnableAllSkill();
	}

	/// <summary>
	/// Chooses the facing from the spawn side: at y = 5 the front animator is shown, at y = -5 the
	/// back animator. The shown animator receives the current move and attack flags so it starts in
	/// step with them.
	/// </summary>
	public void SetDirectionStart()
	{
		Animator animator;
		Animator animator2;
		if (base.transform.position.y > 0f)
		{
			animator = frontAnimator;
			animator2 = backAnimator;
		}
		else
		{
			animator = backAnimator;
			animator2 = frontAnimator;
		}
		animator.gameObject.SetActive(true);
		animator2.gameObject.SetActive(false);
		animator.SetBool("isMoving", isMoving);
		animator.SetBool("Attacking", isAttacking);
	}

	/// <summary>
	/// The distance a bullet covers in its lifetime: a 0.8 second lifetime at speed 10 gives 8
	/// units.
	/// </summary>
	public float WeaponRange()
	{
		float result = 0f;
		WeaponStat weaponStat = shootController.CharacterWeapon.weaponStat;
		result = weaponStat.LifetimeDuration * weaponStat.Speed;
		return result;
	}

	public float WeaponSpeed()
	{
		return shootController.CharacterWeapon.weaponStat.Speed;
	}

	public float ShootAngle
	{
		get
		{
			return shootController.angle;
		}
	}

	public void SetGunPos(Vector3 targetPosition)
	{
		shootController.SetGunPos(targetPosition);
	}

	public void DespawnBullet(GameObject Bullet)
	{
		shootController.DespawnBullet(Bullet);
	}

	/// <summary>
	/// Inactive characters ignore the call. For the main player a selected skill wins: its target
	/// is spawned if it can be, otherwise the skill is reset. Next comes an active ability, and
	/// only then a normal shot. Only a normal shot that DoShot reports as fired is sent over the
	/// network, with bullet id 0.
	/// </summary>
	public void Shoot(bool fireOnEvent = false, GameUtils.GameActionCallBack OnCompleteShotAction = null)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		int num = 0;
		if (isMainPlayer)
		{
			ButtonSkillManager buttonSkillManager = Singleton<GUIManager>.Instance.buttonSkillManager;
			ButtonAbility buttonAbility = Singleton<GUIManager>.Instance.buttonAbility;
			if (buttonSkillManager.GetCurrentSkill() != null)
			{
				if (buttonSkillManager.GetCurrentSkill().GetCanSpawn())
				{
					num = 1;
					buttonSkillManager.SpawnSkillTarget(buttonSkillManager.GetCurrentSkill(), shootController.GetDiretion(), shootController.GetTarget());
					weaponController.AnimAttack(shootController, 0.5f);
					shootController.LookDirection(shootController.GetDiretion());
					RendersController.ShowAllRenderInTime(0.5f);
				}
				else
				{
					buttonSkillManager.GetCurrentSkill().ResetSkill();
				}
			}
			else if (buttonAbility.isActive)
			{
				buttonAbility.SpawnAbilityTarget(shootController.GetDiretion(), shootController.GetTarget());
				shootController.LookDirection(shootController.GetDiretion());
				RendersController.ShowAllRenderInTime(0.5f);
			}
			else if (DoShot(num, fireOnEvent, OnCompleteShotAction) && OnlineController != null)
			{
				OnlineController.RPC_DoShot(shootController.CharacterWeapon.transform.position, shootController.GetDiretion(), shootController.GetTarget(), num, shootController.CharacterWeapon.numberShoot);
			}
		}
		else if (DoShot(num, fireOnEvent, OnCompleteShotAction) && OnlineController != null)
		{
			// Non-main characters send the Attackment position, while the main player above sends
			// the weapon transform's position.
			OnlineController.RPC_DoShot(shootController.CharacterWeapon.Attackment.position, shootController.GetDiretion(), shootController.GetTarget(), num, shootController.CharacterWeapon.numberShoot);
		}
	}

	/// <summary>
	/// Returns whether the shoot controller actually fired, which decides if Shoot relays the shot.
	/// </summary>
	public bool DoShot(int bulletID, bool fireOnEvent = false, GameUtils.GameActionCallBack OnCompleteShotAction = null)
	{
		return shootController.Shoot(bulletID, fireOnEvent, OnCompleteShotAction);
	}

	/// <summary>
	/// The target and direction arguments are passed to ShootController.ShootWithDelay in the order
	/// direction, then target.
	/// </summary>
	public void ShootWithDelay(Vector3 shootPos, Vector3 target, Vector2 direction, int bulletID, long delayTime, int numberShot)
	{
		shootController.ShootWithDelay(shootPos, direction, target, bulletID, delayTime, numberShot);
	}

	public bool ShootCanControl
	{
		get
		{
			return shootController.canControl;
		}
		set
		{
			shootController.canControl = value;
		}
	}

	/// <summary>
	/// Draws a yellow debug line to the target for one second before turning the weapon.
	/// </summary>
	public void LookAt2D(Vector3 target)
	{
		Debug.DrawLine(base.transform.position, target, Color.yellow, 1f);
		shootController.LookAt2d(target);
	}

	/// <summary>
	/// Only the first call applies a speed; later calls are ignored because isInitSpeed is never
	/// cleared in this class.
	/// </summary>
	public void SetMoveSpeed(float speed)
	{
		if (!isInitSpeed)
		{
			isInitSpeed = true;
			moveController.SetSpeed(speed);
		}
	}

	/// <summary>
	/// The direction is normalized, so its length has no effect. With onlyUpdateIfHaveMove set, a
	/// zero direction skips the move controller entirely.
	/// </summary>
	public void Move(Vector3 direction, bool changeVelocity = true, bool onlyUpdateIfHaveMove = false)
	{
		if (!onlyUpdateIfHaveMove || !(direction == Vector3.zero))
		{
			moveController.Move(direction.normalized, changeVelocity, onlyUpdateIfHaveMove);
		}
	}

	public void MoveTranslate(Vector3 target)
	{
		moveController.MoveTranslate(target);
	}

	/// <summary>
	/// Starts the dash locally, then repeats it for other clients when a network controller exists.
	/// </summary>
	public void MoveDash(float time, float speedUp)
	{
		moveController.Dash(time, speedUp);
		if (OnlineController != null)
		{
			OnlineController.RPC_MoveDash(time, speedUp);
		}
	}

	public bool MoveCanMove
	{
		get
		{
			return moveController.canMove;
		}
		set
		{
			moveController.canMove = value;
		}
	}

	public void SetLayerUpdateMode(CharacterMoveController.UpdateLayerMode mode)
	{
		moveController.updateLayerMode = mode;
	}

	public void UpdateLayer()
	{
		moveController.UpdateLayer();
	}

	/// <summary>
	/// The setter goes through the health controller's UpdateHP rather than writing currentHealth.
	/// </summary>
	public float CurrentHealth
	{
		get
		{
			return healthController.currentHealth;
		}
		set
		{
			healthController.UpdateHP(value);
		}
	}

	/// <summary>
	/// Below 30 percent counts as low: 250 of 1000 is 0.25 and returns true; exactly 0.3 returns
	/// false.
	/// </summary>
	public bool isLowHP()
	{
		if (CurrentHealthPercent < 0.3f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Current health divided by the initial health, so 600 of 800 gives 0.75.
	/// </summary>
	public float CurrentHealthPercent
	{
		get
		{
			return healthController.currentHealth / healthController.initHealth;
		}
	}

	public void UpdateHP(float dam, float currentHp)
	{
		healthController.UpdateHP(dam, currentHp);
	}

	public void UpdateHPToMain(float dam, float currentHp, int attackID)
	{
		healthController.UpdateHPtoMain(dam, currentHp, attackID);
	}

	public void AddHP(float bonusHP, float currentHP)
	{
		healthController.AddHealth(bonusHP, currentHP);
	}

	public void ResetHP()
	{
		healthController.Reset();
	}

	/// <summary>
	/// HP is applied only once per component lifetime, like SetMoveSpeed.
	/// </summary>
	public void SetHP(int HP)
	{
		if (!isInitHealth)
		{
			isInitHealth = true;
			healthController.SetHP(HP);
		}
	}

	/// <summary>
	/// Credits the damage to the ability controller, then notifies onGiveDamage with no target
	/// object.
	/// </summary>
	public void OnDamageDealt(float damage)
	{
		AbilityController.AddDamage(damage);
		if (onGiveDamage != null)
		{
			onGiveDamage(damage, null);
		}
	}

	/// <summary>
	/// Runs OnDieCallback first. Effects under effectContainer are unparented and hidden, walking
	/// from the last index down because each unparent shrinks childCount. The character is then
	/// deactivated, and the shared CharacterDie event is filled with killer and victim and raised.
	/// OnEnable's ResetAll runs when it is reactivated.
	/// </summary>
	public void Die(CharacterMainController killer)
	{
		if (OnDieCallback != null)
		{
			OnDieCallback();
		}
		for (int num = rendersController.effectContainer.childCount - 1; num >= 0; num--)
		{
			obj = rendersController.effectContainer.GetChild(num);
			obj.parent = null;
			obj.gameObject.SetActive(false);
		}
		base.gameObject.SetActive(false);
		SingletonClass<GameEvent.PvPEvent.CharacterDie>.Instance.killer = killer;
		SingletonClass<GameEvent.PvPEvent.CharacterDie>.Instance.character = this;
		GameUtils.RaiseMessage(SingletonClass<GameEvent.PvPEvent.CharacterDie>.Instance);
	}

	public void OnKillOtherPlayer()
	{
		if (OnKillOtherPlayerCallback != null)
		{
			OnKillOtherPlayerCallback();
		}
	}

	public BaseHealth.OnTakeDamage OnTakeDamageCallBack
	{
		get
		{
			return healthController.onTakeDamage;
		}
		set
		{
			healthController.onTakeDamage = value;
		}
	}

	/// <summary>
	/// The damage flag is applied even when characterMainView is missing; only the visual effect is
	/// skipped.
	/// </summary>
	public void SetCanTakeDamage(bool canTakeDamage)
	{
		healthController.CanTakeDamage = canTakeDamage;
		if (characterMainView == null)
		{
			Debug.LogError("MainVIEW =null,cant play effect");
			return;
		}
		// Invulnerability blink: an int tween runs from 0 to 10 over one second and loops forever,
		// and the view is shown on even values and hidden on odd ones, about five blinks per
		// second. The previous tween is killed first so two tweens never toggle the view at once.
		if (!canTakeDamage)
		{
			int temp = 0;
			if (_TweenCanTakeDamEffect != null)
			{
				_TweenCanTakeDamEffect.Kill();
			}
			_TweenCanTakeDamEffect = DOTween.To(() => temp, delegate(int x)
			{
				temp = x;
				if (!canTakeDamage)
				{
					characterMainView.SetActive(x % 2 == 0);
				}
				else
				{
					characterMainView.SetActive(true);
				}
			}, 10, 1f).SetLoops(-1);
		}
		else
		{
			if (_TweenCanTakeDamEffect != null)
			{
				_TweenCanTakeDamEffect.Kill();
			}
			characterMainView.SetActive(true);
		}
	}

	/// <summary>
	/// The Online_ relays below do nothing when the character has no network controller.
	/// </summary>
	public void Online_SendHPToMainUpdate(float dam, float currentHP, int attackID)
	{
		if (OnlineController != null)
		{
			OnlineController.RPC_SetHPToMain(dam, currentHP, attackID);
		}
	}

	public void OnlineApplyEffect(int idEffect, int level, int idSend, GIVE_DAMAGE_TYPE typeGiveDam)
	{
		if (OnlineController != null)
		{
			OnlineController.RPC_ApplyEffect(idEffect, level, idSend, typeGiveDam);
		}
	}

	public void Online_SendHPToAll(float dam, float currentHP, int attackID)
	{
		if (OnlineController != null)
		{
			OnlineController.RPC_SetHPToAll(dam, currentHP, attackID);
		}
	}

	public void Online_SendDamageDealt(float dam)
	{
		if (OnlineController != null)
		{
			OnlineController.RPC_SendDamageDealt(dam);
		}
	}

	public void Online_AddHealth(float bonusHP, float currentHP)
	{
		if (OnlineController != null)
		{
			OnlineController.RPC_AddHP(bonusHP, currentHP);
		}
	}

	public void Online_SendStatus()
	{
	}

	/// <summary>
	/// Both RPC senders use the backing field directly, so they need _onlineController assigned or
	/// fetched earlier through OnlineController.
	/// </summary>
	public void SendRPCDoSkill(int id, Vector2 direction, Vector3 target)
	{
		_onlineController.RPC_DoSkill(id, direction, target);
	}

	public void SendRPCDoAbility(Vector2 direction, Vector3 target)
	{
		_onlineController.RPC_DOAbility(direction, target);
	}

	/// <summary>
	/// The delay is the network time elapsed since the sender acted: sent at 100.20 and received at
	/// 100.35 gives 0.15 seconds, which the skill controller receives along with the skill.
	/// </summary>
	public void DoSkillOnline(int id, Vector2 direction, Vector3 target, double sendTime)
	{
		double delay = PhotonNetwork.time - sendTime;
		skillController.DoSkillWithDelay(id, direction, target, delay);
	}

	public void DoAbilityOnline(Vector2 direction, Vector3 target, double sendTime)
	{
		double delay = PhotonNetwork.time - sendTime;
		abilityController.DoAbility(direction, target);
	}

	public bool CheckStateAvailable(bool useShooting = true, bool useSkill = true, bool useAbility = true, bool useTakingDamage = false)
	{
		return StatusChecking.CheckStateAvailable(useShooting, useSkill, useAbility, useTakingDamage);
	}

	public bool CheckStateHealingAvailable()
	{
		return StatusChecking.CheckStateHealingAvailable();
	}

	/// <summary>
	/// Line-of-sight and movement linecasts use groundLayer, so checks made before Start use
	/// whatever value it held before.
	/// </summary>
	private void Start()
	{
		groundLayer = MapFindingReader.Instance.Layer_Wall;
	}

	private void LateUpdate()
	{
		UpdateAnimator();
	}

	/// <summary>
	/// Runs on first activation and on every reactivation, including a respawn after Die.
	/// </summary>
	private void OnEnable()
	{
		ResetAll();
	}

	/// <summary>
	/// Order matters: the skin, weapon, skills and ability are applied before the weapon renderers
	/// under the front and behind gun parents are registered, so those renderers exist by then. HP
	/// and speed are applied once through their init guards. The side is PLAYER for isPlayer, ALLY
	/// for other objects on layer 8, and ENEMY otherwise. Passives come last, then prefabs are
	/// pooled with layer 8 choosing the player-side prefabs.
	/// </summary>
	public void SetupOnlineData(PlayerOnlineInfor info, bool isPlayer)
	{
		Debug.Log("<color=red>----> UPDATE ONLINE DATA <----</color>" + info.SelectCharacter);
		Hero heroByID = GameDB.Instance.heroStatManager.GetHeroByID(info.SelectCharacter);
		int idSkin = info.idSkin;
		Debug.Log("DATA=" + info.SelectCharacter + "_skin ID=" + idSkin + ",is HeroStat Null" + (heroByID == null) + " skill " + info.idSkills.Length);
		// An unknown SelectCharacter gives a null hero, and this line then throws.
		HeroSkin heroSkin = heroByID.heroSkinCollection.GetSkinByID(idSkin);
		ApplySkin(heroSkin);
		WeaponStat weaponByID = GameDB.Instance.weaponStatManager.GetWeaponByID(info.idWeapon);
		int levelWeapon = info.levelWeapon;
		int[] idSkills = info.idSkills;
		int[] levelSkills = info.levelSkills;
		weaponController.ApplyWeapon(weaponByID, levelWeapon);
		SkillStat[] array = new SkillStat[idSkills.Length];
		for (int i = 0; i < idSkills.Length; i++)
		{
			array[i] = GameDB.Instance.skillStatManager.GetSkillByID(idSkills[i]);
		}
		skillController.ApplySkill(array, levelSkills, isPlayer);
		abilityController.ApplyAbility(heroByID, info.LevelCharacter, info.GradeCharacter, isPlayer);
		int[] idPassives = info.idPassives;
		int[] levelPassives = info.levelPassives;
		CharacterWeapon componentInChildren = weaponController.gunParentFront.GetComponentInChildren<CharacterWeapon>();
		CharacterWeapon componentInChildren2 = weaponController.gunParentBehind.GetComponentInChildren<CharacterWeapon>();
		if (componentInChildren != null)
		{
			rendersController.AddRender(componentInChildren.GetComponent<Renderer>());
		}
		if (componentInChildren2 != null)
		{
			rendersController.AddRender(componentInChildren2.GetComponent<Renderer>());
		}
		HeroData heroData = heroByID.GetHeroData(info.LevelCharacter, info.GradeCharacter);
		SetHP(heroData.Hp);
		SetMoveSpeed(heroData.MoveSpeed);
		CHARACTER_SIDE specialSide = CHARACTER_SIDE.ENEMY;
		if (isPlayer)
		{
			specialSide = CHARACTER_SIDE.PLAYER;
		}
		else if (base.gameObject.layer == 8)
		{
			specialSide = CHARACTER_SIDE.ALLY;
		}
		moveController.SetDirectionCircle(specialSide);
		healthController.SetHealthColor(specialSide);
		Passive[] array2 = new Passive[idPassives.Length];
		for (int j = 0; j < array2.Length; j++)
		{
			array2[j] = GameDB.Instance.passiveStatManager.GetPassiveById(idPassives[j]);
		}
		passiveController.ApplyPassive(array2, levelPassives);
		PreloadPool(heroByID, weaponByID, array, base.gameObject.layer == 8);
	}

	/// <summary>
	/// The bullet prefab depends on the side. It is pooled BulletCountPerAmmo times, with the same
	/// count for its destroy effect if it has one, so a 6-bullet magazine preloads 6 of each. Each
	/// skill prefab and the hero's ability prefab get one instance.
	/// </summary>
	public void PreloadPool(Hero hero, WeaponStat weapon, SkillStat[] skills, bool isPlayerSide)
	{
		BaseBullet baseBullet = ((!isPlayerSide) ? weapon.baseAmmor.bulletEnemyPrefab : weapon.baseAmmor.bulletPlayerPrefab);
		SimplePool.Preload(baseBullet, weapon.BulletCountPerAmmo);
		if (baseBullet.Destroy_Effect != null)
		{
			SimplePool.Preload(baseBullet.Destroy_Effect, weapon.BulletCountPerAmmo);
		}
		for (int i = 0; i < skills.Length; i++)
		{
			BaseSkill prefab = (isPlayerSide ? skills[i].skillPrefabPlayer : skills[i].skillPrefabEnemy);
			SimplePool.Preload(prefab, 1);
		}
		SimplePool.Preload(hero.ability.abilityPrefab, 1);
	}

	/// <summary>
	/// The same Spine skin name goes to both views when they have a SkeletonAnimator; hand and arm
	/// sprites are always replaced.
	/// </summary>
	public void ApplySkin(HeroSkin heroSkin)
	{
		string spineSkinName = heroSkin.spineSkinName;
		SkeletonAnimator component = frontAnimator.GetComponent<SkeletonAnimator>();
		if (component != null)
		{
			ApplySpineSkin(component, spineSkinName);
		}
		handSpriteFront.sprite = heroSkin.spriteHandFront;
		armSpriteFront.sprite = heroSkin.spriteArmFront;
		SkeletonAnimator component2 = backAnimator.GetComponent<SkeletonAnimator>();
		if (component2 != null)
		{
			ApplySpineSkin(component2, spineSkinName);
		}
		handSpriteBack.sprite = heroSkin.spriteHandBack;
		armSpriteBack.sprite = heroSkin.spriteArmBack;
	}

	/// <summary>
	/// Setting initialSkinName alone does not change a built skeleton; Initialize(true) forces a
	/// rebuild with that skin.
	/// </summary>
	public void ApplySpineSkin(SkeletonAnimator animator, string skinName)
	{
		animator.initialSkinName = skinName;
		animator.Initialize(true);
	}

	/// <summary>
	/// Holds the latest stun coroutine for StopStun. Each Stun replaces it, so only the most recent
	/// stun can be stopped through it.
	/// </summary>
	private IEnumerator stunRoutine;

	/// <summary>
	/// Only active objects start the stun, since Unity cannot run coroutines on an inactive
	/// GameObject.
	/// </summary>
	public void Stun(float timeOut)
	{
		if (base.gameObject.activeSelf)
		{
			stunRoutine = IEStun(timeOut);
			StartCoroutine(stunRoutine);
		}
	}

	public void StopStun()
	{
		StopCoroutine(stunRoutine);
	}

	/// <summary>
	/// Stopping this coroutine before the wait ends skips the re-enable steps, so animators, input,
	/// movement and shooting stay off until something such as ResetAll restores them.
	/// </summary>
	private IEnumerator IEStun(float timeOut)
	{
		DisableAnimator();
		DisableInput();
		moveController.StopMove();
		shootController.canControl = false;
		yield return new WaitForSeconds(timeOut);
		EnableAnimator();
		EnableInput();
		moveController.EnableMove();
		shootController.canControl = true;
	}

	/// <summary>
	/// Acts only when this character is the GameManager's player; for every other character it
	/// changes nothing.
	/// </summary>
	public void DisableInput()
	{
		if (base.transform == Singleton<GameManager>.Instance.player)
		{
			Singleton<InputController>.Instance.DisableInput();
			Singleton<GUIManager>.Instance.buttonSkillManager.DisableAllSkill();
			Singleton<GUIManager>.Instance.buttonAbility.DisableAbility();
			ShootController.canControl = false;
		}
	}

	public void EnableInput()
	{
		if (base.transform == Singleton<GameManager>.Instance.player)
		{
			Singleton<InputController>.Instance.EnableInput();
			Singleton<GUIManager>.Instance.buttonSkillManager.EnableAllSkill();
			Singleton<GUIManager>.Instance.buttonAbility.EnableAbility();
			ShootController.canControl = true;
		}
	}

	/// <summary>
	/// Leaves the input controller on so the player can still move, while skills, the ability and
	/// shooting are turned off.
	/// </summary>
	public void OnlyMove()
	{
		if (base.transform == Singleton<GameManager>.Instance.player)
		{
			Singleton<GUIManager>.Instance.buttonSkillManager.DisableAllSkill();
			Singleton<GUIManager>.Instance.buttonAbility.DisableAbility();
			ShootController.canControl = false;
		}
	}

	public void DisableAnimator()
	{
		frontAnimator.enabled = false;
		backAnimator.enabled = false;
	}

	public void EnableAnimator()
	{
		frontAnimator.enabled = true;
		backAnimator.enabled = true;
	}

	/// <summary>
	/// Restores animators, attack state, input, movement, full render colour and ammo, and tells
	/// other clients to reset too. GUI reset happens only for the main player, and the range and
	/// indicator visuals are hidden last.
	/// </summary>
	public void ResetAll()
	{
		frontAnimator.enabled = true;
		backAnimator.enabled = true;
		ShootController.SetAttacking(false);
		EnableInput();
		moveController.Reset();
		ShootController.canControl = true;
		SetRenderColor(Color.white);
		WeaponController.RefillArmor();
		if (OnlineController != null)
		{
			OnlineController.RPC_ResetAll();
		}
		if (isMainPlayer)
		{
			Singleton<GUIManager>.Instance.ResetAll();
		}
		WeaponController.HideRange();
		WeaponController.HideIndicator();
	}

	/// <summary>
	/// Unlike DisableInput, this disables the global input and GUI whatever character it runs on.
	/// It zeroes movement before locking it and sets invulnerability directly, so no blink effect
	/// plays.
	/// </summary>
	public void DisableAll()
	{
		Singleton<InputController>.Instance.DisableInput();
		Singleton<GUIManager>.Instance.buttonSkillManager.DisableAllSkill();
		Singleton<GUIManager>.Instance.buttonAbility.DisableAbility();
		ShootController.canControl = false;
		moveController.Move(Vector3.zero, true, false);
		moveController.canMove = false;
		healthController.CanTakeDamage = false;
	}

	public SkillData[] GetCurrentSkillData()
	{
		SkillData[] skillData = skillController.GetSkillData();
		return skillData;
	}

	public SkillData[] GetSkillAvailable()
	{
		SkillData[] skillAvailable = skillController.GetSkillAvailable();
		return skillAvailable;
	}

	/// <summary>
	/// Does nothing when no avatar button is linked.
	/// </summary>
	public void ShowEmotion(int id)
	{
		if (buttonAvatar != null)
		{
			buttonAvatar.ShowEmotion(id);
		}
	}
}
