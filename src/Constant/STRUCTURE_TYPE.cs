namespace Constant
{
    /// <summary>
    /// 건물 타입. The values are the TYPE_ID of the "structure" / "structure_type" tables (a
    /// structure ID is TYPE_ID * 100 + level); BuildingCreator picks each building's script by
    /// them. Several names share an id where callers name one building differently.
    /// </summary>
    public enum STRUCTURE_TYPE
    {
        // 외벽 (BuildingCreator: 1, 2, 46-51; OutWall: 2x6 south 1, west 2, north 50, east 51;
        // 2x4 south 48, west 49, north 46, east 47). The side number is the keypad direction.
        STT_OUTER_WALL_1            = 1,
        STT_OUTER_WALL_7            = 2,
        STT_OUTER_WALL_9            = 50,
        STT_OUTER_WALL_3            = 51,
        STT_OUTER_GATE_1            = 48,
        STT_OUTER_GATE_7            = 49,
        STT_OUTER_GATE_9            = 46,
        STT_OUTER_GATE_3            = 47,
        STT_CORNER_2                = 52,
        STT_CORNER_4                = 53,
        STT_CORNER_6                = 54,
        STT_CORNER_8                = 55,

        MAGIC_TOWER                 = 8,    // MagicTower (runes)
        BUILDING_MAGIC_TOWER        = 21,   // WizardTower (scrolls), UIWindow.WIZARD_TOWER
        TYPE_BUILDER                = 9,
        STT_INN                     = 10,
        TYPE_FARM                   = 11,
        TYPE_GOLDMINE               = 12,
        HARVESTER                   = TYPE_GOLDMINE,
        TYPE_MANACHARGE             = 13,
        TYPE_GOLD                   = 14,   // 금고
        TYPE_FOOD                   = 15,   // 식량창고
        TYPE_MANASTONE              = 16,   // 마나 저장고
        BUILDING_WEAPON_SMITHY      = 17,   // UIWindow.WEAPON_FORGE
        BUILDING_STORE              = 18,   // UIWindow.GOODS_STORE
        TRAINING_CENTER             = 19,   // 영웅 훈련소
        BUILDING_TRAINING_GROUND    = 27,   // 병영, UIWindow.BARRACK
        BUILDING_ACADEMY            = 20,
        BUILDING_TEMPLE             = 22,
        BUILDING_CARPENTER          = 23,
        SOLDIER_CAMP                = 26,   // 지휘본부 ("commander" table by its level)
        CASTLE                      = 28,
        STT_CASTLE                  = CASTLE,
        BUILDING_SMITHY             = 45,   // Armorer, UIWindow.ARMOR_FORGE
        BUILDING_DISPLAY_STAND      = 56,   // ReviewingStandV2

        // Races of the battle maps; the "npc_structure" table (MONSTER_TYPE, UNDEAD_TYPE columns)
        // maps a player type to these.
        STT_MONSTER_CASTLE          = 71,
        STT_MONSTER_OUTER_WALL_1    = 72,
        STT_MONSTER_OUTER_WALL_3    = 73,
        STT_MONSTER_OUTER_WALL_7    = 74,
        STT_MONSTER_OUTER_WALL_9    = 75,
        STT_MONSTER_OUTER_GATE_1    = 76,
        STT_MONSTER_OUTER_GATE_3    = 77,
        STT_MONSTER_OUTER_GATE_7    = 78,
        STT_MONSTER_OUTER_GATE_9    = 79,
        STT_MONSTER_CORNER_2        = 80,
        STT_MONSTER_CORNER_4        = 81,
        STT_MONSTER_CORNER_6        = 82,
        STT_MONSTER_CORNER_8        = 83,

        STT_UNDEAD_CASTLE           = 84,
        STT_UNDEAD_OUTER_WALL_1     = 85,
        STT_UNDEAD_OUTER_WALL_3     = 86,
        STT_UNDEAD_OUTER_WALL_7     = 87,
        STT_UNDEAD_OUTER_WALL_9     = 88,
        STT_UNDEAD_OUTER_GATE_1     = 89,
        STT_UNDEAD_OUTER_GATE_3     = 90,
        STT_UNDEAD_OUTER_GATE_7     = 91,
        STT_UNDEAD_OUTER_GATE_9     = 92,
        STT_UNDEAD_CORNER_2         = 93,
        STT_UNDEAD_CORNER_4         = 94,
        STT_UNDEAD_CORNER_6         = 95,
        STT_UNDEAD_CORNER_8         = 96,
    }
}
