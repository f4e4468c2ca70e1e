/*
 * Lists weapons as pooled buttons split between two grids: one for weapons usable by the current
 * hero class or by ALL, and one for the rest. GenerateListWeapon builds the buttons once,
 * index-aligned with weaponStats. RefreshData, which also runs on each enable, moves owned weapons
 * to the front, sets "new" badges and updates the owned count. SetCurrentHeroClass moves buttons
 * between the two grids. Equip, info and selection calls are forwarded to the character data and
 * skill info panels.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelListWeapon : MonoBehaviour {
	[Header("GUI")]
	[SerializeField]
	private Text textNumberActive;
	[SerializeField]
	private HE_ButtonWeapon buttonWeaponPrefab;
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private Transform buttonContainerEnable;
	[SerializeField]
	private Transform buttonContainerDisable;
	[SerializeField]
	private Transform line;
	[SerializeField]
	private Image iconClass;
	[SerializeField]
	private HE_PanelCharacterData panelCharacterData;
	[SerializeField]
	private HE_PanelSkillInfo panelSkillInfo;

	private HE_ButtonWeapon[] buttonWeapons;
	private WeaponStat[] weaponStats;
	private int indexWeaponActive;
	private GridLayoutGroup gridLayoutEnable, gridLayoutDisable;

	private void Awake()
	{
		gridLayoutEnable = buttonContainerEnable.GetComponent<GridLayoutGroup>();
		gridLayoutDisable = buttonContainerDisable.GetComponent<GridLayoutGroup>();
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable()
	{
		RefreshData();
	}

	public void GenerateListWeapon(WeaponStat[] weaponStats)
	{
		indexWeaponActive = 0;
		this.weaponStats = weaponStats;
		buttonWeapons = new HE_ButtonWeapon[weaponStats.Length];
		for(int i = 0; i < weaponStats.Length; i++)
		{
			buttonWeapons[i] = SimplePool.Spawn(buttonWeaponPrefab);

			buttonWeapons[i].transform.SetParent(buttonContainerEnable);
			buttonWeapons[i].transform.localPosition = Vector3.zero;
			buttonWeapons[i].transform.localScale = Vector3.one;

			WeaponStat weaponStat = weaponStats[i];
			int level = DataManager.GetWeaponLevel(weaponStat.ID);
			if (level > 0)
			{
				buttonWeapons[i].transform.SetSiblingIndex(indexWeaponActive++);
			}
			else
			{
				buttonWeapons[i].transform.SetAsLastSibling();
			}
			buttonWeapons[i].SetData(weaponStat, level, this);
			// For the weapon with ID 5, if a TUT_CanvasTut exists in the scene, several objects
			// are registered with it: that weapon's button and info button, the info panel's
			// upgrade and close buttons, and the menu's lobby button.
			if (weaponStat.ID == 5)
			{
				TUT_CanvasTut tut = FindObjectOfType<TUT_CanvasTut>();
				if (tut != null)
				{
					tut.AddComponent(buttonWeapons[i].gameObject);
					tut.AddComponent(buttonWeapons[i].buttonInfo.gameObject);
					tut.AddComponent(panelSkillInfo.buttonUpgrade.gameObject);
					tut.AddComponent(panelSkillInfo.buttonClose.gameObject);
					PanelMenuController panelMenu = FindObjectOfType<PanelMenuController>();
					tut.AddComponent(panelMenu.buttonLobby.gameObject);
				}
			}
			// Generation writes the owned count here, and RefreshData later overwrites it using
			// the same formula.
			textNumberActive.text = indexWeaponActive + "/" + GameDB.Instance.weaponStatManager.weaponStats.Length;
		}
	}

	public void ShowInfo(WeaponStat weaponStat, int level)
	{
		panelSkillInfo.gameObject.SetActive(true);
		panelSkillInfo.ShowWeaponInfo(weaponStat, level);
	}

	public void UpdateWeaponData(WeaponStat weapon)
	{
		for (int i = 0; i < weaponStats.Length; i++)
		{
			buttonWeapons[i].SetWeaponEquipped(weaponStats[i].ID == weapon.ID);
		}
	}

	public void RefreshData()
	{
		List<int> listWeaponNew = DataManager.ListCardWeaponNew;
		indexWeaponActive = 0;
		// Returns before touching the list when no buttons exist yet. This happens when the panel
		// is enabled before GenerateListWeapon has run.
		if (buttonWeapons == null || buttonWeapons.Length == 0)
			return;
		for (int i = 0; i < buttonWeapons.Length; i++)
		{
			WeaponStat weaponStat = weaponStats[i];
			int level = DataManager.GetWeaponLevel(weaponStat.ID);
			if (level > 0)
			{
				buttonWeapons[i].transform.SetSiblingIndex(indexWeaponActive++);
				buttonWeapons[i].SetNew(listWeaponNew.Contains(weaponStat.ID));
			}
			else
			{
				buttonWeapons[i].transform.SetAsLastSibling();
			}
			buttonWeapons[i].SetData(weaponStat, level, this);
		}
		textNumberActive.text = indexWeaponActive + "/" + GameDB.Instance.weaponStatManager.weaponStats.Length;
	}

	public void RemoveFromNew(int iD)
	{
		List<int> listCardNew = DataManager.ListCardWeaponNew;
		if (listCardNew.Contains(iD))
		{
			listCardNew.Remove(iD);
			DataManager.ListCardWeaponNew = listCardNew;
		}
		panelCharacterData.panelHeroEquipment.CheckCardNew();
		GameContext.CheckNumberCardNew();
	}

	public int GetCardUpgrade()
	{
		int level = 0;
		int card = 0;
		int cardRequire = 1;
		int number = 0;
		for (int i = 0; i < weaponStats.Length; i++)
		{
			level = DataManager.GetWeaponLevel(weaponStats[i].ID);
			// Uses the same upgrade rule as the passive and skill lists, applied to weapon level
			// and weapon cards.
			if (level > 0 && level < GameConst.maxLevelUpgrade[(int)weaponStats[i].Rarity])
			{
				card = DataManager.GetWeaponCard(weaponStats[i].ID);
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

	public void SetCurrentHeroClass(HERO_CLASS heroClass)
	{
		indexWeaponActive = 0;
		for (int i = 0; i < weaponStats.Length; i++)
		{
			if (weaponStats[i].HeroClass == heroClass || weaponStats[i].HeroClass == HERO_CLASS.ALL)
			{
				// SetParent puts each button at the end of its new grid. Owned weapons in the
				// enabled grid are then pulled to the front in loop order.
				buttonWeapons[i].transform.SetParent(buttonContainerEnable);
				int level = DataManager.GetWeaponLevel(weaponStats[i].ID);
				if(level > 0)
				{
					buttonWeapons[i].transform.SetSiblingIndex(indexWeaponActive++);
				}
			}
			else
			{
				buttonWeapons[i].transform.SetParent(buttonContainerDisable);
			}
		}
		// The class icon takes its sprite from the textClasses array, indexed by class.
		iconClass.sprite = GameConfigurations.Instance.textClasses[(int)heroClass];
	}

	public void CancelSelectAllWeapon()
	{
		for (int i = 0; i < buttonWeapons.Length; i++)
		{
			buttonWeapons[i].CancelSelect();
		}
	}

	public void MoveToPos(float pos, bool isEnable)
	{
		float y;
		if (isEnable)
		{
			y = pos - gridLayoutEnable.cellSize.y / 2 - gridLayoutEnable.padding.top;
			if (y > gridLayoutEnable.rectTransform().sizeDelta.y)
				y = gridLayoutEnable.rectTransform().sizeDelta.y;
			// The clamped offset is made relative to the grid by subtracting the grid's anchored
			// Y, because the tween moves the shared content and not the grid. For example, pos
			// 400, cell 160 and padding 10 give 310, and a grid anchored at 50 then yields 260.
			y -= gridLayoutEnable.rectTransform().anchoredPosition.y;
		}
		else
		{
			y = pos - gridLayoutDisable.cellSize.y / 2 - gridLayoutDisable.padding.top;
			if (y > gridLayoutDisable.rectTransform().sizeDelta.y)
				y = gridLayoutDisable.rectTransform().sizeDelta.y;
			y -= gridLayoutDisable.rectTransform().anchoredPosition.y;
		}
		content.DOAnchorPosY(y, 0.2f, true);
	}

	void OnDisable()
	{
		// Hiding the panel clears the selection on every weapon button.
		CancelSelectAllWeapon();
	}

	public void EquipWeapon(WeaponStat weapon)
	{
		panelCharacterData.EquipWeapon(weapon);
		for (int i = 0; i < buttonWeapons.Length; i++)
		{
			// Only the button whose weapon ID matches is marked equipped, which clears the mark on
			// the previously equipped weapon.
			buttonWeapons[i].SetWeaponEquipped(weapon.ID == weaponStats[i].ID);
		}
	}

	public void SelectWeapon(WeaponStat weaponStat)
	{
		for (int i = 0; i < weaponStats.Length; i++)
		{
			if (weaponStats[i].ID == weaponStat.ID)
			{
				buttonWeapons[i].OnClickWeapon();
			}
		}
	}
}
