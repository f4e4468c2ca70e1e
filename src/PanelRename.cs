/*
 * Renames the player. Names shorter than three characters after trimming are rejected with a
 * message; otherwise the name is stored, flagged as renamed, shown in textPlayerName, and the box
 * closes through BaseBox.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelRename : BaseBox
{
    public InputField inputFieldName;
    public Button buttonName;
    public Text textPlayerName;
    void Start()
    {
        buttonName.onClick.AddListener(SetPlayerName);
    }
    private void SetPlayerName()
    {
        string name = inputFieldName.text.Trim();

        if (name.Length < 3)
        {
            ConfirmBox.Init(false).AddOkMessage("Not Valid Name");
        }
        else
        {
            DataManager.PlayerName = name;
            DataManager.IsRename = true;
            textPlayerName.text = name; 
            OnClickCloseButton();
        }
    }
}
