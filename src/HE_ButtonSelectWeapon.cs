/*
 * Shows the hero's weapon with its rarity frame, icon and level, and a click opens the weapon tab
 * of HE_PanelHeroEquipment with the stored stat.
 */
using UnityEngine;
using UnityEngine.UI;

public class HE_ButtonSelectWeapon : MonoBehaviour
{
    [Header ("GUI")]
    [SerializeField] private Button buttonWeapon;
    [SerializeField] private Image iconWeapon;
    [SerializeField] private Text textLevelWeapon;

    [SerializeField] private HE_PanelHeroEquipment panelHeroEquipment;

    private WeaponStat weaponStat;

    void Awake()
    {
        buttonWeapon.onClick.AddListener(OnClickButton);
    }

    private void OnClickButton()
    {
        panelHeroEquipment.ChangeToWeaponTab(weaponStat);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(WeaponStat weaponStat, int level)
    {
        this.weaponStat = weaponStat;
        // weaponStat is dereferenced here, so SetData needs a non-null weapon; until SetData is
        // called, a click passes null to ChangeToWeaponTab.
        buttonWeapon.image.sprite = GameConfigurations.Instance.fr_Rarities[(int)weaponStat.Rarity];
        iconWeapon.sprite = weaponStat.imageOnButton;
        textLevelWeapon.text = string.Empty + level;
    }
}
