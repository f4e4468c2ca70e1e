/*
 * Holds one mob's spreadsheet row as a ScriptableObject and resolves its actions lazily. The first
 * read of ActionStats, or of any of the three category properties, does the work: it parses
 * ActionID into integer ids with MzU.StringToNumberList and looks each one up through
 * GameDB.Instance.mob_actionStatManager. It then caches the full array and separate arrays for
 * movement, attack and special skills. The _actionStatsGetting flag makes this resolution run once
 * per instance, and later reads return the cached arrays.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Mob_MobStat : ScriptableObject
{
    // Excel Data
    public int ID;
    public string Name;  
    public float HP;    
    public float Damage;    
    public float MoveSpeed;
    public string ActionID;
    #region
    /// <summary>
    /// Set to true only after all four cached arrays are filled; the category getters check it to
    /// decide whether to trigger resolution.
    /// </summary>
    private bool _actionStatsGetting = false;
    private Mob_ActionStat[] _actionStats;
    private Mob_ActionStat[] _actionStats_movement;
    private Mob_ActionStat[] _actionStats_attackment;
    private Mob_ActionStat[] _actionStats_special;

    public Mob_ActionStat[] ActionStats
    {
        get
        {
            Debug.Log("get cmnd " + _actionStatsGetting);
            if (!_actionStatsGetting)
            {
                Debug.Log("get it");
                // The full array keeps the order of ids in ActionID; e.g. ids {3, 7} put the
                // action for id 3 at index 0 and id 7 at index 1.
                int[] ids = MzU.StringToNumberList(ActionID);
                _actionStats = new Mob_ActionStat[ids.Length];
                List<Mob_ActionStat> movement = new List<Mob_ActionStat>();
                List<Mob_ActionStat> attack = new List<Mob_ActionStat>();
                List<Mob_ActionStat> special = new List<Mob_ActionStat>();
                Debug.Log(_actionStats.Length);
                for (int i = 0; i < _actionStats.Length; i++)
                {
                    Debug.Log("GET OK " + ids [i]);
                    var actionStat = GameDB.Instance.mob_actionStatManager.GetActionByID(ids[i]);
                    _actionStats[i] = actionStat;
                    // Only MOVEMENT, ATTACK and SPECIAL skills go into category lists; offensive,
                    // utility, defensive, tactical and any other types appear only in the full
                    // array.
                    switch (actionStat.skillStat.Type)
                    {
                        case SKILL_TYPE.OFFENSIVE:
                            break;
                        case SKILL_TYPE.UTILITY:
                            break;
                        case SKILL_TYPE.DEFENSIVE:
                            break;
                        case SKILL_TYPE.MOVEMENT:
                            movement.Add(actionStat);
                            break;
                        case SKILL_TYPE.ATTACK:
                            attack.Add(actionStat);
                            break;
                        case SKILL_TYPE.TACTICAL:
                            break;
                        case SKILL_TYPE.SPECIAL:
                            special.Add(actionStat);
                            break;
                        default:
                            break;
                    }
                }
                
                _actionStats_attackment = attack.ToArray();
                _actionStats_movement = movement.ToArray();
                _actionStats_special = special.ToArray();

                // Raised after the category arrays are assigned, so a category getter never sees
                // the flag set while its array is still unset.
                _actionStatsGetting = true;
            }
            return _actionStats;
        }
        // Replaces only the full array; the category arrays and the flag stay as they are.
        set { _actionStats = value; }
    }
    public Mob_ActionStat[] ActionStats_Movement
    {
        get
        {
            if (!_actionStatsGetting)
            {
                // Read only to run the ActionStats getter, which fills the category arrays.
                var id1 = ActionStats;
            }
            return _actionStats_movement;
        }
    }
    public Mob_ActionStat[] ActionStats_Attackment
    {
        get
        {
            if (!_actionStatsGetting)
            {
                var id1 = ActionStats;
            }
            return _actionStats_attackment;
        }
    }
    public Mob_ActionStat[] ActionStats_Special
    {
        get
        {
            if (!_actionStatsGetting)
            {
                var id1 = ActionStats;
            }
            return _actionStats_special;
        }
    }
    #endregion
    public int Sight;
    
}
