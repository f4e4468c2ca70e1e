/*
 * Shows one real-money gem pack, starts the store purchase on tap, and plays the reward when
 * OnBuySuccess is called from outside, as PanelShopController.OnBuyGem does. SetData first fills
 * the price with the pack's own text. Init then replaces it with the store price, either at once
 * or later through the purchase controller's init-completed event. The store product id is the
 * configured package name, a dot and the pack's inapp id, used for both the price lookup and the
 * purchase.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ButtonGemPack : MonoBehaviour
{
    [SerializeField] private Button buttonPack;
    [SerializeField] private Text textPackageName;
    [SerializeField] private Image imagePackage;
    [SerializeField] private Text textNumberGem;
    [SerializeField] private Text textPrice;

    [FMODUnity.EventRef]
    public string soundEvent = string.Empty;
    public ShopGemItem packageData;
    
    private void Awake()
    {
        buttonPack.onClick.AddListener(OnClickBuyPack);
    }
    void Start()
    {

    }
    public void Init()
    {
        string price = Singleton<IAPController>.Instance.GetPrice(Syvofen.Config.package_name + "." + packageData.inappConfig.id);
        if (textPrice != null)
            textPrice.text = price;

        Debug.Log("Init Data: " + price);

    }
    public void SetData(ShopGemItem data)
    {
        packageData = data;
        textPackageName.text = packageData.namePackage;
        imagePackage.sprite = packageData.imagePackage;
        textNumberGem.text = "x" + packageData.numberGem;
        textPrice.text = packageData.stringPrice;

        if (Singleton<IAPController>.Instance.IsInitialized())
        {
            Init();
        }
        else
            Singleton<IAPController>.Instance.onInitCompleted += Init;
    }
    private void OnClickBuyPack()
    {
        Singleton<IAPController>.Instance.BuyItem(Syvofen.Config.package_name + "." + packageData.inappConfig.id);
    }

    public void OnBuySuccess()
    {
        SoundUtils.PlaySound(soundEvent, Vector3.zero, 10);
        GameContext.currentPackPos = transform.position;
        // New gem total, e.g. 100 held plus a 50-gem pack gives 150, passed to the animated
        // counter or written directly.
        int gems = DataManager.GetGem();
        gems += packageData.numberGem;
        int iGem = packageData.numberIconGem;
        PanelGem objGem = FindObjectOfType<PanelGem>();
        Transform tranPanelGem = objGem.imageGem;
        if (tranPanelGem != null)
        {
            Singleton<SpawnCurrrency>.Instance.Spawn(GameConfigurations.Instance.gemOnButton, GameContext.currentPackPos, tranPanelGem.position, iGem);
            // The first delay equals the time SpawnCurrrency spends releasing all icons, since it
            // waits TIME_DELAY_SPAWN before each one; the second is one icon's full flight time.
            if (GameDelegate.onGemChangeWithAnim != null)
                GameDelegate.onGemChangeWithAnim(gems, GameConst.TIME_DELAY_SPAWN * iGem, GameConst.TIME_SPAWN + GameConst.TIME_MOVE + GameConst.TIME_DELAYMOVE);
        }
        else
        {
            PlayerData.ChangeGem(gems);
        }
    }
}
