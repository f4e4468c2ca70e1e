/*
 * Shows a dialog for raising a hero's grade. SetHeroData stores the hero, grade, level and gold
 * price. It fills two HeroGradeStat panels, one for the current level and grade and one for level
 * 1 at the next grade, and looks up the EXP reward. Clicking upgrade with enough gold takes the
 * price, saves grade + 1 at level 1 and raises onHeroUpgraded. It then awards EXP either with a
 * coin animation toward PanelUserPoint or directly, and closes. HeroGradeStat turns hero and
 * ability data into stars, passive slots and detail rows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HE_HeroUpgrade : BaseBox
{
    [SerializeField]
    private Button buttonUpgrade;

    [SerializeField]
    private Text textPrice;

    [SerializeField]
    private HeroGradeStat currentStat;

    [SerializeField]
    private HeroGradeStat nextGradeStat;

    [SerializeField]
    private Transform panelEXPUpgrade;

    [SerializeField]
    private Text textEXP;

    private Hero hero;

    private int level;

    private int grade;

    private int priceUpgrade;

    /// <summary>
    /// User points awarded by the upgrade, set in SetHeroData.
    /// </summary>
    private int exp;

    private void Awake()
    {
        buttonUpgrade.onClick.AddListener(OnClickButtonUpgrade);
    }

    /// <summary>
    /// Without enough gold only the out-of-gold popup appears and nothing is saved.
    /// </summary>
    private void OnClickButtonUpgrade()
    {
        int gold = DataManager.GetGold();
        if (gold >= priceUpgrade)
        {
            gold -= priceUpgrade;
            PlayerData.ChangeGold(gold);
            grade++;
            // The level resets to 1, matching the next-grade preview shown in SetHeroData.
            level = 1;
            PlayerData.ChangeHeroData(hero.ID, grade, level);
            if (GameDelegate.onHeroUpgraded != null)
                GameDelegate.onHeroUpgraded();
            // Points are read before either branch. With a points panel on screen, the new total
            // point + exp goes only to onPointChangedWithAnim; SetUserPoint is called only in the
            // else branch.
            var point = DataManager.GetUserPoint();
            PanelUserPoint panelPoint = FindObjectOfType<PanelUserPoint>();
            if (panelPoint != null)
            {
                // The coin count scales with EXP: 30 or less gives 3, 40 gives 5, 150 gives 10,
                // 600 gives 15 and 1500 gives 20.
                var numberCoinSpawn = 3;
                if (exp > 1000)
                {
                    numberCoinSpawn = 20;
                }
                else if (exp > 500)
                {
                    numberCoinSpawn = 15;
                }
                else if (exp > 100)
                {
                    numberCoinSpawn = 10;
                }
                else if (exp > 30)
                {
                    numberCoinSpawn = 5;
                }

                Singleton<SpawnCurrrency>.Instance.Spawn(
                    GameConfigurations.Instance.pointOnButton,
                    panelEXPUpgrade.position,
                    panelPoint.panelLevel.transform.position, numberCoinSpawn);
                // The first delay grows with the coin count (TIME_DELAY_SPAWN per coin); the
                // second is the spawn, move and move-delay times added together.
                if (GameDelegate.onPointChangedWithAnim != null)
                    GameDelegate.onPointChangedWithAnim(point + exp,
                        GameConst.TIME_DELAY_SPAWN * numberCoinSpawn,
                        GameConst.TIME_SPAWN + GameConst.TIME_MOVE + GameConst.TIME_DELAYMOVE);
            }
            else
            {
                DataManager.SetUserPoint(point + exp);
                if (GameDelegate.onPointChanged != null)
                {
                    GameDelegate.onPointChanged();
                }
            }

            OnClickCloseButton();
        }
        else
        {
            GameContext.PopupOutOfGold();
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetHeroData(Hero hero, int grade, int level, int price)
    {
        this.hero = hero;
        this.grade = grade;
        this.level = level;
        this.priceUpgrade = price;
        textPrice.text = price + string.Empty;
        currentStat.SetData(hero, level, grade);
        nextGradeStat.SetData(hero, 1, grade + 1);
        // The reward comes from the level-1 EXP entry; upgrading from grade 4 uses
        // SecondStarUpGive instead of FirstStarUpGive.
        UEXP experience = GameDB.Instance.EXPManager.GetEXPByLevel(1);
        exp = experience.FirstStarUpGive;
        if (grade == 4)
        {
            exp = experience.SecondStarUpGive;
        }

        textEXP.text = "x" + exp;
    }


    /// <summary>
    /// Serialized view of one grade's stats; the dialog holds two of these, the current grade and
    /// the next.
    /// </summary>
    [Serializable]
    public class HeroGradeStat
    {
        [SerializeField]
        private Text textLevel;

        [SerializeField]
        private GameObject[] stars;

        [SerializeField]
        private GameObject[] slots;

        [SerializeField]
        private Text textHealth;

        [SerializeField]
        private Text textSpeed;

        [SerializeField]
        private Text textAbilityName;

        [SerializeField]
        private HE_InfoPanelDetail[] panelDetails;

        /// <summary>
        /// Next free detail panel while ApplyDetailInfo runs.
        /// </summary>
        private int index;

        private System.Collections.Generic.List<DataKeyValue> listDatakey = new System.Collections.Generic.List<DataKeyValue>();

        public void SetData(Hero heroStat, int level, int grade)
        {
            // Each grade above GRADE_DEFAULT unlocks one more passive slot beyond
            // NUM_PASSIVE_DEFAULT.
            var slot = grade - GameConst.GRADE_DEFAULT + GameConst.NUM_PASSIVE_DEFAULT;
            textLevel.text = GameString.LEVEL + " " + level;
            // Stars below the grade are lit; grade 3 with five stars lights the first three.
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].GetComponent<Image>().sprite = i < grade
                    ? GameConfigurations.Instance.starEnable
                    : GameConfigurations.Instance.starDisable;
            }

            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].SetActive(i < slot);
            }

            textHealth.text = heroStat.GetHeroData(level, grade).Hp + string.Empty;
            textSpeed.text = heroStat.MoveSpeed + string.Empty;
            textAbilityName.text = heroStat.ability.SkillName;
            // The list is reused across calls, so it is cleared before rows are added.
            listDatakey.Clear();
            AbilityData data = heroStat.ability.GetAbilityData(level, grade);
            listDatakey.Add(new DataKeyValue("DAMAGE", data.power + string.Empty, string.Empty));
            listDatakey.Add(new DataKeyValue("RANGE", data.castRange + string.Empty, string.Empty));
            listDatakey.Add(new DataKeyValue("RADIUS", data.aoe + string.Empty, string.Empty));
            string bonusEffect = string.Empty;
            // Names are joined with "+", and ids that resolve to no effect are skipped.
            for (int i = 0; i < data.bonusEffect.Length; i++)
            {
                BonusEffect effect = GameDB.Instance.bonusEffectManager.GetBonusEffect(data.bonusEffect[i]);
                if (effect != null)
                {
                    if (i > 0)
                    {
                        bonusEffect += "+";
                    }

                    bonusEffect += effect.Effect;
                }
            }

            if (!string.IsNullOrEmpty(bonusEffect))
                listDatakey.Add(new DataKeyValue("EFFECT", bonusEffect, string.Empty));
            // A summon row is added only when the ability has a summon id above zero.
            if (data.summon > 0)
            {
                SummonData summonData =
                    GameDB.Instance.summmonManager.GetSummonByID(data.summon).GetSummonData(level, grade);
                listDatakey.Add(new DataKeyValue("SUMMON", summonData.UnitName, string.Empty));
            }

            listDatakey.Add(new DataKeyValue("DURATION", data.lastingDuration + string.Empty, string.Empty));
            ApplyDetailInfo(listDatakey);
        }

        /// <summary>
        /// Rows whose value is "0" or empty are skipped, the rest fill panels in order, and any
        /// unused panels are hidden. For example, with 4 panels and rows DAMAGE 50, RANGE 0, RADIUS
        /// 2, DURATION 5, panels 0 to 2 are used and panel 3 is hidden.
        /// </summary>
        private void ApplyDetailInfo(System.Collections.Generic.List<DataKeyValue> listDetail)
        {
            index = 0;
            for (int i = 0; i < listDetail.Count; i++)
            {
                // Stops once every panel is used; later rows are dropped and none are left over to
                // hide.
                if (index == panelDetails.Length)
                {
                    return;
                }

                if (!listDetail[i].Value.Equals("0") && !listDetail[i].Value.Equals(string.Empty))
                {
                    panelDetails[index].gameObject.SetActive(true);
                    panelDetails[index].SetInfo(listDetail[i].Key, listDetail[i].Value, listDetail[i].NextLevelValue);
                    index++;
                }
            }

            if (index < panelDetails.Length)
            {
                for (int i = index; i < panelDetails.Length; i++)
                {
                    panelDetails[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
