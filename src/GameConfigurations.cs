/*
 * Gives UI and gameplay code one shared, editor-filled set of colors, GUI materials, sprites and
 * animator controllers. The Instance getter loads the component stored at the
 * "Data/GameConfigurations" resources path on first read and caches it in a static field, so later
 * reads skip Resources. Resources.Load returns the component on the stored asset without
 * instantiating it, so values come straight from the asset's serialized data. The class never
 * assigns its own fields. The Header and BoxGroup attributes only group fields in the inspector
 * and have no runtime effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class GameConfigurations : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first Instance read, then holds the loaded asset for the rest of the
    /// session.
    /// </summary>
    private static GameConfigurations _instance;
    public static GameConfigurations Instance
    {
        get
        {
            // Unity's overloaded equality also reports a destroyed object as null, so a destroyed
            // instance would be loaded again here.
            if (_instance == null)
            {
                _instance = Resources.Load<GameConfigurations>("Data/GameConfigurations");
                // If no asset exists at that path, Load returns null, and reading name on it
                // throws before the log line below runs.
                Debug.Log(_instance.name);
                Debug.Log("<color=red>LOAD GAME CONFIGURATIONS</color>");
            }
            return _instance;
        }
    }
    [Header("Color card process")]
    public Color colorCardNormal;
    [Header("Color card process")]
    public Color colorCardUpgrade;
    [Header("Color card process")]
    public Color colorCardMax;

    [Header("Color EXP process")]
    public Color colorHeroEXPNormal;
    [Header("Color EXP process")]
    public Color colorHeroEXPUpgrade;
    [Header("Color EXP process")]
    public Color colorHeroEXPMax;

    [Header("Color User Point process")]
    public Color colorUserPointNormal;
    [Header("Color User Point process")]
    public Color colorUserPointMax;

    [Header("Material for GUI")]
    public Material matNormal;
    [Header("Material for GUI")]
    public Material matGrayScale;

    /// <summary>
    /// Both class arrays share one inspector box group, so they are drawn together in the editor.
    /// </summary>
    [Header("Sprite for class")]
    [BoxGroup("11111")]
    public Sprite[] textClasses;
    [Header("Sprite for class")]
    [BoxGroup("11111")]
    public Sprite[] iconClasses;

    [Header("Sprite for Rarity")]
    public Sprite[] textRarities;

    [Header("Sprite Frame Circle Rarity")]
    public Sprite[] fr_cir_Rarities;

    [Header("Sprite Frame Rarity")]
    public Sprite[] fr_Rarities;

    [Header("Sprite Button Rarity")]
    public Sprite[] bt_Rarities;

    /// <summary>
    /// The win, lose and drawn sprites sit under one header because Header applies only to the
    /// first field below it.
    /// </summary>
    [Header("Sprite GameResult")]
    public Sprite gameResult_win;
    public Sprite gameResult_lose;
    public Sprite gameResult_drawn;

    [Header("Sprite Star Grade")]
    public Sprite starEnable;
    public Sprite starDisable;

    [Header("Currency Icon")]
    public Sprite gemOnButton;
    public Sprite goldOnButton;
    public Sprite timeOnButton;
    public Sprite levelOnButton;
    public Sprite pointOnButton;

    [Header("Button Sprite")]
    public Sprite yellowButton;
    public Sprite blueButton;
    public Sprite greenButton;
    public Sprite redButton;
    public Sprite buttonPurple;
    [Header("Button No Shadow")]
    public Sprite yellowButtonNoShadow;
    public Sprite blueButtonNoShadow;
    public Sprite greenButtonNoShadow;
    public Sprite redButtonNoShadow;
    public Sprite buttonPurpleNoShadow;
    [Header("Color Text On Button")]
    public Color colorOnYellow;
    public Color colorOnBlue;
    public Color colorOnGreen;
    public Color colorOnRed;
    public Color colorOnPurple;

    [Header("Resource On Card")]
    public Sprite goldOnCard;
    public Sprite gemOnCard;

    [Header("Card Sprite")]
    public Sprite frontCard;
    public Sprite backCard;

    [Header("CharacterDirection")]
    public Sprite playerCircle;
    public Sprite allyCircle;
    public Sprite enemyCircle;

    [Header("Color Health")]
    public Color colorHealthPlayer;
    public Color colorHealthAlly;
    public Color colorHealthEnemy;

    [Header("Bullet Color")]
    public Color colorBulletActive;
    public Color colorBulletDisable;

    /// <summary>
    /// These arrays keep the inspector's order, so any code that indexes them depends on the order
    /// in which elements were assigned in the asset.
    /// </summary>
    [SerializeField] public Color[] colorRarity;
    [SerializeField] public Sprite[] cardBackRarity;
    [SerializeField] public Sprite[] cardFrontRarity;

    [Header("Button Box MainMenu")]
    public Sprite spriteBoxNormal;
    [Header("Button Box MainMenu")]
    public Sprite spriteBoxUnlock;

    [Header("Anim Emotion")]
    public RuntimeAnimatorController[] animEmotion;

    [Header("Color Score")]
    public Color color1;
    [Header("Color Score")]
    public Color color3;
    [Header("Color Score")]
    public Color color5;
    [Header("Color Score")]
    public Color color10;

}
