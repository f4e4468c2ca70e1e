/*
 * Shows one passive in a toggle-grouped list, with its rarity art, its level, its card progress
 * toward the next upgrade and an Info/Equip/Unequip popup that is open while the toggle is on.
 * SetPassiveData fills the visuals and then calls Reset, and SetPassiveEquipped decides whether
 * Equip or Unequip is shown. Every button action is routed back to the HE_PanelListPassive passed
 * into SetPassiveData, which replaces the serialized one. After an Equip click, Update wobbles the
 * row until Reset or CancelSelected stops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonPassive : MonoBehaviour
{
    [Header ("GUI")]
    [SerializeField] private Toggle buttonPassive;
    [SerializeField] private Image framePassive;
    [SerializeField] private Text textName;
    [SerializeField] private GameObject objectSelected;
    [SerializeField] private GameObject panelFunction;
    [SerializeField] private Button buttonInfo;
    [SerializeField] private Button buttonEquip;
    [SerializeField] private Button buttonUnequip;
    [SerializeField] private Image iconPassive;
    [SerializeField] private Text textLevelPassive;
    [SerializeField] private HE_PanelListPassive panelListPassive;
    [SerializeField] private GameObject panelLevel;
    [SerializeField] private GameObject panelCard;
    [SerializeField] private Image imageProcess;
    [SerializeField] private Text textNumberCard;
    [SerializeField] private GameObject iconUpgrade;

    [SerializeField] private GameObject panelNew;

    private Passive passive;
    private int level;

    private bool isSelected;

    private bool isClickEquip;

    private RectTransform rectTransform;

    void Awake()
    {
        // Turning the toggle on opens the popup and asks the list to clear other selections,
        // scroll to this row and drop its new marker.
        buttonPassive.onValueChanged.AddListener(OnValueChange);

        buttonInfo.onClick.AddListener(onClickInfo);

        buttonEquip.onClick.AddListener(onClickEquip);

        buttonUnequip.onClick.AddListener(onClickUnEquip);

        rectTransform = GetComponent<RectTransform>();
    }

    private void onClickUnEquip()
    {
        buttonPassive.isOn = false;
        panelFunction.SetActive(false);

        panelListPassive.UnEquipPassive(passive);
    }

    private void onClickEquip()
    {
        // Setting isOn runs OnValueChange before isClickEquip is set, and the popup it opened is
        // then hidden again, so only the wobble remains; if the toggle was already on, no change
        // event fires.
        buttonPassive.isOn = true;
        panelFunction.SetActive(false);
        isClickEquip = true;

        panelListPassive.EquipPassive(passive);
    }

    private void onClickInfo()
    {
        panelFunction.SetActive(false);
        panelListPassive.ShowInfo(passive, level);
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Half-period of the wobble: Update turns the row at _speedRotate, 40 degrees per second, for
    /// 0.2 s and then reverses, so each swing covers about 8 degrees.
    /// </summary>
    float _timeOutAnimSelect = 0.2f;

    float _timeOut;
    float _speedRotate = 40;
    float _direction = 1;
    // Update is called once per frame
    void Update()
    {
        // Starting from Reset with _timeOut 0.2 and _direction 1, the row swings from 0 to about
        // +8 degrees on z and back, repeating between those two angles.
        if(isClickEquip)
        {
            if(_timeOut > 0)
            {
                _timeOut -= Time.deltaTime;

                transform.localEulerAngles += new Vector3(0, 0, _speedRotate * Time.deltaTime * _direction);
            }
            else
            {
                // The frame that finds the timer spent does no rotation; it only reverses
                // direction and reloads the timer.
                _direction = -_direction;

                _timeOut = _timeOutAnimSelect;
            }
        }
    }

    private void OnValueChange(bool isOn)
    {
        panelFunction.SetActive(isOn);

        if(isOn)
        {
            panelListPassive.CancelAllSelectedPassives();

            // The row's anchored y is negated and passed to the list, which uses it to scroll to
            // this row.
            panelListPassive.MoveToPos(-rectTransform.anchoredPosition.y);

            // passive must already have been set by SetPassiveData; if the toggle turned on
            // earlier, passive.ID would dereference null.
            panelListPassive.RemoveFromNew(passive.ID);

            SetNew(false);
        }
    }

    public void SetPassiveData(Passive passive, int levelPassive, HE_PanelListPassive panelListPassive)
    {
        this.panelListPassive = panelListPassive;
        level = levelPassive;
        this.passive = passive;

        textName.text = passive.Name;
        iconPassive.sprite = passive.iconOnButton;
        textLevelPassive.text = level + "";

        // The rarity enum value indexes the configuration arrays, so bt_Rarities and fr_Rarities
        // need an entry for every rarity in use.
        buttonPassive.image.sprite = GameConfigurations.Instance.bt_Rarities[(int)passive.Rarity];
        buttonPassive.group = panelListPassive.GetComponent<ToggleGroup>();
        framePassive.sprite = GameConfigurations.Instance.fr_Rarities[(int)passive.Rarity];

        // Level 0 counts as not unlocked: there is no Equip button, the level and card panels are
        // hidden, and all three images get the gray-scale material.
        buttonEquip.gameObject.SetActive(!isSelected && level > 0);

        panelLevel.SetActive(level != 0);

        panelCard.SetActive(level != 0);

        buttonPassive.image.material = level != 0 ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;
        iconPassive.material = level != 0 ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;
        framePassive.material = level != 0 ? GameConfigurations.Instance.matNormal : GameConfigurations.Instance.matGrayScale;

        int numberCardOwned = DataManager.GetPassiveCard(passive.ID);
        // A requirement of 1 is used from level 13 up, where the table is not read; below that,
        // the need comes from the table at the current level, so level 2 uses
        // numberCardEachLevel[2].
        int numberCardCanUpgrade = 1;

        if (level < 13)
        {
            numberCardCanUpgrade = GameConst.numberCardEachLevel[level];
        }

        int maxLevelUpgrade = GameConst.maxLevelUpgrade[(int)passive.Rarity];

        // At the rarity's max level the bar is full and reads MAX no matter how many cards are
        // owned. Otherwise the fill is owned divided by needed as floats, so 3 of 5 gives 0.6;
        // integer division would give 0. Owning 7 of 5 gives 1.4, which Image clamps to 1.
        if (level == maxLevelUpgrade)
        {
            imageProcess.fillAmount = 1;

            imageProcess.color = GameConfigurations.Instance.colorCardMax;

            textNumberCard.text = "MAX";

            iconUpgrade.SetActive(false);

            buttonInfo.image.sprite = GameConfigurations.Instance.buttonPurpleNoShadow;
            buttonInfo.GetComponentInChildren<Text>(true).text = GameString.INFO;
            buttonInfo.GetComponentInChildren<Text>(true).color = GameConfigurations.Instance.colorOnBlue;
        }
        else
        {
            imageProcess.fillAmount = (float)numberCardOwned / (float)numberCardCanUpgrade;

            imageProcess.color = numberCardOwned >= numberCardCanUpgrade ? GameConfigurations.Instance.colorCardUpgrade : GameConfigurations.Instance.colorCardNormal;

            textNumberCard.text = numberCardOwned + "/" + numberCardCanUpgrade;

            iconUpgrade.SetActive(numberCardOwned >= numberCardCanUpgrade);

            // Once there are enough cards, the Info button turns into a green Upgrade button, but
            // its click still calls ShowInfo.
            if (numberCardOwned >= numberCardCanUpgrade)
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

        // Stops any wobble left from an earlier Equip click, because the data can be refreshed
        // while it is running.
        Reset();
    }

    public void SetNew(bool isNew)
    {
        panelNew.SetActive(isNew);
    }

    /// <summary>
    /// Stores the equipped flag, which SetPassiveData also reads for the Equip button, then updates
    /// the marker and buttons.
    /// </summary>
    public void SetPassiveEquipped(bool isSelected)
    {
        this.isSelected = isSelected;

        RefreshState();
    }

    private void RefreshState()
    {
        Reset();

        objectSelected.SetActive(isSelected);

        buttonEquip.gameObject.SetActive(!isSelected && level > 0);

        buttonUnequip.gameObject.SetActive(isSelected);
    }

    public void OnClickPassive()
    {
        buttonPassive.isOn = true;
    }

    /// <summary>
    /// Setting the toggle off also hides the popup through OnValueChange; the explicit hide covers
    /// the case where the toggle was already off and no event fires.
    /// </summary>
    public void CancelSelected()
    {
        buttonPassive.isOn = false;

        isClickEquip = false;

        panelFunction.SetActive(false);

        Reset();
    }

    /// <summary>
    /// Returns the row to zero rotation and resets the timer and direction to their start values,
    /// so the next Equip click begins a fresh swing.
    /// </summary>
    public void Reset()
    {
        isClickEquip = false;
        _timeOut = _timeOutAnimSelect;
        _direction = 1;

        transform.localEulerAngles = Vector3.zero;
    }
}
