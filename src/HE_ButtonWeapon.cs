/*
 * Runs one selectable weapon entry in a weapon list. SetData fills in the art, level and card
 * progress, and decides whether the weapon can be equipped: level above zero and a class that
 * matches the current hero or is ALL. Turning the toggle on shows a function panel with info and
 * equip, and clears the weapon's "new" mark in the list. Equip marks the entry equipped locally
 * before telling the list. The list reports the equipped state through SetWeaponEquipped, and
 * SetData reads that state when choosing whether to show equip.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonWeapon : MonoBehaviour
{
    [Header("GUI")]
    [SerializeField]
    private Toggle buttonWeapon;

    [SerializeField]
    private Image frameButton;

    [SerializeField]
    private Text textName;

    [SerializeField]
    private GameObject objectEquip;

    /// <summary>
    /// Icon tints applied by SetWeaponEquipped; they replace the white or black colour SetData
    /// gives the icon.
    /// </summary>
    [SerializeField]
    private Color colorEquip;

    [SerializeField]
    private Color colorUnEquip;

    [SerializeField]
    private GameObject panelFunction;

    [SerializeField]
    public Button buttonInfo;

    [SerializeField]
    private Button buttonEquip;

    [SerializeField]
    private Image iconWeapon;

    [SerializeField]
    private GameObject panelLevel;

    [SerializeField]
    private Text textLevelWeapon;

    [SerializeField]
    private GameObject panelCard;

    [SerializeField]
    private Image imageProcess;

    [SerializeField]
    private Text textNumberCard;

    [SerializeField]
    private GameObject iconUpgrade;

    [SerializeField]
    private GameObject panelNew;

    private WeaponStat weaponStat;

    private int level;

    private HE_PanelListWeapon panelListWeapon;

    private bool isEquipped;

    private RectTransform rectTransform;
    /// <summary>
    /// True when the weapon's class matches the current hero's class or is ALL; it is recomputed in
    /// both SetData and SetWeaponEquipped.
    /// </summary>
    private bool isClassAvailable;
    /// <summary>
    /// Owned (level &gt; 0) and class-compatible; this picks normal or grayscale materials and
    /// whether equip shows.
    /// </summary>
    private bool canBeEquipped;

    private void Awake()
    {
        buttonWeapon.onValueChanged.AddListener(OnValueChange);
        buttonEquip.onClick.AddListener(OnClickEquip);
        buttonInfo.onClick.AddListener(OnClickInfo);
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Only the panel is hidden; the toggle stays on, so the entry remains selected.
    /// </summary>
    private void OnClickInfo()
    {
        panelListWeapon.ShowInfo(weaponStat, level);
        panelFunction.SetActive(false);
    }

    /// <summary>
    /// Turning the toggle off first closes the panel through OnValueChange; the entry is then
    /// marked equipped before the list is told.
    /// </summary>
    private void OnClickEquip()
    {
        buttonWeapon.isOn = false;
        SetWeaponEquipped(true);
        panelListWeapon.EquipWeapon(weaponStat);
    }

    public void OnClickWeapon()
    {
        buttonWeapon.isOn = true;
    }

    /// <summary>
    /// The argument is the toggle's new state: on opens the panel and clears the "new" mark, off
    /// just hides the panel.
    /// </summary>
    private void OnValueChange(bool arg0)
    {
        panelFunction.SetActive(arg0);
        if (arg0)
        {
            panelListWeapon.RemoveFromNew(weaponStat.ID);
            SetNew(false);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Class availability is read from the current hero at call time, so the same weapon can be
    /// equippable for one hero and gray for another.
    /// </summary>
    public void SetData(WeaponStat weaponStat, int level, HE_PanelListWeapon panelListWeapon)
    {
        isClassAvailable = weaponStat.HeroClass == GameContext.currentHero.Class ||
                           weaponStat.HeroClass == HERO_CLASS.ALL;
        canBeEquipped = level > 0 && isClassAvailable;
        this.weaponStat = weaponStat;
        this.level = level;
        this.panelListWeapon = panelListWeapon;
        textName.text = weaponStat.CodeName;
        buttonWeapon.image.sprite = GameConfigurations.Instance.bt_Rarities[(int) weaponStat.Rarity];
        // A weapon the player owns still turns grayscale here when its class does not fit the
        // current hero.
        buttonWeapon.image.material = canBeEquipped ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;
        iconWeapon.sprite = weaponStat.imageOnButton;
        frameButton.sprite = GameConfigurations.Instance.fr_Rarities[(int) weaponStat.Rarity];
        textLevelWeapon.text = level + string.Empty;
        panelLevel.SetActive(level > 0);
        // An unowned weapon (level 0) is drawn as a black silhouette; SetWeaponEquipped later
        // replaces this tint.
        iconWeapon.color = level > 0 ? Color.white : Color.black;
        buttonWeapon.group = panelListWeapon.GetComponent<ToggleGroup>();
        // isEquipped comes from an earlier SetWeaponEquipped call, so call that first if equip
        // should be hidden.
        buttonEquip.gameObject.SetActive(!isEquipped && canBeEquipped);
        iconWeapon.material = canBeEquipped
            ? GameConfigurations.Instance.matNormal
            : GameConfigurations.Instance.matGrayScale;
        frameButton.material = canBeEquipped
            ? GameConfigurations.Instance.matNormal
            : GameConfigurations.Instance.matGrayScale;

        panelLevel.SetActive(level != 0);
        panelCard.SetActive(level != 0);

        int maxLevel = GameConst.maxLevelUpgrade[(int) weaponStat.Rarity];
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
            // Cards are read only below the top level. For example, 3 of 5 gives a fill of 0.6,
            // the text "3/5" and an INFO label; 5 or more turns the button green with UPGRADE.
            var currentCard = DataManager.GetWeaponCard(weaponStat.ID);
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
    }

    public void SetNew(bool isNew)
    {
        panelNew.SetActive(isNew);
    }

    /// <summary>
    /// Shows equip only when the weapon is unequipped, owned and class-compatible, and tints the
    /// icon by equipped state.
    /// </summary>
    public void SetWeaponEquipped(bool isEquipped)
    {
        isClassAvailable = weaponStat.HeroClass == GameContext.currentHero.Class ||
                           weaponStat.HeroClass == HERO_CLASS.ALL;
        this.isEquipped = isEquipped;
        objectEquip.SetActive(isEquipped);
        buttonEquip.gameObject.SetActive(!isEquipped && level > 0 && isClassAvailable);
        iconWeapon.color = isEquipped ? colorEquip : colorUnEquip;
    }

    /// <summary>
    /// Turning the toggle off also hides the function panel through OnValueChange.
    /// </summary>
    public void CancelSelect()
    {
        buttonWeapon.isOn = false;
    }
}
