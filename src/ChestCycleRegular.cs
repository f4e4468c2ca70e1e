/*
 * One step of the regular chest cycle, naming its chest type.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestCycleRegular : ScriptableObject
{
	public int ID;
	public string Chest;
}
