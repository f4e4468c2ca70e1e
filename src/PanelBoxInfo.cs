/*
 * Popup that shows a chest's contents with one action button. Instance() creates the panel from
 * the PopupManager prefab the first time, then reuses and reactivates it. SetData picks the
 * action. In the shop it is a gold or gem purchase. For a locked slot it is starting a timed
 * unlock, or paying gems when another slot is already counting. For a slot with time left it is
 * paying gems for the rest, with a live countdown. A click plays the "Disappear" animation, and
 * OnCompleteDisappear runs the chosen action. The gem and gold actions spend currency, clear the
 * slot's saved entry and refresh the menu through ButtonBoxController.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class PanelBoxInfo : BaseBox {

    [SerializeField] private SkeletonGraphic imageLootBox;
    [SerializeField] private Button buttonUnlock;
    [SerializeField] private Image iconCurrency;
    [SerializeField] private Text textUnlock;
    [SerializeField] private Text textPrice;
    [SerializeField] private Text textBoxName;
    [SerializeField] private Text textGold;

    [SerializeField] private Text textCard;

    [SerializeField] private GameObject panelTimeRemaining;
    [SerializeField] private Text textTimeRemaining;

    [SerializeField] private GameObject[] panelCards;
    [SerializeField] private Text[] textNumberCards;

    private ChestData boxInfo;
    /// <summary>
    /// The slot's 1-based index. The actions touch saved chests only when it is greater than 0.
    /// </summary>
    public int indexBox;
    float timeWaiting;
    /// <summary>
    /// The deadline on the Time.time clock. It is used only while isCountDown is true.
    /// </summary>
    float timeToUnlock;
    bool isInShop;
    bool isCountDown;
    /// <summary>
    /// Update recalculates this while counting, so the amount charged follows the time still left.
    /// </summary>
    int gemPrice;
    int goldPrice;

    System.Action actionOpenBox;
    /// <summary>
    /// This reference is never assigned in the inspector. RefreshBoxData looks it up on first use,
    /// before UnlockByGem or UnlockByGold reads buttonBoxes.
    /// </summary>
    ButtonBoxController buttonBoxController;

    static PanelBoxInfo _instance;

    public static PanelBoxInfo Instance()
    {
        // One shared instance is made from the prefab and kept in a static field for later calls.
        if (_instance == null)
            _instance = Instantiate<PanelBoxInfo>(PopupManager.Instance.panelBoxInfo);

        _instance.gameObject.SetActive(true);

        return _instance;
    }

    // Use this for initialization
    void Start () {
        buttonUnlock.onClick.AddListener(OnClickOpenButton);
    }
	
	// Update is called once per frame
	void Update () {
        if (!isCountDown)
            return;

        // Example: 150 s left with costPerMin 2 gives 2.5 * 2 = 5 gems.
        if (timeToUnlock > Time.time)
        {
            System.TimeSpan ts = System.TimeSpan.FromSeconds(timeToUnlock - Time.time);
            textTimeRemaining.text = TimeUtils.GetTimeString(ts);

            gemPrice = Mathf.CeilToInt((timeToUnlock - Time.time) / 60 * boxInfo.costPerMin);            
            textPrice.text = gemPrice + string.Empty;
        }
        else
        {
            // When time runs out, the panel switches to an "OPEN NOW" state with the gem action.
            panelTimeRemaining.SetActive(false);
            isCountDown = false;
            buttonUnlock.image.sprite = GameConfigurations.Instance.greenButton;
            iconCurrency.sprite = GameConfigurations.Instance.gemOnButton;
            textUnlock.text = "OPEN NOW";
            textUnlock.color = GameConfigurations.Instance.colorOnGreen;
            textPrice.text = "0";
            actionOpenBox = UnlockByGem;
        }

	}

    public void SetData(int index, ChestData boxInfo, float timeWait, bool isInShop, bool canUnlockByTime)
    {
        this.boxInfo = boxInfo;
        indexBox = index;
        // A timeWait of -1 gives a deadline in the past, but isCountDown stays false for that
        // case, so the deadline is never read.
        timeToUnlock = timeWait + Time.time;
        this.isInShop = isInShop;
        gemPrice = boxInfo.gemPrice;
        goldPrice = boxInfo.goldPrice;
        timeWaiting = timeWait;
        isCountDown = false;

        // Underscores in the chest type name are shown as spaces.
        textBoxName.text = boxInfo.type.ToString().Replace('_', ' ');

        Debug.Log("Can unlock By Time:" + canUnlockByTime);
        Debug.Log("Price: Gold " + boxInfo.goldPrice + "-Gem " + boxInfo.gemPrice);
        Debug.Log("timeWait: " + timeWait);

        imageLootBox.initialSkinName = boxInfo.skin;
        imageLootBox.Initialize(true);
        imageLootBox.Update();
        Spine.AnimationState state = imageLootBox.AnimationState;
        state.ClearTracks();
        // Open plays once, and idle is queued to loop after it.
        state.SetAnimation(0, SpineAnimationName.LootBox.ShopOpen, loop: false);
        state.AddAnimation(0, SpineAnimationName.LootBox.Idle, loop: true, delay: 0);

        // The gold range shown is ±10% of the chest's gold, cut to whole numbers. Example: 105
        // shows as 94 - 115.
        int goldMin = (int)(boxInfo.gold * 0.9f);
        int goldMax = (int)(boxInfo.gold * 1.1f);
        textGold.text = $"{goldMin} - {goldMax}";
        textCard.text = $"x{boxInfo.totalCard}";
        // Rarity values are percentages of totalCard, rounded down. Example: rare 25 of 10 cards
        // gives 2.5, which shows as 2. A count of 0 hides that row.
        int rareNumber = Mathf.FloorToInt(boxInfo.rare * boxInfo.totalCard / 100.0f);
        int epicNumber = Mathf.FloorToInt(boxInfo.epic * boxInfo.totalCard / 100.0f);
        int legendaryNumber = Mathf.FloorToInt(boxInfo.legendary * boxInfo.totalCard / 100.0f);
        panelCards[0].SetActive(rareNumber > 0);
        textNumberCards[0].text = $"X{rareNumber}";
        panelCards[1].SetActive(epicNumber > 0);
        textNumberCards[1].text = $"X{epicNumber}";
        panelCards[2].SetActive(legendaryNumber > 0);
        textNumberCards[2].text = $"X{legendaryNumber}";

        if (isInShop)
        {            
            Debug.Log("Price: Gold " + boxInfo.goldPrice + "-Gem " + boxInfo.gemPrice);
            buttonUnlock.image.sprite = GameConfigurations.Instance.greenButton;
            textUnlock.text = "OPEN";
            textUnlock.color = GameConfigurations.Instance.colorOnGreen;
            panelTimeRemaining.SetActive(false);

            // Both prices are checked. When both are positive, the gem branch runs last, so gems
            // win.
            if (boxInfo.goldPrice > 0)
            {
                iconCurrency.sprite = GameConfigurations.Instance.goldOnButton;
                actionOpenBox = UnlockByGold;
                textPrice.text = $"{goldPrice}";
            }               

            if (boxInfo.gemPrice > 0)
            {
                iconCurrency.sprite = GameConfigurations.Instance.gemOnButton;
                actionOpenBox = UnlockByGem;
                textPrice.text = $"{gemPrice}";
            }

        }
        else 
        {            
            if (timeWait == -1)
            {
                // canUnlockByTime is true when no other slot is counting down, so only one timed
                // unlock runs at a time.
                if (canUnlockByTime)
                {
                    Debug.Log("Set unlock by time");
                    buttonUnlock.image.sprite = GameConfigurations.Instance.yellowButton;
                    iconCurrency.sprite = GameConfigurations.Instance.timeOnButton;
                    textUnlock.text = "START UNLOCK";
                    textUnlock.color = GameConfigurations.Instance.colorOnYellow;
                    textPrice.text = TimeUtils.GetTimeString(boxInfo.waitTime);

                    actionOpenBox = UnlockByTime;
                    panelTimeRemaining.SetActive(false);                    
                    // waitTime is in minutes here. Example: 180 min with costPerMin 2 gives 360
                    // gems.
                    gemPrice = Mathf.CeilToInt(boxInfo.waitTime* boxInfo.costPerMin);

                }
                else
                {
                    Debug.Log("Set unlock by gem");
                    buttonUnlock.image.sprite = GameConfigurations.Instance.greenButton;
                    iconCurrency.sprite = GameConfigurations.Instance.gemOnButton;
                    textUnlock.text = "OPEN NOW";
                    textUnlock.color = GameConfigurations.Instance.colorOnGreen;                    
                    gemPrice = Mathf.CeilToInt(boxInfo.waitTime * boxInfo.costPerMin);
                    textPrice.text = $"{gemPrice}";

                    actionOpenBox = UnlockByGem;
                    panelTimeRemaining.SetActive(false);
                }                                
            }
            else if (timeWait > 0)
            {
                buttonUnlock.image.sprite = GameConfigurations.Instance.greenButton;
                iconCurrency.sprite = GameConfigurations.Instance.gemOnButton;
                textUnlock.text = "OPEN NOW";
                textUnlock.color = GameConfigurations.Instance.colorOnGreen;
                // timeWait is in seconds, so it is divided by 60 to match the per-minute cost.
                gemPrice = Mathf.CeilToInt((timeWait / 60) * boxInfo.costPerMin);
                textPrice.text = $"{gemPrice}";

                actionOpenBox = UnlockByGem;
                panelTimeRemaining.SetActive(true);
                isCountDown = true;
            }
        }        
    }

    void UnlockByGem()
    {
        CloseCurrentBox();

        int gemDataServer = DataManager.GetGem();

        // When funds run short, nothing is spent and the out-of-gem popup is shown.
        if (gemDataServer >= gemPrice)
        {
            gemDataServer -= gemPrice;            
            DataManager.SetGem(gemDataServer);
            PanelOpenBox.Instance().SetData(boxInfo);
            GameDelegate.onGemChange();


            // Shop purchases have no saved slot, so only slot chests remove their entry.
            if (indexBox > 0)
            {
                GameContext.LoadPlayerChestInfo();
                PlayerChestInfo[] chestInfos = GameContext.GetPlayerChestInfo();
                for (int i = 0; i < chestInfos.Length; i++)
                {
                    // Every entry with this index is set to null, which keeps the other array
                    // positions in place.
                    if (chestInfos[i] != null && chestInfos[i].index == indexBox)
                    {
                        chestInfos[i] = null;
                    }
                }
                GameContext.SaveChestInfo(chestInfos);
                RefreshBoxData();
                // The slot is reset to empty directly after the full reload. The array position is
                // the index minus 1.
                buttonBoxController.buttonBoxes[indexBox - 1].SetData(null, indexBox, -1); 
            }
        }
        else
        {
            GameContext.PopupOutOfGem();
        }
    }

    void UnlockByGold()
    {
        CloseCurrentBox();

        int gold = DataManager.GetGold();
        if (gold >= goldPrice)
        {
            gold -= goldPrice;
            // ChangeGold receives the new total, not the amount spent.
            PlayerData.ChangeGold(gold);
            PanelOpenBox.Instance().SetData(boxInfo);

            if (indexBox > 0)
            {
                GameContext.LoadPlayerChestInfo();
                PlayerChestInfo[] chestInfos = GameContext.GetPlayerChestInfo();
                for (int i = 0; i < chestInfos.Length; i++)
                {
                    if (chestInfos[i] != null && chestInfos[i].index == indexBox)
                    {
                        chestInfos[i] = null;
                    }
                }
                GameContext.SaveChestInfo(chestInfos);
                RefreshBoxData();
                buttonBoxController.buttonBoxes[indexBox - 1].SetData(null, indexBox, -1);
            }
        }
        else
        {
            GameContext.PopupOutOfGold();
        }
    }

    void UnlockByTime()
    {
        CloseCurrentBox();
        GameContext.LoadPlayerChestInfo();
        PlayerChestInfo[] chestInfos = GameContext.GetPlayerChestInfo();
        // Only the first matching entry is marked and saved. With no match, nothing is saved.
        for (int i = 0; i < chestInfos.Length; i++)
        {
            if (chestInfos[i] != null && chestInfos[i].index == indexBox)
            {
                // The start time is saved instead of a deadline, so ButtonBoxController can work
                // out the remaining time from the real clock.
                chestInfos[i].isUnlocking = true;
                chestInfos[i].timeStartUnlock = DateUtils.TimeNow;                
                GameContext.SaveChestInfo(chestInfos);
                RefreshBoxData();
                return;
            }
        }
    }

    void RefreshBoxData()
    {
        if (buttonBoxController == null)
        {
            buttonBoxController = FindObjectOfType<ButtonBoxController>();
        }

        buttonBoxController.LoadChestInfo();
    }

    void OnClickOpenButton()
    {
        // The action waits until OnCompleteDisappear, after the closing animation.
        GetComponent<Animator>().Play("Disappear", 0);
    }

    void OnCompleteDisappear()
    {
        // This runs whatever action SetData or Update last assigned to actionOpenBox.
        if (actionOpenBox != null)
        {
            actionOpenBox();
        }
    }
}
