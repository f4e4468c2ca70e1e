/*
 * Lists the hero's passives as pooled buttons, keeping each button at the same index as its
 * passive. Owned passives (level above zero) are moved to the front of the grid and counted
 * against all passives in the game database, and only owned passives get a "new" badge. Button
 * actions come back through the Equip, UnEquip, ShowInfo and RemoveFromNew methods, which forward
 * them to the equipment and info panels. Disabling the panel cancels every selection.
 */
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelListPassive : MonoBehaviour
{
	[Header("GUI")]
	[SerializeField]
	private Text textNumberActive;
	[SerializeField]
	private HE_ButtonPassive buttonPassivePrefab;
	[SerializeField]
	private Transform buttonContainer;
	[SerializeField]
	private HE_PanelHeroEquipment panelHeroEquipment;
	[SerializeField]
	private HE_PanelSkillInfo panelSkillInfo;

	private Passive[] passives;
	private HE_ButtonPassive[] buttonPassives;
	private int indexActive;
	private GridLayoutGroup gridLayout;

	private void Awake()
	{
		gridLayout = buttonContainer.GetComponent<GridLayoutGroup>();
	}

	public void GeneratePassive(Passive[] passives)
	{
		this.passives = passives;
		Debug.Log(passives.Length);
		// One pooled button is spawned per passive, reparented, and given a reset local position
		// and scale. buttonPassives[i] pairs with passives[i].
		buttonPassives = new HE_ButtonPassive[passives.Length];
		for (int i = 0; i < passives.Length; i++)
		{
			buttonPassives[i] = SimplePool.Spawn(buttonPassivePrefab);
			buttonPassives[i].transform.parent = buttonContainer;
			buttonPassives[i].transform.localPosition = Vector3.zero;
			buttonPassives[i].transform.localScale = Vector3.one;
		}

		RefreshPassiveData();
	}

	public void RefreshPassiveData()
	{
		indexActive = 0;
		List<int> listPassiveNew = DataManager.ListCardPassiveNew;
		for (int i = 0; i < buttonPassives.Length; i++)
		{
			int level = DataManager.GetPassiveLevel(passives[i].ID);
			buttonPassives[i].SetPassiveData(passives[i], level, this);
			if (level > 0)
			{
				// Owned buttons take consecutive front slots in loop order, while unowned ones are
				// sent to the end. Owned passives therefore keep their relative order ahead of the
				// rest.
				buttonPassives[i].transform.SetSiblingIndex(indexActive);
				buttonPassives[i].SetNew(listPassiveNew.Contains(passives[i].ID));
				++indexActive;
			}
			else
			{
				buttonPassives[i].transform.SetAsLastSibling();
			}
			textNumberActive.text = indexActive + "/" + GameDB.Instance.passiveStatManager.passives.Length;
		}
	}

	public void EquipPassive(Passive passive)
	{
		panelHeroEquipment.EquipPassive(passive);
	}

	public void UnEquipPassive(Passive passive)
	{
		panelHeroEquipment.UnEquipPassive(passive);
	}

	public void ShowInfo(Passive passive, int level)
	{
		panelSkillInfo.gameObject.SetActive(true);
		panelSkillInfo.ShowPassiveInfo(passive, level);
	}

	public void RemoveFromNew(int iD)
	{
		List<int> listCardNew = DataManager.ListCardPassiveNew;
		if (listCardNew.Contains(iD))
		{
			// The list is written back through the setter only when the ID was present. The badge
			// counters are refreshed either way.
			listCardNew.Remove(iD);
			DataManager.ListCardPassiveNew = listCardNew;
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
		for (int i = 0; i < passives.Length; i++)
		{
			level = DataManager.GetPassiveLevel(passives[i].ID);
			// A passive counts as upgradable when it is owned, is below the maximum level for its
			// rarity, and holds at least numberCardEachLevel[level] cards. For example, a level 2
			// passive needs numberCardEachLevel[2] cards.
			if (level > 0 && level < GameConst.maxLevelUpgrade[(int)passives[i].Rarity])
			{
				card = DataManager.GetPassiveCard(passives[i].ID);
				cardRequire = GameConst.numberCardEachLevel[level];
				if (card >= cardRequire)
				{
					number += 1;
				}
			}
		}
		Debug.Log("Number upgrade: " +  number);
		return number;
	}

	public void UpdatePassiveData(Passive[] passiveData)
	{
		if (passiveData == null || passiveData.Length == 0)
			return;
		int[] ids = new int[passiveData.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			// Empty slots become -1, so the lookup below needs no null checks. A null or empty
			// input returns early and leaves the equipped marks unchanged.
			if (passiveData[i] != null)
				ids[i] = passiveData[i].ID;
			else
				ids[i] = -1;
		}
		for (int i = 0; i < buttonPassives.Length; i++)
		{
			buttonPassives[i].SetPassiveEquipped(ids.Contains(passives[i].ID));
		}
	}

	public void MoveToPos(float pos)
	{
		// The target is pos minus half a cell and the top padding, capped at the container height.
		// For example, pos 500, cell height 200 and padding 20 give 380, or 300 if the container
		// is 300 high. The grid then tweens there over 0.2 seconds with snapping.
		float y = pos - gridLayout.cellSize.y / 2f - gridLayout.padding.top;
		if (y > gridLayout.rectTransform().sizeDelta.y)
			y = gridLayout.rectTransform().sizeDelta.y;
		gridLayout.rectTransform().DOAnchorPosY(y, 0.2f, true);
	}
	public void SelectPassive(Passive passive)
	{
		for (int i = 0; i < passives.Length; i++)
		{
			if (passives[i].ID == passive.ID)
			{
				buttonPassives[i].OnClickPassive();
			}
		}
	}
	public void CancelAllSelectedPassives()
	{
		for (int i = 0; i < buttonPassives.Length; i++)
		{
			buttonPassives[i].Reset();
		}
		panelHeroEquipment.CancelEquipPassive();
	}

	private void OnDisable()
	{
		CancelAllSelectedPassives();
	}
}
