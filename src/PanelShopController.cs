/*
 * Builds the shop's scrolling list from the item database and scrolls it to the chest, gem or gold
 * section on request. Awake installs OnOpenShopToBuy as GameDelegate.onOpenShop, which lets pack
 * buttons and popups ask the shop to jump to a section. Start spawns one pooled button for each
 * database entry under the matching container. OnBuyGem passes a completed store purchase on to
 * the gem buttons whose inapp id matches.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelShopController : MonoBehaviour
{
    [SerializeField] private ButtonBoxPack buttonBoxPrefab;
    [SerializeField] private Transform boxContainer;

    [SerializeField] private ButtonGemPack buttonGemPrefab;
    [SerializeField] private Transform gemContainer;

    [SerializeField] private ButtonCoinPack buttonCoinPrefab;
    [SerializeField] private Transform coinContainer;

    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform content;

    [Header("Panel Container")]
    [SerializeField] private RectTransform panelBox;
    [SerializeField] private RectTransform panelGem;
    [SerializeField] private RectTransform panelCoin;

    [Header("List Generate")]
    [SerializeField] private ButtonBoxPack[] boxPacks;
    [SerializeField] private ButtonGemPack[] gemPacks;
    [SerializeField] private ButtonCoinPack[] coinPacks;

    [SerializeField] private PanelMenuController panelMenuController;

    private ShopItemManager itemManager;
    private float canvasHeight;
    private float contentHeight;

    public void Awake()
    {
        // Plain assignment, not +=, so only the most recently awakened shop receives open
        // requests.
        GameDelegate.onOpenShop = OnOpenShopToBuy;
    }
    void Start()
    {
        GenerateItems();
        canvasHeight = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y;
    }

    void Update()
    {

    }

    public void GenerateItems()
    {
        itemManager = GameDB.Instance.shopItemManager;

        // The array keeps one slot per box item; items above the player's level leave their slot
        // null, so indexes still line up with itemManager.boxItems.
        boxPacks = new ButtonBoxPack[itemManager.boxItems.Length];
        for (int i = 0; i < itemManager.boxItems.Length; i++)
        {
            if (itemManager.boxItems[i].levelUnlock <= DataManager.GetUserLevel())
            {
                boxPacks[i] = SimplePool.Spawn<ButtonBoxPack>(buttonBoxPrefab);
                // Setting parent keeps the world position, so the local scale and position of the
                // pooled object are reset afterwards.
                boxPacks[i].transform.parent = boxContainer;
                boxPacks[i].transform.localScale = Vector3.one;
                boxPacks[i].transform.localPosition = Vector3.zero;
                boxPacks[i].SetData(itemManager.boxItems[i]);
            }
        }
        gemPacks = new ButtonGemPack[itemManager.gemItems.Length];
        for (int i = 0; i < itemManager.gemItems.Length; i++)
        {
            gemPacks[i] = SimplePool.Spawn<ButtonGemPack>(buttonGemPrefab);
            gemPacks[i].transform.parent = gemContainer;
            gemPacks[i].transform.localScale = Vector3.one;
            gemPacks[i].transform.localPosition = Vector3.zero;
            gemPacks[i].SetData(itemManager.gemItems[i]);
        }
        coinPacks = new ButtonCoinPack[itemManager.coinItems.Length];
        for (int i = 0; i < itemManager.coinItems.Length; i++)
        {
            coinPacks[i] = SimplePool.Spawn<ButtonCoinPack>(buttonCoinPrefab);
            coinPacks[i].transform.parent = coinContainer;
            coinPacks[i].transform.localScale = Vector3.one;
            coinPacks[i].transform.localPosition = Vector3.zero;
            coinPacks[i].SetData(itemManager.coinItems[i]);
        }
    }

    public void MoveToBox()
    {
        panelMenuController.OnButtonShopChange(true);
        // Target content y is the negated anchored y minus half the section height; e.g. y -800
        // and height 400 give 800 - 200 = 600.
        MoveContent(-panelBox.anchoredPosition.y - panelBox.sizeDelta.y / 2);
    }
    public void MoveToGem()
    {
        panelMenuController.OnButtonShopChange(true);
        MoveContent(-panelGem.anchoredPosition.y - panelGem.sizeDelta.y / 2);
    }
    public void MoveToCoin()
    {
        panelMenuController.OnButtonShopChange(true);
        MoveContent(-panelCoin.anchoredPosition.y - panelCoin.sizeDelta.y / 2);
    }

    private void MoveContent(float pos)
    {
        // Tweens over 0.2 seconds, with snapping on so the position lands on whole values.
        content.DOAnchorPosY(pos, 0.2f, true);
    }

    public void OnOpenShopToBuy(string type)
    {
        panelMenuController.OnButtonShopChange(true);
        // The type is matched case-insensitively, so "Gem" and "GEM" both work; any other text
        // only calls OnButtonShopChange.
        switch (type.ToUpper())
        {
            case "GEM":
                MoveToGem();
                break;
            case "GOLD":
                MoveToCoin();
                break;
            case "CHEST":
                MoveToBox();
                break;
        }
    }
    public void OnBuyGem(string id)
    {
        for (int i = 0; i < gemPacks.Length; i++)
        {
            // Every matching button is credited, not just the first; gemPacks must already be
            // filled by GenerateItems.
            if (gemPacks[i].packageData.inappConfig.id.Equals(id))
            {
                gemPacks[i].OnBuySuccess();
            }
        }
    }
}
