/*
 * Shows one card from chest content. SetData looks up the passive, skill or weapon with the
 * content's TypeID in GameDB, takes its name, card image and rarity, then sets the icon and the
 * card front for that rarity. ShowCardInfo passes the stored content to the owning
 * PanelUserLevelUnlock, which PanelLevelDetail assigns after SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCardDetail : MonoBehaviour
{

    [SerializeField]
    Image imageCard;
    [SerializeField]
    Image imageIcon;
    Sprite sprite;
    RARITY rarity;

    string cardName;

    ChestContent content;

    public PanelUserLevelUnlock panelUnlock;

    private void OnEnable()
    {
        imageIcon.gameObject.SetActive(true);
    }
    public void SetData(ChestContent chestContent)
    {
        content = chestContent;
        // A type that matches no branch keeps the name, sprite and rarity from the previous
        // SetData, which matters when pooled cards are reused.
        if (chestContent.Type == CARD_TYPE.PASSIVE)
        {
            Passive passive = GameDB.Instance.passiveStatManager.GetPassiveById(chestContent.TypeID);
            cardName = passive.Name;
            sprite = passive.imageOnCard;
            rarity = passive.Rarity;
        }
        else if (chestContent.Type == CARD_TYPE.SKILL)
        {
            Debug.Log(chestContent.Name);
            SkillStat skillStat = GameDB.Instance.skillStatManager.GetSkillByID(chestContent.TypeID);
            cardName = skillStat.CodeName;
            sprite = skillStat.imageOnCard;
            rarity = skillStat.Rarity;
        }
        else if (chestContent.Type == CARD_TYPE.WEAPON)
        {
            WeaponStat weaponStat = GameDB.Instance.weaponStatManager.GetWeaponByID(chestContent.TypeID);
            cardName = weaponStat.CodeName;
            sprite = weaponStat.imageOnCard;
            rarity = weaponStat.Rarity;
        }
        imageIcon.sprite = sprite;
        // The rarity's enum value indexes cardFrontRarity, so the array order must follow RARITY.
        imageCard.sprite = GameConfigurations.Instance.cardFrontRarity[(int)rarity];

    }

    public void EnableIcon()
    {
        imageIcon.gameObject.SetActive(true);
        imageCard.sprite = GameConfigurations.Instance.cardFrontRarity[(int)rarity];
    }

    public void ActiveCard()
    {

        this.GetComponent<Animator>().Play("Active", 0);
    }

    public void ShowCardInfo()
    {
        panelUnlock.ShowCardInfo(content);
    }
}
