/*
 * Numbers the job classes from 0 and gives each one a Description attribute holding an image name
 * string.
 */
using System.ComponentModel;

namespace Constant
{
    // Job
    public enum JOB_CLASS
    {
        [Description("img_occu1_sm")]
        JC_WARRIOR,
        [Description("img_occu2_lr")]
        JC_KNIGHT,
        [Description("img_occu3_bm")]
        JC_ARCHER,
        [Description("img_occu4_sr")]
        JC_WIZARD,
        [Description("img_occu5_hr")]
        JC_CLERIC,
        [Description("img_occu6_df")]
        JC_DWARF_WARRIOR,

        /// <summary>
        /// Equals 6, the number of classes above it.
        /// </summary>
        JC_MAX,
    }
}
