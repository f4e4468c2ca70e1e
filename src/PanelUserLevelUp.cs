/*
 * Shows the rewards unlocked at a new user level as a lazily created popup. Instance() creates the
 * popup from PopupManager's prefab on first use and activates it. SetLevelUp then lists every
 * chest content unlocked at exactly that level and reveals up to six pooled cards one by one.
 * Escape stays disabled and the close button hidden until the reveal ends. Disabling the popup
 * restores escape, runs OnClosePanel and returns the cards to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelUserLevelUp : MonoBehaviour
{
    [SerializeField] Text textLevel;
    [SerializeField] Transform cardContainer;
    [SerializeField] Button buttonClose;
    [SerializeField] PanelCardUnlock cardUnlockPrefab;
    [SerializeField] GameObject objectFullCard;
    [SerializeField] float timeDelaySpawnCard;
    [SerializeField] HE_PanelSkillInfo panelInfo;

    private static PanelUserLevelUp _instance;
    public Action OnClosePanel;
    private PanelCardUnlock[] panelCards;
    private List<ChestContent> listChestContent = new List<ChestContent>();

    /// <summary>
    /// Activates the popup on every call, so OnEnable runs each time it is reopened from a hidden
    /// state.
    /// </summary>
    public static PanelUserLevelUp Instance()
    {
        if (_instance == null)
        {
            PopupManager m = PopupManager.Instance;
            _instance = Instantiate<PanelUserLevelUp>(m.panelUserLevelUp);
        }
        _instance.gameObject.SetActive(true);
        return _instance;
    }
    /// <summary>
    /// Hides the close button until SetLevelUp or the card reveal shows it again.
    /// </summary>
    private void OnEnable()
    {
        GameContext.isDisableEscape = true;
        buttonClose.gameObject.SetActive(false);
        GetComponent<Canvas>().worldCamera = Camera.main;
    }
    void Start()
    {
        buttonClose.onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// When no content unlocks at this level, the full-card object is shown and the panel can be
    /// closed at once.
    /// </summary>
    public void SetLevelUp(int levelUp)
    {
        textLevel.text = levelUp + string.Empty;

        listChestContent.Clear();
        ChestContent[] chestContent = GameDB.Instance.chestContentManager.chestContents;
        for (int i = 0; i < chestContent.Length; i++)
        {
            if (chestContent[i].UserLevelUnlock == levelUp)
            {
                listChestContent.Add(chestContent[i]);
            }
        }
        if (listChestContent.Count == 0)
        {
            objectFullCard.SetActive(true);
            buttonClose.gameObject.SetActive(true);
        }
        else
        {
            objectFullCard.SetActive(false);
            StartCoroutine(IESpawnCardUnlock());
        }
    }
    /// <summary>
    /// Opens the info panel with the item's current level, looked up by TypeID in the table
    /// matching the card type; other types open the panel unchanged.
    /// </summary>
    public void ShowCardInfo(ChestContent content)
    {
        Debug.Log("Show Card Level");
        panelInfo.gameObject.SetActive(true);
        if (content.Type == CARD_TYPE.PASSIVE)
        {
            Passive passive = GameDB.Instance.passiveStatManager.GetPassiveById(content.TypeID);
            panelInfo.ShowPassiveInfo(passive, DataManager.GetPassiveLevel(passive.ID));
        }
        else if(content.Type == CARD_TYPE.SKILL)
        {
            SkillStat passive = GameDB.Instance.skillStatManager.GetSkillByID(content.TypeID);
            panelInfo.ShowSkillInfo(passive, DataManager.GetSkillLevel(passive.ID));
        }
        else if(content.Type == CARD_TYPE.WEAPON)
        {
            WeaponStat passive = GameDB.Instance.weaponStatManager.GetWeaponByID(content.TypeID);
            panelInfo.ShowWeaponInfo(passive, DataManager.GetWeaponLevel(passive.ID));
        }
    }
    IEnumerator IESpawnCardUnlock()
    {
        yield return new WaitForSeconds(0.5f);
        // At most six cards are shown; with eight matching contents, the seventh and eighth are
        // not displayed.
        int numberCard = listChestContent.Count > 6 ? 6 : listChestContent.Count;
        panelCards = new PanelCardUnlock[numberCard];
        for (int i = 0; i < numberCard; i++)
        {
            panelCards[i] = SimplePool.Spawn<PanelCardUnlock>(this.cardUnlockPrefab);
            panelCards[i].transform.parent = this.cardContainer;
            panelCards[i].SetData(this.listChestContent[i]);
            panelCards[i].panelUserLevelUp = this;
        }
        // All cards are spawned first, then each is revealed after timeDelaySpawnCard seconds, and
        // the close button appears only after the last one.
        for (int i = 0; i<numberCard;i++)
        {
            yield return new WaitForSeconds(timeDelaySpawnCard);
            this.panelCards[i].ActiveCard();
            this.panelCards[i].panelUserLevelUp = this;
        }
        buttonClose.gameObject.SetActive(true);
    }
    /// <summary>
    /// Invokes OnClosePanel on every hide, then despawns the cards from the last reveal.
    /// </summary>
    private void OnDisable()
    {
        GameContext.isDisableEscape = false;
        if (OnClosePanel != null)
        {
            OnClosePanel.Invoke();
        }
        if (this.panelCards != null)
        {
            if (this.panelCards.Length > 0)
            {
                for (int i = 0; i < this.panelCards.Length; i++)
                {
                    SimplePool.Despawn(this.panelCards[i].gameObject);
                }
            }
        }
    }
}
