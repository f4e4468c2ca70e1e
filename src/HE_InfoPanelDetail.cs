/*
 * Shows one stat row: SetInfo finds the entry for the given title, then fills the row's icon,
 * title, value and optional upgrade text. When no entry matches, SetInfo returns early and the row
 * keeps its old content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DetailData {
	public Sprite sprite;
	public string title;
}

public class HE_InfoPanelDetail : MonoBehaviour {
	[Header("GUI")]
	[SerializeField] Image icon;
	[SerializeField] Text textTitle;
	[SerializeField] Text textValue;
	[SerializeField] Text textUpgrade;

	/// <summary>
	/// Entries matched by title; stored titles must be upper case to be found.
	/// </summary>
	public List<DetailData> listDetailData;

	public void SetInfo(string title, string value, string valueUpgrade = "") {
		DetailData data = GetDetailData(title);
		if (data == null) return;
		icon.sprite = data.sprite;
		textTitle.text = title;
		textValue.text = value;
		if (textUpgrade != null) {
			textUpgrade.text = valueUpgrade;
		}
	}

	//get detail data from title
	public DetailData GetDetailData(string title) {
		// Linear scan returning the first match, so a duplicate title later in the list is never
		// reached. Example: "Damage" is uppercased to "DAMAGE" and matches only an entry stored
		// exactly as "DAMAGE".
		for (int i = 0; i < listDetailData.Count; i++) {
			if (listDetailData[i].title.Equals(title.ToUpper())) {
				return listDetailData[i];
			}
		}
		return null;
	}

	public void ShowUpgrade(bool isShow) {
		textUpgrade.gameObject.SetActive(isShow);
	}
}
