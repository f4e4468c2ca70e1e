/*
 * Controls the main menu's five bottom tabs: each toggle shows or hides its panel and label.
 * Escape closes the top popup, asks to quit from the lobby, or returns to the lobby from any other
 * tab. Awake leaves for the loading scene until PlayFab data is ready. Otherwise it wires the
 * toggles, prepares the shop, may show the starter-pack popup and subscribes to card events.
 * OnCardUpdate and OnCardNew read counts from DataManager to drive the upgrade and new badges, and
 * run once at startup so the badges match saved state.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Concurrent;

public class PanelMenuController : MonoBehaviour
{
    [SerializeField]
    private HE_PanelHeroEquipment panelEquipController;
    [SerializeField]
    public LB_PanelLobbyController panelLobbyController;
    [SerializeField]
    private PanelShopController panelShopController;
    [SerializeField]
    private PanelClanController panelClanController;
    [SerializeField]
    private PanelRankController panelRankController;
    public Toggle buttonEquip;
    public Toggle buttonLobby;
    public Toggle buttonShop;
    public Toggle buttonClan;
    public Toggle buttonRank;
    public Text textEquip;
    public Text textLobby;
    public Text textShop;
    public Text textClan;
    public Text textRank;
    [SerializeField]
    public GameObject notiNew;
    [SerializeField]
    public GameObject notiMain;
    
    [SerializeField]
    public GameObject notiUpgrade;
    [SerializeField]
    private Text textNotiNew;
    [SerializeField]
    private Text textNotiUpgrade;

    public GameObject panelCompleteFirstMatch;
    private void Awake()
    {        
        //Custom FPS 
        Application.targetFrameRate = 300;
        if (!SoundUtils.isInit) {
            SoundUtils.Init();
        }
        // Without loaded data nothing below can work, so the scene is swapped and the rest of
        // Awake is skipped.
        if (!PlayfabController.isInitData) {
            SceneManager.LoadScene("LoadingScreen");
            return;
        }
        DataManager.PlayerName = DataManager.PlayerName;
        SingletonClass< PlayfabController>.Instance.UpdateUserTitleDisplayName(DataManager.PlayerName);
        GameContext.isLoadLoobyGame = true;
        // This is set before the listeners are added, so turning the lobby on here does not run
        // OnButtonLobbyChange.
        buttonLobby.isOn = true;
        buttonEquip.onValueChanged.AddListener(OnButtonEquipChange);
        buttonLobby.onValueChanged.AddListener(OnButtonLobbyChange);
        buttonShop.onValueChanged.AddListener(OnButtonShopChange);
        buttonRank.onValueChanged.AddListener(OnButtonRankChange);
        buttonClan.onValueChanged.AddListener(OnButtonClanChange);
        panelShopController.Awake();
        // The completion popup appears only after tutorial step 2 is done and while the starter
        // pack has not been taken.
        if (DataManager.IsCompleleTut(2) && !DataManager.IsGetStarterPack)
        {
            SimplePool.Spawn(panelCompleteFirstMatch);
		}
        GameContext.GetCardUpdate += OnCardUpdate;
        GameContext.GetCardNew += OnCardNew;
		OnCardUpdate();
        OnCardNew(); 
    }
    private void OnCardUpdate()
    {

        int numberUpgrade = DataManager.NumberUpgrade;
        // Each badge widget is optional: a null reference is skipped, and the badge hides when the
        // count is zero.
        if (notiUpgrade != null)
        {
            notiUpgrade.SetActive(numberUpgrade > 0);
        }
        if (textNotiUpgrade != null)
        {
            textNotiUpgrade.text = "" + numberUpgrade;
        }
    }
    private void OnCardNew()
    {
        int numberNew = DataManager.NumberNew;
        if (notiNew != null)
        {
            notiNew.SetActive(numberNew > 0);
        }
        if (textNotiNew != null)
        {
            textNotiNew.text = "" + numberNew;
        }
    }

    public void OnButtonShopChange(bool arg0)
    {
        // Writing back the value the toggle already has raises no new event, so calling this
        // handler from code, as Update does for the lobby, does not recurse.
        buttonShop.isOn = arg0;
        panelShopController.gameObject.SetActive(arg0);
        textShop.gameObject.SetActive(arg0);
    }
    private void OnButtonLobbyChange(bool arg0)
    {
        buttonLobby.isOn = arg0;
        panelLobbyController.gameObject.SetActive(arg0);
        textLobby.gameObject.SetActive(arg0); 
    }
    public void OnButtonEquipChange(bool arg0)
    {
        buttonEquip.isOn = arg0;
        textEquip.gameObject.SetActive(arg0);
        panelEquipController.gameObject.SetActive(arg0);
    }
    
     private void OnButtonClanChange(bool arg0)
    {
        buttonClan.isOn = arg0;
        textClan.gameObject.SetActive(arg0);
        panelClanController.gameObject.SetActive(arg0);
    }
    private void OnButtonRankChange(bool arg0)
    {
        buttonRank.isOn = arg0;
        textRank.gameObject.SetActive(arg0);
        panelRankController.gameObject.SetActive(arg0);
    }

    public void Update()
    {
        // While this flag is set, Escape is ignored entirely; PanelOpenBox clears it when
        // disabled.
        if (GameContext.isDisableEscape)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The order matters: an active popup consumes Escape first, then the lobby asks to
            // quit, and any other tab falls back to the lobby.
            if (BaseBox.currentBaseBox != null && BaseBox.currentBaseBox.gameObject.activeInHierarchy)
            {
                BaseBox.currentBaseBox.OnEscapePress();
            }else if (panelLobbyController.gameObject.activeInHierarchy)
            {
                ConfirmBox.Init(true).AddMessageYesNo("Are you sure you want to exit <color=yellow>Boom Arena</color>?",
                    OnQuitGame, null, null, null, "Yes", "No");

            }
            else
            {
                OnButtonLobbyChange(true);
            }
        }
    }

    private void OnQuitGame(object obj)
    {
        Application.Quit();
    }

    /// <summary>
    /// These three helpers switch only the equip, lobby and shop panels; they touch neither the
    /// toggles and labels nor the clan and rank panels.
    /// </summary>
    public void ChangeToPanelEquip()
    {
        panelEquipController.gameObject.SetActive(true);
        panelLobbyController.gameObject.SetActive(false);
        panelShopController.gameObject.SetActive(false);
    }
    public void ChangeToPanelShop()
    {
        panelEquipController.gameObject.SetActive(false);
        panelLobbyController.gameObject.SetActive(false);
        panelShopController.gameObject.SetActive(true);
    }
    public void ChangeToPanelLobby()
    {
        panelEquipController.gameObject.SetActive(false);
        panelLobbyController.gameObject.SetActive(true);
        panelShopController.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        GameContext.GetCardUpdate -= OnCardUpdate;
    }
}
