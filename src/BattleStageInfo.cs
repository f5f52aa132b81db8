/*
 * Decodes one battle stage from the packet that BattleInfo is reading in sequence: battle type,
 * difficulty and map, three dialog managers, reward and formation, then enemy data in four counted
 * blocks. Those blocks hold enemy heroes by serial, formation slot to hero serial, hero positions,
 * and structures with their IDs and positions. Two shorts for structure slot and castle level and
 * the per-resource amounts close the record.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;
using LitJson;

public class BattleStageInfo
{
    public int m_nIndex;
    public Constant.BATTLE_TYPE m_eSelectedBattleType;
    public Constant.BATTLE_DIFFICULTY m_eDifficulty;
    public int m_nBattleMapID;
    public int m_nFormationID;
    public CDialogManager[] m_DialogManager = new CDialogManager[3];
    public Constant.BATTLE_REWARD_TYPE m_eRewardType;
    public long m_nRewardAmount;
    public long[] m_nrgResourceAmount = new long[4];
    public Dictionary<long, CHero> m_mapEnemyHero = new Dictionary<long, CHero>();
    public Dictionary<int, long> m_mapEnemyHeroIndex = new Dictionary<int, long>();
    public Dictionary<long, Vector3> m_mapEnemyPosition = new Dictionary<long, Vector3>();
    public Dictionary<long, int> m_mapEnemyStructureID = new Dictionary<long, int>();
    public Dictionary<long, Vector3> m_mapEnemyStructurePosition = new Dictionary<long, Vector3>();
    public short m_nStructureSlot;
    public short m_nCastleLevel;

    public BattleStageInfo()
    {
    }

    public void Decodefrom( InPacket iPacket )
    {
        this.m_nIndex = (int)iPacket.Decode4();
        this.m_eSelectedBattleType = (Constant.BATTLE_TYPE)(int)iPacket.Decode4();
        this.m_eDifficulty = (Constant.BATTLE_DIFFICULTY)(int)iPacket.Decode4();
        this.m_nBattleMapID = (int)iPacket.Decode4();

        {
            for (int i = 0; i < 3; i++)
            {
                CDialogManager pDialogManager = new CDialogManager();
                pDialogManager.DecodeFrom(iPacket);
                // Each dialog manager is stored at the slot given by its own decoded index rather
                // than loop order, so that index must be 0 to 2. A repeated index overwrites a
                // slot and leaves another one null.
                this.m_DialogManager[(int)pDialogManager.m_nIndex] = pDialogManager;
            }
        }

        this.m_eRewardType = (Constant.BATTLE_REWARD_TYPE)(int)iPacket.Decode4();
        this.m_nRewardAmount = (long)iPacket.Decode8();

        this.m_nFormationID = (int)iPacket.Decode4();

        {
            int nHeroCount = (int)iPacket.Decode4();
            for (int i = 0; i < nHeroCount; i++)
            {
                CHero pHero = new CHero();
                pHero.Decodefrom(iPacket);
                this.m_mapEnemyHero.Add(pHero.Srl, pHero);
            }
        }

        {
            int nHeroCount = (int)iPacket.Decode4();
            for (int i = 0; i < nHeroCount; i++)
            {
                long nHero = (long)iPacket.Decode8();
                int nFormation = (int)iPacket.Decode4();
                // Keyed by formation slot, so one hero serial may sit under several slots, but a
                // repeated slot makes Add throw.
                this.m_mapEnemyHeroIndex.Add(nFormation, nHero);
            }
        }

        {
            // Unlike the two blocks above, this count and the structure count below are single
            // bytes, which caps each block at 255 entries.
            int nHeroCount = (int)iPacket.Decode1();
            for (int i = 0; i < nHeroCount; i++)
            {
                long nHero = (long)iPacket.Decode8();
                Vector3 positionHero = new Vector3();
                positionHero.x = iPacket.DecodeFloat();
                // Only x and z travel in the packet; height is fixed at zero.
                positionHero.y = 0.0f;
                positionHero.z = iPacket.DecodeFloat();
                this.m_mapEnemyPosition.Add(nHero, positionHero);
            }
        }

        {
            int nStructureCount = (int)iPacket.Decode1();
            for (int i = 0; i < nStructureCount; i++)
            {
                long nStructure = (long)iPacket.Decode8();
                int nStructureID = (int)iPacket.Decode4();
                // Structure ID and position go into two dictionaries with the same serial key, so
                // each structure adds one entry to both.
                this.m_mapEnemyStructureID.Add(nStructure, nStructureID);
                Vector3 positionStructure = new Vector3();
                positionStructure.x = iPacket.DecodeFloat();
                positionStructure.y = 0.0f;
                positionStructure.z = iPacket.DecodeFloat();
                this.m_mapEnemyStructurePosition.Add(nStructure, positionStructure);
            }
        }

        this.m_nStructureSlot = (short)iPacket.Decode2();
        this.m_nCastleLevel = (short)iPacket.Decode2();

        // 각나라별 자원양 추가되어 수정됨
		for (int i = 1; i < 4; i++)
		{
			// Index 0 is not read here and keeps its default of zero; entries 1 to 3 come from the
			// packet in order.
			this.m_nrgResourceAmount[i] = (long)iPacket.Decode8();
		}

    }
}
