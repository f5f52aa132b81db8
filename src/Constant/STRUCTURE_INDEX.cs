namespace Constant
{
    /// <summary>
    /// Structure types (TYPE_ID) by index name, as STRUCTURE_TYPE.
    /// </summary>
    public enum STRUCTURE_INDEX
    {
        INN             = (int)STRUCTURE_TYPE.STT_INN,
        COMMAND_CENTER  = (int)STRUCTURE_TYPE.SOLDIER_CAMP,
        TREASURE        = (int)ST.TREASURE_2,
    }
}
