/*
 * Builds one row of the level list. For a level, it shows the level number and the EXP required,
 * grows the content height to fit six cards per row, and then spawns a pooled card into the grid
 * for each card unlocked at that level.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class PanelLevelDetail : MonoBehaviour
{

    [SerializeField]
    RectTransform content;

    [SerializeField]
    GridLayoutGroup gridLayout;

    [SerializeField]
    PanelCardDetail cardPrefab;

    [SerializeField]
    TextMeshProUGUI textLevel;

    [SerializeField]
    TextMeshProUGUI textEXP;

    PanelCardDetail[] cards;


    PanelUserLevelUnlock panelUserLevelUnlock;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    int _level;
    public void SetLevel(int level, PanelUserLevelUnlock panelLevelUnlock)
    {
        _level = level;
        panelUserLevelUnlock = panelLevelUnlock;

        List<ChestContent> lstCard = GameDB.Instance.chestContentManager.GetNewCardByUserLevel(_level);

        textLevel.text = "Level " + _level;
        textEXP.text = GameDB.Instance.EXPManager.GetEXPByLevel(_level).UEXPRequirement + "+";

        cards = new PanelCardDetail[lstCard.Count];
        Vector2 size = content.sizeDelta;
        // With 8 cards there are 2 rows, so sizeY is 2 cell heights, 1 spacing and twice
        // padding.top. With no cards, row is 0 and the max below keeps the current height, since
        // the height only grows.
        int row = Mathf.CeilToInt(lstCard.Count / 6f);
        float sizeY = row * gridLayout.cellSize.y + (row - 1) * gridLayout.spacing.y + gridLayout.padding.top + gridLayout.padding.top;

        size.y = size.y > sizeY ? size.y : sizeY;
        content.sizeDelta = size;

        for (int i = 0; i < lstCard.Count; i++)
        {
            cards[i] = SimplePool.Spawn<PanelCardDetail>(cardPrefab);


            // Parenting under the grid lets its layout place each card; scale and rotation are set
            // to one and zero so the card appears unscaled and unrotated under its new parent.
            cards[i].transform.parent = gridLayout.transform;
            cards[i].transform.localScale = Vector3.one;
            cards[i].transform.localEulerAngles = Vector3.zero;
            cards[i].SetData(lstCard[i]);
            // panelUnlock is set after SetData so the card can send clicks to the owning box.
            cards[i].panelUnlock = panelLevelUnlock;
        }

    }

}
