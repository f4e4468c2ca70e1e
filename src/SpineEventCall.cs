/*
 * Lets DoEvent fire whatever handlers the inspector wired to myEvent.
 */
using UnityEngine;
using UnityEngine.Events;
public class SpineEventCall : MonoBehaviour {
	public UnityEvent myEvent;
	void Start () {
	
	}
	
	void Update () {
	
	}
	public void DoEvent()
	{
		this.myEvent.Invoke ();
	}
}
