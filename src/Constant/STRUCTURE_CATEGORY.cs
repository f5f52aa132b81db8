namespace Constant
{
    /// <summary>
    /// CATEGORY column of the "structure_type" table. The building window lists categories 1 to 6;
    /// category 5 (auxiliary structures) opens no list and is left out of the new-building count.
    /// </summary>
    public enum STRUCTURE_CATEGORY
    {
        SC_NONE     = 0,
        AID         = 5,    // 보조건축물
        SC_TRAP     = 7,
    }
}
