/*
 * A slot button for one of the hero's skills, identified by index. A click opens the skill tab on
 * HE_PanelHeroEquipment, or, while SetTargetToChange holds a pending skill, passes the index and
 * that skill to HE_PanelCharacterData. SetSkillData shows the icon, rarity frame and level, or
 * default art for an empty slot. Unlike the passive slot, it has no lock state.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonSelectSkill : MonoBehaviour
{
    [Header("GUI")]
    [SerializeField] private Button buttonSkill;
    [SerializeField] private Image iconSkill;
    [SerializeField] private GameObject panelLevelSkill;
    [SerializeField] private Text textSkillLevel;
    [SerializeField] private Sprite spriteSkillDefault;
    [SerializeField] private Sprite spriteFrameDefault;
    [SerializeField] private Sprite[] spriteFrameRarity;

    [Header("Data")]
    [SerializeField] private HE_PanelHeroEquipment panelHeroEquipment;
    [SerializeField] private HE_PanelCharacterData panelCharacterData;

    [SerializeField] private int index;

    private SkillStat _skillStat;

    private int _level;

    private SkillStat _skillToChange;

    void Awake()
    {
        buttonSkill.onClick.AddListener(OnClickButton);
    }

    private void OnClickButton()
    {
        Debug.Log("Click Button Skill");

        if(_skillToChange == null)
        {
            panelHeroEquipment.ChangeToSkillTab(_skillStat);
        }
        else
        {
            // The click zeroes the rotation but leaves _skillToChange set, so the wobble goes on
            // until SetTargetToChange receives null; SetSkillData does not clear it.
            panelCharacterData.ChangeSkill(index, _skillToChange);

            transform.localEulerAngles = Vector3.zero;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While a skill is pending, the slot turns at 40 degrees per second for 0.2 s and then
        // reverses, staying between 0 and about 8 degrees.
        if (_skillToChange != null)
        {
            if (_timeOut > 0)
            {
                _timeOut -= Time.deltaTime;

                transform.localEulerAngles += new Vector3(0, 0, _speedRotate * Time.deltaTime * _direction);
            }
            else
            {
                _direction = -_direction;

                _timeOut = _timeOutAnimSelect;
            }
        }
    }

    public void SetSkillData(SkillStat skillStat, int level)
    {
        // The rotation is zeroed on every data refresh; if a skill is still pending, the wobble
        // resumes from zero on the next frame with its timer unchanged.
        transform.localEulerAngles = Vector3.zero;

        if (skillStat == null)
        {
            _skillStat = null;

            iconSkill.sprite = spriteSkillDefault;

            buttonSkill.image.sprite = spriteFrameDefault;

            panelLevelSkill.SetActive(false);
        }
        else
        {
            _skillStat = skillStat;

            _level = level;

            textSkillLevel.text = level + "";

            iconSkill.sprite = skillStat.icon;

            // spriteFrameRarity needs an entry for every rarity value it receives.
            buttonSkill.image.sprite = spriteFrameRarity[(int)skillStat.Rarity];

            panelLevelSkill.SetActive(true);
        }
    }

    public void ApplySkill(SkillStat skillStat, int level)
    {
        SetSkillData(skillStat, level);
    }

    /// <summary>
    /// Only the level panel and icon are reset; _skillStat and the frame stay, so a later click
    /// still opens the tab with the old skill.
    /// </summary>
    public void ResetData()
    {
        panelLevelSkill.SetActive(false);

        iconSkill.sprite = spriteSkillDefault;
    }

    public void SetTargetToChange(SkillStat skillToChange)
    {
        _skillToChange = skillToChange;

        _timeOut = _timeOutAnimSelect;
        _direction = 1;

        transform.localEulerAngles = Vector3.zero;
    }

    float _timeOutAnimSelect = 0.2f;

    float _timeOut;
    float _speedRotate = 40;
    float _direction = 1;
}
