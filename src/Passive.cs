/*
 * Stores one passive's spreadsheet values with its icons and prefab; GetPassiveData picks the
 * per-level entries of Percent and Value and pairs them with the shared Threshold.
 */
using UnityEngine;

[System.Serializable]
public class Passive : ScriptableObject
{
    [Header("Excel Data")]
    public int ID;
    public string Name;
    public RARITY Rarity;
    public string Description;
    public string Effective;
    public float[] Percent;
    public float[] Value;
    public float Threshold;

    [Header("InGame Data")]
    public Sprite iconOnButton;
    public Sprite iconOnGUI;
    public BasePassive passivePrefab;
    
    [Header("Shop Data")]
    public Sprite imageOnCard;
    ///build passive data to match current passive level
    public PassiveData GetPassiveData (int level)
    {
        Debug.Log("Passive: "+Name+"- level: "+level);
        // level is a zero-based index into both arrays, so each needs at least level+1 entries;
        // level 2 reads Percent[2] and Value[2].
        PassiveData values = new PassiveData(Percent[level], Value[level], Threshold);
        return values;
    }
}
