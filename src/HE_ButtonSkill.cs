/*
 * Runs one selectable skill entry in a skill list. SetSkillData fills in the icon, rarity art,
 * level and card progress, and puts the toggle into the owning list's ToggleGroup. Turning the
 * toggle on opens a function panel with info, equip and unequip buttons. It also asks the list to
 * clear other selections, scroll to this entry and drop its "new" mark. Each of the three buttons
 * turns the toggle off and hands the skill to the list. After equip is clicked, Update rocks the
 * entry around Z until Reset stops it; SetSkillData, RefreshState and CancelSelected all call
 * Reset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonSkill : MonoBehaviour
{
    [Header("GUI")]
    [SerializeField] private Toggle buttonSkill;
    [SerializeField] private Image frameSkill;
    [SerializeField] private Text textName;
    [SerializeField] private Sprite[] spriteFrameRarity;
    [SerializeField] private GameObject objectSelected;
    [SerializeField] private GameObject panelFunction;
    [SerializeField] private Button buttonInfo;
    [SerializeField] private Button buttonEquip;
    [SerializeField] private Button buttonUnequip;
    [SerializeField] private Image iconSkill;
    [SerializeField] private Text textLevelSkill;
    [SerializeField] private HE_PanelListSkill panelListSkill;
    [SerializeField] private SkillStat _skillStat;

    [SerializeField] private GameObject panelCard;
    [SerializeField] private GameObject panelLevel;
    [SerializeField] private Image imageProcess;
    [SerializeField] private Text textNumberCard;
    [SerializeField] private GameObject iconUpgrade;

    [SerializeField] private GameObject panelNew;

    /// <summary>
    /// Level shown on the entry; zero grays out the art and hides the level, card panels and the
    /// equip button.
    /// </summary>
    private int level;
    /// <summary>
    /// Equipped flag last given through SetSkillEquipped; SetSkillData reads it, so the order of
    /// those two calls decides which button SetSkillData shows.
    /// </summary>
    private bool isSelected;

    private RectTransform rectTransform;

    /// <summary>
    /// Set only by OnClickEquip and cleared by Reset; while true, Update keeps rocking the entry.
    /// </summary>
    private bool isClickEquip;
    /// <summary>
    /// Countdown for the current swing of the rocking animation; it is refilled from
    /// _timeOutAnimSelect each time it runs out.
    /// </summary>
    private float _timeOut;
    private float _timeOutAnimSelect = 0.2f;

    /// <summary>
    /// Degrees per second; over one 0.2 s swing this turns the entry about 8 degrees.
    /// </summary>
    private float _speedRotate = 40f;
    private float _direction = 1f;

    /// <summary>
    /// Listeners are added once here; the RectTransform is cached because its anchored y is used as
    /// the scroll target.
    /// </summary>
    private void Awake()
    {
        buttonSkill.onValueChanged.AddListener(OnValueChange);
        buttonInfo.onClick.AddListener(onClickInfo);
        buttonEquip.onClick.AddListener(OnClickEquip);
        buttonUnequip.onClick.AddListener(OnClickUnEquip);
        rectTransform = GetComponent<RectTransform>();
    }

    private void onClickInfo()
    {
        // Setting isOn to false fires OnValueChange(false), which also hides panelFunction, before
        // the list shows the info.
        buttonSkill.isOn = false;
        panelListSkill.ShowInfo(_skillStat, level);
        panelFunction.SetActive(false);
    }

    private void OnClickUnEquip()
    {
        buttonSkill.isOn = false;
        panelFunction.SetActive(false);
        panelListSkill.UnEquipSkill(_skillStat);
    }

    private void OnClickEquip()
    {
        // The flag is raised before the toggle goes off, so the rocking starts on the next Update
        // unless a later Reset clears it.
        isClickEquip = true;
        buttonSkill.isOn = false;
        panelFunction.SetActive(false);
        panelListSkill.EquipSkill(_skillStat);
    }

    /// <summary>
    /// Selecting clears the other entries first, then scrolls. For example, an entry at anchored y
    /// = -300 is passed to MoveToPos as 300.
    /// </summary>
    private void OnValueChange(bool isOn)
    {
        panelFunction.SetActive(isOn);
        if (isOn)
        {
            panelListSkill.CancelAllSelectedSkills();
            panelListSkill.MoveToPos(-rectTransform.anchoredPosition.y);
            panelListSkill.RemoveFromNew(_skillStat.ID);
            SetNew(false);
        }
    }

    /// <summary>
    /// Selects the entry from code rather than from a tap; setting isOn runs OnValueChange, which
    /// does the first scroll.
    /// </summary>
    public void OnClickSkill()
    {
        buttonSkill.isOn = true;
        // Re-reads the anchored position 0.2 s later and scrolls again, so a position that changed
        // in the meantime is picked up.
        StartCoroutine(IEMove());
    }

    private IEnumerator IEMove()
    {
        yield return new WaitForSeconds(0.2f);
        panelListSkill.MoveToPos(-rectTransform.anchoredPosition.y);
    }

    private void Start()
    {
    }

    /// <summary>
    /// Trace: the timer starts at 0.2 s, the entry turns +40°/s until the timer is spent, then the
    /// direction flips and the timer refills. The entry therefore swings between roughly 0° and 8°,
    /// and each flip takes one frame with no turning.
    /// </summary>
    private void Update()
    {
        if (isClickEquip)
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

    /// <summary>
    /// Also renames the GameObject, for example to "BtnSkill_" followed by the code name, and binds
    /// the toggle to the list's ToggleGroup.
    /// </summary>
    public void SetSkillData(SkillStat skillStat, int level, HE_PanelListSkill panelListSkill)
    {
        name = "BtnSkill_" + skillStat.CodeName;
        _skillStat = skillStat;
        this.level = level;
        this.panelListSkill = panelListSkill;
        textName.text = skillStat.CodeName;
        iconSkill.sprite = skillStat.icon;
        textLevelSkill.text = level + string.Empty;
        buttonSkill.image.sprite = GameConfigurations.Instance.bt_Rarities[(int) skillStat.Rarity];
        buttonSkill.group = panelListSkill.GetComponent<ToggleGroup>();
        frameSkill.sprite = GameConfigurations.Instance.fr_cir_Rarities[(int) skillStat.Rarity];
        // Equip is clickable only when the skill's class matches the current hero's class or is
        // ALL; RefreshState shows or hides this button but does not change whether it can be
        // clicked.
        buttonEquip.interactable = skillStat.HeroClass == GameContext.currentHero.Class || skillStat.HeroClass == HERO_CLASS.ALL;
        panelLevel.SetActive(level != 0);
        panelCard.SetActive(level != 0);
        buttonEquip.gameObject.SetActive(!isSelected && level > 0);

        // A level of zero swaps in the grayscale material on the button, the icon and the frame.
        buttonSkill.image.material = level != 0 ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;
        iconSkill.material = level != 0 ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;
        frameSkill.material = level != 0 ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;

        var currentCard = DataManager.GetSkillCard(skillStat.ID);
        // The top level depends on rarity; at that level the bar is full and reads "MAX".
        var maxLevel = GameConst.maxLevelUpgrade[(int) skillStat.Rarity];
        if (level == maxLevel)
        {
            imageProcess.fillAmount = 1f;
            imageProcess.color = GameConfigurations.Instance.colorCardMax;
            textNumberCard.text = "MAX";
            iconUpgrade.SetActive(false);
            buttonInfo.image.sprite = GameConfigurations.Instance.buttonPurpleNoShadow;
            buttonInfo.GetComponentInChildren<Text>(true).text = GameString.INFO;
            buttonInfo.GetComponentInChildren<Text>(true).color = GameConfigurations.Instance.colorOnBlue;
        }
        else
        {
            // Cards needed are looked up by the current level. For example, 7 of 10 gives a fill
            // of 0.7, the text "7/10" and a purple INFO label; 10 of 10 turns the label green,
            // shows UPGRADE and reveals the upgrade icon.
            var totalCard = GameConst.numberCardEachLevel[level];
            imageProcess.fillAmount = (float) currentCard / totalCard;
            imageProcess.color = currentCard >= totalCard
                ? GameConfigurations.Instance.colorCardUpgrade
                : GameConfigurations.Instance.colorCardNormal;
            iconUpgrade.SetActive(currentCard >= totalCard);
            textNumberCard.text = currentCard + "/" + totalCard;
            if (currentCard >= totalCard)
            {
                buttonInfo.image.sprite = GameConfigurations.Instance.greenButtonNoShadow;
                buttonInfo.GetComponentInChildren<Text>(true).text = GameString.UPGRADE;
                buttonInfo.GetComponentInChildren<Text>(true).color = GameConfigurations.Instance.colorOnGreen;
            }
            else
            {
                buttonInfo.image.sprite = GameConfigurations.Instance.buttonPurpleNoShadow;
                buttonInfo.GetComponentInChildren<Text>(true).text = GameString.INFO;
                buttonInfo.GetComponentInChildren<Text>(true).color = GameConfigurations.Instance.colorOnBlue;
            }
        }

        // Clears any rocking left over from an earlier equip click and zeroes the rotation.
        Reset();
    }

    public void SetNew(bool isNew)
    {
        panelNew.SetActive(isNew);
    }

    public void SetSkillEquipped(bool isSelected)
    {
        this.isSelected = isSelected;

        RefreshState();
    }

    /// <summary>
    /// Equip shows only when the skill is not equipped and level &gt; 0; unequip shows only when it
    /// is equipped.
    /// </summary>
    public void RefreshState()
    {
        Reset();
        objectSelected.SetActive(isSelected);
        buttonEquip.gameObject.SetActive(!isSelected && level > 0);
        buttonUnequip.gameObject.SetActive(isSelected);
    }

    /// <summary>
    /// Turning the toggle off also hides the function panel through OnValueChange.
    /// </summary>
    public void CancelSelected()
    {
        buttonSkill.isOn = false;
        Reset();
    }

    /// <summary>
    /// Puts the animation back to its starting state: first swing positive, full timer, no
    /// rotation.
    /// </summary>
    public void Reset()
    {
        isClickEquip = false;
        _timeOut = _timeOutAnimSelect;
        _direction = 1f;
        transform.localEulerAngles = Vector3.zero;
    }
}
