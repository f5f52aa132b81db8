using System.ComponentModel;

namespace Constant
{
    /// <summary>
    /// 자원 종류. The values are the PRICE_TYPE / PRODUCT_TYPE numbers of the data tables and the
    /// resource numbers of the packets (1 food, 2 gold, 3 mana stone, 4 gem).
    /// Each Description holds the sprite name that EnumToString hands to a UISprite.
    /// </summary>
    public enum RESOURCE_TYPE
    {
        RT_NONE = 0,
        [Description("img_food")]
        RT_FOOD = 1,
        [Description("img_gold")]
        RT_GOLD = 2,
        [Description("img_manastone")]
        RT_MANASTONE = 3,

        /// <summary>
        /// Size of the per-resource arrays of the packets (a battle room's resources, stolen
        /// amounts): slots RT_FOOD to RT_MANASTONE, slot 0 unused. It shares 4 with RT_GEM and so
        /// carries the same Description, whichever name ToString picks for 4.
        /// </summary>
        [Description("img_gem")]
        RT_COUNT = 4,

        [Description("img_gem")]
        RT_GEM = 4,
        [Description("img_honor")]
        RT_FIGHT_MONEY = 5,

        /// <summary>
        /// One past the last type. The battle and resource panels read it as "food and gold".
        /// </summary>
        RT_MAX = 6,

        // names the battle code uses
        NONE = RT_NONE,
        [Description("img_gem")]
        COUNT = RT_COUNT,
    }
}
