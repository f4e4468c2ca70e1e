/*
 * Shows one hero in a toggle group. SetHeroData stores the hero, the equipment panel and the
 * group, then RefreshData shows the icon, level and grade stars from DataManager and disables
 * heroes that are not owned. Turning the toggle on tells the equipment panel to switch to this
 * hero and enlarges the entry by selectedScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonSelectHero : MonoBehaviour
{
    [SerializeField] private RectTransform buttonRect;

    [SerializeField] private RectTransform panelContent;

    [SerializeField] private float selectedScale;

    [SerializeField] private Image iconHero;
    [SerializeField] private Text textHeroLevel;
    [SerializeField] private Image[] objStars;
    [SerializeField] private Sprite spriteStarOn;
    [SerializeField] private Sprite spriteStarOff;

    [SerializeField] public Toggle toggleSelect;

    public Hero heroStat;

    HE_PanelHeroEquipment panelHeroEquipment;

    private Vector2 imageSize;

    private void Awake()
    {
        toggleSelect.onValueChanged.AddListener(OnValueChange);

        // The size captured in Awake is the unselected base, and both states are computed from it,
        // so scaling never compounds; a 100×100 content with selectedScale 1.2 gives a 120×120
        // button.
        imageSize = panelContent.sizeDelta;
    }

    private void OnEnable()
    {
    }

    private void OnValueChange(bool value)
    {
        if (toggleSelect.isOn)
        {
            // panelHeroEquipment is set only by SetHeroData, so the toggle must not turn on before
            // that call.
            panelHeroEquipment.OnChangeHero(heroStat);
            buttonRect.sizeDelta = selectedScale * imageSize;
            panelContent.transform.localScale = new Vector3(selectedScale, selectedScale, 1);
        }
        else
        {
            buttonRect.sizeDelta = imageSize;
            panelContent.transform.localScale = Vector3.one;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetHeroData(Hero heroStat, HE_PanelHeroEquipment panelHeroEquipment, ToggleGroup group)
    {
        this.heroStat = heroStat;
        this.panelHeroEquipment = panelHeroEquipment;

        toggleSelect.group = group;
        RefreshData();
    }

    public void RefreshData()
    {
        int heroId = heroStat.ID;

        bool isOwner = DataManager.GetHeroOwned(heroId);

        toggleSelect.interactable = isOwner;

        int heroLevel = DataManager.GetHeroLevel(heroId);

        iconHero.sprite = heroStat.headIcon;
        textHeroLevel.text = string.Empty + heroLevel;

        int heroGrade = DataManager.GetHeroGrade(heroId);

        // Stars with an index below heroGrade are lit, so grade 3 on five stars lights indices
        // 0–2, and a grade above the array length lights them all.
        for (int i = objStars.Length - 1; i >= 0; i--)
        {
            objStars[i].sprite = i < heroGrade ? spriteStarOn : spriteStarOff;
        }

        if (!isOwner)
        {
            // Unowned heroes move to the end of their parent, so once every entry is refreshed
            // they sit after the owned ones.
            transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Only the entry whose id matches turns on; the others turn off, which runs OnValueChange and
    /// restores their base size.
    /// </summary>
    public void CheckSelected(int idSelected)
    {
        toggleSelect.isOn = idSelected == heroStat.ID;
    }
}
