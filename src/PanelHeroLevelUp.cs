/*
 * Fills a level-up comparison panel for one hero, showing icon, stars, level, health and ability
 * power for the current level beside the next, and hides itself when OK is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelHeroLevelUp : MonoBehaviour
{
    public Image imageHeroCurentLevel;
    public Image imageHeroNextLevel;
    public Image[] imageStarsCurrentLevel;
    public Image[] imageStarNextLevel;
    public Text textCurrentLevel;
    public Text textNextLevel;

    public GameObject currentLevelData;
    public GameObject nextLevelData;
    public Text currentLevelHealth;
    public Text nextLevelHealth;
    public Text currentLevelDamage;
    public Text nextLevelDamage;
    public Button buttonOK;
    private void Start()
    {
        buttonOK.onClick.AddListener(ClosePanel);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Both columns use the same grade, so their stars match and only level, HP and power differ;
    /// the next column reads level + 1 from the hero and ability tables.
    /// </summary>
    public void SetLevelUp(int heroID,int grade,int level)
    {
        Hero currentHeroData = GameDB.Instance.heroStatManager.GetHeroByID(heroID);
        HeroData currentHeroCoreData = currentHeroData.GetHeroData(level, grade);
        HeroData nextHeroCoreData = currentHeroData.GetHeroData(level + 1, grade);
        AbilityData currentAbilityData = currentHeroData.ability.GetAbilityData(level,grade);
        AbilityData nextAbilityData = currentHeroData.ability.GetAbilityData(level+1, grade);

        imageHeroCurentLevel.sprite = currentHeroData.headIcon;
        imageHeroNextLevel.sprite = currentHeroData.headIcon;

        // The loop runs over the current star array's length and indexes the next-level array with
        // it, so both arrays need at least that many images; star i is lit when i is below the
        // grade.
        for (int i = imageStarsCurrentLevel.Length - 1; i >= 0; i--)
        {
            imageStarsCurrentLevel[i].sprite = i < grade ? GameConfigurations.Instance.starEnable : GameConfigurations.Instance.starDisable;
            imageStarNextLevel[i].sprite = i < grade? GameConfigurations.Instance.starEnable : GameConfigurations.Instance.starDisable;
        }

        textCurrentLevel.text = level + string.Empty;
        textNextLevel.text = (level+1) + string.Empty;

        currentLevelHealth.text = currentHeroCoreData.Hp + string.Empty;
        currentLevelDamage.text = currentAbilityData.power + string.Empty;

        nextLevelHealth.text = nextHeroCoreData.Hp + string.Empty;
        nextLevelDamage.text = nextAbilityData.power + string.Empty;
    }
    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }
}
