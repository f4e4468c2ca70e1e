/*
 * ScriptableObject holding an ID with a name and description text.
 */
using UnityEngine;
using System;

[Serializable]
public class Description : ScriptableObject {
    public int ID;
    public string Name;
    public string DescriptionString;
}
