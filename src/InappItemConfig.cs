/*
 * Asset describing one purchasable item: its store id suffix, whether it is consumable, and a gem
 * amount.
 */
using UnityEngine;



public class InappItemConfig : ScriptableObject
{
    public string id;
    public bool isComsumable;
    public int gem;
}
