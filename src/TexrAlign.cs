using UnityEngine;
using UnityEngine.UI;

public class TexrAlign : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
/// <summary>
/// Plain Text subclass that adds no members of its own.
/// </summary>
public class TextAutoResize : Text
{
}
