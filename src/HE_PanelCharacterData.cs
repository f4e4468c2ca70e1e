/*
 * Drives the character view for the selected hero. SetCharacterData rebuilds everything from a
 * Hero and its saved CharacterData: the 3D model, grade circles, weapon, skill and passive slot
 * buttons, and the upgrade button. The equip, unequip and change methods edit that same
 * CharacterData in place, save it through DataManager and push the new arrays to the equipment
 * panel. The two equip counters and the passive slot count are rebuilt by each SetCharacterData
 * call, and the equip methods depend on them staying in step with the arrays.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelCharacterData : MonoBehaviour {
	[SerializeField] Transform heroModeParent;
	[SerializeField] HE_HeroModel currentHeroModel;
	[SerializeField] GameObject[] circleGrade;
	[SerializeField] Button buttonViewHeroDetail;

	[SerializeField] Text textNameHero;
	[SerializeField] Image imageHeroClass;

	[SerializeField] ParticleSystem heroUpgradeEffect;

	[SerializeField] HE_ButtonSelectWeapon buttonSelectWeapon;
	[SerializeField] HE_ButtonSelectSkill[] buttonSelectSkills;
	[SerializeField] HE_ButtonSelectPassive[] buttonSelectPassive;
	[SerializeField] public HE_PanelHeroEquipment panelHeroEquipment;

	[SerializeField] Button buttonUpgradeHero;
	[SerializeField] Image[] imageStarButtons;
	[SerializeField] HE_HeroUpgrade panelHeroUpgrade;

	Hero _hero;
	CharacterData _characterData;
	/// <summary>
	/// Count of non-null skill slots; EquipSkill compares it against a cap of 2.
	/// </summary>
	public int _numberSkillEquip;
	public int _numberPassiveEquip;
	/// <summary>
	/// Unlocked passive slots, derived from hero grade in SetCharacterData; caps EquipPassive.
	/// </summary>
	int _numberPassiveSlot;

	private void Awake() {
		buttonViewHeroDetail.onClick.AddListener(OnClickHeroDetail);
		buttonUpgradeHero.onClick.AddListener(OnClickUpgradeHero);

		// Unsubscribed in OnDestroy so a destroyed panel does not keep receiving upgrade events.
		GameDelegate.onHeroUpgraded += OnHeroUpgrade;
	}

	private void OnDestroy() {
		GameDelegate.onHeroUpgraded -= OnHeroUpgrade;
	}

	private void Start() {

	}

	private void Update() {

	}

	/// <summary>
	/// Rebuilds the view from the hero and data already stored; SetCharacterData must have run once
	/// first.
	/// </summary>
	public void RefreshData() {
		SetCharacterData(_hero, _characterData);
	}

	public void SetCharacterData(Hero hero, CharacterData currentData) {
		_hero = hero;
		_characterData = currentData;
		// Counters restart at zero because the loops below recount every filled slot.
		_numberSkillEquip = 0;
		_numberPassiveEquip = 0;
		//Send character data to gameplay
		GameContext.currentHero = hero;
		if (currentHeroModel != null) {
			// Returns the previous model to the pool before spawning the new one, so switching
			// heroes never leaves two models under the parent.
			SimplePool.Despawn(currentHeroModel.gameObject);
		}
		WeaponStat weaponStat = currentData.weapon;
		if (hero.heroModel != null) {
			currentHeroModel = SimplePool.Spawn<HE_HeroModel>(hero.heroModel);
			// Resets the pooled instance's local transform, since a reused object may keep values
			// from its last use.
			currentHeroModel.transform.parent = heroModeParent;
			currentHeroModel.transform.localPosition = Vector3.zero;
			currentHeroModel.transform.localScale = Vector3.one;
			currentHeroModel.transform.localEulerAngles = Vector3.zero;
			HeroSkin skin = hero.heroSkinCollection.GetSkinByID(currentData.heroSkin);
			currentHeroModel.SetSkin(skin);
			currentHeroModel.ApplyGun(weaponStat);
		}

		//GUI View Update
		//Circle Grade
		int grade = DataManager.GetHeroGrade(hero.ID);
		for (int i = 0; i < circleGrade.Length; i++) {
			// Only the circle for the current grade is shown. Example: with grade one above
			// GRADE_DEFAULT, only index 1 is active; a grade outside the array shows none.
			circleGrade[i].SetActive(i == grade - GameConst.GRADE_DEFAULT);
		}

		textNameHero.text = hero.HeroName;
		imageHeroClass.sprite = GameConfigurations.Instance.textClasses[(int)hero.Class];
		//Skill info
		int weaponLevel = DataManager.GetWeaponLevel(weaponStat.ID);

		buttonSelectWeapon.SetData(weaponStat, weaponLevel);

		if (currentData.skills != null && currentData.skills.Length > 0) {
			// Slot i of the data drives skill button i, so the data array must not be longer than
			// the button array.
			for (int i = 0; i < currentData.skills.Length; i++) {
				if (currentData.skills[i] != null) {
					int skillLevel = DataManager.GetSkillLevel(currentData.skills[i].ID);
					buttonSelectSkills[i].SetSkillData(currentData.skills[i], skillLevel);
					_numberSkillEquip++;
				} else {
					buttonSelectSkills[i].SetSkillData(null, 0);
				}
			}
		} else {
			for (int i = 0; i < buttonSelectSkills.Length; i++) {
				buttonSelectSkills[i].SetSkillData(null, 0);
			}
		}

		grade = DataManager.GetHeroGrade(_hero.ID);
		// Slots grow by one per grade above the default. Example: grade GRADE_DEFAULT+2 gives
		// NUM_PASSIVE_DEFAULT+2 slots.
		_numberPassiveSlot = grade - GameConst.GRADE_DEFAULT + GameConst.NUM_PASSIVE_DEFAULT;

		 //Set panel locked 
		for (int i = 0; i < buttonSelectPassive.Length; i++) {
			// Buttons at or past the slot count are shown locked.
			buttonSelectPassive[i].SetPassiveLocked(i >= _numberPassiveSlot);
		}

		if (currentData.passives != null && currentData.passives.Length > 0) {
			for (int i = 0; i < currentData.passives.Length; i++) {
				if (currentData.passives[i] != null) {
					int passiveLevel = DataManager.GetPassiveLevel(currentData.passives[i].ID);
					buttonSelectPassive[i].SetPassiveData(currentData.passives[i], passiveLevel);
					_numberPassiveEquip++;
				} else {
					buttonSelectPassive[i].SetPassiveData(null, 0);
				}
			}
		} else {
			for (int i = 0; i < buttonSelectPassive.Length; i++) {
				buttonSelectPassive[i].SetPassiveData(null, 0);
			}
		}


		// Hidden by default and shown only when every check below passes.
		buttonUpgradeHero.gameObject.SetActive(false);
		//Check upgradeable
		//Check level is full (lvl = 7)
		int level = DataManager.GetHeroLevel(hero.ID);
		// The upgrade is offered only below grade 5 and at level 7, using the requirements for the
		// next grade at its first level.
		if (grade < 5 && level == 7) {
			int currentExp = DataManager.GetHeroEXP(hero.ID);
			UpStarHero currentDataUpStar = GameDB.Instance.upStarManager.GetData(grade + 1, 1);
			int expRequired = currentDataUpStar.ExpRequired;
			int goldRequired = currentDataUpStar.GoldRequired;
			if (currentExp >= expRequired) { //Enough exp
				buttonUpgradeHero.gameObject.SetActive(true);
				for (int i = 0; i < imageStarButtons.Length; i++) {
					// Stars up to the next grade are lit. Example: grade 3 lights stars 0 to 3.
					imageStarButtons[i].sprite = i < grade + 1 ? GameConfigurations.Instance.starEnable : GameConfigurations.Instance.starDisable;
				}
				panelHeroUpgrade.SetHeroData(_hero, grade, level, goldRequired);
			}
		}
	}

	/// <summary>
	/// Replaces one slot outright, so the equip count is left unchanged; clears every button's
	/// pending target first so none stays armed.
	/// </summary>
	public void ChangeSkill(int index, SkillStat skillToChange) {
		_characterData.skills[index] = skillToChange;
		for (int i = 0; i < buttonSelectSkills.Length; i++) {
			buttonSelectSkills[i].SetTargetToChange(null);
		}
		int skillLevel = DataManager.GetSkillLevel(skillToChange.ID);
		buttonSelectSkills[index].SetSkillData(skillToChange, skillLevel);
		DataManager.SetCharacterData(_hero.ID, _characterData);
		panelHeroEquipment.UpdateSkillData(_characterData.skills);
	}

	public void ChangePassive(int index, Passive passiveToChange) {
		_characterData.passives[index] = passiveToChange;
		for (int i = 0; i < buttonSelectPassive.Length; i++) {
			buttonSelectPassive[i].SetTargetToChange(null);
		}
		int passiveLevel = DataManager.GetPassiveLevel(passiveToChange.ID);
		buttonSelectPassive[index].SetPassiveData(passiveToChange, passiveLevel);
		DataManager.SetCharacterData(_hero.ID, _characterData);
		panelHeroEquipment.UpdatePassiveData(_characterData.passives);
	}

	public void EquipSkill(SkillStat skillStat) {
		//find slot empty, then fill it
		Debug.Log("Equip Skill: " + skillStat.CodeName);
		// Below the cap of 2, the skill goes into the first empty slot; if no slot is empty,
		// nothing happens.
		if (_numberSkillEquip < 2) {
			for (int i = 0; i < _characterData.skills.Length; i++) {
				if (_characterData.skills[i] == null) {
					_characterData.skills[i] = skillStat;
					int skillLevel = DataManager.GetSkillLevel(skillStat.ID);
					buttonSelectSkills[i].SetSkillData(skillStat, skillLevel);
					DataManager.SetCharacterData(_hero.ID, _characterData);
					panelHeroEquipment.UpdateSkillData(_characterData.skills);
					_numberSkillEquip++;
					return;
				}
			}
		} else {
			// At the cap, every skill button is armed with this skill so a slot to replace can be
			// picked.
			for (int i = 0; i < buttonSelectSkills.Length; i++) {
				buttonSelectSkills[i].SetTargetToChange(skillStat);
			}
		}
	}

	public void CancelSelectSkill() {
		for (int i = 0; i < buttonSelectSkills.Length; i++) {
			buttonSelectSkills[i].SetTargetToChange(null);
		}
	}

	public void CancelSelectPassive() {
		for (int i = 0; i < buttonSelectPassive.Length; i++) {
			buttonSelectPassive[i].SetTargetToChange(null);
		}
	}

	/// <summary>
	/// Clears every slot holding this skill's ID, decrementing the count once per match; the data
	/// is saved even when nothing matched.
	/// </summary>
	public void UnEquipSkill(SkillStat skillStat) {
		for (int i = 0; i < buttonSelectSkills.Length; i++) {
			if (_characterData.skills[i] != null && _characterData.skills[i].ID == skillStat.ID) {
				_characterData.skills[i] = null;
				buttonSelectSkills[i].SetSkillData(null, 0);
				_numberSkillEquip--;
			}
		}
		DataManager.SetCharacterData(_hero.ID, _characterData);
		panelHeroEquipment.UpdateSkillData(_characterData.skills);
	}
	public void EquipPassive(Passive passive) {
		Debug.Log("EquipPassive: " + passive.Name);
		// Same flow as EquipSkill, but the cap is the grade-based passive slot count.
		if (_numberPassiveEquip < _numberPassiveSlot) {
			for (int i = 0; i < _characterData.passives.Length; i++) {
				if (_characterData.passives[i] == null) {
					_characterData.passives[i] = passive;
					int passiveLevel = DataManager.GetPassiveLevel(passive.ID);
					buttonSelectPassive[i].SetPassiveData(passive, passiveLevel);
					DataManager.SetCharacterData(_hero.ID, _characterData);
					panelHeroEquipment.UpdatePassiveData(_characterData.passives);
					_numberPassiveEquip++;
					return;
				}
			}
		} else {
			// Only unlocked buttons are armed, so a locked slot cannot be chosen as a replacement.
			for (int i = 0; i < _numberPassiveSlot; i++) {
				buttonSelectPassive[i].SetTargetToChange(passive);
			}
		}
	}

	public void UnEquipPassive(Passive passive) {
		for (int i = 0; i < buttonSelectPassive.Length; i++) {
			if (_characterData.passives[i] != null && _characterData.passives[i].ID == passive.ID) {
				_characterData.passives[i] = null;
				buttonSelectPassive[i].SetPassiveData(null, 0);
				_numberPassiveEquip--;
			}
		}
		DataManager.SetCharacterData(_hero.ID, _characterData);
		panelHeroEquipment.UpdatePassiveData(_characterData.passives);
	}

	/// <summary>
	/// Needs a spawned model, i.e. a hero whose heroModel was set in SetCharacterData.
	/// </summary>
	internal void EquipWeapon(WeaponStat weaponStat) {
		currentHeroModel.ApplyGun(weaponStat);
		_characterData.weapon = weaponStat;
		int weaponLevel = DataManager.GetWeaponLevel(weaponStat.ID);
		buttonSelectWeapon.SetData(weaponStat, weaponLevel);
		DataManager.SetCharacterData(_hero.ID, _characterData);
	}

	/// <summary>
	/// Preview only: changes the model's look without saving, unlike ApplySkin.
	/// </summary>
	public void TrySkin(HeroSkin heroSkin) {
		currentHeroModel.SetSkin(heroSkin);
	}

	public void ApplySkin(HeroSkin heroSkin) {
		currentHeroModel.SetSkin(heroSkin);
		_characterData.heroSkin = heroSkin.ID;
		DataManager.SetCharacterData(_hero.ID, _characterData);
	}

	/// <summary>
	/// Switches to the stat tab and plays the attack animation for two seconds.
	/// </summary>
	private void OnClickHeroDetail() {
		panelHeroEquipment.ChangeToStatTab();
		StartCoroutine(IEHeroAttacking());
	}

	IEnumerator IEHeroAttacking() {
		currentHeroModel.GetComponent<Animator>().SetBool("Attacking", true);
		yield return new WaitForSeconds(2f);
		currentHeroModel.GetComponent<Animator>().SetBool("Attacking", false);
	}

	private void OnClickUpgradeHero() {
		panelHeroUpgrade.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilding via SetCharacterData recomputes grade, passive slots and upgrade eligibility
	/// after the upgrade, then the equipment panel refreshes its lists and badges.
	/// </summary>
	private void OnHeroUpgrade() {
		heroUpgradeEffect.Play();
		StartCoroutine(IEUpgradeHero());
		SetCharacterData(_hero, _characterData);
		panelHeroEquipment.RefreshData();
	}

	/// <summary>
	/// Reads the model's Animator each time, so each line uses whichever model is current when it
	/// runs.
	/// </summary>
	IEnumerator IEUpgradeHero() {
		currentHeroModel.GetComponent<Animator>().SetBool("Win", true);
		yield return new WaitForSeconds(1f);
		currentHeroModel.GetComponent<Animator>().SetBool("Win", false);
	}
}
