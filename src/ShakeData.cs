/*
 * Serializable shake settings: duration limited to 0–3 in the Inspector, strength vector and
 * vibrato count.
 */
using UnityEngine;


[System.Serializable]
public class ShakeData
{
	[Range(0,3)]
	public float Duration;	
	public Vector3 Strength = new Vector2(10, 10);	
	public int vibrato = 2;
}
