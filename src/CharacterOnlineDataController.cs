/*
 * Exposes a character's network sync data as a public component field.
 */
using UnityEngine;

public class CharacterOnlineDataController : CharacterComponent
{
    public CharacterNetworkViewSyncData playerData;
}
