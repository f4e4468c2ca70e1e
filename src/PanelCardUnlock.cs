/*
 * Shows one card from a chest reward. SetData looks up the content's passive, skill or weapon
 * entry in the game database, keeps its name, card image and rarity, and shows the rarity card
 * back. EnableIcon later flips the card to the rarity front and reveals the icon, which OnEnable
 * hides each time the object turns on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCardUnlock : MonoBehaviour
{
    [SerializeField]
    private Image imageCard;

    [SerializeField]
    private Image imageIcon;
    [SerializeField]
    private Text textName;

    private Sprite sprite;
    private RARITY rarity;
    private string cardName;
    private ChestContent content;
    public PanelUserLevelUp panelUserLevelUp;

    private void OnEnable()
    {
        imageIcon.gameObject.SetActive(false);
        if(textName != null) textName.gameObject.SetActive(false);
    }

    public void SetData(ChestContent chestContent)
    {
        // Kept so that ShowCardInfo can pass the same content to the level-up panel.
        content = chestContent;
        if (chestContent.Type == CARD_TYPE.PASSIVE)
        {
            Passive passive = GameDB.Instance.passiveStatManager.GetPassiveById(chestContent.TypeID);
            cardName = passive.Name;
            sprite = passive.imageOnCard;
            rarity = passive.Rarity;
        }
        else if (chestContent.Type == CARD_TYPE.SKILL)
        {
            SkillStat skill = GameDB.Instance.skillStatManager.GetSkillByID(chestContent.TypeID);
            cardName = skill.CodeName;
            sprite = skill.imageOnCard;
            rarity = skill.Rarity;
        }
        else if (chestContent.Type == CARD_TYPE.WEAPON)
        {
            WeaponStat weapon = GameDB.Instance.weaponStatManager.GetWeaponByID(chestContent.TypeID);
            cardName = weapon.CodeName;
            sprite = weapon.imageOnCard;
            rarity = weapon.Rarity;
        }
        imageIcon.sprite = sprite;
        // Rarity is cast to an index into the configured card-back array. For any other card type,
        // the name, sprite and rarity keep their values from an earlier SetData.
        imageCard.sprite = GameConfigurations.Instance.cardBackRarity[(int)rarity];
        if (textName != null)
        {
            textName.text = cardName;
        }
    }

    public void EnableIcon()
    {
        imageIcon.gameObject.SetActive(true);
        imageCard.sprite = GameConfigurations.Instance.cardFrontRarity[(int)rarity];
    }

    public void ActiveCard()
    {
        GetComponent<Animator>().Play("Active", 0);
    }

    public void ShowCardInfo()
    {
        panelUserLevelUp.ShowCardInfo(content);
    }
}
