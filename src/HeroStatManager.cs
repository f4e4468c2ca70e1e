/*
 * Singleton ScriptableObject of hero definitions with a linear lookup by ID.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "HeroStatManager", menuName = "ScriptableObject/ScriptableManager/HeroStatManager")]
public class HeroStatManager : SingletonScriptableObject<HeroStatManager>
{
    public Hero[] heroes;

    /// <summary>
    /// Returns the first hero with a matching ID, or null.
    /// </summary>
    public Hero GetHeroByID(int id)
    {
        for (int i = 0; i < heroes.Length; i++)
        {
            if (heroes[i].ID == id) return heroes[i];
        }
        return null;
    }
}
