/*
 * Popup that shows a coin pack or a card pack and buys it with in-game currency. One instance is
 * created lazily from the PopupManager prefab and reused. Each SetCoinPackInfo or SetCardPackInfo
 * call rewires the buy button so only that pack type's handler runs. Coin packs are priced in
 * gems, while card packs use gems or gold according to buyWithGem. When gems run short, a confirm
 * box offers to jump to the shop's gem section through GameDelegate.onOpenShop.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelPackInfo : BaseBox {
    [SerializeField] private Button buttonBuy;
    [SerializeField] private Text textNamePackage;
    [SerializeField] private Image iconPack;
    [SerializeField] private Text textAmount;
    [SerializeField] private Image imageCurrency;
    [SerializeField] private Text textPrice;

    private ShopCoinItem coinData;
    private CardShopItem cardData;

    [FMODUnity.EventRef]
    public string soundEvent = string.Empty;

    private static PanelPackInfo _instance;

    /// <summary>
    /// Calling this also shows the popup, because it re-activates the shared instance every time,
    /// not just on creation.
    /// </summary>
    public static PanelPackInfo Instance()
    {
        if (_instance == null)
        {
            PopupManager instance = PopupManager.Instance;
            _instance = Instantiate(instance.panelPackInfo);
        }
        _instance.gameObject.SetActive(true);
        return _instance;
    }
    public void SetCoinPackInfo(ShopCoinItem coinData)
    {
        this.coinData = coinData;
        // Clearing first stops a handler from an earlier card pack also firing when the reused
        // popup now shows a coin pack.
        buttonBuy.onClick.RemoveAllListeners();
        buttonBuy.onClick.AddListener(OnBuyGold);
        textNamePackage.text = coinData.namePackage;
        iconPack.sprite = coinData.imagePackage;
        textAmount.text = "x" + coinData.numberCoin;
        imageCurrency.sprite = GameConfigurations.Instance.gemOnButton;
        textPrice.text = coinData.numberGemPrice + "";
    }
    public void SetCardPackInfo(CardShopItem cardData)
    {
        this.cardData = cardData;
        buttonBuy.onClick.RemoveAllListeners();
        buttonBuy.onClick.AddListener(OnBuyCard);
        textNamePackage.text = cardData.name;
        iconPack.sprite = cardData.image;
        textAmount.text = "x" + cardData.amount;
        imageCurrency.sprite = cardData.buyWithGem ? GameConfigurations.Instance.gemOnButton : GameConfigurations.Instance.goldOnButton;
        // Price and icon follow the card's currency; e.g. buyWithGem true with gemPrice 30 shows
        // 30 beside the gem icon.
        textPrice.text = (cardData.buyWithGem ? cardData.gemPrice : cardData.goldPrice) + "";
    }


    private void OnBuyCard()
    {
        int gold = DataManager.GetGold();
        int gem = DataManager.GetGem();
        if (cardData.buyWithGem)
        {
            // The balance is deducted only when it covers the price; e.g. 50 gems against a 30-gem
            // card leaves 20 and grants the cards.
            if (gem >= cardData.gemPrice)
            {
                gem -= cardData.gemPrice;
                DataManager.SetGem(gem);
                GameDelegate.onGemChange();
                OnBuyCardSuccessfully();
            }
            else
            {
                ConfirmBox.Init().AddMessageYesWithClose("You're out of gems. Go to shop to get some more!", (obj) =>
                    {
                        OnOpenShopGem(obj);
                    }, null, "Go to Shop");
            }
        }
        else
        {
            if (gold >= cardData.goldPrice)
            {
            }
        }
    }
    private void OnOpenShopGem(object obj)
    {
        GameDelegate.onOpenShop("Gem");
    }
    private void OnOpenShopGold(object obj)
    {
        GameDelegate.onOpenShop("Gold");
    }
    private void OnBuyCardSuccessfully()
    {
        // Adds the pack amount to the saved count for this card type and id; e.g. 3 owned plus an
        // amount of 2 stores 5.
        switch (cardData.type)
        {
            case CARD_TYPE.PASSIVE:
                int pCard = DataManager.GetPassiveCard(cardData.id);
                pCard += cardData.amount;
                DataManager.SetPassiveCard(cardData.id, pCard);
                break;
            case CARD_TYPE.SKILL:
                int skillCard = DataManager.GetSkillCard(cardData.id);
                skillCard += cardData.amount;
                DataManager.SetSkillCard(cardData.id, skillCard);
                break;
            case CARD_TYPE.WEAPON:
                int wCard = DataManager.GetWeaponCard(cardData.id);
                wCard += cardData.amount;
                DataManager.SetWeaponCard(cardData.id, wCard);
                break;
        }
    }

    public void OnBuyGold()
    {
        int gem = DataManager.GetGem();
        int money = DataManager.GetGold();
        // The check is inclusive, so a player holding exactly the price can still buy.
        if (gem >= coinData.numberGemPrice)
        {
            SoundUtils.PlaySound(soundEvent, Vector3.zero, 10);
            gem -= coinData.numberGemPrice;
            money += coinData.numberCoin;
            PlayerData.ChangeGem(gem);

            // The flying-coin animation runs only when a coin panel is on screen; otherwise the
            // new gold total is written directly.
            PanelCoin objGold = FindObjectOfType<PanelCoin>();
            Transform tranPanelGold = objGold != null ? objGold.imageCoin : null;
            if (tranPanelGold != null)
            {
                // The icon count grows with pack size: more than 10000 coins gives 20 icons, more
                // than 1000 gives 10, and anything else gives 5; e.g. 5000 coins gives 10.
                int iGold = 5;
                if (coinData.numberCoin > 10000)
                {
                    iGold = 20;
                }else if(coinData.numberCoin > 1000)
                {
                    iGold = 10;
                }
                Singleton<SpawnCurrrency>.Instance.Spawn(GameConfigurations.Instance.goldOnButton, GameContext.currentPackPos, tranPanelGold.position, iGold);
                // The delay matches the spawner's total release time for iGold icons, so the
                // counter starts after the last icon has left.
                if (GameDelegate.onGoldChangeWithAnim != null)
                    GameDelegate.onGoldChangeWithAnim(money, GameConst.TIME_DELAY_SPAWN * iGold, GameConst.TIME_SPAWN + GameConst.TIME_MOVE + GameConst.TIME_DELAYMOVE);
            }
            else
            {
                Debug.Log("panel coin null");
                PlayerData.ChangeGold(money);
            }
            OnClickCloseButton();
            Debug.Log("BUY COIN PACK SUCCESSFULLY!");
        }
        else
        {
            ConfirmBox.Init().AddMessageYesWithClose("You're out of gems. Go to shop to get some more!", (obj) =>
                {
                    OpenShopGem(obj);
                }, null, "Go to Shop");
        }
    }
    void OpenShopGem(object obj)
    {
        CloseCurrentBox();
        GameDelegate.onOpenShop("Gem");
    }
}
