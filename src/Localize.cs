/*
 * ScriptableObject pairing an ID and name with a default string.
 */
using UnityEngine;
using System;

[Serializable]
public class Localize : ScriptableObject {
    public int ID;
    public string Name;
    public string Default;
}
