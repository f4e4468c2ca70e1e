/*
 * Runs a cooldown-gated skill button. SetData loads the skill's current level data and starts the
 * cooldown at its full length. Update counts it down each frame while drawing the radial fill and
 * the remaining seconds, and at zero shows the joystick or makes the button clickable. A click is
 * accepted only after the cooldown ends; it either toggles the active state, announced through
 * OnActiveSkill, or asks the ButtonSkillManager to spawn the skill at once. ResetSkill restarts
 * the full cooldown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSkill : MonoBehaviour {
    public Button button;
    public Image iconActiveSkill;
    public Image iconLockSkill;
    public Image imageProcess;
    public Image iconSkill;
    public bool isActive;
    public bool isEnable;
    public Text textTimeCooldown;

    public Action<ButtonSkill, bool> OnActiveSkill;
    public ButtonSkillManager manager;
    public int id;

    private float cooldown = 10;
    private float cooldownDefault;
    public SkillStat skillStat;
    public SkillData skillData;
    private bool isInitSkill;
    private BaseSkill baseSkill;

    public GameObject joystick;

    public bool canSpawn;

    // Use this for initialization
    void Start () {
        button.onClick.AddListener(OnClickButton);
    }

    // Update is called once per frame
    void Update () {
        // Example: a cooldownDefault of 8 with 2.3 seconds left gives a fill of about 0.29 and the
        // text "3", since the seconds are rounded up.
        if (cooldown > 0) {
            cooldown -= Time.deltaTime;
            imageProcess.gameObject.SetActive(true);
            imageProcess.fillAmount = cooldown / cooldownDefault;
            textTimeCooldown.gameObject.SetActive(true);
            textTimeCooldown.text = Mathf.CeilToInt(cooldown) + "";
            button.interactable = false;
            if (joystick != null)
            {
                joystick.SetActive(false);
            }
        } else {
            if(textTimeCooldown != null)
                textTimeCooldown.gameObject.SetActive(false);
            imageProcess.gameObject.SetActive(false);
            if (joystick != null)
            {
                joystick.SetActive(true);
            } else {
                button.interactable = true;
            }

        }
    }

    private void OnClickButton () {
        // Clicks are ignored until the cooldown has fully run out, the same test GetCanSpawn uses.
        if (cooldown <= 0)
        {
            Debug.Log("On Click Button");
            if (skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET_HURL ||
                skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET_STRAIGHT ||
                skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET_WAVE)
            {
                ActiveSkill(!isActive);
            }
            else
            {
                if (joystick == null)
                {
                    InstanceSkill();
                }
                else
                {
                    ActiveSkill(!isActive);
                }
            }
        }
    }

    public void EnableSkill(bool isEnable) {
        this.isEnable = isEnable;
        iconLockSkill.gameObject.SetActive(!isEnable);
    }

    /// <summary>
    /// A zero cooldown sends the next Update down the ready branch, which hides the fill and
    /// enables the button or the joystick.
    /// </summary>
    public void Refill () {
        cooldown = 0;
        imageProcess.fillAmount = 0;
    }

    public virtual void SetData (SkillStat stat, int id) {
        this.id = id;
        skillStat = stat;

        // With no stat, only the id and the null stat are stored; icon, cooldown and joystick
        // flags keep their previous values.
        if (stat == null) 
        {
            return;
        }

        if (stat.icon != null) {
            iconSkill.sprite = stat.icon;
        }

        skillData = skillStat.GetCurrentLevelData();
        cooldownDefault = skillData.coolDown;
        cooldown = skillData.coolDown;
        // Defensive and healing skills set the matching flag on the attached SkillJoystick. Other
        // skill types leave its flags untouched.
        if (skillStat.Type == SKILL_TYPE.DEFENSIVE)
        {
            if (joystick != null)
                joystick.GetComponent<SkillJoystick>().isDefense = true;
        } else if (skillStat.Type == SKILL_TYPE.HEALING) {
            if (joystick != null) 
                joystick.GetComponent<SkillJoystick>().isHealing = true;
        }
        
    }

    public virtual void ResetSkill () {
        cooldown = cooldownDefault;
        isActive = false;
        iconActiveSkill.gameObject.SetActive(false);
    }

    public virtual void ActiveSkill(bool active) {
        isActive = active;
        iconActiveSkill.gameObject.SetActive(isActive);
        if (OnActiveSkill != null) {
            OnActiveSkill(this, active);
        }
    }

    public virtual void InstanceSkill() {
        manager.SpawnSkillInstant(this);
        if (joystick != null)
        {
            joystick.GetComponent<SkillJoystick>().OnReleased(Vector2.zero);
        }
    }

    public void ChangeCooldownDefault(float percent) {
        // Computed from the level's base cooldown, so repeated calls do not compound: 10 seconds
        // with 20 percent gives 8. The running cooldown restarts at the new length.
        cooldownDefault = skillData.coolDown * (100 - percent)/ 100;
        cooldown = cooldownDefault;
    }

    public bool GetCanSpawn() {
        return cooldown <= 0;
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
