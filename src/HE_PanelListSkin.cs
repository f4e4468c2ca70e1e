/*
 * Shows a hero's skins as pooled buttons that are reused from one collection to the next. The
 * buttons mark which skin is applied and which is being tried. Try and apply requests are
 * forwarded to the character data panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HE_PanelListSkin : MonoBehaviour {

	[SerializeField]
	private HE_ButtonSkin buttonSkinPrefab;
	[SerializeField]
	private Transform buttonContainer;
	[SerializeField]
	private HE_PanelCharacterData panelCharacterData;
	private HeroSkinCollection skinCollection;
	private List<HE_ButtonSkin> listButtonSkin= new List<HE_ButtonSkin>();

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void GenerateSkin(HeroSkinCollection collection, int idSkinApply)
	{
		skinCollection = collection;
		if (listButtonSkin == null)
		{
			listButtonSkin = new List<HE_ButtonSkin>();
		}
		// Only the shortfall is spawned, so the list grows to the largest collection shown so far.
		// With 4 buttons and 6 skins, two are added. With 2 skins, buttons 2 and 3 are hidden.
		for (int i = listButtonSkin.Count; i < collection.heroSkins.Length; i++)
		{
			HE_ButtonSkin buttonSkin = SimplePool.Spawn(buttonSkinPrefab);
			buttonSkin.transform.parent = buttonContainer;
			buttonSkin.transform.localPosition = Vector3.zero;
			buttonSkin.transform.localScale = Vector3.one;
			listButtonSkin.Add(buttonSkin);
		}
		for(int i = 0; i < listButtonSkin.Count; i++)
		{
			listButtonSkin[i].gameObject.SetActive(i < collection.heroSkins.Length);
			if (i < collection.heroSkins.Length)
			{
				listButtonSkin[i].SetSkinData(skinCollection.heroData.ID, collection.heroSkins[i], this);
				listButtonSkin[i].SetApplySkin(skinCollection.heroSkins[i].ID == idSkinApply);
			}
		}
	}

	public void TrySkin(HeroSkin heroSkin)
	{
		panelCharacterData.TrySkin(heroSkin);
		// The loop is bounded by both counts so hidden surplus buttons are skipped. Only the
		// button whose skin ID matches is marked selected.
		for (int i = 0; i < listButtonSkin.Count && i < skinCollection.heroSkins.Length; i++)
		{
			listButtonSkin[i].SetSkinSelected(skinCollection.heroSkins[i].ID == heroSkin.ID);
		}
	}

	public void ApplySkin(HeroSkin heroSkin)
	{
		panelCharacterData.ApplySkin(heroSkin);
		for (int i = 0; i < listButtonSkin.Count && i < skinCollection.heroSkins.Length; i++)
		{
			listButtonSkin[i].SetApplySkin(skinCollection.heroSkins[i].ID == heroSkin.ID);
		}
	}
}
