/*
 * Shared enums for room state, chests, box state, equipment order, PvP modes, match result codes,
 * enemy types and in-app purchases, beside an empty GameEnum class. CHEST_TYPE starts with NONE
 * and CHEST_COLOR does not, so matching names have integer values one apart. WOOD is 1 in
 * CHEST_TYPE and 0 in CHEST_COLOR, and casting one to the other through int shifts by one.
 */
using UnityEngine;

public class GameEnum
{
}

public enum ROOM_GAME_STATE
{
	PLAYING,
    BONUS,
    ENDGAME,
    RESULT,
}
public enum CHEST_TYPE
{
    NONE,
    WOOD,
    SILVER,
    GOLD,
    PLATINUM,
    MAGICAL,
    SUPERMAGICAL,
    LEGENDARY
}
public enum CHEST_COLOR
{
    WOOD,
    SILVER,
    GOLD,
    PLATINUM,
    MAGICAL,
    SUPERMAGICAL,
    LEGENDARY
}

public enum BoxState
{
    LOCK,
    OPEN,
    UNLOCKING

}

[System.Serializable]
public enum TRASURE_BOX_TYPE
{
    NONE,
    SILVER_BOX, 
    GOLD_BOX,
}

public enum OrderEquip
{
	Helmet,
	Armor,
	Weapon,
}



public enum PvPMode
{
	NONE,
	MODE_1v1,
	MODE_2v2
}

/// <summary>
/// Explicit codes 101 to 109 keep these values fixed if members are reordered.
/// </summary>
public enum MATCH_CODE
{
	PING_OVER = 101,
	PLAYER_LEFT = 102,
	AVERAGE_ELO_TO_HIGHT = 103,
	SELECTION_ABILITY_TIME_OUT = 104,
    HOST_LEAVE_MATCH_SUCCESS = 105,
    FIND_1vs1_FAIL = 106,
    FIND_2vs2_FAIL = 107,
    FIND_1vs1_SUCCESS = 108,
    FIND_2vs2_SUCCESS = 109
}


/// <summary>
/// Numbering starts at 1, so default(ENEMY_TYPE), which is 0, matches no named member.
/// </summary>
public enum ENEMY_TYPE
{
    MONSTER_1 = 1,
    MONSTER_2 = 2,
    MONSTER_3 = 3,
    MONSTER_4 = 4,
    MONSTER_5 = 5,
    MONSTER_6 = 6,
}

public enum IAP_TYPE
{
    GEM,
    STARTER_PACK,
    GROWTH_PACK,
    SPECIAL_PACK,
    SKIN
}
public enum IAP_ID
{
    ID_400_GEMS,
    ID_2800_GEMS,
    ID_7500_GEMS,
    ID_15000_GEMS,
    STARTER_PACK,
    NINJA_SKIN,
    GROWTH_PACK,
    SPECIAL_PACK
}
