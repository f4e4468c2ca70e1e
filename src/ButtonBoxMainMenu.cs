/*
 * Drives one chest slot on the main menu. SetData takes the chest, the slot's 1-based index and a
 * wait in seconds, where -1 means locked and not started, 0 means ready, and a positive value
 * means time left. A running countdown is stored as a deadline on Unity's Time.time clock. Update
 * redraws the remaining time and the gem price each frame, then switches the slot to its open
 * state once the deadline passes. A click either hands the chest to PanelBoxInfo or opens it and
 * removes its saved entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class ButtonBoxMainMenu : MonoBehaviour
{
    [SerializeField] private Button buttonOpenBox;

    [SerializeField] private GameObject panelNoSlot;
    [SerializeField] private GameObject panelBoxData;

    [SerializeField] private SkeletonGraphic skeletonAnimation;
    [SerializeField] private Text textTapToOpen;

    [SerializeField] private GameObject panelTimeRemaining;
    [SerializeField] private Text textRemaining;

    [SerializeField] private GameObject panelOpenNow;
    [SerializeField] private Text textPriceOpenNow;

    [SerializeField] private GameObject panelBoxTime;
    [SerializeField] private Text textBoxTime;

    [SerializeField] private ButtonBoxController buttonBoxController;

    private ChestData chestData;
    /// <summary>
    /// This is the same value as PlayerChestInfo.index and is used to find this slot's saved entry.
    /// </summary>
    int indexBox;

    Spine.AnimationState animationState;

    /// <summary>
    /// Seconds left when SetData was called, or -1 for a chest that has not started unlocking.
    /// </summary>
    float timeWaiting;
    /// <summary>
    /// The deadline in Time.time seconds, so it is only valid while the app keeps running after
    /// SetData.
    /// </summary>
    float timeToOpen;

    /// <summary>
    /// Once set, this latch stops Update from repeating the open-state switch every frame.
    /// </summary>
    bool isBoxUnlocked;

	// Use this for initialization
	void Start () {
        buttonOpenBox.onClick.AddListener(OnClickOpenBox);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (chestData == null) return;
        if (isBoxUnlocked) return;
        // With timeWaiting 0, timeToOpen equals Time.time at SetData. The first Update then takes
        // the else branch and marks the box as unlocked.
        if (timeWaiting == -1) return;

        if (timeToOpen > Time.time)
        {
            // The remaining time is in minutes. Example: 90 s left is 1.5 min, and with costPerMin
            // 4 the price is ceil(6) = 6.
            float remaining = (timeToOpen - Time.time) / 60;
            textRemaining.text = TimeUtils.GetTimeString(remaining);
            panelOpenNow.SetActive(true);
            textPriceOpenNow.text = Mathf.CeilToInt(remaining * chestData.costPerMin)+string.Empty;
        }
        else
        {
            Debug.Log("Can Open");
            isBoxUnlocked = true;
            panelTimeRemaining.SetActive(false);
            textTapToOpen.gameObject.SetActive(true);
            textTapToOpen.text = "TAP TO OPEN";
            panelOpenNow.SetActive(false);
            buttonOpenBox.image.sprite = GameConfigurations.Instance.spriteBoxUnlock;

            animationState = skeletonAnimation.AnimationState;
            // The idle track is cleared so the looping open animation takes its place at once.
            animationState.ClearTracks();
            animationState.SetAnimation(0, SpineAnimationName.LootBox.ShopOpen, loop: true);
            animationState.Update(0);
        }
    }

    public void SetData(ChestData chestData, int index, float timeWait)
    {
        this.chestData = chestData;
        indexBox = index;
        timeWaiting = timeWait;
        // The latch is reset so a reused slot counts down again.
        isBoxUnlocked = false;

        panelBoxData.SetActive(chestData != null);
        panelNoSlot.SetActive(chestData == null);
        // The normal sprite is put back because Update may have swapped in the unlock sprite for
        // an earlier chest.
        buttonOpenBox.image.sprite = GameConfigurations.Instance.spriteBoxNormal;

        if (chestData != null)
        {
            skeletonAnimation.initialSkinName = chestData.skin;
            // The skeleton is rebuilt with the new skin before the idle animation is set on a
            // fresh AnimationState.
            skeletonAnimation.Initialize(true);
            skeletonAnimation.Update(0);
            animationState = skeletonAnimation.AnimationState;
            animationState.ClearTracks();
            animationState.SetAnimation(0, SpineAnimationName.LootBox.Idle, loop: true);

            

            if (timeWaiting == -1)
            {
                textTapToOpen.gameObject.SetActive(true);
                textTapToOpen.text = "TAP TO UNLOCK";
                panelBoxTime.SetActive(true);
                textBoxTime.text = TimeUtils.GetTimeString(chestData.waitTime);
                panelTimeRemaining.SetActive(false);
            }
            else
            {
                textTapToOpen.gameObject.SetActive(false);
                timeToOpen = Time.time + timeWaiting;
                // timeWaiting is in seconds and costPerMin is per minute. Example: 600 s with
                // costPerMin 3 gives ceil(3 * 600 / 60) = 30.
                int price = Mathf.CeilToInt(chestData.costPerMin * timeWaiting / 60);
                textPriceOpenNow.text = price + string.Empty;
                panelBoxTime.SetActive(false);
                panelTimeRemaining.SetActive(true);
                textRemaining.text = TimeUtils.GetTimeString((timeWaiting / 60));
            }
        }
    }


    public void OnClickOpenBox()
    {
        
        
        if (chestData!=null)
        {
            // PanelBoxInfo gets whether no slot is counting down, and uses it to decide if a timed
            // unlock may start.
            ButtonBoxMainMenu buttonBoxUnlocking = buttonBoxController.GetBoxUnlocking();
            if (timeWaiting == -1)
            {
                PanelBoxInfo.Instance().SetData(indexBox, chestData, timeWaiting, false, buttonBoxUnlocking == null);  
            }
            else if (timeWaiting == 0 || isBoxUnlocked)
            {
                PanelOpenBox.Instance().SetData(chestData);
                GameContext.LoadPlayerChestInfo();
                PlayerChestInfo[] chestInfos = GameContext.GetPlayerChestInfo();
                for (int i = 0; i < chestInfos.Length; i++)
                {
                    if (chestInfos[i] != null && chestInfos[i].index == indexBox)
                    {
                        // The entry is set to null rather than removed, so the other entries keep
                        // their array positions, including the free box at 0.
                        chestInfos[i] = null;
                    }              
                }
                GameContext.SaveChestInfo(chestInfos);
                // LoadChestInfo redraws every slot from the saved data, and then this slot sets
                // itself empty.
                buttonBoxController.LoadChestInfo();
                SetData(null, indexBox, -1);
            }
            else
            {
                // The panel gets the seconds still left, worked out from the deadline, so its gem
                // price matches this slot's.
                PanelBoxInfo.Instance().SetData(indexBox, chestData, timeToOpen - Time.time, false, buttonBoxUnlocking == null);                               
            }            
        }
    }

    public bool IsUnlocking()
    {
        // True only while a countdown is running. Locked (-1), ready (0) and expired boxes all
        // return false.
        return !isBoxUnlocked && timeWaiting > 0;
    }
}
