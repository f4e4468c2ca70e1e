using UnityEngine;

/// <summary>
/// Base of the pickups a game rule spawns; the rule tells them apart by itemType and itemID.
/// </summary>
public class ItemInterface : MonoBehaviour
{
    public ItemType itemType;
    public int itemID;
}
