/*
 * Stores one chest reward's type, rarity, type ID and unlock level.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestContent : ScriptableObject
{
	public int ID;
	public CARD_TYPE Type;
	public RARITY Rarity;
	public int TypeID;
	public string Name;
	public int UserLevelUnlock;
}
