/// <summary>
/// Card rarity; the value indexes GameConst.maxLevelUpgrade and the per-rarity sprite arrays.
/// </summary>
public enum RARITY
{
    COMMON,
    RARE,
    EPIC,
    LEGENDARY
}

/// <summary>
/// Hero class; the value indexes the class icon and text arrays, ALL (for any class) comes last.
/// </summary>
public enum HERO_CLASS
{
    WARRIOR,
    RANGER,
    SUPPORT,
    ALL
}

/// <summary>
/// Kind of damage source; sent as int over the network.
/// </summary>
public enum GIVE_DAMAGE_TYPE
{
    BULLET,
    SKILL,
    ABILITY,
    EFFECT_NORMAL,
    EFFECT_OVERTIME,
    AOE_EXPLOSION
}

public enum SHOOT_TYPE
{
    STRAIGHT,
    HURL,
    WAVE
}

/// <summary>
/// How a skill or ability is aimed and cast.
/// </summary>
public enum SKILL_CAST_TYPE
{
    DIRECTION,
    INSTANT_DIRECTION,
    AROUND,
    TARGET,
    TARGET_DIRECTION,
    TARGET_STRAIGHT,
    TARGET_HURL,
    TARGET_HURL_DELAY,
    TARGET_WAVE
}

public enum SKILL_TYPE
{
    OFFENSIVE,
    UTILITY,
    DEFENSIVE,
    MOVEMENT,
    ATTACK,
    TACTICAL,
    SPECIAL,
    HEALING
}

/// <summary>
/// How a skill button is activated.
/// </summary>
public enum TYPE_SKILL
{
    ACTIVE_MANUAL
}

public enum CARD_TYPE
{
    WEAPON,
    SKILL,
    PASSIVE
}

/// <summary>
/// Whose character it is, seen from this client. The local player is one value under three names.
/// </summary>
public enum CHARACTER_SIDE
{
    PLAYER,
    SELF = PLAYER,
    MAIN_PLAYER = PLAYER,
    ALLY,
    ENEMY
}

public enum ItemType
{
    RUNE,
    CANDY
}

/// <summary>
/// Emote; the value indexes GameConfigurations.animEmotion.
/// </summary>
public enum EmotionID
{
    COOL,
    NUMBER_ONE,
    ANGRY,
    CRY
}

/// <summary>
/// Kind of match notice; sent as int.
/// </summary>
public enum NotifTextID
{
    CHARACTER_KILLED
}

/// <summary>
/// Which score a score update sets; sent as int.
/// </summary>
public enum ScoreMode
{
    SCORE_SHOW,
    SCORE_KILL,
    SCORE_RUNE,
    SCORE_DIE
}

public enum GameStatus
{
    Ready,
    Init,
    Start,
    End
}

/// <summary>
/// A player's matchmaking stage; stored as int in the player properties.
/// </summary>
public enum PlayerOnlineStatus : int
{
    TryToConnect = 0,
    ReadyToPlay = 1,
    ReadyToStartLevel = 2,
    PlayGame = 3
}

public enum SOUND_TYPE
{
    SOUND_AWAKE,
    SOUND_BUTTON,
    MUSIC
}

/// <summary>
/// Physics layers: 8 the player's team, 9 its bullets and skills, 11 the enemy team, 14 their
/// bullets and skills.
/// </summary>
public enum LayerType
{
    Character = 8,
    Character_Skill = 9,
    Enemy = 11,
    EnemySkill = 14
}

/// <summary>
/// The two character layers (same numbers as LayerType).
/// </summary>
public enum Layer
{
    Player = 8,
    Enemy = 11
}

/// <summary>
/// Layers that stop a shot: 12 (map walls) stops every shot, 23 (obstacles) only shots that do not
/// penetrate.
/// </summary>
public enum CharacterLayer
{
    Shield = 12,
    Wall = 23
}
