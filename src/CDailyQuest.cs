/*
 * Holds one daily quest read as a one-byte init flag, a 4-byte ID, a 4-byte count and a one-byte
 * completion flag.
 */
using NetworkModule;

public class CDailyQuest
{
    public byte btIsInit;
    public int nID;
    public int nCount;
    public byte btCompleted; // 목표 달성 여부

    public CDailyQuest()
    {
    }

    public void DecodeFrom(InPacket iPacket)
    {
        this.btIsInit = iPacket.Decode1();
        this.nID = (int)iPacket.Decode4();
        this.nCount = (int)iPacket.Decode4();
        this.btCompleted = iPacket.Decode1();
    }
}
