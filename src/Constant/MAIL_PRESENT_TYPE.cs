/*
 * Numbers the kinds of present a mail can carry, counting up by one from NONE at 0.
 */
namespace Constant
{
    /// <summary>
    /// 메일에서 선물의 종류를 나타내는 enum
    /// </summary>
    public enum MAIL_PRESENT_TYPE
    {
        MAIL_PRESENT_TYPE_NONE = 0,
        MAIL_PRESENT_TYPE_EXP,
        MAIL_PRESENT_TYPE_GOLD,
        MAIL_PRESENT_TYPE_FOOD,
        MAIL_PRESENT_TYPE_MANASTONE,
        MAIL_PRESENT_TYPE_GEM,

        /// <summary>
        /// HERO is 6; values 1 to 5 above it are experience and resource kinds.
        /// </summary>
        MAIL_PRESENT_TYPE_HERO,
        MAIL_PRESENT_TYPE_EQUIPITEM,
        MAIL_PRESENT_TYPE_PIECE,
        MAIL_PRESENT_TYPE_RUNE,
        MAIL_PRESENT_TYPE_STRUCTURE,

        MAIL_PRESENT_TYPE_CONSUME,
        MAIL_PRESENT_TYPE_KEY,
        MAIL_PRESENT_TYPE_FIGHT_MONEY,      // 전투 화폐(유물)

        /// <summary>
        /// Equals 14, the number of values above it, NONE included.
        /// </summary>
        MAIL_PRESENT_TYPE_MAX,
    }
}
