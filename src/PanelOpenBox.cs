/*
 * Runs the chest-opening popup. SetData rolls the chest's contents with RandomCard.Calculate for
 * the player's level, credits gems, gold and cards to DataManager at once, spawns one CardInBox
 * per reward and lays them out on a grid. StartOpenBox plays the open animation, whose completion
 * starts the animator's MoveBox state. Once OnMoveBoxCompleted runs, each mouse click flies the
 * current card away and reveals the next until none remain. Then all cards move to their grid
 * spots, GetCardNew is raised and the close button appears; canOpenNewCard gates clicks during
 * these animations, and OnDisable destroys the cards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine;

public class PanelOpenBox : BaseBox
{
    /// <summary>
    /// Lazy singleton: the first call instantiates the PopupManager prefab, and every call
    /// reactivates it, which reruns OnEnable.
    /// </summary>
    public static PanelOpenBox Instance()
    {
        if (_instance == null)
        {
            PopupManager pm = PopupManager.Instance;
            _instance = Instantiate(pm.panelOpenBox);
        }
        _instance.gameObject.SetActive(true);
        return _instance;
    }
    [FMODUnity.EventRef] public string soundOpen = string.Empty;
    [FMODUnity.EventRef] public string soundCardFly = string.Empty;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Spine.Unity.SkeletonAnimation skeletonAnimation;
    [SerializeField]
    private GameObject effectOpenChest;
    [SerializeField]
    private CardInBox cardPrefab;
    [SerializeField]
    private CardInBox[] cards;
    [SerializeField]
    private Transform cardHolder;
    [SerializeField]
    private Transform newCardHolder;
    [SerializeField]
    private float cardPaddingX;
    [SerializeField]
    private float cardPaddingY;
    [SerializeField]
    private float cardOffsetX;
    [SerializeField]
    private float cardOffsetY;
    [SerializeField]
    private Vector3[] endPos;
    [SerializeField]
    private Button buttonClose;
    [SerializeField]
    private GameObject textEnd;
    [SerializeField]
    private TextMesh textNumberItem;
    [SerializeField]
    private PanelCardInboxInfo panelCardInfo;
    [SerializeField]
    private ParticleSystem legendaryEffect;
    /// <summary>
    /// This is true only between reveal steps; Update ignores clicks while it is false.
    /// </summary>
    private bool canOpenNewCard;
    /// <summary>
    /// Index of the next card to reveal; cards before it have already been shown.
    /// </summary>
    private int indexCard = 0;
    private CardInBox currentCard;
    private ChestData chestData;
    private int numberCardType = 0;
    private int totalCard;
    private static PanelOpenBox _instance;
    public int numberRow = 2;
    public int numberColumn = 0;
    private void Awake()
    {
        this.GetComponent<Canvas>().worldCamera = Camera.main;
    }
    void Start()
    {
    }

    public void SetData(ChestData chestData)
    {
        this.chestData = chestData;
        effectOpenChest.transform.localPosition = chestData.offsetEffect;
        skeletonAnimation.initialSkinName = chestData.skin;
        skeletonAnimation.Initialize(true);
        skeletonAnimation.Update(0);
        Spine.AnimationState animationState = skeletonAnimation.AnimationState;
        animationState.ClearTracks();
        animationState.SetAnimation(0, SpineAnimationName.LootBox.ShopIdle, false);
        totalCard = chestData.totalCard;
        // These counters reset so a reused instance starts again from the first card.
        numberCardType = 0;
        indexCard = 0;
        ChestContent[] content = new ChestContent[0];
        int[] numberGet = new int[0];
        RandomCard.Calculate(chestData, DataManager.GetUserLevel(), ref content, ref numberGet);
        System.Collections.Generic.List<CardInBox> listCard = new System.Collections.Generic.List<CardInBox>();
        // Gems and gold become their own cards ahead of the rolled cards, and are credited here,
        // before the box is opened.
        if (chestData.gem > 0)
        {
            CardInBox item = SimplePool.Spawn<CardInBox>(cardPrefab);
            item.transform.parent = cardHolder;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(.7f, .7f, 1f);
            item.SetGem(chestData.gem);
            int gem = DataManager.GetGem();
            DataManager.SetGem(gem + chestData.gem);
            GameDelegate.onGemChange();
            listCard.Add(item);
        }
        if (chestData.gold > 0)
        {
            CardInBox item = SimplePool.Spawn<CardInBox>(cardPrefab);
            item.transform.parent = cardHolder;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(.7f, .7f, 1f);
            item.SetGold(chestData.gold);
            // Gold is passed as the new total, not the increase: 200 owned plus a 50-gold chest
            // sends 250.
            int gold = DataManager.GetGold() + chestData.gold;
            PlayerData.ChangeGold(gold);
            listCard.Add(item);
        }
        System.Collections.Generic.List<int> listIdCardSkillNew = DataManager.ListCardSkillNew;
        System.Collections.Generic.List<int> listIdCardPassiveNew = DataManager.ListCardPassiveNew;
        System.Collections.Generic.List<int> listIdCardWeaponNew = DataManager.ListCardWeaponNew;
        for (int i = 0; i < content.Length; i++)
        {
            CardInBox item = SimplePool.Spawn<CardInBox>(cardPrefab);
            item.transform.parent = cardHolder;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(.7f, .7f, 1f);
            // content and numberGet are parallel arrays: numberGet[i] is how many copies of
            // content[i] were rolled.
            item.SetData(content[i].TypeID, content[i].Type, numberGet[i]);
            if (content[i].Type == CARD_TYPE.PASSIVE)
            {
                int passive = DataManager.GetPassiveCard(content[i].TypeID);
                int level = DataManager.GetPassiveLevel(content[i].TypeID);
                // Level 0 means the card was not owned yet. It is unlocked at level 1, flagged new
                // on its item and added to the new list once; a second stack of it in the same box
                // then sees level 1 and is not flagged.
                if (level == 0)
                {
                    DataManager.SetPassiveLevel(content[i].TypeID, 1);
                    item.SetNew(true);
                    if (!listIdCardPassiveNew.Contains(content[i].TypeID))
                    {
                        listIdCardPassiveNew.Add(content[i].TypeID);
                    }
                }
                else
                {
                    item.SetNew(false);
                }
                // The owned count grows by the rolled amount whether or not the card was new.
                DataManager.SetPassiveCard(content[i].TypeID, passive + numberGet[i]);
            }
            else if (content[i].Type == CARD_TYPE.SKILL)
            {
                int skill = DataManager.GetSkillCard(content[i].TypeID);
                int level = DataManager.GetSkillLevel(content[i].TypeID);
                if (level == 0)
                {
                    DataManager.SetSkillLevel(content[i].TypeID, 1);
                    item.SetNew(true);
                    if (!listIdCardSkillNew.Contains(content[i].TypeID))
                    {
                        listIdCardSkillNew.Add(content[i].TypeID);
                    }
                }
                else
                {
                    item.SetNew(false);
                }
                DataManager.SetSkillCard(content[i].TypeID, skill + numberGet[i]);
            }
            else if (content[i].Type == CARD_TYPE.WEAPON)
            {
                int weapon = DataManager.GetWeaponCard(content[i].TypeID);
                int level = DataManager.GetWeaponLevel(content[i].TypeID);
                if (level == 0)
                {
                    DataManager.SetWeaponLevel(content[i].TypeID, 1);
                    item.SetNew(true);
                    if (!listIdCardWeaponNew.Contains(content[i].TypeID))
                    {
                        listIdCardWeaponNew.Add(content[i].TypeID);
                    }
                }
                else
                {
                    item.SetNew(false);
                }
                DataManager.SetWeaponCard(content[i].TypeID, weapon + numberGet[i]);
            }
            listCard.Add(item);
        }
        textNumberItem.text = "" + listCard.Count;
        cards = listCard.ToArray();
        // Fewer than 4 rewards fit on one row; otherwise they are split over two rows, with the
        // column count rounded up.
        if (cards.Length < 4)
        {
            this.numberRow = 1;
        }else
         {
            this.numberRow = 2;
        }
        numberColumn = Mathf.CeilToInt(cards.Length * 1.0f / numberRow) ;
        
        // The offsets centre the grid on the holder. With 5 cards there are 2 rows and 3 columns,
        // so cardOffsetX = -cardPaddingX and cardOffsetY = 0.5*cardPaddingY, and card 4 lands at
        // (0, -0.5*cardPaddingY), the middle of the bottom row.
        cardOffsetX = (1f - numberColumn) / 2 * cardPaddingX;
        cardOffsetY = (numberRow - 1f) / 2 * cardPaddingY;
        endPos = new Vector3[cards.Length];
        // With no rewards this loop never runs, so the zero column count is never used as a
        // divisor.
        for (int i = 0; i < cards.Length; i++)
        {
            endPos[i] = new Vector3(cardOffsetX + (i % numberColumn) * cardPaddingX, cardOffsetY - (i / numberColumn) * cardPaddingY, 0f);
            cards[i].SetIndex(i, cards.Length, this, newCardHolder, endPos[i]);
        }
        DataManager.ListCardPassiveNew = listIdCardPassiveNew;
        DataManager.ListCardSkillNew = listIdCardSkillNew;
        DataManager.ListCardWeaponNew = listIdCardWeaponNew;
        // The badge count is the total of all three lists, which may still hold cards marked new
        // by earlier boxes; PanelMenuController shows it once GetCardNew fires.
        int numberNew = listIdCardPassiveNew.Count + listIdCardSkillNew.Count + listIdCardWeaponNew.Count;
        DataManager.NumberNew = numberNew;
    }

    /// <summary>
    /// Hides the info panel and stops its counter; the arguments do not change what it does.
    /// </summary>
    internal void HideCardInfo(int id, CARD_TYPE type, int amount)
    {
        panelCardInfo.gameObject.SetActive(false);
        panelCardInfo.StopCount();
    }

    internal void ShowCardInfo(int id, CARD_TYPE type, int amount)
    {
        panelCardInfo.gameObject.SetActive(true);
        panelCardInfo.SetDataCardData(id, type, amount);
        panelCardInfo.StartCount();
    }

    public void SetCardInfo(int id, CARD_TYPE type, int amount)
    {
        panelCardInfo.SetDataCardData(id, type, amount);
    }

    public void SetGem(int amount)
    {
        panelCardInfo.SetGem(amount);
    }

    public void SetGold(int amount)
    {
        panelCardInfo.SetGold(amount);
    }

    public void ShowGem(int amount)
    {
        panelCardInfo.gameObject.SetActive(true);
        panelCardInfo.SetGem(amount);
        panelCardInfo.StartCount();
    }

    public void ShowGold(int amount)
    {
        panelCardInfo.gameObject.SetActive(true);
        panelCardInfo.SetGold(amount);
        panelCardInfo.StartCount();
    }
    /// <summary>
    /// Resets the end-of-opening UI so each showing starts with the effect, close button and end
    /// text hidden.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        effectOpenChest.SetActive(false);
        buttonClose.gameObject.SetActive(false);
        textEnd.SetActive(false);
    }
    void Update()
    {
        if (!canOpenNewCard)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            GetCardInBox();
        }
    }
    private void GetCardInBox()
    {
        // Clicks are blocked first, so a fast double click cannot start two reveals.
        canOpenNewCard = false;
        Spine.AnimationState animationState = skeletonAnimation.AnimationState;
        animationState.ClearTracks();
        animationState.SetAnimation(0, SpineAnimationName.LootBox.GetCard, false);
        GetCard();
        // indexCard is checked before OpenNewCard advances it. So the click after the final reveal
        // flies that card and then ends the opening.
        if (cards != null && indexCard < cards.Length)
        {
            StartCoroutine(IEOpenCard());
        }
        else
        {
            StartCoroutine(IEEndOpenBox());
        }
    }
    /// <summary>
    /// Flies the current card away and plays its sound; with no current card it does nothing.
    /// </summary>
    public void GetCard()
    {
        if (currentCard != null)
        {
            currentCard.GetCard();
            SoundUtils.PlaySound(soundCardFly, Vector3.zero, 10f);
        }
    }	
    /// <summary>
    /// The next card is revealed 0.3 s after the box's GetCard animation starts, and clicks are
    /// accepted again 0.5 s later.
    /// </summary>
    IEnumerator IEOpenCard()
    {
        yield return new WaitForSeconds(.3f);
        OpenNewCard();
        yield return new WaitForSeconds(.5f);
        canOpenNewCard = true;
    }
    private void OpenNewCard()
    {
        if (indexCard < cards.Length)
        {
            // Post-increment: after revealing the first of 5 cards, indexCard is 1 and the counter
            // reads 4.
            currentCard = cards[indexCard++];
            currentCard.GetComponent<Animator>().enabled = true;
        }
        textNumberItem.text = "" + (cards.Length - indexCard);
    }
    /// <summary>
    /// Repeated calls while the particles are playing do not restart them.
    /// </summary>
    public void ShowLegendaryEffect()
    {
        if (!legendaryEffect.isPlaying)
        {
            legendaryEffect.Play();
        }
    }
    public void StartOpenBox()
    {
        Spine.AnimationState animationState = skeletonAnimation.state;
        animationState.ClearTracks();
        animationState.AddAnimation(0, SpineAnimationName.LootBox.Open, false, 0);
        // Complete fires for every finished track entry, so HandleAnimationEnd filters for the
        // Open animation by name.
        animationState.Complete += HandleAnimationEnd;
        SoundUtils.PlaySound(soundOpen, Vector3.zero, 10f);
    }
    IEnumerator IEShowEffect()
    {
        yield return new WaitForSecondsRealtime(.5f);
        effectOpenChest.SetActive(true);
    }
    private void HandleAnimationEnd(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name.Equals(SpineAnimationName.LootBox.Open))
        {
            StartMoveBox();
        }
    }
    public void StartMoveBox()
    {
        this.animator.Play("MoveBox", 0);
    }
    /// <summary>
    /// Enables clicks and at once runs the first step, which reveals the first card.
    /// </summary>
    public void OnMoveBoxCompleted()
    {
        effectOpenChest.SetActive(true);
        canOpenNewCard = true;
        GetCardInBox();
    }
    /// <summary>
    /// Cards move to their grid spots 0.3 s in, and the new-card event and close button follow 0.3
    /// s after that.
    /// </summary>
    IEnumerator IEEndOpenBox()
    {
        canOpenNewCard = false;
        yield return new WaitForSeconds(.3f);
        EndOpenBox();
        yield return new WaitForSeconds(.3f);
        // The event is checked for null because it may have no subscribers.
        if (GameContext.GetCardNew != null)
        {
			GameContext.GetCardNew();
		}
        buttonClose.gameObject.SetActive(true);
        textEnd.SetActive(true);
    }
    private void EndOpenBox()
    {
        this.animator.Play("EndOpenBox", 0);
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].MoveToEndPos();
        }
    }
    /// <summary>
    /// Cards are destroyed rather than returned to SimplePool, and the escape lock is cleared so
    /// PanelMenuController handles Escape again.
    /// </summary>
    private void OnDisable()
    {
        if (cards != null && cards.Length > 0)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                Destroy(cards[i].gameObject);
            }
        }
        cards = null;
        GameContext.isDisableEscape = false;
    }
}
