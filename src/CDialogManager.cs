/*
 * Holds one battle dialog entry decoded from a packet: index, dialog ID and a parameter block
 * sized by BATTLE_DIALOG_PARAM.MAX, then NPC, field, hero and soldier IDs, each a 4-byte integer.
 */
using UnityEngine;
using NetworkModule;
using Constant;

public class CDialogManager
{
    public int          m_nIndex;
    public int          m_nBattleDialogID;
    public int[]        m_nBattleDialogParam      = new int[(int)BATTLE_DIALOG_PARAM.MAX];
    public int          m_nNPCNameID;
    public int          m_nNPCRankID;
    public int          m_nFieldTypeID;
    public int          m_nFieldNameID;
    public int          m_nHeroID;
    public int          m_nSoldierID;
    
    /// <summary>
    /// 디코드
    /// </summary>
    public void DecodeFrom(InPacket iPacket)
    {
        m_nIndex = (int)iPacket.Decode4();
        m_nBattleDialogID = (int)iPacket.Decode4();
        // The parameter count is fixed by BATTLE_DIALOG_PARAM.MAX on both ends, so changing that
        // constant changes the packet layout.
        for (int i = 0; i < (int)BATTLE_DIALOG_PARAM.MAX; ++i)
            m_nBattleDialogParam[i] = (int)iPacket.Decode4();
        m_nNPCNameID = (int)iPacket.Decode4();
        m_nNPCRankID = (int)iPacket.Decode4();
        m_nFieldTypeID = (int)iPacket.Decode4();
        m_nFieldNameID = (int)iPacket.Decode4();
        m_nHeroID = (int)iPacket.Decode4();
        m_nSoldierID = (int)iPacket.Decode4();
    }
};
