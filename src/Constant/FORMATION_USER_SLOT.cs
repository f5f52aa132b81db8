namespace Constant
{
    /// <summary>
    /// 유저 Slot의 위치(몇번 slot 인지에 대한 값)
    /// </summary>
    public enum FORMATION_USER_SLOT
    {
        // slot의 start 1
        FORMATION_USER_SLOT_1 = 0,
        // slot의 Max
        FORMATION_USER_SLOT_MAX,
    }
}
