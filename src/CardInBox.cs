/*
 * Drives one reward card revealed from a box. SetIndex gives it its slot, holder and target, then
 * SetData, SetGold or SetGem fills its face. ChangeOrder, GetCard, EndGetCard and MoveToEndPos
 * then raise its draw order, flip it, stack it or fly it to endPos. The isGold and isGem flags
 * pick which PanelOpenBox method ShowInfo and SetInfo send the amount to. Enabling sets
 * GameContext.isDisableEscape true and disabling sets it false.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class CardInBox : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer icon;
    [SerializeField]
    private SpriteRenderer glow;
    [SerializeField]
    private GameObject panelAmount;
    [SerializeField]
    private TextMeshPro textAmount;

    /// <summary>
    /// Cards start at order 3, and ChangeOrder lifts them to 6 plus their index so later cards draw
    /// above earlier ones.
    /// </summary>
    private int startOrder = 3;
    private int endOrder = 6;
    [SerializeField]
    private int indexCard;
    [SerializeField]
    private int totalCard;
    [SerializeField]
    private GameObject panelNew;
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private ParticleSystem lightningParticle;
    public Vector3[] points;
    public Vector3 targetScale;
    private PanelOpenBox panelOpenBox;
    private Transform newCardHolder;
    private Vector3 endPos;
    public UnityEvent eventShow;

    /// <summary>
    /// Final scale, replaced in MoveToEndPos by 1.1 when more than three cards are shown.
    /// </summary>
    private Vector3 cardScale = new Vector3(1.5f, 1.5f, 1);

    private bool isGold, isGem;
    private int id;
    private CARD_TYPE type;
    private int amount;

    private RARITY rarity;

    private void OnEnable()
    {
        GetComponent<SpriteRenderer>().sortingOrder = startOrder;
        icon.gameObject.SetActive(false);
        panelAmount.SetActive(false);

        GameContext.isDisableEscape = true;

        
    }

    public void SetIndex(int index, int totalItem, PanelOpenBox panelOpenBox, Transform newCardHolder, Vector3 endPos)
    {        
        indexCard = index;
        totalCard = totalItem;

        this.panelOpenBox = panelOpenBox;
        this.newCardHolder = newCardHolder;
        this.endPos = endPos;

        // Offsets depth by 0.01 per index, e.g. index 4 moves 0.04 along z, so stacked cards do
        // not share one z.
        transform.position += new Vector3(0, 0, 0.01f * index);

        icon.gameObject.SetActive(false);
        panelAmount.SetActive(false);
    }

    public void SetData(int id, CARD_TYPE cardType, int amount)
    {
        this.id = id;
        type = cardType;
        this.amount = amount;
        // Clears both flags so a reused card falls back to the card path in ShowInfo and SetInfo.
        isGold = isGem = false;

        Debug.Log("ID:" + id + " type: " + cardType + " amount:" + amount);
        // A type not listed here leaves the sprite and rarity from before.
        switch (cardType)
        {
            case CARD_TYPE.PASSIVE:
                Passive passive = GameDB.Instance.passiveStatManager.GetPassiveById(id);
                icon.sprite = passive.imageOnCard;
                rarity = passive.Rarity;
                break;
            case CARD_TYPE.SKILL:
                SkillStat skillToGet = GameDB.Instance.skillStatManager.GetSkillByID(id);
                icon.sprite = skillToGet.imageOnCard;
                rarity = skillToGet.Rarity;
                break;
            case CARD_TYPE.WEAPON:
                WeaponStat weaponStat = GameDB.Instance.weaponStatManager.GetWeaponByID(id);
                icon.sprite = weaponStat.imageOnCard;
                rarity = weaponStat.Rarity;
                break;
        }

        textAmount.text = "x" + amount;

        // rarity indexes the colour and card-back arrays in GameConfigurations, so those arrays
        // need an entry for every RARITY value used.
        glow.gameObject.SetActive(rarity > RARITY.COMMON);
        glow.color = GameConfigurations.Instance.colorRarity[(int)rarity];
        lightningParticle.gameObject.SetActive(rarity > RARITY.COMMON);
        lightningParticle.startColor = GameConfigurations.Instance.colorRarity[(int)rarity];
        GetComponent<SpriteRenderer>().sprite = GameConfigurations.Instance.cardBackRarity[(int)rarity];
        // The glow object stays active for rare cards, but its renderer is off until EnableGlow
        // runs at the end of MoveToEndPos.
        DisableGlow();
    }

    public void SetNew(bool isNew)
    {
        if (isNew)
        {
            Debug.Log("New card");
        }
            
        panelNew.SetActive(isNew);
    }

    public void SetGold(int amount)
    {
        // Gold uses the plain card back with no glow or lightning; rarity is not changed here.
        icon.sprite = GameConfigurations.Instance.goldOnCard;
        textAmount.text = "x" + amount;
        isGold = true;
        isGem = false;

        glow.gameObject.SetActive(false);
        lightningParticle.gameObject.SetActive(false);
        GetComponent<SpriteRenderer>().sprite = GameConfigurations.Instance.backCard;
    }

    public void SetGem(int amount)
    {
        icon.sprite = GameConfigurations.Instance.gemOnCard;
        textAmount.text = "x" + amount;
        isGem = true;
        isGold = false;

        glow.gameObject.SetActive(false);
        lightningParticle.gameObject.SetActive(false);
        GetComponent<SpriteRenderer>().sprite = GameConfigurations.Instance.backCard;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeOrder()
    {
        // Every renderer of the card gets the same order, e.g. index 2 gives 8 for each, and then
        // the info panel is filled.
        GetComponent<SpriteRenderer>().sortingOrder = endOrder + indexCard;
        icon.sortingOrder = endOrder + indexCard;
        panelAmount.GetComponent<SpriteRenderer>().sortingOrder = endOrder + indexCard;
        textAmount.sortingOrder = endOrder + indexCard;
        panelNew.GetComponent<SpriteRenderer>().sortingOrder = endOrder + indexCard;
        SetInfo();
    }

    public void EnableIcon()
    {
        icon.gameObject.SetActive(true);
        GetComponent<SpriteRenderer>().sprite = GameConfigurations.Instance.cardFrontRarity[(int)rarity];
    }

    public void DisableParticle()
    {
        particle.gameObject.SetActive(false);
    }

    public void EnableParticle()
    {
        particle.gameObject.SetActive(true);
        // Only LEGENDARY adds the panel-wide effect; other rarities show just the card particle.
        if (rarity == RARITY.LEGENDARY)
        {
            panelOpenBox.ShowLegendaryEffect();
        }
    }

    public void EnablePanelAmount()
    {
        panelAmount.SetActive(true);
    }

    private void EnableGlow()
    {
        glow.enabled = true;
    }

    private void DisableGlow()
    {
        glow.enabled = false;
    }

    internal void GetCard()
    {
        // Reparents to the holder before the GetCard animation plays, then shows the face and
        // amount and turns off the particle and glow.
        this.transform.parent = newCardHolder;
        GetComponent<Animator>().Play("GetCard", 0);
        EnableIcon();
        EnablePanelAmount();
        DisableParticle();
        DisableGlow();
    }

    public void EndGetCard()
    {
        GetComponent<Animator>().enabled = false;

        // Stacks the card by index, e.g. index 3 shifts it 0.3 down and 0.3 along negative z over
        // 0.1 s.
        Vector3 endPosition = transform.position + new Vector3(0, -0.1f, -0.1f) * indexCard;
        transform.DOMove(endPosition, 0.1f);
    }

    public void MoveToEndPos()
    {
        // More than three cards use 1.1; three or fewer use 1.5.
        cardScale = totalCard > 3 ? new Vector3(1.1f, 1.1f, 1) : new Vector3(1.5f, 1.5f, 1);

        GetComponent<Animator>().enabled = false;
        // Detaches and resets scale so the move and scale-up work in world space from scale 1; the
        // move runs 0.3 s, then the scale 0.3 s.
        transform.parent = null;
        transform.localScale = Vector3.one;
            Sequence s = DOTween.Sequence();
        s.Append(transform.DOMove(endPos, 0.3f))
            .Append(transform.DOScale(cardScale, 0.3f))
            .onComplete += () =>
            {
                // Only after both tweens end is the card put back under the holder and its glow
                // shown.
                transform.parent = newCardHolder;                
                EnableGlow();
            };
    }

    public void ShowInfo()
    {
        eventShow.Invoke();
        // Gem is checked before gold, so a card with both flags would show gem; SetGold and SetGem
        // keep them exclusive.
        if(isGem)
        {
            panelOpenBox.ShowGem(amount);
        }    
        else if(isGold)
        {
            panelOpenBox.ShowGold(amount);
        }
        else
        {
            panelOpenBox.ShowCardInfo(id, type, amount);
        }    
    }

    public void SetInfo()
    {
        if (isGem)
        {
            panelOpenBox.SetGem(amount);
        }
        else if (isGold)
        {
            panelOpenBox.SetGold(amount);
        }
        else
        {
            panelOpenBox.SetCardInfo(id, type, amount);
        }
    }

    public void HideInfo()
    {
        // Passes the card fields even for gold and gem cards.
        panelOpenBox.HideCardInfo(id, type, amount);
    }

    private void OnDisable()
    {
        // Any one card being disabled clears the flag, even if other cards are still enabled.
        GameContext.isDisableEscape = false;
    }
}
