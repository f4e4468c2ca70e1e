/*
 * Shows the saved chest state on the main menu by sending it to the free-box button and the slot
 * buttons. Entry 0 of the player chest array is the free box. Later entries carry a 1-based slot
 * index into buttonBoxes. Each countdown is worked out from the real clock, as DateUtils.TimeNow
 * minus timeStartUnlock, checked against the chest's WaitTime in minutes. The method also
 * schedules local notifications and sets GameContext.forgotOpenBox. Other components call
 * LoadChestInfo again after they change the saved chest data, so every slot is redrawn from
 * storage.
 */
using UnityEngine;

public class ButtonBoxController : MonoBehaviour {
    /// <summary>
    /// Array position i shows the chest whose saved index is i + 1. PanelBoxInfo also reads this
    /// array directly to reset a slot.
    /// </summary>
    [SerializeField] public ButtonBoxMainMenu[] buttonBoxes;
    [SerializeField] private ButtonFreeBox buttonFreeBox;

    private PlayerChestInfo[] playerChestInfo;

	// Use this for initialization
	void Start () {
        // Chest data is read through GameContext, so GameContext must be initialised before
        // LoadChestInfo first runs.
        if (!GameContext.IsInit())
        {
            GameContext.InitData();
        }

        LoadChestInfo();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadChestInfo()
    {
        int numberOpenBox = 0;
        int numberBox = 0;

        Debug.Log("Load Chest Info");
        GameContext.LoadPlayerChestInfo();
        playerChestInfo = GameContext.GetPlayerChestInfo();
        // An empty array returns before any button is touched, so the buttons keep whatever they
        // showed before.
        if (playerChestInfo.Length == 0) return;

        // Example: WaitTime 240 with 3600 s passed gives 240 * 60 - 3600 = 10800 s left, which
        // goes to the free-box button and its notification.
        PlayerChestInfo playerChest = playerChestInfo[0];
        System.DateTime timeStart = playerChest.timeStartUnlock;
        System.TimeSpan passTimeSpan = DateUtils.TimeNow - timeStart;
        ChestProportion chestInfo = GameDB.Instance.chestManager.GetChestByID(playerChest.id);
        float remainingTime = 0;
        if (passTimeSpan.TotalSeconds >= chestInfo.WaitTime * 60)
        {
            remainingTime = 0;
        }
        else
        {
            remainingTime = chestInfo.WaitTime * 60 - (float)passTimeSpan.TotalSeconds;
            ShowNotificationFreeBox(remainingTime);
        }

        buttonFreeBox.SetData(remainingTime);
        
        //Set data ChestFake
        for (int i = 0; i < buttonBoxes.Length; i++)
        {
            // Every slot is first reset to empty. Slots with no saved entry, or whose entry was
            // nulled out, then stay in the "no slot" state.
            buttonBoxes[i].SetData(null, i + 1, -1);
        }

        // The loop starts at 1 because entry 0 is the free box, which was handled above.
        for (int i = 1; i < playerChestInfo.Length; i++)
        {
            playerChest = playerChestInfo[i];
            if (playerChest == null) continue;
            // numberBox counts chests that are still waiting. An unlocking chest whose time has
            // run out is taken off again below.
            numberBox++;
            timeStart = playerChest.timeStartUnlock;
            passTimeSpan = DateUtils.TimeNow - timeStart;
            chestInfo = GameDB.Instance.chestManager.GetChestByID(playerChest.id);

            if (playerChest.isUnlocking)
            {
                if (passTimeSpan.TotalSeconds >= chestInfo.WaitTime * 60)
                {
                    remainingTime = 0;
                    numberBox--;
                }
                else
                {
                    // numberOpenBox counts slots with a countdown still running.
                    numberOpenBox++;
                    remainingTime = chestInfo.WaitTime * 60 - (float)passTimeSpan.TotalSeconds;
                    ShowNotificationMenuBox(chestInfo, remainingTime);
                }
            }
            else
            {
                // -1 means locked and not started. ButtonBoxMainMenu and PanelBoxInfo both test
                // for this exact value.
                remainingTime = -1;
            }

            ChestData data = chestInfo.GetCurrentChestData();
            // The saved index is 1-based, so 1 less is the array position.
            buttonBoxes[(int)(playerChest.index - 1)].SetData(data, playerChest.index, remainingTime);
        }

        // The flag is true only when at least one chest is waiting and none is counting down.
        // Example: two locked chests and no timer gives true.
        if (numberBox > 0 && numberOpenBox == 0)
        {
            GameContext.forgotOpenBox = true;
        }
        else
        {
            GameContext.forgotOpenBox = false;
        }
    }
   
    public void ShowNotificationFreeBox(float timeToOpen)
    {
        if (timeToOpen > 0)
        {
            BaseLocalNotification.CancelNotification(GameConst.NOTI_FREEBOX);
            // The pending notification is cancelled first so only one stays scheduled under this
            // id. It fires 30 s after the expected unlock.
            BaseLocalNotification.Notification(GameConst.NOTI_FREEBOX, System.TimeSpan.FromSeconds(timeToOpen+30), "Boom Arena", GameMessage.OPEN_FREE_BOX);
        }
    }


    public void ShowNotificationMenuBox(ChestProportion chest, float timeToOpen)
    {
        if (timeToOpen > 0)
        {
            BaseLocalNotification.CancelNotification(GameConst.NOTI_MAINMENUBOX);
            // All slot chests share one notification id. With several chests unlocking, only the
            // last one this loop reaches stays scheduled.
            BaseLocalNotification.Notification(GameConst.NOTI_MAINMENUBOX, System.TimeSpan.FromSeconds(timeToOpen + 30), "Boom Arena", string.Format(GameMessage.OPEN_BOX, chest.ChestType));
        }

    }

    public ButtonBoxMainMenu GetBoxUnlocking()
    {
        // Returns the first slot whose countdown is still running, or null when no slot is
        // counting down.
        for (int i = 0; i < buttonBoxes.Length; i++)
        {
            if (buttonBoxes[i].IsUnlocking())
            {
                return buttonBoxes[i];
            }
        }
        return null;
    }
}
