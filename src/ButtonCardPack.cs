/*
 * Fills a shop button for a stack of skill, weapon or passive cards. Each SetCard* method hooks
 * its type's click handler, records the card type and passes the shared fields to SetCardData.
 * SetCardData updates the icon, name, amount and currency sprite and copies everything into
 * cardShopItem. Prices come from the ShopCard entry for the card's rarity, scaled by the amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCardPack : MonoBehaviour
{
    [SerializeField]
    private Button buttonPack;
    [SerializeField]
    private Text textNamePack;
    [SerializeField]
    private Image iconPack;
    [SerializeField]
    private Text textNumberCard;
    [SerializeField]
    private Text textPrice;
    [SerializeField]
    private Image imageCurrency;
    private CardShopItem cardShopItem = new CardShopItem();
    private int numberCard;
    private int idCard;
    private int goldPrice;
    private int gemPrice;
    private bool buyWithGem;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void SetCardSkill(SkillStat skillStat, int amount, bool buyWithGem = false)
    {
        buttonPack.onClick.AddListener(this.OnClickBuySkillCard);
        cardShopItem.type = CARD_TYPE.SKILL;
        // type is set before SetCardData because SetCardData leaves it untouched.
        SetCardData(skillStat.ID,skillStat.Rarity, skillStat.imageOnCard, skillStat.CodeName, amount, buyWithGem);
	}
    public void SetCardWeapon(WeaponStat weaponStat, int amount, bool byWithGem = false)
    {
        buttonPack.onClick.AddListener(this.OnClickBuyWeaponCard);
        cardShopItem.type = CARD_TYPE.WEAPON;
        SetCardData(weaponStat.ID,weaponStat.Rarity, weaponStat.imageOnCard, weaponStat.CodeName, amount, byWithGem);
    }
    public void SetCardPassive(Passive passive, int amount, bool byWithGem = false)
    {
        buttonPack.onClick.AddListener(this.OnClickBuyPassiveCard);
        cardShopItem.type = CARD_TYPE.PASSIVE;
        SetCardData(passive.ID,passive.Rarity, passive.imageOnCard, passive.Name, amount, byWithGem);
    }
    public void SetCardData(int id, RARITY rarity, Sprite imageOnCard,string name, int amount, bool buyWithGem)
    {
        this.idCard = id;
        this.numberCard = amount;
        this.buyWithGem = buyWithGem;
        iconPack.sprite = imageOnCard;
        textNamePack.text = name;
        textNumberCard.text = "x" + amount;
        // The currency icon follows only buyWithGem; both prices are still computed.
        imageCurrency.sprite = buyWithGem == true ? GameConfigurations.Instance.gemOnButton : GameConfigurations.Instance.goldOnButton;
        ShopCard shopCard = GameDB.Instance.shopCardManager.GetByRarity(rarity);
        // Each price is the per-card price times the amount: a rarity with Gold 100 and amount 3
        // gives goldPrice 300. The gem price is truncated to int after the multiplication.
        this.gemPrice = (int)(shopCard.Gem * numberCard);
        this.goldPrice = shopCard.Gold * numberCard;
        cardShopItem.id = id;
        cardShopItem.rarity = rarity;
        cardShopItem.image = imageOnCard;
        cardShopItem.name = name;
        cardShopItem.amount = amount;
        cardShopItem.buyWithGem = buyWithGem;
        cardShopItem.goldPrice = goldPrice;
        cardShopItem.gemPrice = gemPrice;
    }
    private void OnClickBuyPassiveCard()
    {
        
    }
    private void OnClickBuyWeaponCard()
    {
        
    }
    private void OnClickBuySkillCard()
    {
        
    }
}
/// <summary>
/// Plain serializable record of one card offer as SetCardData last set it; type stays WEAPON until
/// a SetCard* method sets it.
/// </summary>
[System.Serializable]
public class CardShopItem {
    public int id;
    public CARD_TYPE type = CARD_TYPE.WEAPON;
    public RARITY rarity;
    public Sprite image;
    public string name;
    public int amount;
    public int goldPrice;
    public int gemPrice;
    public bool buyWithGem;
}
