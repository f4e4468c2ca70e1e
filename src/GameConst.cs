/*
 * Global tuning values for card upgrades, camera and combat, timings, healing, experience and gold
 * rewards, kept as static fields on a plain class. None of them are const or readonly, so a
 * runtime write changes the value for every reader. The upgrade tables are indexed by rarity and
 * by current card level in GameContext.CheckNumberCardUpgrade.
 */
using UnityEngine;

public class GameConst
{
    /// <summary>
    /// Indexed by (int)Rarity. The values 13, 11, 8 and 5 match, in order, the lengths of the four
    /// upgradeCost arrays below.
    /// </summary>
    public static int[] maxLevelUpgrade = { 13, 11, 8, 5 };

    /// <summary>
    /// Indexed by a card's current level, giving the copies needed to upgrade it, so a card at
    /// level 2 needs at least 4 copies. Its 13 entries cover levels 0 to 12, and the max-level
    /// check in CheckNumberCardUpgrade runs first, so a level of 13 or more never reaches this
    /// index.
    /// </summary>
    public static int[] numberCardEachLevel = { 1, 2, 4, 10, 20, 50, 100, 200, 400, 800, 1000, 2000, 5000 };
    public static int[] upgradeCostCommon = { 0, 5, 20, 50, 150, 400, 1000, 2000, 4000, 8000, 20000, 50000, 100000 };
    public static int[] upgradeCostRare = { 0, 50, 150, 400, 1000, 2000, 4000, 8000, 20000, 50000, 100000 };
    public static int[] upgradeCostEpic = { 0, 400, 2000, 4000, 8000, 20000, 50000, 100000 };
    public static int[] upgradeCostLegendary = { 0, 5000, 20000, 50000, 100000 };
    public static int GRADE_DEFAULT = 3;
    public static int NUM_PASSIVE_DEFAULT = 2;
    public static float BULLET_SCALE = 1f;
    public static float INGAME_CAM_SIZE = 5.3f;
    public static float CAM_OFFSET_Y = .35f;
    public static float WEAPON_SHOOT_SCALE = 1.5f;
    public static int VIEW_RANGE = 2;
    public static float MIN_BRUSH_ALPHA = 0.3f;
    public static float MAX_BRUSH_ALPHA = 0.8f;
    public static float RADAR_RANGE = 7;
    public static float ABILITY_DAMAGE_POINT_GAIN = 0.3f;
    public static float DELAY_SHOOT = 0.1f;
    public static float OFFSET_CHARACTER = -0.34f;
    public static float EFFECT_SOCK = 0.2f;
    public static float DISTANCE_AUTO_ABILITY = 0.5f;
    public static float DISTANCE_AUTO_DEFENSE = 1.0f;
    public static float TIME_DELAY_SPAWN = 0.05f;
    public static float TIME_SPAWN = 0.2f;
    public static float TIME_DELAYMOVE = 0.2f;
    public static float TIME_MOVE = 0.5f;
    public static float DAMAGE_UP_LEVEL = 1.05f;
    public static float HEALER_RegenDelay = 5.0f;
    public static float HEALER_TIME_HEALING = 1f;
    public static float HEALER_RegenBase = 5.0f;
    public static float HEALER_RegenMultipleFactor = 2.5f;
    public static float ExpGain_Base = 25;
    public static float ExpGain_LevelHeroDiff = 5;
    public static float ExpGain_LevelGearDiff = 5;
    public static float ExpGain_LevelSkillDiff = 5;
    public static float ExpGain_LevelWeaponDiff = 5;
    public static float ExpGain_MaxDiff = 15;
    public static float ExpGain_MVP = 15;
    public static int GoldGain_Base = 3;
    public static int GoldGain_BonusPerUserLevel = 2;

    /// <summary>
    /// Three distinct notification codes, 0 to 2.
    /// </summary>
    public static int NOTI_FREEBOX = 0;
    public static int NOTI_MAINMENUBOX = 1;
    public static int NOTI_NOTOPEN = 2;

    public static int[] gradeConvert = { -3, -1, 1 };
}
