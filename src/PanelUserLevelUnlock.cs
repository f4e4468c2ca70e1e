/*
 * A box listing every user level from 1 to level. Start spawns a pooled PanelLevelDetail for each
 * level, then after half a second scrolls the content to the user's current level. Card clicks
 * arrive through ShowCardInfo, which opens the info panel for the passive, skill or weapon at
 * level 1 with upgrading hidden.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class PanelUserLevelUnlock : BaseBox {


    public PanelLevelDetail panelPrefab;
    PanelLevelDetail[] panelDetails;

    public Transform content;



    public int level;

    [SerializeField] HE_PanelSkillInfo panelInfo;
    // Use this for initialization
    void Start () {

        panelDetails = new PanelLevelDetail[level];

        for (int i = 0; i < level; i++)
        {
            panelDetails[i] = SimplePool.Spawn<PanelLevelDetail>(panelPrefab);

            panelDetails[i].transform.parent = content;
            panelDetails[i].transform.localScale = Vector3.one;
            panelDetails[i].transform.localEulerAngles = Vector3.zero;
            
            // Levels start at 1, so array index i shows level i + 1.
            panelDetails[i].SetLevel(i + 1, this);
        }

        StartCoroutine(IEShowLevel());
	}

    IEnumerator IEShowLevel()
    {
        yield return new WaitForSeconds(0.5f);
        
        int currentLevel = DataManager.GetUserLevel();
        // The user level must be between 1 and level, since currentLevel - 1 indexes the array.
        RectTransform rect = panelDetails[currentLevel-1].GetComponent<RectTransform>();
        // Target is the row's anchored y plus half its height: a y of -600 and a height of 200
        // give -500, so the content tweens to 500 over 0.5 seconds.
        Vector2 pos = rect.anchoredPosition + new Vector2(0, rect.sizeDelta.y / 2);

        content.GetComponent<RectTransform>().DOAnchorPosY(-pos.y, 0.5f);
    }

    public void ShowCardInfo(ChestContent content)
    {
        Debug.Log("Show Card Level");
        panelInfo.gameObject.SetActive(true);

        // A type that matches none of these branches still opens the panel, with upgrading hidden
        // but no content shown.
        if(content.Type == CARD_TYPE.PASSIVE)
        {
            Passive passive = GameDB.Instance.passiveStatManager.GetPassiveById(content.TypeID);

            panelInfo.ShowPassiveInfo(passive, 1);
        }
        else if(content.Type == CARD_TYPE.SKILL)
        {
            SkillStat skillStat = GameDB.Instance.skillStatManager.GetSkillByID(content.TypeID);
            
            panelInfo.ShowSkillInfo(skillStat, 1);
        }
        else if(content.Type == CARD_TYPE.WEAPON)
        {
            WeaponStat weaponStat = GameDB.Instance.weaponStatManager.GetWeaponByID(content.TypeID);

            panelInfo.ShowWeaponInfo(weaponStat, 1);
        }
        panelInfo.ShowUpgrade(false);
    }
}
