/*
 * Decodes one battle's header from a packet: its serial, chosen race, reward type and amount, a
 * title ID with two parameters, NPC and field IDs, hero and soldier IDs and a current index. A
 * count-prefixed list of stages follows. Each stage decodes itself from the same packet through
 * BattleStageInfo.Decodefrom, so the stage records must come straight after the header.
 */
using System.Collections.Generic;
using NetworkModule;

public class BattleInfo
{
    public long m_nSrl;
    public Constant.RACE_TYPE m_eSelectedRace;
    public Constant.BATTLE_REWARD_TYPE m_eRewardType;
    public long m_nRewardAmount;
    public int m_nBattleTitleID;
    public int[] m_nBattleTitleParam = new int[2];
    public int m_nNPCNameID;
    public int m_nNPCRankID;
    public int m_nFieldTypeID;
    public int m_nFieldNameID;
    public int m_nHeroID;
    public int m_nSoldierID;
    public Dictionary<int, BattleStageInfo> m_mapStage = new Dictionary<int, BattleStageInfo>();
    public int m_nCurrentIndex;

    public BattleInfo()
    {
    }

    public void Decodefrom( InPacket iPacket )
    {
        this.m_nSrl = (long)iPacket.Decode8();
        this.m_eSelectedRace = (Constant.RACE_TYPE)(int)iPacket.Decode4();
        this.m_eRewardType = (Constant.BATTLE_REWARD_TYPE)(int)iPacket.Decode4();
        this.m_nRewardAmount = (long)iPacket.Decode8();
        this.m_nBattleTitleID = (int)iPacket.Decode4();

		for( int i = 0; i < 2; i++ )
		{
			m_nBattleTitleParam[i] = (int)iPacket.Decode4();
		}

		this.m_nNPCNameID = (int)iPacket.Decode4();
        this.m_nNPCRankID = (int)iPacket.Decode4();
        this.m_nFieldTypeID = (int)iPacket.Decode4();
        this.m_nFieldNameID = (int)iPacket.Decode4();
        this.m_nHeroID = (int)iPacket.Decode4();
        this.m_nSoldierID = (int)iPacket.Decode4();
        this.m_nCurrentIndex = (int)iPacket.Decode4();

        {
            int nStageCount = (int)iPacket.Decode4();
            for (int i = 0; i < nStageCount; i++)
            {
                BattleStageInfo pStage = new BattleStageInfo();
                pStage.Decodefrom(iPacket);
                // Stages are keyed by their own decoded index, not by loop position. A repeated
                // index makes Add throw ArgumentException, and the map is not cleared, so entries
                // from an earlier decode on the same object are kept.
                this.m_mapStage.Add(pStage.m_nIndex, pStage);
            }
        }
    }
}
