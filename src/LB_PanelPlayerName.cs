/*
 * Shows either the player's name or PlayFab ID, chosen by ShowMode, and opens the rename panel
 * unless DataManager reports that the name was already changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class LB_PanelPlayerName : MonoBehaviour
{

    public enum SHOWMODE
    {
        Name,
        PlayfabID,
    }

    public SHOWMODE ShowMode;
    public Text textPlayerName;

    public GameObject panelRename;

    // Use this for initialization
    void Start()
    {
        // Read once in Start, so later changes to the name or ID are not picked up by this text.
        switch (ShowMode)
        {
            case SHOWMODE.Name:
                textPlayerName.text = DataManager.PlayerName;
                break;
            case SHOWMODE.PlayfabID:
                textPlayerName.text = DataManager.UserPlayfabID;
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickRename()
    {
        if (DataManager.IsRename)
        {
            ConfirmBox.Init(false).AddMessageYes("You've already changed your name", null, null, "OK");
        }
        else
        {
            panelRename.SetActive(true);
        }
    }
}
