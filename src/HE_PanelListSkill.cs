/*
 * Lists the hero's skills as pooled buttons, index-aligned with skillStats. Owned skills (level
 * above zero) are placed first and get "new" badges, and the count text compares owned skills with
 * all skills in the game database. Equip, unequip, info and new-badge requests from the buttons
 * are forwarded to the equipment and skill info panels. Disabling the panel resets every button
 * and cancels any pending equip.
 */
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelListSkill : MonoBehaviour {

	[Header("GUI")]
	[SerializeField]
	private Text textNumberSkill;
	[SerializeField]
	private HE_ButtonSkill buttonSkillPrefab;
	[SerializeField]
	private Transform buttonContainer;
	[SerializeField]
	private HE_PanelHeroEquipment panelHeroEquipment;
	[SerializeField]
	private HE_PanelSkillInfo panelSkillInfo;

	[SerializeField]
	private HE_ButtonSkill[] buttonSkills;
	[SerializeField]
	private SkillStat[] skillStats;
	private int indexSkillActive;
	private GridLayoutGroup gridLayout;

	private void Awake()
	{
		gridLayout = buttonContainer.GetComponent<GridLayoutGroup>();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void GenerateListSkill(SkillStat[] skills)
	{
		skillStats = skills;
		// Each spawned button at index i stays paired with skillStats[i]. Later methods rely on
		// this pairing when they look up a skill's button.
		buttonSkills = new HE_ButtonSkill[skillStats.Length];
		for (int i = 0; i < skillStats.Length; i++)
		{
			buttonSkills[i] = SimplePool.Spawn(buttonSkillPrefab);
			buttonSkills[i].transform.SetParent(buttonContainer);
			buttonSkills[i].transform.localPosition = Vector3.zero;
			buttonSkills[i].transform.localScale = Vector3.one;
		}
		RefreshSkillData();
	}

	public void ShowInfo(SkillStat skillStat, int level)
	{
		panelSkillInfo.gameObject.SetActive(true);
		panelSkillInfo.ShowSkillInfo(skillStat, level);
	}

	public void RefreshSkillData()
	{
		indexSkillActive = 0;
		List<int> listSkillNew = DataManager.ListCardSkillNew;
		for (int i = 0; i < buttonSkills.Length; i++)
		{
			int level = DataManager.GetSkillLevel(skillStats[i].ID);
			buttonSkills[i].SetSkillData(skillStats[i], level, this);
			if (level > 0)
			{
				// Owned skills fill front positions 0, 1, 2 and so on in loop order, and unowned
				// skills are pushed to the end. Only owned skills have their "new" badge set.
				buttonSkills[i].transform.SetSiblingIndex(indexSkillActive);
				buttonSkills[i].SetNew(listSkillNew.Contains(skillStats[i].ID));
				++indexSkillActive;
			}
			else
			{
				buttonSkills[i].transform.SetAsLastSibling();
			}
		}
		// Written once after the loop, so with no buttons the text reads "0/" followed by the
		// total.
		textNumberSkill.text = indexSkillActive + "/" + GameDB.Instance.skillStatManager.skillStats.Length;
	}

	public void RemoveFromNew(int iD)
	{
		List<int> listCardNew = DataManager.ListCardSkillNew;
		if (listCardNew.Contains(iD))
		{
			listCardNew.Remove(iD);
			DataManager.ListCardSkillNew = listCardNew;
		}
		panelHeroEquipment.CheckCardNew();
		GameContext.CheckNumberCardNew();
	}

	public int GetCardUpgrade()
	{
		int level = 0;
		int card = 0;
		int cardRequire = 1;
		int number = 0;
		for (int i = 0; i < skillStats.Length; i++)
		{
			level = DataManager.GetSkillLevel(skillStats[i].ID);
			// Counts skills that are owned, are below the level cap for their rarity, and have at
			// least numberCardEachLevel[level] cards collected.
			if (level > 0 && level < GameConst.maxLevelUpgrade[(int)skillStats[i].Rarity])			
			{
				card = DataManager.GetSkillCard(skillStats[i].ID);
				cardRequire = GameConst.numberCardEachLevel[level];
				if (card >= cardRequire)
				{
					number += 1;
				}
			}
		}
		Debug.Log("Number upgrade: " + number);
		return number;
	}

	public void EquipSkill(SkillStat skillStat)
	{
		panelHeroEquipment.EquipSkill(skillStat);
	}

	public void UnEquipSkill(SkillStat skillStat)
	{
		panelHeroEquipment.UnEquipSkill(skillStat);
	}

	public void UpdateSkillData(SkillStat[] skillData)
	{
		if (skillData == null || skillData.Length == 0)
			return;
		int[] ids = new int[skillData.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			// Null equipped slots map to -1 rather than dereferencing. A null or empty array
			// returns without changing any equipped marks.
			if (skillData[i] != null)
				ids[i] = skillData[i].ID;
			else
				ids[i] = -1;
		}
		for (int i = 0; i < buttonSkills.Length; i++)
		{
			buttonSkills[i].SetSkillEquipped(ids.Contains(skillStats[i].ID));
		}
	}
	public void SelectSkill(SkillStat skill)
	{
		for (int i = 0; i < skillStats.Length; i++)
		{
			if (skillStats[i].ID == skill.ID)
			{
				// Every button whose skill ID matches is clicked, because the loop does not stop
				// at the first match.
				buttonSkills[i].OnClickSkill();
			}
		}
	}
	public void CancelAllSelectedSkills()
	{
		for (int i = 0; i < buttonSkills.Length; i++)
		{
			buttonSkills[i].Reset();
		}
		// Button selections are reset before the equipment panel drops its pending equip.
		panelHeroEquipment.CancelEquipSkill();
	}

	public void MoveToPos(float pos)
	{
		// Half a cell height and the top padding are subtracted from pos, and the result is capped
		// at the grid height. For example, pos 300, cell 120 and padding 10 give 230.
		float y = pos - gridLayout.cellSize.y / 2 - gridLayout.padding.top;
		if (y > gridLayout.rectTransform().sizeDelta.y)
			y = gridLayout.rectTransform().sizeDelta.y;
		gridLayout.rectTransform().DOAnchorPosY(y, 0.2f, true);
	}

	private void OnDisable()
	{
		CancelAllSelectedSkills();
	}
}
