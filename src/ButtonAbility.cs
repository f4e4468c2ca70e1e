/*
 * Drives one ability button. SetupAbility binds the ability data and the caster's controllers and
 * unlocks the button. Points are then pushed through SetAbilityPoint, which redraws the progress
 * panel and, once the bar is full, shows the skill joystick or makes the button clickable. A click
 * either toggles targeting mode through ActiveSkill or fires the ability at once. Firing clears
 * the points and hides the joystick, so charging restarts from zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonAbility : MonoBehaviour {
    [Header("GUI")]
    [SerializeField] private Button buttonAbility;
    [SerializeField] private Image iconActiveAbility;
    [SerializeField] private Image iconLockAbility;
    [SerializeField] private Image iconSkill;
    [SerializeField] private Image imageProcess;
    [SerializeField] private Text textProcess;
    [SerializeField] private GameObject panelProcess;
    [SerializeField] private GameObject iconAvailable;

    public Action<ButtonAbility, bool> OnActiveAbility;
    private CharacterAbilityController characterAbilityController;
    private CharacterMoveController characterMoveController;
    private CharacterMainController characterMainController;
    private CharacterWeaponController characterWeaponController;

    private BaseAbility _baseAbility;
    private AbilityData _abilityData;

    private float currentAbilityPoint;
    private float abilityPointDefault;
    private float abilityPointPerSecond;
    public float abilityPointPerDmgDealt;
    public bool isActive;
    /// <summary>
    /// Starts locked. SetupAbility and EnableAbility clear it, DisableAbility sets it, and both
    /// spawn methods return without casting while it is set.
    /// </summary>
    public bool isLocked = true;
    private Vector2 direction;

    public GameObject joystick;

    /// <summary>
    /// Once set, nothing in this class clears it, so the AbilityAvailable message is raised only
    /// the first time the bar fills.
    /// </summary>
    private bool isRaiseEventFull = false;

    void Awake() {
        buttonAbility.onClick.AddListener(OnClickAbility);
    }

    private void OnEnable()
    {
        // Each enable starts the button non-interactive. Only the full branch of SetAbilityPoint,
        // when there is no joystick, turns it back on.
        buttonAbility.interactable = false;
    }

    private void OnClickAbility() {
        // The three TARGET cast types always toggle targeting mode. Other types fire at once when
        // there is no joystick, and toggle targeting when there is one.
        if (_abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_HURL ||
            _abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_STRAIGHT  ||
            _abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_WAVE) {
            ActiveSkill(!isActive);
        } else {
            if (joystick == null) {
                InstanceSkill();
            } else {
                ActiveSkill(!isActive);
            }
        }
    }

    private void InstanceSkill()
    {
        // Points are cleared before SpawnAbilityInstant checks isLocked, so a click while locked
        // still empties the bar without casting.
        ResetAbility();
        SpawnAbilityInstant();
        if (joystick != null)
        {
            joystick.GetComponent<SkillJoystick>().OnReleased(Vector2.zero);
        }
    }
    private void ResetAbility() {
        currentAbilityPoint = 0;
        SetAbilityPoint(0);
        isActive = false;
        iconActiveAbility.gameObject.SetActive(false);
        buttonAbility.interactable = false;
        if (joystick != null) {
            joystick.SetActive(false);
        }
    }

    private void ActiveSkill(bool isActive) {
        this.isActive = isActive;
        iconActiveAbility.gameObject.SetActive(isActive);
        SKILL_CAST_TYPE type = _abilityData.castBehavior;
        // Entering targeting gives the weapon controller this ability's data and disables every
        // skill button. Leaving resets the weapon and re-enables them.
        if (isActive) {
            characterWeaponController.SetAbilityTarget(_abilityData);
            GUIManager.Instance.buttonSkillManager.DisableAllSkill();
        } else {
            characterWeaponController.ResetWeapon();
            GUIManager.Instance.buttonSkillManager.EnableAllSkill();
        }
    }

    void Start () {
	}

    void FixedUpdate() {
        if (isLocked) {
            return;
        }
    }

    /// <summary>
    /// Must run before any click or spawn, since those read _abilityData and the controller fields
    /// set here. All three controllers are looked up on the same GameObject as the ability
    /// controller.
    /// </summary>
    public void SetupAbility(BaseAbility ability, AbilityData abilityData, CharacterAbilityController characterAbility) {
        _baseAbility = ability;
        characterAbilityController = characterAbility;
        _abilityData = abilityData;
        iconSkill.sprite = abilityData.icon;
        abilityPointDefault = _abilityData.abilityPoint;
        abilityPointPerSecond = _abilityData.pointGainPerSecond;
        abilityPointPerDmgDealt = _abilityData.pointGainPerDmgDealt;

        characterMainController = characterAbilityController.GetComponent<CharacterMainController>();
        characterMoveController = characterAbilityController.GetComponent<CharacterMoveController>();
        characterWeaponController = characterAbilityController.GetComponent<CharacterWeaponController>();
        isLocked = false;
    }

    public void AddDamage(float damage) {
        // Only the field changes here; the bar and availability are redrawn when SetAbilityPoint
        // is next called. Example: a rate of 0.5 and 40 damage add 20 points.
        currentAbilityPoint += abilityPointPerDmgDealt * damage;
    }

    public void SetAbilityPoint(float abilityPoint) {
        currentAbilityPoint = abilityPoint;
        // Below the full value, progress is shown as a fraction: a default of 50 and 20 points
        // give a fill of 0.4 and the text "40". At or above it, the value is clamped to the
        // default, so overshooting input never exceeds a full bar.
        if (currentAbilityPoint < abilityPointDefault) {
            panelProcess.SetActive(true);
            float fillAmount = currentAbilityPoint / abilityPointDefault;
            textProcess.text = (int)(fillAmount * 100) + "";
            imageProcess.gameObject.SetActive(true);
            imageProcess.fillAmount = fillAmount;
            iconAvailable.SetActive(false);
            if (joystick != null)
            {
                joystick.SetActive(false);
            }
        } else {
            currentAbilityPoint = abilityPointDefault;
            imageProcess.fillAmount = 1;
            imageProcess.gameObject.SetActive(false);
            panelProcess.SetActive(false);
            iconAvailable.SetActive(true);
            if (!isRaiseEventFull) {
                isRaiseEventFull = true;
                GameUtils.RaiseMessage(GameEvent.PvPEvent.AbilityAvailable.Instance);
            }
            if (joystick != null)
            {
                joystick.SetActive(true);
            } else {
                buttonAbility.interactable = true;
            }
        }
    }

    public void Refill () {
        SetAbilityPoint(abilityPointDefault);
    }

    public void SpawnAbilityInstant() {
        if (isLocked) {
            return;
        } else {
            direction =  characterMoveController.getLastDirection();
            characterAbilityController.DoAbility(direction, Vector3.zero);
            characterWeaponController.ResetWeapon();
            currentAbilityPoint = 0;
            SetAbilityPoint(0);
            isActive = false;
            ResetAbility();
        }
    }

    public void SpawnAbilityTarget(Vector2 dir, Vector3 target) {
        if (isLocked) {
            return;
        } else {
            direction = characterMoveController.getLastDirection();
            characterAbilityController.DoAbility(dir, target);
            characterWeaponController.ResetWeapon();
            currentAbilityPoint = 0;
            isActive = false;
            ResetAbility();
        }
    }

    public void ChangeDamageDealtPercent(float percent) {
        Debug.Log("DamageDealt: " + percent);
        // Multiplies the current rate, so calls compound. A rate of 2 with 20 percent gives 2.4,
        // and a second 20 percent call gives 2.88. A negative percent lowers the rate.
        abilityPointPerDmgDealt = abilityPointPerDmgDealt * ((100 + percent) / 100f);
    }

    public void DisableAbility()
    {
        isLocked = true;
        iconLockAbility.gameObject.SetActive(true);
    }

    public void EnableAbility(){
        isLocked = false;
        iconLockAbility.gameObject.SetActive(false);
    }

    public void ResetActive()
    {
        ActiveSkill(false);
        if (joystick != null && joystick.GetComponent<SkillJoystick>() != null)
        {
            joystick.GetComponent<SkillJoystick>().ResetJoystick();
        }
    }
}
