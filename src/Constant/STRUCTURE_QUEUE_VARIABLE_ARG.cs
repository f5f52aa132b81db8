namespace Constant
{
    /// <summary>
    /// Index into CStructureMakedList.Param: the ID of what is made, and how many are queued.
    /// </summary>
    public enum STRUCTURE_QUEUE_VARIABLE_ARG
    {
        TYPE    = 0,
        COUNT   = 1,
        MAX     = 2,
    }
}
