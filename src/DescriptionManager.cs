/*
 * An asset of descriptions with a linear lookup that returns the first entry whose Name equals the
 * argument, case-sensitive, or null.
 */
using System;
using UnityEngine;


[CreateAssetMenu(fileName = "DescriptionManager", menuName = "ScriptableObject/Managers/DescriptionManager")]
public class DescriptionManager : ScriptableObject
{
    public Description[] descriptions;

    public Description GetDescriptionByName(string name)
    {
        for (int i = 0; i < descriptions.Length; i++)
        {
            if (descriptions[i].Name.Equals(name))
            {
                return descriptions[i];
            }
        }
        return null;
    }
}
