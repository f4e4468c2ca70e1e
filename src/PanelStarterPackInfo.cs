/*
 * Detail panel for one starter pack. SetData stores the hero, weapon, skill or passive and their
 * card counts, fills the labels, and spawns a pooled hero model holding the weapon. OnClickSelect
 * saves those contents as the player's first hero and loadout, then loads the lobby scene.
 * OnClosePanelInfo, subscribed to the box's OnCloseBox event, asks the controller to show all
 * packs again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelStarterPackInfo : BaseBox
{
    [SerializeField] private Button buttonClose;
    [SerializeField] private Button buttonSelect;

    [SerializeField] private Text textHeroName;
    [SerializeField] private Image iconClass;
    [SerializeField] private Image imageTextClass;
    [SerializeField] private Text textHealth;
    [SerializeField] private Text textSpeed;

    [SerializeField] private Image iconAbility;
    [SerializeField] private Text textAbilityName;

    [SerializeField] private Image iconSkill;
    [SerializeField] private Text textSkillName;
    [SerializeField] private Image imageCardSkill;

    [SerializeField] private Image iconGun;
    [SerializeField] private Text textWeaponName;

    private Hero heroStat;
    private SkillStat skillStat;
    private int numberSkillCard;
    private WeaponStat weaponStat;
    private int numberWeaponCard;
    private Passive passiveStat;
    private int numberPassive;

    //  hero model
    [SerializeField] private Transform heroPos;
    [SerializeField] private PanelStarterPackController panelController;
    private HE_HeroModel heroModel;
    // Use this for initialization
    void Start()
    {
        buttonClose.onClick.AddListener(OnClickClose);
        buttonSelect.onClick.AddListener(OnClickSelect);

        OnCloseBox += OnClosePanelInfo;
    }
    public void OnClickSelect()
    {
        DataManager.SetHeroOwned(heroStat.ID);
        // The starter hero is saved at grade 3 and level 1, and its weapon at level 1 with the
        // pack's weapon card count.
        DataManager.SetHeroGrade(heroStat.ID, 3);
        DataManager.SetHeroLevel(heroStat.ID, 1);
        DataManager.SetWeaponLevel(weaponStat.ID, 1);
        DataManager.SetWeaponCard(weaponStat.ID,numberWeaponCard);
        // Skill and passive data are each saved only when the pack carries cards of that kind;
        // e.g. numberSkillCard 1 and numberPassive 0 saves only the skill.
        if (numberSkillCard > 0)
        {
            DataManager.SetSkillLevel(skillStat.ID, 1);
            DataManager.SetSkillCard(skillStat.ID, numberSkillCard);
        }
        if (numberPassive > 0)
        {
            DataManager.SetPassiveCard(passiveStat.ID,numberPassive);
            DataManager.SetPassiveLevel(passiveStat.ID,1);
        }
        CharacterData characterData = new CharacterData();
        characterData.heroSkin = 0;
        // The loadout puts the pack's skill in the first of two skill slots and leaves both
        // passive slots null.
        characterData.skills = new SkillStat[] { skillStat, null };
        characterData.passives = new Passive[2];
        characterData.weapon = weaponStat;
        DataManager.SetCharacterData(heroStat.ID, characterData);

        DataManager.SetInitData();
        GameContext.isNewUser = true;
        GameContext.LoadLevelAsyn("LobbyGame", true ,true);
    }
    private void OnClickClose()
    {
        OnClickCloseButton();
    }
    void Update()
    {
        // Escape is handled the same way as the close button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickCloseButton();
        }
    }
    public void SetData(Hero hero, WeaponStat weapon, int numberWeaponCard, SkillStat skill, int numberSkillCard, Passive passive, int numberPassive)
    {
        heroStat = hero;
        weaponStat = weapon;
        skillStat = skill;
        this.numberWeaponCard = numberWeaponCard;
        this.numberSkillCard = numberSkillCard;
        passiveStat = passive;
        this.numberPassive = numberPassive;

        textHeroName.text = heroStat.HeroName;
        // The Class enum value indexes the class icon and label arrays, so both arrays need an
        // entry for every class value.
        iconClass.sprite = GameConfigurations.Instance.iconClasses[(int)heroStat.Class];
        imageTextClass.sprite = GameConfigurations.Instance.textClasses[(int)heroStat.Class];
        textHealth.text = hero.GetHeroData(1, GameConst.GRADE_DEFAULT).Hp + "";
        // Speed is shown as MoveSpeed times 100; e.g. 0.5 displays 50.
        textSpeed.text = (hero.MoveSpeed * 100) + "";

        iconAbility.sprite = hero.ability.Icon;
        textAbilityName.text = hero.ability.SkillName;
        // The single card slot shows the skill card if present, otherwise the passive card; with
        // neither, it keeps what it showed before.
        if (numberSkillCard > 0)
        {
            iconSkill.sprite = skill.imageOnCard;
            textSkillName.text = skill.CodeName;
            imageCardSkill.sprite = GameConfigurations.Instance.cardFrontRarity[(int)skill.Rarity];
        }else if(numberPassive > 0)
        {
            iconSkill.sprite = passive.imageOnCard;
            textSkillName.text = passive.Name;
            imageCardSkill.sprite = GameConfigurations.Instance.cardFrontRarity[(int)passive.Rarity];
        }
        iconGun.sprite = weapon.imageOnCard;
        textWeaponName.text = weapon.CodeName;

        // Any model from an earlier SetData call goes back to the pool before the new one spawns,
        // so only one model stays under heroPos.
        if (heroModel != null)
        {
            SimplePool.Despawn(heroModel.gameObject);
        }

        if (heroStat.heroModel != null)
        {
            heroModel = SimplePool.Spawn(heroStat.heroModel);
            heroModel.transform.parent = heroPos;
            heroModel.transform.localPosition = Vector3.zero;
            heroModel.transform.localScale = Vector3.one;
            heroModel.transform.localEulerAngles = Vector3.zero;
            heroModel.ApplyGun(weaponStat);
        }
    }
    private void OnClosePanelInfo()
    {
        panelController.ShowAllPack();
    }
}
