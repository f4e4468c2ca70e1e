/*
 * Runs the hero equipment screen: it builds one button per hero, owns the tab toggles for skill,
 * passive, weapon, skin and stat lists, and forwards equip actions to the character panel. Picking
 * a hero (OnChangeHero) saves the selection, loads that hero's CharacterData and pushes it to
 * every sub-panel. Each refresh recounts upgradeable and new cards across the three lists, updates
 * the badges and writes the totals to DataManager for other screens to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelHeroEquipment : MonoBehaviour {
	[HeaderAttribute("Panel Hero")]
	[SerializeField] Transform heroButtonContainer;
	[SerializeField] HE_ButtonSelectHero buttonHeroPrefab;


	/// <summary>
	/// Filled once in GetListHero, parallel to heroStatManager.heroes.
	/// </summary>
	HE_ButtonSelectHero[] buttonSelectHeroes;

	[HeaderAttribute("Panel Equipment")]
	[SerializeField] HE_PanelListSkill panelListSKill;
	[SerializeField] HE_PanelListWeapon panelListWeapon;
	[SerializeField] HE_PanelCharacterData panelCharacterData;
	[SerializeField] HE_PanelListSkin panelListSkin;
	[SerializeField] HE_PanelListPassive panelListPassive;
	[SerializeField] HE_PanelHeroStats panelHeroStat;
	[SerializeField] HE_PanelSkillInfo panelInfo;
	[HeaderAttribute("Tab Select")]
	[SerializeField] Toggle tabSkill;
	[HeaderAttribute("Tab Select")]
	[SerializeField] Toggle tabPassive;
	[HeaderAttribute("Tab Select")]
	[SerializeField] Toggle tabStat;
	[HeaderAttribute("Tab Select")]
	[SerializeField] Toggle tabSkin;
	[HeaderAttribute("Tab Select")]
	[SerializeField] Toggle tabWeapon;

	public GameObject notiWeapon;
	public GameObject notiSkill;
	public GameObject notiPassive;
	public Text textNewWeapon;
	public Text textNewSkill;
	public Text textNewPassive;

	public GameObject notiUpgradeWeapon;
	public GameObject notiUpgradeSkill;
	public GameObject notiUpgradePassive;
	public Text textUpgradeWeapon;
	public Text textUpgradeSkill;
	public Text textUpgradePassive;

	public GameObject notiMenu;
	public Text textNotiMenu;



	[SerializeField] Button buttonBack;

	HeroStatManager heroStatManager;
	WeaponStatManager weaponStatManager;
	SkillStatManager skillStatManager;
	PassiveStatManager passiveStatManager;

	/// <summary>
	/// Set only by OnChangeHero; RefreshData and UpdateHeroStat read its ID, so a hero must be
	/// chosen before they run.
	/// </summary>
	Hero currentHeroStat;
	public HE_ButtonSelectHero buttonLockedHeroPrefab;
	public Sprite[] spriteLockedHero;
	CharacterData characterData;

	private void Awake() {
		heroStatManager = GameDB.Instance.heroStatManager;
		weaponStatManager = GameDB.Instance.weaponStatManager;
		skillStatManager = GameDB.Instance.skillStatManager;
		passiveStatManager = GameDB.Instance.passiveStatManager;

		// Hero buttons must exist before OnEnable, which walks buttonSelectHeroes.
		GetListHero();

		panelListSKill.GenerateListSkill(skillStatManager.skillStats);
		panelListWeapon.GenerateListWeapon(weaponStatManager.weaponStats);
		panelListPassive.GeneratePassive(passiveStatManager.passives);

		tabSkill.onValueChanged.AddListener(OnTabSkillChange);
		tabPassive.onValueChanged.AddListener(OnTabPassiveChange);
		tabSkin.onValueChanged.AddListener(OnTabSkinChange);
		tabStat.onValueChanged.AddListener(OnTabStatChange);
		tabWeapon.onValueChanged.AddListener(OnTabWeaponChange);
		buttonBack.onClick.AddListener(OnClickButtonBack);


		CheckCardUpgrade();
		CheckCardNew();
	}

	private void Start() {

	}

	/// <summary>
	/// Runs each time the screen is shown, so badges and selection reflect changes made elsewhere.
	/// </summary>
	private void OnEnable() {
		UpdateButtonHeroData();
		RefreshData();

	}

	public void SetupHeroData(Hero hero, CharacterData data) {
		panelCharacterData.SetCharacterData(hero, data);
	}

	private void UpdateButtonHeroData() {
		int id = DataManager.GetHeroSelected();
		for (int i = 0; i < buttonSelectHeroes.Length; i++) {
			buttonSelectHeroes[i].RefreshData();
			// Marks the button of the hero saved as selected.
			buttonSelectHeroes[i].CheckSelected(id);
		}
	}

	public void EquipSkill(SkillStat skillStat) {
		panelCharacterData.EquipSkill(skillStat);
	}
	public void CancelEquipSkill() {
		panelCharacterData.CancelSelectSkill();
	}
	public void CancelEquipPassive() {
		panelCharacterData.CancelSelectPassive();
	}
	public void UnEquipSkill(SkillStat skillStat) {
		panelCharacterData.UnEquipSkill(skillStat);
	}
	public void EquipPassive(Passive passive) {
		panelCharacterData.EquipPassive(passive);
	}

	internal void UnEquipPassive(Passive passive) {
		panelCharacterData.UnEquipPassive(passive);
	}


	void GetListHero() {
		Debug.Log("<color=green>GENERATE LIST HERO</color>");
		buttonSelectHeroes = new HE_ButtonSelectHero[heroStatManager.heroes.Length];
		for (int i = 0; i < heroStatManager.heroes.Length; i++) {
			// Buttons come from the pool; each gets this panel and the container's ToggleGroup so
			// that only one hero toggle is on at a time.
			HE_ButtonSelectHero hBt = SimplePool.Spawn<HE_ButtonSelectHero>(buttonHeroPrefab);
			hBt.name = "btHero_" + heroStatManager.heroes[i].HeroName;
			hBt.transform.SetParent(heroButtonContainer);
			hBt.transform.localScale = Vector3.one;
			hBt.transform.position = Vector3.zero;
			hBt.SetHeroData(heroStatManager.heroes[i], this, heroButtonContainer.GetComponent<ToggleGroup>());
			buttonSelectHeroes[i] = hBt;
		}
	}

	void GenerateLockedHeroes() {
		for (int i = 0; i < spriteLockedHero.Length; i++) {
			// Placeholder buttons showing only a sprite, made non-interactable so they cannot be
			// selected.
			HE_ButtonSelectHero hBt = SimplePool.Spawn<HE_ButtonSelectHero>(buttonLockedHeroPrefab);
			hBt.transform.SetParent(heroButtonContainer);
			hBt.transform.localScale = Vector3.one;
			hBt.transform.position = Vector3.zero;
			hBt.toggleSelect.image.sprite = spriteLockedHero[i];
			hBt.toggleSelect.interactable = false;
		}
	}

	void UpdateCurrentHero() {
		for (int i = 0; i < buttonSelectHeroes.Length; i++) {
			if (buttonSelectHeroes[i].heroStat.ID == currentHeroStat.ID) {
				buttonSelectHeroes[i].RefreshData();
			}
		}
	}

	public void OnChangeHero(Hero heroStat) {
		currentHeroStat = heroStat;
		UpdateCharacterData();
	}

	/// <summary>
	/// The character panel is set first, then the lists receive the same skill, passive and weapon
	/// data so the slots and lists agree.
	/// </summary>
	public void UpdateCharacterData() {

		int id = currentHeroStat.ID;
		DataManager.SetHeroSelected(id);

		characterData = DataManager.GetCharacterData(id);
		SkillStat[] skills = characterData.skills;
		Passive[] passives = characterData.passives;
		WeaponStat weaponStat = characterData.weapon;
		panelCharacterData.SetCharacterData(currentHeroStat, characterData);
		UpdateWeaponData(weaponStat);
		panelListSKill.RefreshSkillData();
		UpdateSkillData(skills);
		UpdatePassiveData(passives);
		// The skin list is rebuilt per hero with the saved skin ID marked.
		panelListSkin.GenerateSkin(currentHeroStat.heroSkinCollection, characterData.heroSkin);
		UpdateHeroStat();
		// Tells the weapon list the hero's class.
		panelListWeapon.SetCurrentHeroClass(currentHeroStat.Class);
	}

	void UpdateHeroStat() {
		//info hero
		int heroGrade = DataManager.GetHeroGrade(currentHeroStat.ID);
		int heroLevel = DataManager.GetHeroLevel(currentHeroStat.ID);
		panelHeroStat.SetHeroInfo(currentHeroStat, heroLevel, heroGrade);
	}

	public void RefreshData() {
		panelListSKill.RefreshSkillData();
		panelListWeapon.RefreshData();
		panelListPassive.RefreshPassiveData();
		panelCharacterData.RefreshData();
		UpdateHeroStat();
		// Refreshes only the current hero's button, not all of them.
		for (int i = 0; i < buttonSelectHeroes.Length; i++) {
			if (buttonSelectHeroes[i].heroStat.ID == currentHeroStat.ID) {
				buttonSelectHeroes[i].RefreshData();
			}
		}

		CheckCardUpgrade();
		CheckCardNew();
	}

	/// <summary>
	/// Sums upgradeable cards. Example: 2 skills + 0 passives + 1 weapon gives 3, so the menu badge
	/// shows "3" and NumberUpgrade becomes 3; GetCardUpdate is invoked only if something
	/// subscribed.
	/// </summary>
	public int CheckCardUpgrade() {
		int num = 0;
		num += CheckCardSkillUpgrade();
		num += CheckCardPassiveUpgrade();
		num += CheckCardWeaponUpgrade();
		Debug.Log("Number Skill Upgrade: " + num);
		notiMenu.SetActive(num > 0);
		// Appending string.Empty turns the int into its text.
		textNotiMenu.text = num + string.Empty;
		DataManager.NumberUpgrade = num;
		GameContext.GetCardUpdate?.Invoke();
		return num;
	}

	public void CheckCardNew() {
		int num = DataManager.ListCardSkillNew.Count;
		notiSkill.SetActive(num > 0);
		textNewSkill.text = num + string.Empty;

		num = DataManager.ListCardPassiveNew.Count;
		notiPassive.SetActive(num > 0);
		textNewPassive.text = num + string.Empty;

		num = DataManager.ListCardWeaponNew.Count;
		notiWeapon.SetActive(num > 0);
		textNewWeapon.text = num + string.Empty;

		// Total of the three new-card lists, stored for use outside this panel.
		DataManager.NumberNew = DataManager.ListCardSkillNew.Count + DataManager.ListCardPassiveNew.Count + DataManager.ListCardWeaponNew.Count;
	}

	public int CheckCardSkillUpgrade() {
		int num = panelListSKill.GetCardUpgrade();
		notiUpgradeSkill.SetActive(num > 0);
		textUpgradeSkill.text = num + string.Empty;
		return num;
	}

	public int CheckCardPassiveUpgrade() {
		int num = panelListPassive.GetCardUpgrade();
		notiUpgradePassive.SetActive(num > 0);
		textUpgradePassive.text = num + string.Empty;
		return num;
	}

	public int CheckCardWeaponUpgrade() {
		int num = panelListWeapon.GetCardUpgrade();
		notiUpgradeWeapon.SetActive(num > 0);
		textUpgradeWeapon.text = num + string.Empty;
		return num;
	}

	public void UpdateSkillData(SkillStat[] skills) {
		panelListSKill.UpdateSkillData(skills);
	}

	public void UpdateWeaponData(WeaponStat weapon) {
		panelListWeapon.UpdateWeaponData(weapon);
		// Refreshes after setting the weapon so the list redraws with it.
		panelListWeapon.RefreshData();
	}

	public void UpdatePassiveData(Passive[] passives) {
		panelListPassive.UpdatePassiveData(passives);
	}

	public void ChangeToWeaponTab(WeaponStat weaponStat) {
		// Setting isOn fires the tab listener that shows the weapon list; a null weapon only
		// switches tabs.
		tabWeapon.isOn = true;
		if (weaponStat != null) {
			panelListWeapon.SelectWeapon(weaponStat);
		}
	}

	public void ChangeToSkillTab(SkillStat skill) {
		tabSkill.isOn = true;
		if (skill != null) {
			panelListSKill.SelectSkill(skill);
		}
	}
	public void ChangeToPassiveTab(Passive passive) {
		tabPassive.isOn = true;
		if (passive != null) {
			panelListPassive.SelectPassive(passive);
		}
	}

	public void ChangeToSkinTab() {
		tabSkin.isOn = true;
	}

	public void ChangeToStatTab() {
		tabStat.isOn = true;
	}

	public void NotiWeapon() {
		notiWeapon.SetActive(true);
	}
	public void NotiPassive() {
		notiPassive.SetActive(true);
	}
	public void NotiSkill() {
		notiSkill.SetActive(true);
	}

	/// <summary>
	/// Hides and closes the info popup so it is not left open when the screen returns.
	/// </summary>
	private void OnDisable() {
		panelInfo.gameObject.SetActive(false);
		panelInfo.OnClickCloseButton();
	}

	private void OnTabSkillChange(bool arg0) {
		// Each tab toggle shows its own panel while on and hides it when off.
		panelListSKill.gameObject.SetActive(arg0);
	}

	private void OnTabWeaponChange(bool arg0) {
		panelListWeapon.gameObject.SetActive(arg0);
	}

	private void OnTabStatChange(bool arg0) {
		panelHeroStat.gameObject.SetActive(arg0);
	}

	private void OnTabSkinChange(bool arg0) {
		panelListSkin.gameObject.SetActive(arg0);
	}

	private void OnTabPassiveChange(bool arg0) {
		Debug.Log("<color=red>Show Tab Passive</color>");
		panelListPassive.gameObject.SetActive(arg0);
	}





	private void OnClickButtonBack() {
		// Deactivating the screen also triggers OnDisable, which closes the info popup.
		gameObject.SetActive(false);
	}


}
