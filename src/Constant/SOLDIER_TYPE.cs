using System.ComponentModel;

namespace Constant
{
    /// <summary>
    /// 병종. The values are the TYPE column of the "soldier" table, in the order of the
    /// ACHIEVEMENT_TYPE_MAKE_* achievements. Each Description holds the sprite name of the
    /// soldier type icon, read through EnumToString.
    /// </summary>
    public enum SOLDIER_TYPE
    {
        [Description("img_soldier01")]
        ST_SPEARMAN = 0,
        [Description("img_soldier02")]
        ST_ELITE_DWARF,
        [Description("img_soldier03")]
        ST_ELITE_ELF,
        [Description("img_soldier04")]
        ST_ELITE_ELF_ARCHER,
        [Description("img_soldier05")]
        ST_DWARF_GUNNER,
        /// <summary>
        /// The mounted type: its horse carries the shadow.
        /// </summary>
        [Description("img_soldier06")]
        ST_LANCER,
        [Description("img_soldier07")]
        ST_CAT_WOMAN,
        [Description("img_soldier08")]
        ST_IRON_GOLEM,
        [Description("img_soldier09")]
        ST_WATER_ELEMENTAL,
        [Description("img_soldier10")]
        ST_SABER_TIGER,

        /// <summary>
        /// 10, no Description; also "no type chosen yet".
        /// </summary>
        ST_MAX,
    }
}
