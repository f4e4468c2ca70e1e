/*
 * Singleton that runs the in-battle HUD. In training mode it shows the quit button, and in other
 * modes it shows the avatar panel. It toggles the minimap and the shooting joystick when the radar
 * or control setting changes, and it sets the visibility, fill and side of a countdown widget. In
 * training, Escape first goes to the open box; otherwise it asks to quit to the lobby, and
 * confirming ends the match, disconnects from Photon and loads the lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : Singleton<GUIManager> 
{
    public GameObject HUD_All;
    public GameObject HUD_Cotroller;
    public MinimapObjectController miniMap;
    public GameObject buttonMoveController;
    public ButtonSkillManager buttonSkillManager;
    public GameObject buttonMoving;
    public GameObject buttonSkills;
    public GameObject buttonSpecialSkill;
    public GameObject buttonShoot;
    public ButtonAbility buttonAbility;
    public PanelAvatarController panelAvatarController;
    public AutoDisable panelTakeDamgage;
    public GameObject shootingJoystick;
    public Transform runePlayerSide;
    public Transform runeEnemySide;
    public Transform panelNotification;
    #region INSPECTOR

    [Sirenix.OdinInspector.BoxGroup("UI")]
    public Button button_quitGame;

    [Sirenix.OdinInspector.BoxGroup("UI Countdown")]
    public GameObject cd_Object;
    [Sirenix.OdinInspector.BoxGroup("UI Countdown")]
    public Image cd_image;
    [Sirenix.OdinInspector.BoxGroup("UI Countdown")]
    public Image cd_process;
    [Sirenix.OdinInspector.BoxGroup("UI Countdown")]
    public Text cd_text;
    [Sirenix.OdinInspector.BoxGroup("UI Countdown")]
    public Image flagPlayer;
    [Sirenix.OdinInspector.BoxGroup("UI Countdown")]
    public Image flagEnemy;
    #endregion
    [HideInInspector]
    public bool Permission_CanBackToLobby = true;
    private void Awake()
    {
        // These handlers are added in Awake and removed in OnDestroy. Without the removal, the
        // static delegates would keep calling into this destroyed object.
        GameDelegate.onControlChanged += ControlChanged;
        GameDelegate.onRadarChange += RadarChanged;
        // Training mode shows the quit button and hides the avatar panel; any other mode does the
        // reverse.
        button_quitGame.gameObject.SetActive(PvPGameConfig.PvP_current_gameMode.GameMode == PvPManager.PvPGameMode.TRAINING);
        panelAvatarController.gameObject.SetActive(!(PvPGameConfig.PvP_current_gameMode.GameMode == PvPManager.PvPGameMode.TRAINING));
		button_quitGame.onClick.AddListener(OnButtonQuitGameClick);
    }

	void OnButtonQuitGameClick()

    {
        QuitToLobby();
    }




    private void OnEnable()
    {
    }

    void RadarChanged()
    {
        bool isRadarOn = DataManager.IsRadarOn;
        miniMap.gameObject.SetActive(isRadarOn);
    }

    void ControlChanged()
    {
        bool isJoystickOn = DataManager.IsJoystickOn;
        shootingJoystick.gameObject.SetActive(isJoystickOn);
        // With the joystick on, touch aiming in InputController is turned off, so only one way of
        // aiming is active at a time.
        InputController.Instance.isUsingMouse = !isJoystickOn;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Escape is handled only in training mode, and only while GameContext has not disabled it.
        if(PvPGameConfig.PvP_current_gameMode.GameMode != PvPManager.PvPGameMode.TRAINING)
        {
            return;
        }
        if (GameContext.isDisableEscape)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // An active open box takes the Escape press itself. Only when there is no such box
            // does Escape lead to the quit prompt.
            if (BaseBox.currentBaseBox != null && BaseBox.currentBaseBox.gameObject.activeInHierarchy)
            {
                BaseBox.currentBaseBox.OnEscapePress();
            }
            else
            {
                QuitToLobby();
            }
           
        }
    }

    void QuitToLobby()
    {
        // The quit button and Escape both go through here, so clearing this flag blocks both.
        if (!Permission_CanBackToLobby) return;

        // Only the Yes callback leaves the battle: it ends the match, disconnects, then loads the
        // lobby. No does nothing.
        ConfirmBox.Init(false).AddMessageYesNo("Are you sure you want to exit Battle?", (o) =>
        {
            PhotonPvPManager.Instance.EndGame();
            PhotonNetwork.Disconnect();
            GameContext.LoadLevelAsyn("LobbyGame", true, true);
        },null, (o) => { },null,"Yes","No");
    }

    private void OnDestroy()
    {
        GameDelegate.onRadarChange -= RadarChanged;
        GameDelegate.onControlChanged -= ControlChanged;
    }
    /// <summary>
    /// Use for Control the UI show up
    /// </summary>
    /// <param name="active"></param>
    public void SetCountDownObject(bool active, bool changeText, bool changeSprite, string text, Sprite sprite)
    {
        // Text and sprite change only when their flags are true; with a flag false, the matching
        // argument is ignored and the current value stays.
        cd_Object.SetActive(active);
        if (changeText)
            cd_text.text = text;
        if (changeSprite)
            cd_image.sprite = sprite;
    }
    /// <summary>
    /// Use for control the process of CountDown
    /// </summary>
    /// <param name="percent"></param>
    public void SetCountDownPercent(float percent)
    {
        // fillAmount runs from 0 to 1, so 0.25 shows a quarter of the ring.
        cd_process.fillAmount = percent;
    }
    /// <summary>
    /// Use for Change the side of the count down Object
    /// </summary>
    /// <param name="isMyTeam"></param>
    public void SetRunSide(bool isMyTeam)
    {
        // On the ally side the widget sits at the player marker, with the ally ring filling
        // counterclockwise. On the enemy side it uses the enemy marker, with the enemy ring
        // filling clockwise.
        cd_Object.transform.position = isMyTeam ? runePlayerSide.transform.position : runeEnemySide.transform.position;
        cd_process.sprite = isMyTeam ? GameConfigurations.Instance.allyCircle : GameConfigurations.Instance.enemyCircle;
        cd_process.fillClockwise = !isMyTeam;
    }

    public void ResetAll()
    {
        buttonAbility.ResetActive();
        buttonSkillManager.ResetActive();
        // This expects buttonShoot to carry a SkillJoystick. It resets the ability button, the
        // skill buttons through their manager, and the shoot joystick together.
        buttonShoot.GetComponent<SkillJoystick>().ResetJoystick();
    }
}
