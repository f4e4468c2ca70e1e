/*
 * A settings popup with two variants, one for the menu and one for in-game, each created lazily
 * once and kept in its own static field. Every toggle button flips a flag, writes it to
 * DataManager, applies any side effect and redraws its label. The in-game variant also has radar
 * and control toggles, which notify listeners through GameDelegate. OnStart reads the stored flags
 * so the labels match the saved state each time.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class PanelSetting : BaseBox
{
    [SerializeField] Button buttonSound;
    [SerializeField] Button buttonMusic;

    [SerializeField] Text textSound;
    [SerializeField] Text textMusic;

    [SerializeField] GameObject imageDisableSound;
    [SerializeField] GameObject imageDisableMusic;

    bool isSoundOn;
    bool isMusicOn;

    /// <summary>
    /// One cached instance per variant, so repeated opens reuse the same object and do not stack
    /// new copies.
    /// </summary>
    private static PanelSetting _instanceMenu;
    private static PanelSetting _instanceIngame;

    public bool isInGame;
    [SerializeField, ShowIf("isInGame", true)] Button buttonRadar;
    [SerializeField, ShowIf("isInGame", true)] Button buttonControl;
    [SerializeField, ShowIf("isInGame", true)] Text textRadar;
    [SerializeField, ShowIf("isInGame", true)] GameObject imageDisableRadar;

    bool isRadarOn;
    bool isControlOn;


    /// <summary>
    /// Rich-text suffixes added after each label: cyan "ON" and grey "OFF".
    /// </summary>
    string textOn = " <color=" + "cyan" + ">" + "ON" + "</color>";
    string textOff = " <color=" + "grey" + ">" + "OFF" + "</color>";

    public static PanelSetting InstanceMenu()
    {
        // A destroyed Unity object compares equal to null, so a destroyed panel is instantiated
        // again from the prefab.
        if (_instanceMenu == null)
        {
            var popupManager = PopupManager.Instance;
            // The prefab comes from the PopupManager asset, so that asset must have
            // panelSettingMenu assigned.
            _instanceMenu = Instantiate(popupManager.panelSettingMenu);
        }
        _instanceMenu.gameObject.SetActive(true);
        return _instanceMenu;
    }

    public static PanelSetting InstanceIngame()
    {
        if (_instanceIngame == null)
        {
            var popupManager = PopupManager.Instance;
            _instanceIngame = Instantiate(popupManager.panelSettingIngame);
        }
        _instanceIngame.gameObject.SetActive(true);
        return _instanceIngame;
    }

    private void Awake()
    {
        buttonSound.onClick.AddListener(OnClickButtonSound);
        buttonMusic.onClick.AddListener(OnclickButtonMusic);
        // The radar and control buttons are only shown in the Inspector when isInGame is set, so
        // they are only wired for the in-game variant.
        if(isInGame)
        {
            buttonRadar.onClick.AddListener(OnClickButtonRadar);
            buttonControl.onClick.AddListener(OnClickButtonControl);
        }      
    }
    protected override void OnStart()
    {
        base.OnStart();
        isSoundOn = DataManager.IsSoundOn;
        isMusicOn = DataManager.IsMusicOn;

        // Radar and control flags are read for both variants, but only the in-game one uses them.
        isRadarOn = DataManager.IsRadarOn;
        isControlOn = DataManager.IsJoystickOn;
        RefreshStateMusic();
        RefreshStateSound();
        if(isInGame)
        {
            // Control has no label, so only the radar state needs a redraw here.
            RefreshStateRadar();
        }
    }

    void RefreshStateMusic()
    {
        imageDisableMusic.SetActive(!isMusicOn);
        // The label is the GameString text, then " :", then the coloured ON or OFF suffix.
        textMusic.text = GameString.MUSIC + " :" + (isMusicOn ? textOn : textOff);
    }

    private void RefreshStateSound()
    {
        imageDisableSound.SetActive(!isSoundOn);
        textSound.text = GameString.SOUND + " :" + (isSoundOn ? textOn : textOff);
    }

    private void RefreshStateRadar()
    {
        imageDisableRadar.SetActive(!isRadarOn);
        textRadar.text = GameString.RADAR + " :" + (isRadarOn ? textOn : textOff);
    }

    private void OnclickButtonMusic()
    {
        // The flag is flipped and saved first, then music is switched in SoundUtils, then the
        // label is redrawn.
        isMusicOn = !isMusicOn;
        DataManager.IsMusicOn = isMusicOn;
        if (isMusicOn)
        {
            SoundUtils.EnableMusic();
        }
        else
        {
            SoundUtils.DisableMusic();
        }
        RefreshStateMusic();
    }

    void OnClickButtonSound()
    {
        isSoundOn = !isSoundOn;
        DataManager.IsSoundOn = isSoundOn;
        if(isSoundOn)
        {
            SoundUtils.EnableSound();
        }
        else
        {
            SoundUtils.DisaleSound();
        }
        RefreshStateSound();
    }

    void OnClickButtonRadar()
    {
        isRadarOn = !isRadarOn;
        DataManager.IsRadarOn = isRadarOn;
        // Invoking a delegate with no subscribers would throw, hence the null check.
        if(GameDelegate.onRadarChange!=null)
        {
            GameDelegate.onRadarChange.Invoke();
        }
        RefreshStateRadar();
    }

    /// <summary>
    /// Unlike the other toggles, this one has no label to refresh. It only saves the flag and
    /// notifies onControlChanged listeners.
    /// </summary>
    void OnClickButtonControl()
    {
        isControlOn = !isControlOn;
        DataManager.IsJoystickOn = isControlOn;
        if(GameDelegate.onControlChanged!=null)
        {
            GameDelegate.onControlChanged.Invoke();
        }
    }
}
