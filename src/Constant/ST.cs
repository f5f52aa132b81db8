namespace Constant
{
    /// <summary>
    /// Short names of structure types (TYPE_ID), as STRUCTURE_TYPE.
    /// </summary>
    public enum ST
    {
        UPGRADE_ACCELERATE  = (int)STRUCTURE_TYPE.TYPE_BUILDER,  // one builder per parallel upgrade
        TRAP_EARTH          = 29,   // thorn trap
        TRAP_FIRE           = 30,   // flame trap
        TRAP_HOLY           = 31,   // magic seal trap
        TRAP_ICE            = 68,   // bomb trap
        TRAP_WIND           = 69,   // stun trap
        TREASURE_2          = 35,   // treasure box
    }
}
