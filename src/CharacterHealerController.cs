/*
 * Regenerates health once the character has been idle for a delay. Update restarts the wait
 * whenever CheckStateHealingAvailable says no. Once the wait runs out, it heals every timeOutHeal
 * seconds by a growing percentage of initHealth until health is full. Reset reloads the timers and
 * rates from GameConst, replacing the inspector values.
 */
using UnityEngine;

public class CharacterHealerController : MonoBehaviour {
	public float timeOutHeal;
	public float timeOutWait;
	public float timeOutWaitingDefault = 5;
	public float timeOutHealDefault = 1;

	public float RegenBase = 5;
	public float RegenMultipleFactor = 2.5f;
	private int indexRegen;
	private float RegenPerSec;

	private CharacterMainController characterMainController;
	private CharacterHealthController characterHealth;

	public GameObject effectHealer;

	void Awake() {
		characterMainController = GetComponent<CharacterMainController>();
		characterHealth = GetComponent<CharacterHealthController>();
		Reset();
	}

	private void Start() { }

	private void OnEnable() {
		Reset();
	}

	void Update() {
		if (characterHealth == null) {
			return;
		}

		if (characterHealth.currentHealth >= (float) characterHealth.initHealth) {
			effectHealer.SetActive(false);
			return;
		}

		// Reset does not return, so every busy frame pushes the wait back to its full length.
		if (!characterMainController.CheckStateHealingAvailable()) {
			Reset();
		}

		if (timeOutWait > 0) {
			timeOutWait -= Time.deltaTime;
		} else if (timeOutHeal > 0) {
			timeOutHeal -= Time.deltaTime;
		}
		else {
			effectHealer.SetActive(true);
			// The percent per tick is RegenBase + RegenMultipleFactor^indexRegen: with 5 and 2.5,
			// the ticks heal 6%, 7.5%, then 11.25% of initHealth.
			RegenPerSec = RegenBase + Mathf.Pow(RegenMultipleFactor, indexRegen);
			characterHealth.AddHealth(RegenPerSec * characterHealth.initHealth / 100);
			if (characterHealth.currentHealth >= (float) characterHealth.initHealth) {
				Reset();
				effectHealer.SetActive(false);
			}

			indexRegen++;
			timeOutHeal = GameConst.HEALER_TIME_HEALING;
		}
	}

	private void Reset() {
		timeOutWait = GameConst.HEALER_RegenDelay;
		timeOutHeal = GameConst.HEALER_TIME_HEALING;
		RegenBase = GameConst.HEALER_RegenBase;
		RegenMultipleFactor = GameConst.HEALER_RegenMultipleFactor;
		indexRegen = 0;
		effectHealer.SetActive(false);
	}
}
