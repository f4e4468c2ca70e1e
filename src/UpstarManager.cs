/*
 * ScriptableObject of hero upgrade rows keyed by star grade and level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpstarManager", menuName = "ScriptableObject/ScriptableManager/UpstarManager")]
public class UpstarManager : ScriptableObject
{
    public UpStarHero[] upstarHeroes;

    /// <summary>
    /// Both Level and Star must match, otherwise the result is null.
    /// </summary>
    public UpStarHero GetData(int grade, int level)
    {
        for (int i = 0; i < upstarHeroes.Length; i++)
        {
            if (upstarHeroes[i].Level == level && upstarHeroes[i].Star == grade) return upstarHeroes[i];
        }
        return null;
    }

    /// <summary>
    /// Below level 7 this looks up the next level, and at level 7 it moves to level 1 of the next
    /// grade. For example, (2, 7) goes to (3, 1). At level 7 with grade 5 or more, it returns null.
    /// </summary>
    public UpStarHero GetNextLevelData(int grade, int level)
    {
        UpStarHero rs = null;
        if(level < 7)
        {
            rs = GetData(grade, level+1);
        }
        else
        {
            if(grade < 5)
            {
                rs = GetData(grade+1, 1);
            }
        }

        return rs;
    }
}
