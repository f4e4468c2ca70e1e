using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start and Update are empty, so this component has no runtime effect.
/// </summary>
public class PPUN_MatchMaking : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}		
}
