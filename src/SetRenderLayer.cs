/*
 * Applies the chosen sorting order on first enable, in edit mode too.
 */
using UnityEngine;
[ExecuteInEditMode]
public class SetRenderLayer : MonoBehaviour {
	public int layer;
	bool isInit = false;
	void OnEnable(){
		if (!isInit) {
			this.GetComponent<Renderer> ().sortingOrder = layer;
			isInit = true;
		}
	}
}
