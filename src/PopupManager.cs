/*
 * Gives access to one asset that holds the popup panel prefabs. It is loaded from Resources at
 * "Data/PopupManager" the first time Instance is read, then cached in a static field.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    private static PopupManager _instance;
    public PanelPackInfo panelPackInfo;
    public PanelBoxInfo panelBoxInfo;
    public PanelOpenBox panelOpenBox;
    public PanelEndGameBox panelEndGameBox;
    public PanelSetting panelSettingMenu;
    public PanelSetting panelSettingIngame;
    public PanelUserLevelUp panelUserLevelUp;

    public static PopupManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Resources.Load returns null when the asset is missing. The cache then stays null
                // and the load is tried again on the next access.
                _instance = Resources.Load<PopupManager>("Data/PopupManager");
                Debug.Log("<color=red>LOAD GAMEDB</color>");
            }
            return _instance;
        }
    }
}
