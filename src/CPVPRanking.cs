/*
 * Holds one PVP ranking row and fills it from a packet; DecodeFrom must read the fields in exactly
 * this order and width, because each read advances the packet position for the next.
 */
using UnityEngine;
using NetworkModule;

public class CPVPRanking
{
    public short nRanking;
    public int nCSN;
    public string szName;
    public short nLevel;
    public long nFame;
    public long nCurrentFame;
    public long nCurrentRankPoint;
    public int nWinCount;
    public int nLoseCount;
    public Constant.BATTLE_TYPE eBattleType;

    public void DecodeFrom(InPacket iPacket)
    {
        nRanking = (short)iPacket.Decode2();
        nCSN = (int)iPacket.Decode4();
        szName = iPacket.DecodeStr();
        nLevel = (short)iPacket.Decode2();
        nFame = (long)iPacket.Decode8();
        nCurrentFame = (long)iPacket.Decode8();
        nCurrentRankPoint = (long)iPacket.Decode8();
        nWinCount = (int)iPacket.Decode4();
        nLoseCount = (int)iPacket.Decode4();
        // The battle type arrives as a 4-byte integer and is cast to the enum without a range
        // check.
        eBattleType = (Constant.BATTLE_TYPE)(int)iPacket.Decode4();
    }
}
