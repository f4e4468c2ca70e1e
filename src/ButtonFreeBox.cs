/*
 * Runs the free chest button. It inherits the enable and pulse behaviour from ButtonMainMenu.
 * SetData disables the button and counts down to Time.time plus the wait. Update calls the base
 * pulse first, then enables the button when time is up. A click opens a wood chest for the user's
 * level, restarts saved entry 0 from now, reloads the controller and starts a new full countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class ButtonFreeBox : ButtonMainMenu
{
    [SerializeField] private Button buttonBox;
    [SerializeField] private SkeletonGraphic skeletonAnimation;
    [SerializeField] private Text textFreeBox;
    [SerializeField] private Text textTimeRemaining;
    [SerializeField] private ButtonBoxController buttonBoxController;

    private float timeToOpen;
    private bool isCountDown;
    private Spine.AnimationState state;

    private void Awake()
    {
        buttonBox.onClick.AddListener(OnClickFreeBox);
    }

    public void SetData(float timeWait)
    {
        // A wait of 0 or less lets the next Update enable the button at once.
        timeToOpen = Time.time + timeWait;
        isCountDown = true;

        state = skeletonAnimation.AnimationState;
        state.ClearTracks();
        state.SetAnimation(0, SpineAnimationName.LootBox.Idle, loop: true);

        EnableButton(false);

    }

    void Start ()
    {
    }

    public override void Update()
    {
        // The base Update is called first so the pulse animation keeps running once the button is
        // enabled.
        base.Update();
        if (!isCountDown)
            return;

        if (timeToOpen <= Time.time)
        {
            EnableButton(true);
            textFreeBox.text = "OPEN NOW";
            textTimeRemaining.text = "FREE";
            isCountDown = false;

            state = skeletonAnimation.AnimationState;
            state.ClearTracks();
            state.SetAnimation(0, SpineAnimationName.LootBox.ShopIdle, loop: true);
        }
        else
        {
            textFreeBox.text = "UNLOCK IN";
            textTimeRemaining.text = TimeUtils.GetTimeString((timeToOpen - Time.time) / 60);
        }
    }


    void OnClickFreeBox()
    {
        // Clicks are ignored while the countdown runs, even though the button also shows as
        // disabled.
        if (isCountDown) return;
        int level = DataManager.GetUserLevel();
        Debug.Log(level);
        PanelOpenBox.Instance().SetData(GameDB.Instance.chestManager.GetChestByType(CHEST_TYPE.WOOD).GetChestData(level));

        GameContext.LoadPlayerChestInfo();
        PlayerChestInfo[] playerChestInfo = GameContext.GetPlayerChestInfo();
        // Entry 0 is the free box. Restarting its start time is what begins the next wait.
        playerChestInfo[0].timeStartUnlock = DateUtils.TimeNow;
        GameContext.SaveChestInfo(playerChestInfo);
        ChestProportion chestInfo = GameDB.Instance.chestManager.GetChestByType(CHEST_TYPE.WOOD);
        buttonBoxController.LoadChestInfo();
        // WaitTime is in minutes, so multiplying by 60 sets the countdown to the full wait in
        // seconds.
        SetData(chestInfo.WaitTime*60);
    }
}
