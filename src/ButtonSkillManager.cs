/*
 * Connects a row of skill buttons to one character's skill, weapon and move controllers.
 * SetupSkill must run first: it fills listSkillStat, wires each used button's OnActiveSkill event
 * to OnSkillActive, and hides the spare buttons. Once a button is activated it becomes
 * currentSkill, the other active buttons are switched off, and the weapon is aimed with that
 * skill's stat. A cast then goes through SpawnSkillTarget or SpawnSkillInstant. Each of these
 * calls DoSkill with the button's id, restarts the button's cooldown and clears currentSkill. The
 * remaining methods apply one change to every button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSkillManager : MonoBehaviour
{
    public List<ButtonSkill> listButtonSkill;
    public List<SkillStat> listSkillStat;

    /// <summary>
    /// The one button being aimed or cast at present. It is null when none is selected.
    /// </summary>
    private ButtonSkill currentSkill;
    private CharacterWeaponController characterWeaponController;
    private CharacterMoveController characterMoveController;
    CharacterSkillController skillController;
    private Transform player;
    private Transform attackment;
    private Vector2 direction;
    private Vector3 distance;

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// skills.Length must not exceed listButtonSkill.Count, because button i is paired with stat i
    /// by index.
    /// </summary>
    public void  SetupSkill(SkillStat[] skills, CharacterSkillController skillController)
    {
        this.skillController = skillController;
        // The weapon and move controllers are taken from the same GameObject as the given skill
        // controller.
        characterWeaponController = skillController.GetComponent<CharacterWeaponController>();
        characterMoveController = skillController.GetComponent<CharacterMoveController>();
        // Clearing first stops stats from an earlier setup from staying in the list.
        listSkillStat.Clear();
        for (int i = 0; i < skills.Length; i++)
        {
            listSkillStat.Add(skills[i]);
        }
        for(int i = 0; i < listSkillStat.Count; i++)
        {
            listButtonSkill[i].OnActiveSkill += OnSkillActive;
        }
        for(int i = 0; i < listSkillStat.Count; i++)
        {
            // The index passed here becomes the button's id, which DoSkill later uses to pick the
            // skill.
            listButtonSkill[i].SetData(listSkillStat[i], i);
        }
        // Hides the buttons that have no stat. For example, 3 skills and 4 buttons hide button 3
        // only.
        for (int i = listSkillStat.Count; i < listButtonSkill.Count; i++)
        {
            listButtonSkill[i].gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public ButtonSkill GetCurrentSkill ()
    {
        return currentSkill;
    }

    /// <summary>
    /// Handles activation and deactivation from any button. Activating switches off every other
    /// active button, so at most one stays armed, and then points the weapon at the skill's target.
    /// Deactivating resets the weapon and clears the selection.
    /// </summary>
    private void OnSkillActive(ButtonSkill buttonSkill, bool isActive)
    {
        currentSkill = buttonSkill;
        SKILL_CAST_TYPE typeCast = currentSkill.skillStat.CastBeviour;      
        if (isActive)
        {
            for(int i = 0; i < listButtonSkill.Count; i ++)
            {
                if(listButtonSkill[i] != buttonSkill)
                {
                    if(listButtonSkill[i].isActive)
                    {
                        listButtonSkill[i].ActiveSkill(false);
                    }
                }
            }
            characterWeaponController.SetSkillTarget(buttonSkill.skillStat);
        }
        else
        {
            characterWeaponController.ResetWeapon();
            currentSkill = null;
        }
    }

    /// <summary>
    /// Clears currentSkill as well, so no cast can follow while all buttons are disabled.
    /// </summary>
    public void DisableAllSkill()
    {
        for(int i = 0; i < listButtonSkill.Count; i ++)
        {
            listButtonSkill[i].EnableSkill(false);
        }
        currentSkill = null;
    }

    public void EnableAllSkill()
    {
        for (int i = 0; i < listButtonSkill.Count; i++)
        {
            listButtonSkill[i].EnableSkill(true);
        }
    }

    public void RefillAllSkill()
    {
        for(int i = 0; i < listButtonSkill.Count; i ++)
        {
            listButtonSkill[i].Refill();
        }
    }

    /// <summary>
    /// Only loops over buttons that have a stat, so the hidden spare buttons are left alone.
    /// </summary>
    public void ChangeCoolDownDefault(float percent)
    {
        for (int i = 0; i < listSkillStat.Count; i++)
        {
            listButtonSkill[i].ChangeCooldownDefault(percent);
        }
    }

    /// <summary>
    /// The skill is cast with the aimed direction and position first, and then the button's
    /// cooldown is restarted.
    /// </summary>
    public void SpawnSkillTarget(ButtonSkill buttonSkill,Vector2 direction,Vector3 targetPos)
    {
        skillController.DoSkill(buttonSkill.id, direction, targetPos);
        buttonSkill.ResetSkill();
        currentSkill = null;
    }

    public void SpawnSkillInstant(ButtonSkill buttonSkill)
    {
        buttonSkill.ResetSkill();
        // With no aim input, the character's last movement direction is used, and the target
        // position is passed as Vector3.zero.
        direction = characterMoveController.getLastDirection();
        skillController.DoSkill(buttonSkill.id, direction, Vector3.zero);
        currentSkill = null;
    }

    public void ResetActive()
    {
        for(int i = 0; i < listButtonSkill.Count; i ++)
        {
            listButtonSkill[i].ResetActive();
        }
    }
}
