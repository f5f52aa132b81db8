namespace Constant
{
    /// <summary>
    /// 보물상자 보상 종류, sent as one byte in the treasure-open reply. The numbers follow
    /// MAIL_PRESENT_TYPE for the rewards both share.
    /// </summary>
    public enum TREASURE_REWARD_TYPE
    {
        TREASURE_REWARD_TYPE_NONE           = 0,
        TREASURE_REWARD_TYPE_EXP            = 1,
        TREASURE_REWARD_TYPE_GOLD           = 2,
        TREASURE_REWARD_TYPE_FOOD           = 3,
        TREASURE_REWARD_TYPE_MANASTONE      = 4,
        TREASURE_REWARD_TYPE_GEM            = 5,
        TREASURE_REWARD_TYPE_PIECE          = 8,
        TREASURE_REWARD_TYPE_RUNE           = 9,
        TREASURE_REWARD_TYPE_KEY            = 12,
        TREASURE_REWARD_TYPE_FIGHT_MONEY    = 13,   // 전투 화폐(유물)
    }
}
