/*
 * Detail popup for a skill, weapon or passive card. Each Show method records the card in infoData,
 * fills the shared header through SetData, builds stat rows with their next-level gains and lays
 * them onto the fixed detail panels with ApplyDetailInfo. SetData also works out the upgrade cost,
 * EXP reward and card progress for the current level. Pressing upgrade checks gold and grants the
 * EXP, animated when a PanelUserPoint exists. The matching Upgrade method then spends the gold and
 * cards, raises the stored level and calls the Show method again, which rebuilds infoData, before
 * the equipment panel refreshes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelSkillInfo : BaseBox
{
    [Header("GUI")]
    [SerializeField] public Button buttonClose;

    [SerializeField] Text textName;
    [SerializeField] Image iconItem;
    [SerializeField] Text textLevel;
    [SerializeField] Text textProcess;
    [SerializeField] Image imageProcess;
    [SerializeField] public Button buttonUpgrade;

    [SerializeField] GameObject panelEXPUpgrade;
    [SerializeField] Text textEXPUpgrade;
    [SerializeField] Text textUpgradeCost;

    [SerializeField] Image imageClass;
    [SerializeField] Image iconClass;
    [SerializeField] Image imageRarity;
    [SerializeField] Text textDescription;

    [SerializeField] ParticleSystem effectUpgrade;

    [SerializeField] HE_InfoPanelDetail[] panelInfoDetails;

    [SerializeField] HE_PanelHeroEquipment panelHeroEquipment;

    /// <summary>
    /// Card being shown now; the Upgrade methods read its type, id, level and card count, so it
    /// must come from the last Show call.
    /// </summary>
    public InfoData infoData;

    /// <summary>
    /// Highest level for the shown card's rarity; each Show method sets it before SetData, which
    /// compares the level against it.
    /// </summary>
    int maxLevel;
    /// <summary>
    /// Gold price of the next upgrade, set in SetData; if GetEXPByLevel returns null or the rarity
    /// matches no case, it keeps its previous value.
    /// </summary>
    int upgradeCost;

    List<DataKeyValue> listData;

    /// <summary>
    /// EXP reward of the next upgrade, set alongside upgradeCost and shown as "x" followed by the
    /// number.
    /// </summary>
    int exp;
    private void Awake()
    {
        buttonClose.onClick.AddListener(OnClickButtonClose);
        buttonUpgrade.onClick.AddListener(OnClickButtonUpgrade);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// level is the 1-based level shown to the player; the stat rows read skill data at level - 1,
    /// clamped at 0, and compare it with the next index to fill the "+" gain column.
    /// </summary>
    public void ShowSkillInfo(SkillStat skillStat, int level)
    {
        Debug.Log(skillStat.name);
        int numberCard = DataManager.GetSkillCard(skillStat.ID);

        infoData = new InfoData(CARD_TYPE.SKILL, skillStat.ID, level, numberCard);

        maxLevel = GameConst.maxLevelUpgrade[(int)skillStat.Rarity];
        SetData(skillStat.CodeName, skillStat.icon, skillStat.Rarity, level, skillStat.Description, numberCard);

        // Converts the shown level to a data index: shown level 3 reads entry 2 and, when 2 <
        // maxLevel - 1, also entry 3 as next; shown levels 0 and 1 both read entry 0.
        if (level > 0) level--;
        else level = 0;

        SkillData data = skillStat.GetSkillData(level);
        SkillData nextData = null;
        // Next-level data exists only below the last index; at the top, the else branch builds
        // rows with no gain column.
        if (level < maxLevel - 1)
        {
            nextData = skillStat.GetSkillData(level + 1);
            listData = new List<DataKeyValue>();
            listData.Add(new DataKeyValue("DAMAGE", data.power + string.Empty, level < maxLevel - 1 ? (nextData.power - data.power).ToString("F2") : string.Empty));
            listData.Add(new DataKeyValue("DAMAGE PER SEC", (data.powerPerTick * data.tickCount) + string.Empty, level < maxLevel - 1 ? "+" + ((nextData.powerPerTick * nextData.tickCount) - (data.powerPerTick * data.tickCount)).ToString("F2") : string.Empty));

            // The cooldown gain is shown as a reduction and left blank when it does not change;
            // the duration row below follows the same pattern with an increase.
            if (nextData.coolDown == data.coolDown)
            {
                listData.Add(new DataKeyValue("COOLDOWN", data.coolDown + " sec", string.Empty));
            }
            else
            {
                listData.Add(new DataKeyValue("COOLDOWN", data.coolDown + " sec", level < maxLevel - 1 ? "-" + (data.coolDown - nextData.coolDown).ToString("F2") : string.Empty));
            }

            listData.Add(new DataKeyValue("RADIUS", data.aoe + string.Empty, string.Empty));
            // Duration and power rows appear only for skills with a positive duration or power
            // percent.
            if (data.effectiveDuration > 0)
            {
                if (nextData.effectiveDuration == data.effectiveDuration)
                {
                    listData.Add(new DataKeyValue("DURATION", data.effectiveDuration + " sec", string.Empty));
                }
                else
                {
                    listData.Add(new DataKeyValue("DURATION", data.effectiveDuration + " sec", level < maxLevel - 1 ? "+" + (nextData.effectiveDuration - data.effectiveDuration).ToString("F2") : string.Empty));
                }
            }

            if (data.powerPercent > 0)
            {
                listData.Add(new DataKeyValue("EFFECT", skillStat.Effect));

                if (data.powerPercent > 0)
                {
                    listData.Add(new DataKeyValue("POWER", data.powerPercent + "%", level < maxLevel - 1 ? "+" + (nextData.powerPercent - data.powerPercent).ToString("F2") : string.Empty));
                }
                else if (data.powerPerTick > 0)
                {
                    listData.Add(new DataKeyValue("POWER", data.powerPerTick + string.Empty, level < maxLevel - 1 ? "+" + (nextData.powerPerTick - data.powerPerTick).ToString("F2") : string.Empty));
                }
            }
            listData.Add(new DataKeyValue("RANGE", data.castRange + string.Empty, string.Empty));
        }
        else
        {
            // At max level every row is added; ApplyDetailInfo still drops any row whose text is
            // exactly "0", so a "0 sec" row is still shown.
            listData = new List<DataKeyValue>();
            listData.Add(new DataKeyValue("DAMAGE", data.power + string.Empty));
            listData.Add(new DataKeyValue("DAMAGE PER SEC", (data.powerPerTick * data.tickCount) + string.Empty));
            listData.Add(new DataKeyValue("COOLDOWN", data.coolDown + " sec"));
            listData.Add(new DataKeyValue("RADIUS", data.aoe + string.Empty));
            listData.Add(new DataKeyValue("DURATION", data.effectiveDuration + " sec"));
            listData.Add(new DataKeyValue("EFFECT", skillStat.Effect));
            if (data.powerPercent > 0)
            {
                listData.Add(new DataKeyValue("POWER", data.powerPercent + "%"));
            }
            else if (data.powerPerTick > 0)
            {
                listData.Add(new DataKeyValue("POWER", data.powerPerTick + string.Empty));
            }
            listData.Add(new DataKeyValue("RANGE", data.castRange + string.Empty));
        }

        ApplyDetailInfo(listData);


        // The class label and icon are indexed by the hero class value; ALL shows the label only.
        imageClass.sprite = GameConfigurations.Instance.textClasses[(int)skillStat.HeroClass];
        if (skillStat.HeroClass != HERO_CLASS.ALL)
        {
            iconClass.gameObject.SetActive(true);
            iconClass.sprite = GameConfigurations.Instance.iconClasses[(int)skillStat.HeroClass];
        }
        else
        {
            iconClass.gameObject.SetActive(false);
        }
    }

    public void ShowWeaponInfo(WeaponStat weaponStat, int level)
    {
        int numberCard = DataManager.GetWeaponCard(weaponStat.ID);

        infoData = new InfoData(CARD_TYPE.WEAPON, weaponStat.ID, level, numberCard);

        maxLevel = GameConst.maxLevelUpgrade[(int)weaponStat.Rarity];
        SetData(weaponStat.CodeName, weaponStat.iconWeapon, weaponStat.Rarity, level, weaponStat.Description, numberCard);

        if (level > 0) level--;
        else level = 0;

        // Damage grows 5% per level from the base and is truncated to an int: a base of 100 at
        // shown level 3 (index 2) gives 100 × 1.05² = 110.25, so 110.
        int damagePerBullet = (int)(weaponStat.DamagePerBullet * Mathf.Pow(1.05f, level));

        int bonusDamage = 0;
        if (level < maxLevel - 1)
        {
            // The gain to the next level raises the base by GameConst.DAMAGE_UP_LEVEL and
            // subtracts the truncated current damage; at the last index it stays 0.
            bonusDamage = (int)(weaponStat.DamagePerBullet * Mathf.Pow(GameConst.DAMAGE_UP_LEVEL, level + 1)) - damagePerBullet;
        }

        WeaponData data = new WeaponData(weaponStat.Speed, weaponStat.LifetimeDuration, weaponStat.AmmoRechargeTime, damagePerBullet, weaponStat.ShootDuration, weaponStat.BounceLifeTimeBonus);

        // Update UI


        listData = new List<DataKeyValue>();
        listData.Add(new DataKeyValue("DAMAGE", (data.damage) + "x" + weaponStat.BulletCountPerAmmo, level < maxLevel - 1 ? "+" + bonusDamage + "x" + weaponStat.BulletCountPerAmmo : string.Empty));
        listData.Add(new DataKeyValue("FIRERATE", data.fireRate + " sec"));
        // Per-second damage is damage times bullets per ammo, divided by shoot duration: 110
        // damage with 3 bullets and a 0.5 duration shows 660. The bonus uses the same formula.
        float dps = ((data.damage * weaponStat.BulletCountPerAmmo) / weaponStat.ShootDuration);
        float bonus = (bonusDamage * weaponStat.BulletCountPerAmmo) / weaponStat.ShootDuration;
        listData.Add(new DataKeyValue("DAMAGE PER SEC", (int)dps + string.Empty, level < maxLevel - 1 ? "+" + (int)bonus : string.Empty));
        listData.Add(new DataKeyValue("AMMO", weaponStat.AmmoCount + string.Empty));
        listData.Add(new DataKeyValue("RADIUS", weaponStat.Radius + string.Empty));
        listData.Add(new DataKeyValue("RELOAD", weaponStat.AmmoRechargeTime + string.Empty));
        // Range is projectile speed multiplied by its lifetime.
        listData.Add(new DataKeyValue("RANGE", (data.speed * data.lifeTime) + string.Empty));

        ApplyDetailInfo(listData);


        imageClass.sprite = GameConfigurations.Instance.textClasses[(int)weaponStat.HeroClass];
        if (weaponStat.HeroClass != HERO_CLASS.ALL)
        {
            iconClass.gameObject.SetActive(true);
            iconClass.sprite = GameConfigurations.Instance.iconClasses[(int)weaponStat.HeroClass];
        }
        else
        {
            iconClass.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A passive shows at most one POWER row, preferring the percent value; when neither value is
    /// positive the list is empty and every detail panel is hidden.
    /// </summary>
    public void ShowPassiveInfo(Passive passiveStat, int level)
    {
        Debug.Log(passiveStat.name);
        int numberCard = DataManager.GetPassiveCard(passiveStat.ID);

        infoData = new InfoData(CARD_TYPE.PASSIVE, passiveStat.ID, level, numberCard);

        maxLevel = GameConst.maxLevelUpgrade[(int)passiveStat.Rarity];
        SetData(passiveStat.Name, passiveStat.iconOnGUI, passiveStat.Rarity, level, passiveStat.Description, numberCard);

        if (level > 0) level--;
        else level = 0;

        PassiveData data = passiveStat.GetPassiveData(level);
        // All-zero placeholder for the top level; it is read only when level < maxLevel - 1, and
        // that same check first loads the real next entry.
        PassiveData nextData = new PassiveData(0, 0, 0);
        if (level < maxLevel - 1)
        {
            nextData = passiveStat.GetPassiveData(level + 1);
        }
        listData = new List<DataKeyValue>();

        if (data.percent > 0)
        {
            listData.Add(new DataKeyValue("POWER", data.percent + "%", level < maxLevel - 1 ? "+" + (nextData.percent - data.percent).ToString("F2") : string.Empty));
        }
        else if (data.value > 0)
        {
            listData.Add(new DataKeyValue("POWER", data.value + string.Empty, level < maxLevel - 1 ? "+" + (nextData.value - data.value).ToString("F2") : string.Empty));
        }
        ApplyDetailInfo(listData);
        textDescription.text = passiveStat.Description;

        // A passive always uses entry 3 of the class labels and hides the class icon.
        imageClass.sprite = GameConfigurations.Instance.textClasses[3];
        iconClass.gameObject.SetActive(false);
    }

    public void ShowUpgrade(bool isShowUpgrade)
    {
        buttonUpgrade.gameObject.SetActive(isShowUpgrade);
    }

    /// <summary>
    /// Fills the shared header and the upgrade section. Call it only after maxLevel is set, because
    /// it picks between the upgrade state and the MAX state by comparing the shown level with it.
    /// </summary>
    public void SetData(string name, Sprite icon, RARITY rarity, int level, string description, int numberCard)
    {
        textLevel.text = "Level " + level;
        textName.text = name;

        textDescription.text = description;

        iconItem.sprite = icon;

        imageRarity.sprite = GameConfigurations.Instance.textRarities[(int)rarity];

        // Below max level, the cost, EXP and card requirement all come from tables indexed by the
        // shown level, so each table needs an entry for every level below maxLevel.
        if (level < maxLevel)
        {
            UEXP expData = GameDB.Instance.EXPManager.GetEXPByLevel(level);
            if (expData != null)
            {
                // Cost and EXP depend on rarity; a rarity not listed here leaves both at their
                // last values.
                switch (rarity)
                {
                    case RARITY.COMMON:
                        {
                            upgradeCost = GameConst.upgradeCostCommon[level];
                            exp = expData.CommonGive;
                            break;
                        }

                    case RARITY.RARE:
                        {
                            upgradeCost = GameConst.upgradeCostRare[level];
                            exp = expData.RareGive;
                            break;
                        }

                    case RARITY.EPIC:
                        {
                            upgradeCost = GameConst.upgradeCostEpic[level];
                            exp = expData.EpicGive;
                            break;
                        }

                    case RARITY.LEGENDARY:
                        {
                            upgradeCost = GameConst.upgradeCostLegendary[level];
                            exp = expData.LegendGive;
                            break;
                        }
                }
            }
            textUpgradeCost.text = upgradeCost + string.Empty;

            var cardRequire = GameConst.numberCardEachLevel[level];
            textProcess.text = numberCard + "/" + cardRequire;
            // Progress bar example: 7 of 10 cards gives "7/10", a fill of 0.7 and the normal
            // colour. With 10 or more, the bar switches to the upgrade colour and the button and
            // EXP preview are enabled.
            imageProcess.fillAmount = ((float)numberCard / (float)cardRequire);

            imageProcess.color = numberCard >= cardRequire ? GameConfigurations.Instance.colorCardUpgrade : GameConfigurations.Instance.colorCardNormal;

            // Level 0 never shows the upgrade button, even with enough cards.
            if (level > 0) buttonUpgrade.gameObject.SetActive(true);
            else {
                buttonUpgrade.gameObject.SetActive(false);
            }

            buttonUpgrade.interactable = numberCard >= cardRequire;
            panelEXPUpgrade.SetActive(numberCard >= cardRequire);
            textEXPUpgrade.text = "x" + exp;
            // Each detail row is told whether to show its next-level gain, matching whether an
            // upgrade is possible now.
            for (int i = 0; i < panelInfoDetails.Length; i++)
            {
                panelInfoDetails[i].ShowUpgrade(numberCard >= cardRequire);
            }
        }
        else
        {
            // At max level the bar is full and uses the max colour, and the upgrade button and EXP
            // preview are hidden.
            textProcess.text = numberCard + "/" + "MAX";
            imageProcess.fillAmount = 1.0f;
            imageProcess.color = GameConfigurations.Instance.colorCardMax;
            buttonUpgrade.gameObject.SetActive(false);
            panelEXPUpgrade.SetActive(false);
        }
    }

    /// <summary>
    /// Lays rows onto panelInfoDetails in order, skipping any whose Value is exactly "0" and
    /// stopping once every panel is used, then hides the rest. For example, 5 rows with one "0" and
    /// 6 panels fill 4 panels and hide 2.
    /// </summary>
    public void ApplyDetailInfo(List<DataKeyValue> listDetail)
    {
        int cout = 0;
        for (int i = 0; i < listDetail.Count; i++)
        {
            if (cout == panelInfoDetails.Length)
            {
                return;
            }

            if (!listDetail[i].Value.Equals("0"))
            {
                panelInfoDetails[cout].gameObject.SetActive(true);
                panelInfoDetails[cout].SetInfo(listDetail[i].Key, listDetail[i].Value, listDetail[i].NextLevelValue);
                cout++;
            }
        }

        if (cout < panelInfoDetails.Length)
        {
            for (int i = cout; i < panelInfoDetails.Length; i++)
            {
                panelInfoDetails[i].gameObject.SetActive(false);
            }
        }
    }

    void OnClickButtonClose()
    {
        OnClickCloseButton();
    }

    /// <summary>
    /// Gold is checked before anything else: if the player has less than upgradeCost, the
    /// out-of-gold popup opens and nothing else changes.
    /// </summary>
    void OnClickButtonUpgrade()
    {
        int money = DataManager.GetGold();
        if (money < upgradeCost)
        {
            Debug.Log("NOT ENOUGH MONEY");
            GameContext.PopupOutOfGold();
            return;
        }

        // The button becomes interactable again only when SetData, reached through the Show call
        // inside the Upgrade method, finds enough cards for the following level.
        buttonUpgrade.interactable = false;

        int point = DataManager.GetUserPoint();

        var panelUserPoint = FindObjectOfType<PanelUserPoint>();
        if (panelUserPoint != null)
        {
            // The number of flying point icons scales with the EXP reward: above 1000 gives 20,
            // above 500 gives 15, above 100 gives 10, above 30 gives 5, otherwise 3. For example,
            // 250 EXP spawns 10.
            var countPoint = 3;
            if (exp > 1000)
            {
                countPoint = 20;
            }
            else if (exp > 500)
            {
                countPoint = 15;
            }
            else if (exp > 100)
            {
                countPoint = 10;
            }
            else if (exp > 30)
            {
                countPoint = 5;
            }
            Singleton<SpawnCurrrency>.Instance.Spawn(GameConfigurations.Instance.pointOnButton, panelEXPUpgrade.transform.position, panelUserPoint.panelLevel.transform.position, countPoint);
            if (GameDelegate.onPointChangedWithAnim != null)
            {
                // With the panel present, the new total point + exp goes to the animated listener
                // together with timings based on the icon count, instead of being stored directly
                // as in the else branch.
                GameDelegate.onPointChangedWithAnim((point + exp), GameConst.TIME_DELAY_SPAWN * countPoint, GameConst.TIME_SPAWN + GameConst.TIME_MOVE + GameConst.TIME_DELAYMOVE);
            }
        }
        else
        {
            // Without the panel, the points are saved at once and listeners are notified without
            // animation.
            DataManager.SetUserPoint(point + exp);
            if (GameDelegate.onPointChanged != null)
            {
                GameDelegate.onPointChanged();
            }
        }

        // infoData.cardType decides which store is upgraded; each Upgrade method ends by showing
        // the card again, which replaces infoData.
        if (infoData.cardType == CARD_TYPE.SKILL)
        {
            UpgradeSkill();
        }
        else if (infoData.cardType == CARD_TYPE.WEAPON)
        {
            UpgradeWeapon();
        }
        else if (infoData.cardType == CARD_TYPE.PASSIVE)
        {
            UpgradePassive();
        }

        effectUpgrade.gameObject.SetActive(true);
        effectUpgrade.Play();
        panelHeroEquipment.RefreshData();
    }

    IEnumerator IECompleteUpgrade()
    {
        buttonUpgrade.interactable = false;
        yield return new WaitForSeconds(0.5f);
        buttonUpgrade.interactable = true;
    }

    /// <summary>
    /// Spends upgradeCost, uses up the cards required at the current level and raises the stored
    /// level by one. For example, 12 cards at level 2 with a requirement of 10 leave 2 cards at
    /// level 3. UpgradeWeapon and UpgradeSkill follow the same steps.
    /// </summary>
    void UpgradePassive()
    {
        int money = DataManager.GetGold();
        money -= upgradeCost;

        // ChangeGold receives the gold total minus the cost, based on a fresh DataManager read.
        PlayerData.ChangeGold(money);

        int level = infoData.level;

        var cardRequire = GameConst.numberCardEachLevel[level];
        DataManager.SetPassiveLevel(infoData.id, level + 1);
        DataManager.SetPassiveCard(infoData.id, infoData.numberCard - cardRequire);

        Passive passiveStat = GameDB.Instance.passiveStatManager.GetPassiveById(infoData.id);

        // Update UI
        ShowPassiveInfo(passiveStat, level + 1);
    }

    void UpgradeWeapon()
    {
        int money = DataManager.GetGold();
        money -= upgradeCost;

        PlayerData.ChangeGold(money);

        int level = infoData.level;
        var cardRequire = GameConst.numberCardEachLevel[level];
        DataManager.SetWeaponLevel(infoData.id, level + 1);
        DataManager.SetWeaponCard(infoData.id, infoData.numberCard - cardRequire);

        WeaponStat weaponStat = GameDB.Instance.weaponStatManager.GetWeaponByID(infoData.id);

        ShowWeaponInfo(weaponStat, level + 1);
    }

    public void UpgradeSkill()
    {
        int money = DataManager.GetGold();
        money -= upgradeCost;
        PlayerData.ChangeGold(money);

        int level = infoData.level;
        var cardRequire = GameConst.numberCardEachLevel[level];
        DataManager.SetSkillLevel(infoData.id, level + 1);
        DataManager.SetSkillCard(infoData.id, infoData.numberCard - cardRequire);
        SkillStat skillStat = GameDB.Instance.skillStatManager.GetSkillByID(infoData.id);

        // Update UI
        ShowSkillInfo(skillStat, level + 1);
    }
}

/// <summary>
/// Snapshot of the card being viewed, taken at show time; the Upgrade methods subtract from this
/// stored card count instead of reading it again.
/// </summary>
[System.Serializable]
public class InfoData
{
    public CARD_TYPE cardType;
    public int id;
    public int level;
    public int numberCard;

    public InfoData(CARD_TYPE type, int id, int level, int numberCard)
    {
        this.cardType = type;
        this.id = id;
        this.level = level;
        this.numberCard = numberCard;
    }
}

/// <summary>
/// One stat row: a label, the current value text and the next-level gain text, which defaults to
/// empty.
/// </summary>
[System.Serializable]
public class DataKeyValue
{
    public string Key;
    public string Value;
    public string NextLevelValue;

    public DataKeyValue(string key, string value, string nextLevelValue = "")
    {
        Key = key;
        Value = value;
        NextLevelValue = nextLevelValue;
    }
}
