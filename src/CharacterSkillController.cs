/*
 * Holds a character's skills and runs them. ApplySkill builds the prefab, level-data and cooldown
 * arrays, which share one index with skillStats. DoSkill spawns a pooled skill object under the
 * weapon and restarts its cooldown. When a CharacterMainController is present, it also flags the
 * character as using a skill for the prefab's lasting duration and forwards the cast through
 * SendRPCDoSkill. DoSkillWithDelay repeats the spawn locally without the status flag or
 * forwarding, and every lookup expects ApplySkill to have run first.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CharacterSkillController : MonoBehaviour
{

	public SkillStat[] skillStats;
	public BaseSkill[] skillPrefabs;
	public SkillData[] skillDatas;
	public int[] skillLevels;
	public float[] timeSkillAvailable; // time current + coolDown = time next skill available
	ButtonSkillManager skillManager;
	CharacterMainController characterMainController;
	CharacterWeaponController characterWeaponController;
	Transform attackment;
	SkillStat currentSkill;
	bool isPlayer;
	bool isInitSkill;

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void ApplySkill(SkillStat[] skills, int[] levels, bool isPlayer)
	{
		// Only the first call takes effect; later calls keep the original skills and levels.
		if (isInitSkill) { return; }
		this.skillStats = skills;
		this.isPlayer = isPlayer;
		this.skillLevels = levels;
		if (isPlayer)
		{
			Singleton<GUIManager>.Instance.buttonSkillManager.SetupSkill(skillStats, this);
		}
		this.characterMainController = GetComponent<CharacterMainController>();
		characterWeaponController = GetComponent<CharacterWeaponController>();
		this.skillPrefabs = new BaseSkill[skillStats.Length];
		skillDatas = new SkillData[skillStats.Length];
		timeSkillAvailable = new float[skillStats.Length];
		int layerIndex = this.gameObject.layer;

		for (int i = 0; i < skillStats.Length; i++)
		{
			// Layer 8 selects skillPrefabPlayer; any other layer gets the enemy prefab.
			if (layerIndex == 8)
			{
				skillPrefabs[i] = skillStats[i].skillPrefabPlayer;
			}
			else
			{
				skillPrefabs[i] = skillStats[i].skillPrefabEnemy;
			}
			// Levels start at 1: level 0 or 1 reads data index 0, and level 3 reads index 2.
			// levels needs at least as many entries as skills.
			this.skillDatas[i] = skillStats[i].GetSkillData(Mathf.Max(levels[i], 1) - 1);
			// Each skill begins on cooldown from the moment of setup.
			timeSkillAvailable[i] = skillDatas[i].coolDown + Time.time;
		}
		isInitSkill = true;
	}

	public void DoSkill(int id, Vector2 direction, Vector3 target)
	{
		currentSkill = skillStats[id];
		if (characterWeaponController != null)
		{
			attackment = characterWeaponController.Attackment;

			BaseSkill tmp = SimplePool.Spawn<BaseSkill>(skillPrefabs[id]);
			tmp.InitData(characterMainController, currentSkill);
			tmp.InitSkillData(skillDatas[id]);
			// AROUND and INSTANT_DIRECTION skills spawn at the character's position; the others
			// spawn toward the given target.
			if (currentSkill.CastBeviour == SKILL_CAST_TYPE.AROUND ||
				currentSkill.CastBeviour == SKILL_CAST_TYPE.INSTANT_DIRECTION)
			{
				tmp.transform.parent = characterWeaponController.transform;
				tmp.transform.localPosition = Vector3.zero;
				tmp.Spawn(direction, transform.position);
			}
			else
			{
				tmp.transform.parent = characterWeaponController.transform;
				tmp.transform.localPosition = Vector3.zero;
				tmp.Spawn(direction, target);
			}
			timeSkillAvailable[id] = Time.time + skillDatas[id].coolDown;
			characterWeaponController.ResetWeapon();
		}
		if (characterMainController != null)
		{
			// The duration is read from the prefab's own skillData, not from skillDatas[id].
			StartCoroutine(IESetStatus(skillPrefabs[id].skillData.lastingDuration));
			characterMainController.SendRPCDoSkill(id, direction, target);
		}
	}

	public void DoSkillWithDelay(int id, Vector2 direction, Vector3 target, double timeDelay)
	{
		currentSkill = skillStats[id];
		if (characterWeaponController != null)
		{
			attackment = characterWeaponController.Attackment;

			BaseSkill tmp = SimplePool.Spawn<BaseSkill>(skillPrefabs[id]);
			tmp.InitData(characterMainController, currentSkill);
			tmp.InitSkillData(skillDatas[id]);
			tmp.InitSkillLevel(skillLevels[id]);
			if (currentSkill.CastBeviour == SKILL_CAST_TYPE.AROUND || currentSkill.CastBeviour == SKILL_CAST_TYPE.INSTANT_DIRECTION)
			{
				tmp.transform.parent = characterWeaponController.transform;
				tmp.transform.localPosition = Vector3.zero;
				tmp.Spawn(direction, transform.position);
			}
			else
			{
				// Here, skills that are not AROUND or INSTANT_DIRECTION are parented to the
				// weapon's attackment point instead of the weapon itself.
				tmp.transform.parent = attackment;
				tmp.transform.localPosition = Vector3.zero;
				tmp.Spawn(direction, target);
			}
			timeSkillAvailable[id] = Time.time + skillDatas[id].coolDown;
			characterWeaponController.ResetWeapon();
		}
	}

	public SkillData[] GetSkillData()
	{
		return skillDatas;
	}

	public SkillData[] GetSkillAvailable()
	{
		List<SkillData> listSkillAvaiable = new List<SkillData>();

		for (int i = 0; i < skillDatas.Length; i++)
		{
			// A skill counts as ready once the current time reaches its stored time. The result
			// keeps skill order but not the original indices.
			if (timeSkillAvailable[i] <= Time.time)
			{
				listSkillAvaiable.Add(skillDatas[i]);
			}

		}
		return listSkillAvaiable.ToArray();
	}

	public void DoSkill(SkillData skillData, Vector2 direction, Vector3 target)
	{
		// Casts every slot whose stat ID matches, so duplicate IDs cast more than once.
		for (int i = 0; i < skillPrefabs.Length; i++)
		{
			if (skillStats[i].ID == skillData.id)
			{
				DoSkill(i, direction, target);
			}
		}
	}

	public void ChangeSkillData(SkillData[] data)
	{
		// The replacement needs the same length as skillStats, since the cooldown and prefab
		// arrays are indexed alongside it.
		this.skillDatas = data;
	}

	public SkillStat GetSkillStat(int id)
	{
		for (int i = 0; i < skillStats.Length; i++)
		{
			if (skillStats[i].ID == id)
				return skillStats[i];
		}
		// Null when no stat has the ID.
		return null;
	}

	private IEnumerator IESetStatus(float timeDoSkill)
	{
		// The flag is cleared only when the wait ends.
		characterMainController.StatusChecking.SetUsingSkill(true);
		yield return new WaitForSeconds(timeDoSkill);
		characterMainController.StatusChecking.SetUsingSkill(false);
	}
}
