/*
 * Turns a character's collected renderers and extra objects on or off and raises their sorting
 * order. ShowAllRenderInTime shows everything on sortingOrder 1 and locks the controller for a
 * time, during which hide, show and sorting calls are ignored. A coroutine then unlocks and drops
 * sorting back to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RendersController : MonoBehaviour
{
	public List<Renderer> listRenders = new List<Renderer>();
	public GameObject renderContainer;
	public GameObject renderCanEnable;
	public GameObject renderCanDisable;
	public Transform effectContainer; 
	public List<GameObject> listObjectRender = new List<GameObject>();
	/// <summary>
	/// While true, the show, hide and sorting methods return without effect.
	/// </summary>
	bool isLocked = false;
	Coroutine unlockRoutine;
	void Start ()
	{
	}

	void Update ()
	{

	}
	[SerializeField]
	Color  colorEnable;
	[SerializeField]
	Color  colorDisable;
	MaterialPropertyBlock matBlock ;
	public bool isActive = true;
	void OnEnable ()
	{
		// Re-enabling clears any lock whose unlock coroutine was stopped when the object was
		// disabled.
		isLocked = false;
		ResetRender();
	}
	public void UpdateRenders()
	{
		Renderer[] arrs = this.GetComponentsInChildren<Renderer> ();
		for (int i = 0; i < arrs.Length; i++) {
			if (!listRenders.Contains (arrs [i])) {
				listRenders.Add (arrs [i]);
			}
		}
	}

	public void AddRender(Renderer objRender){
		if (!listRenders.Contains (objRender)) {
			listRenders.Add (objRender);
		}
	}

	public void HideAllRenders()
	{
		if (isLocked)
			return;

			for (int i = 0; i < listRenders.Count; i++) {
				listRenders [i].enabled = false;
			}
			for (int i = 0; i < listObjectRender.Count; i++) {
				listObjectRender [i].SetActive (false);
			}
			renderContainer.SetActive (false);
			isActive = false;
	}

	public void ShowAllRenders()
	{
		if (isLocked)
			return;

			for (int i = 0; i < listRenders.Count; i++) {
				listRenders [i].enabled = true;
			}
			for (int i = 0; i < listObjectRender.Count; i++) {
				listObjectRender [i].SetActive (true);
			}
			renderContainer.SetActive (true);
			isActive = true;
	}
	public void ShowAllRenderOnBrush()
	{
		if (isLocked)
			return;
		for (int i = 0; i < listRenders.Count; i++) {
			listRenders[i].sortingOrder = 1;
		}
	}
	public void ResetRender(){
		if (isLocked)
			return;
		for (int i = 0; i < listRenders.Count; i++) {
			listRenders [i].sortingOrder = 0;
		}
	}
	public void HideInBrush()
	{
		for (int i = 0; i < listRenders.Count; i++) {
		}
	}

	public void ShowAllRenderInTime(float time)
	{
		ShowAllRenders ();
		ShowAllRenderOnBrush ();
		// Set after showing, since ShowAllRenders and ShowAllRenderOnBrush do nothing once locked.
		isLocked = true;
		if (unlockRoutine != null)
			StopCoroutine (unlockRoutine);
		// Coroutines cannot start on an inactive object, so the lock then stays until OnEnable
		// clears it.
		if (gameObject.activeSelf)
			unlockRoutine = StartCoroutine (ieUnlock (time));
	}

	IEnumerator ieUnlock(float time)
	{
		yield return new WaitForSeconds (time);
		isLocked = false;
		ResetRender ();
	}


}
