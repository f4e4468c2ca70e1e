/*
 * One mob action: the skill it uses, its cast range and its chance.
 */
using UnityEngine;

[System.Serializable]
public class Mob_ActionStat : ScriptableObject {
    public string MobName;
    public int SkillID;
    private SkillStat _skillStat;
    public SkillStat skillStat {
        get {
            // Looked up once from the mob skill manager by SkillID, then cached. Setting the
            // property overrides it.
            if (_skillStat == null) {
                _skillStat = GameDB.Instance.skillStatManager_Mob.GetSkillByID(SkillID);
            }
            return _skillStat;
        }
        set {
            _skillStat = value;
        }
    }
    public float CastInAttackRange;
    public float Chance;
    [HideInInspector]
    public float _temp_change;
}
