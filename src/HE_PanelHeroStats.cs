/*
 * Fills a hero stats panel for one level and grade: class icons, level, experience toward the next
 * level, grade stars, health, speed and the hero's ability. SetHeroInfo reads the hero and ability
 * data for that level and grade and builds a key/value list of ability figures. It then passes the
 * list to ApplyDetailInfo, which shows the usable entries in the detail panels in order and hides
 * the panels left over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelHeroStats : MonoBehaviour {

	[SerializeField]
	private Image imageClass;
	[SerializeField]
	private Image imageTextClass;
	[SerializeField]
	private Text textLevel;
	[SerializeField]
	private Image imageProcessLevel;
	[SerializeField]
	private Text textProcessLevel;
	[SerializeField]
	private Image[] imageStars;
	[SerializeField]
	private Text textHealth;
	[SerializeField]
	private Text textSpeed;
	[SerializeField]
	private Text textAbilityName;
	[SerializeField]
	private Image iconAbility;
	public HE_InfoPanelDetail[] panelDetails;
	private Hero _hero;
	private int _level;
	private int _grade;
	/// <summary>
	/// Number of detail panels filled by the most recent ApplyDetailInfo call.
	/// </summary>
	public int index;
	/// <summary>
	/// Reused across calls and cleared at the start of each SetHeroInfo build, so entries from an
	/// earlier hero never remain.
	/// </summary>
	private List<DataKeyValue> listDatakey = new List<DataKeyValue>();

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetHeroInfo(Hero heroStat, int level, int grade)
	{
		_hero = heroStat;
		_level = level;
		_grade = grade;

		HeroData heroData = heroStat.GetHeroData(level, grade);
		imageTextClass.sprite = GameConfigurations.Instance.textClasses[(int)heroData.Class];
		imageClass.sprite = GameConfigurations.Instance.iconClasses[(int)heroData.Class];
		textLevel.text = level + string.Empty;

		int exp = DataManager.GetHeroEXP(heroStat.ID);
		// Looks up the requirement for level + 1 at the current grade. A null result means there
		// is no next level, so the bar is full and reads MAX. Otherwise, exp 30 against
		// ExpRequired 120 shows "30/120" and fills 0.25.
		UpStarHero upstar = GameDB.Instance.upStarManager.GetData(grade, level + 1);
		if (upstar == null)
		{
			imageProcessLevel.fillAmount = 1f;
			textProcessLevel.text = "MAX";
		}
		else
		{
			int maxExp = upstar.ExpRequired;
			textProcessLevel.text = exp + "/" + maxExp;
			imageProcessLevel.fillAmount = (float)exp / maxExp;
		}
		for (int i = 0; i < imageStars.Length; i++)
		{
			// With grade 3 and five star images, stars 0 to 2 get the enabled sprite and stars 3
			// and 4 the disabled one.
			imageStars[i].sprite = i < grade ? GameConfigurations.Instance.starEnable : GameConfigurations.Instance.starDisable;
		}
		textHealth.text = heroData.Hp + string.Empty;
		// Move speed is shown scaled by 100, so 0.5 displays as 50.
		textSpeed.text = (heroData.MoveSpeed * 100) + string.Empty;
		
		Ability ability = heroStat.ability;
		iconAbility.sprite = ability.Icon;
		textAbilityName.text = ability.SkillName;
		AbilityData abilityData = ability.GetAbilityData(level, grade);

		listDatakey.Clear();
		listDatakey.Add(new DataKeyValue("DAMAGE", abilityData.power + string.Empty, string.Empty));
		listDatakey.Add(new DataKeyValue("RANGE", abilityData.castRange + string.Empty, string.Empty));
		listDatakey.Add(new DataKeyValue("RADIUS", abilityData.aoe + string.Empty, string.Empty));

		string effect = string.Empty;
		for (int i = 0; i < abilityData.bonusEffect.Length; i++)
		{
			BonusEffect bonus = GameDB.Instance.bonusEffectManager.GetBonusEffect(abilityData.bonusEffect[i]);
			if (bonus != null)
			{
				// A "+" goes before every found effect after index 0, so effects e1 and e2 become
				// "e1+e2". The entry is added only if some effect was found.
				if (i > 0)
				{
					effect += "+";
				}
				effect += bonus.Effect;
			}
		}
		if(!string.IsNullOrEmpty(effect))
			listDatakey.Add(new DataKeyValue("EFFECT", effect, string.Empty));

		if (abilityData.summon > 0)
		{
			SummonData summonDt = GameDB.Instance.summmonManager.GetSummonByID(abilityData.summon).GetSummonData(level, grade);
			listDatakey.Add(new DataKeyValue("SUMMON", summonDt.UnitName, string.Empty));
		}

		listDatakey.Add(new DataKeyValue("DURATION", abilityData.lastingDuration + string.Empty, string.Empty));
		ApplyDetailInfo(listDatakey);
	}

	public void ApplyDetailInfo(List<DataKeyValue> listDetail)
	{
		index = 0;
		for (int i = 0; i < listDetail.Count; i++)
		{
			if (index == panelDetails.Length)
				return;
			// Values of "0" or empty skip their entry without using up a panel. With values 120, 0
			// and 2 and four panels, panels 0 and 1 show the first and third entries, and panels 2
			// and 3 are hidden. When every panel is filled, the early return leaves nothing to
			// hide.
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
