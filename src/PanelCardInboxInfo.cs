/*
 * Shows one reward row in the chest results: a card, gold or gems. The setters read the stored
 * totals from DataManager, which already include the reward, and subtract the amount to get the
 * starting value. After StartCount and its half-second delay, Update counts currentValue up to the
 * target at speedUp per second. Card rows also fill a progress bar against the cards needed for
 * the next level, and show the upgrade panel once that many are reached. Update redraws the text
 * every frame, so the display stays in step with currentValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelCardInboxInfo : MonoBehaviour
{

    [SerializeField] private Image imageSymbol;    //level symbol
    [SerializeField] private Text textLevel;
    [SerializeField] private Text textAmount;

    [SerializeField] private Image imageProcess;   //process icon
    [SerializeField] private Text textCardName;
    [SerializeField] private Image imageCardRarity;
    [SerializeField] private GameObject panelUpgradeAvailable;

    /// <summary>
    /// A float, so that small per-frame increments add up.
    /// </summary>
    float currentValue;
    int targetValue;
    /// <summary>
    /// The divisor for the progress bar. Gold and gem rows never read it.
    /// </summary>
    int cardNeedToUpgrade;

    float speedUp;

    bool isGoldOrGem;

    bool isCountCard;


    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        if (isCountCard)
        {
            if (currentValue < targetValue)
            {
                // One frame can carry the value past the target. The next frame's else branch sets
                // it back to the target.
                currentValue += speedUp * Time.deltaTime;
                // The upgrade panel is only switched on here. The next setter call switches it
                // off.
                if (!isGoldOrGem && currentValue >= cardNeedToUpgrade)
                {
                    panelUpgradeAvailable.SetActive(true);
                }
            }
            else
            {
                currentValue = targetValue;
                isCountCard = false;
            }
        }


        if (!isGoldOrGem)
        {
            imageProcess.color = currentValue >= cardNeedToUpgrade ? GameConfigurations.Instance.colorCardUpgrade : GameConfigurations.Instance.colorCardNormal;
            // Example: 3 cards out of 10 needed fills the bar to 0.3.
            imageProcess.fillAmount = currentValue / (float)cardNeedToUpgrade;
            textAmount.text = $"{(int)currentValue}/{cardNeedToUpgrade}";
        }
        else
        {
            textAmount.text = $"{(int)currentValue}";
        }
    }

    public void SetDataCardData(int id, CARD_TYPE cardType, int amount)
    {
        isGoldOrGem = false;
        panelUpgradeAvailable.SetActive(false);
        imageCardRarity.gameObject.SetActive(true);
        imageProcess.gameObject.SetActive(true);
        imageSymbol.sprite = GameConfigurations.Instance.levelOnButton;
        int numberCards = 0;

        if (cardType == CARD_TYPE.PASSIVE)
        {
            Passive passive = GameDB.Instance.passiveStatManager.GetPassiveById(id);
            // The stored count already includes the reward, so subtracting the amount gives the
            // count before opening.
            numberCards = DataManager.GetPassiveCard(id) - amount;
            textCardName.text = passive.Name;


            imageCardRarity.sprite = GameConfigurations.Instance.textRarities[(int)passive.Rarity];
            int level = DataManager.GetPassiveLevel(id);
            // With no cards before the reward, the lookup uses level 0. The level text below still
            // shows the stored level.
            if (numberCards == 0)
                level = 0;
            textLevel.text = DataManager.GetPassiveLevel(id) + string.Empty;
            // The level is capped at the last entry so high levels stay inside the table.
            cardNeedToUpgrade = GameConst.numberCardEachLevel[Mathf.Min(level, GameConst.numberCardEachLevel.Length - 1)];
        }

        if (cardType == CARD_TYPE.SKILL)
        {
            SkillStat skill = GameDB.Instance.skillStatManager.GetSkillByID(id);
            numberCards = DataManager.GetSkillCard(id) - amount;
            textCardName.text = skill.CodeName;


            imageCardRarity.sprite = GameConfigurations.Instance.textRarities[(int)skill.Rarity];
            textLevel.text = DataManager.GetSkillLevel(id) + string.Empty;
            cardNeedToUpgrade = GameConst.numberCardEachLevel[Mathf.Min(DataManager.GetSkillLevel(id), GameConst.numberCardEachLevel.Length - 1)];
        }

        if (cardType == CARD_TYPE.WEAPON)
        {
            WeaponStat weapon = GameDB.Instance.weaponStatManager.GetWeaponByID(id);
            numberCards = DataManager.GetWeaponCard(id) - amount;
            textCardName.text = weapon.CodeName;


            imageCardRarity.sprite = GameConfigurations.Instance.textRarities[(int)weapon.Rarity];
            textLevel.text = DataManager.GetWeaponLevel(id) + string.Empty;
            cardNeedToUpgrade = GameConst.numberCardEachLevel[Mathf.Min(DataManager.GetWeaponLevel(id), GameConst.numberCardEachLevel.Length - 1)];
        }

        // The speed is the reward amount per second, with a minimum of 5. Example: 20 cards count
        // up in 1 s, while 3 cards move at 5 per second and take 0.6 s.
        speedUp = amount / 1.0f;
        if (speedUp < 5)
            speedUp = 5;

        currentValue = numberCards;
        targetValue = numberCards + amount;
        // This first text uses the target as its denominator. The first Update replaces it with
        // the cards needed for the upgrade.
        textAmount.text = $"{(int)currentValue}/{targetValue}";
    }

    public void SetGold(int amount)
    {
        panelUpgradeAvailable.SetActive(false);
        imageProcess.gameObject.SetActive(false);
        isGoldOrGem = true;
        textCardName.text = "GOLD";
        imageCardRarity.gameObject.SetActive(false);
        // As with cards, the stored gold already includes the reward, so the count starts from the
        // old total.
        currentValue = DataManager.GetGold() - amount;
        targetValue = DataManager.GetGold();

        speedUp = amount / 1.0f;
        if (speedUp < 5)
            speedUp = 5;

        imageSymbol.sprite = GameConfigurations.Instance.goldOnButton;
        textLevel.text = string.Empty;
    }

    public void SetGem(int amount)
    {
        panelUpgradeAvailable.SetActive(false);
        imageProcess.gameObject.SetActive(false);
        isGoldOrGem = true;
        textCardName.text = "GEM";
        imageCardRarity.gameObject.SetActive(false);
        currentValue = DataManager.GetGem() - amount;
        targetValue = DataManager.GetGem();

        speedUp = amount / 1.0f;
        if (speedUp < 5)
            speedUp = 5;

        imageSymbol.sprite = GameConfigurations.Instance.gemOnButton;
        textLevel.text = string.Empty;
    }

    public void StartCount()
    {
        StartCoroutine(IEStartCount());
    }

    IEnumerator IEStartCount()
    {
        // Counting begins half a second after StartCount.
        yield return new WaitForSeconds(0.5f);
        isCountCard = true;
    }

    public void StopCount()
    {
        // Stopping leaves the value wherever it is, not at the target.
        isCountCard = false;
    }
}
