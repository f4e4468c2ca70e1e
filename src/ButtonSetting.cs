/*
 * Opens a settings panel when the attached Button is clicked. It shows the menu instance when
 * isMenu is ticked in the Inspector, and the in-game instance otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RequireComponent makes Unity add a Button with this script, so the GetComponent in Awake finds
/// one.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonSetting : MonoBehaviour
{
    Button button;
    [SerializeField] bool isMenu;
    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClickButtonSetting);
    }

    private void OnClickButtonSetting()
    {
        if(isMenu)
        {
            PanelSetting.InstanceMenu();
        }
        else
        {
            PanelSetting.InstanceIngame();
        }
       
    }
}
