/*
 * Decodes a 4-byte count followed by that many BattleInfo records into a map keyed by each
 * record's m_nSrl. It also holds a CCombatRoom instance that this decoder does not fill.
 */
using System.Collections.Generic;
using UnityEngine;
using NetworkModule;

public class CBattleInfoManager
{
    public Dictionary<long, BattleInfo> m_mapBattleInfo= new Dictionary<long, BattleInfo>();
    public CCombatRoom                  combatRoom  = new CCombatRoom();

    public void DecodeFrom(InPacket iPacket)
    {
        // 전투틀 갯수
        int nCount  = (int)iPacket.Decode4();
        for ( int i = 0; i < nCount; ++i )
        {
            BattleInfo BattleInfoTemp = new BattleInfo();
            BattleInfoTemp.Decodefrom(iPacket);
            m_mapBattleInfo.Add(BattleInfoTemp.m_nSrl, BattleInfoTemp);
        }
    }
}
