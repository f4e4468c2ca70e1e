/*
 * Runs one skin entry in a hero's skin list. SetSkinData reads ownership and price, then shows
 * either a buy button with a gem or gold price or an apply button. Tapping the entry previews the
 * skin through the list. Buying asks for confirmation, then takes the currency, records ownership
 * and swaps buy for apply. Apply hides its own button and passes the skin to the list, which can
 * update the marker through SetApplySkin or SetSkinSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonSkin : MonoBehaviour
{
    [Header("GUI")]
    [SerializeField]
    private Button buttonSkin;

    [SerializeField]
    private Image iconSkin;

    [SerializeField]
    private GameObject iconSelectSkin;

    [SerializeField]
    private Text textSkinInfo;

    [SerializeField]
    private Button buttonBuy;

    [SerializeField]
    private Text textPrice;

    [SerializeField]
    private Image iconCurrency;

    [SerializeField]
    private Button buttonApply;

    private HE_PanelListSkin panelListSkin;

    private int idHero;

    private HeroSkin heroSkin;

    /// <summary>
    /// Cached when the data is set and raised after a purchase; SetApplySkin needs it, so unowned
    /// skins never show apply or the marker.
    /// </summary>
    private bool isOwnSkin;

    private void Awake()
    {
        buttonSkin.onClick.AddListener(OnClickSkin);
        buttonBuy.onClick.AddListener(OnClickBuySkin);
        buttonApply.onClick.AddListener(OnClickApplySkin);
    }

    private void OnClickSkin()
    {
        panelListSkin.TrySkin(heroSkin);
    }

    private void OnClickApplySkin()
    {
        buttonApply.gameObject.SetActive(false);
        panelListSkin.ApplySkin(heroSkin);
    }

    private void OnClickBuySkin()
    {
        ConfirmBox.Init(true)
            .AddMessageYesNo("Are you sure you want to buy this skin?",
                e => { OnBuySkin(); });
    }

    /// <summary>
    /// A gem price takes precedence over a gold price. The new balance is passed as a total: 500
    /// gems and a price of 300 calls ChangeGem(200). Short funds open a popup and return before
    /// ownership is recorded.
    /// </summary>
    private void OnBuySkin()
    {
        var gem = DataManager.GetGem();
        var gold = DataManager.GetGold();
        if (heroSkin.priceGem > 0)
        {
            if (gem >= heroSkin.priceGem)
            {
                gem -= heroSkin.priceGem;
                PlayerData.ChangeGem(gem);
            }
            else
            {
                GameContext.PopupOutOfGem();
                return;
            }
        }
        else if (heroSkin.priceGold > 0)
        {
            if (gold >= heroSkin.priceGold)
            {
                gold -= heroSkin.priceGold;
                PlayerData.ChangeGold(gold);
            }
            else
            {
                GameContext.PopupOutOfGold();
                return;
            }
        }

        // Also reached when both prices are zero, which records ownership without charging
        // anything.
        DataManager.SetOwnSkin(idHero, heroSkin.ID);
        isOwnSkin = true;
        buttonBuy.gameObject.SetActive(false);
        buttonApply.gameObject.SetActive(true);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetSkinData(int idHero, HeroSkin skin, HE_PanelListSkin panelListSkin)
    {
        this.panelListSkin = panelListSkin;
        heroSkin = skin;
        this.idHero = idHero;
        iconSkin.sprite = heroSkin.iconSkin;
        textSkinInfo.text = heroSkin.heroSkinName;
        isOwnSkin = DataManager.IsOwnSkin(idHero, skin.ID);
        buttonBuy.gameObject.SetActive(!isOwnSkin);
        buttonApply.gameObject.SetActive(isOwnSkin);

        // If both prices are zero, the price text and currency icon keep whatever they held
        // before.
        if (skin.priceGem > 0)
        {
            iconCurrency.sprite =(GameConfigurations.Instance.gemOnButton);
            textPrice.text = skin.priceGem + string.Empty;
        }
        else if (skin.priceGold > 0)
        {
            iconCurrency.sprite = (GameConfigurations.Instance.goldOnButton);
            textPrice.text = skin.priceGold + string.Empty;
        }
    }

    /// <summary>
    /// Apply shows for owned skins that are not applied; the marker shows only for the owned,
    /// applied skin.
    /// </summary>
    public void SetApplySkin(bool isApplied)
    {
        buttonApply.gameObject.SetActive(isOwnSkin && !isApplied);
        iconSelectSkin.SetActive(isOwnSkin && isApplied);
    }

    public void SetSkinSelected(bool isSelected)
    {
        iconSelectSkin.SetActive(isSelected);
    }
}
