/*
 * Holds decoded battle records. PvE history arrives in two steps. DecodePreData registers each
 * record by serial with its battle type. UpdateData later copies a fully decoded CBattleHistory
 * onto that entry and flags it received, which IsReceived reports. Siege and match PvP histories
 * are each decoded in one pass into sorted dictionaries keyed by serial. Every reader pulls fields
 * in a fixed sequence, so the order of Decode calls must match the order the sender writes them.
 */
using System.Collections.Generic;
using UnityEngine;
using Constant;
using NetworkModule;

public class CBattleHistory
{
	public long     nSrl;
    public int      nCSN;
    public int      nTitleID;
    public int      nTitleParam0;
    public int      nTitleParam1;
    public int      nNPCNameID;
    public int      nNPCRankID;
    public int      nFieldTypeID;
    public int      nFieldNameID;
    public int      nHeroID;
    public int      nSoldierID;
    public byte     btStageIndex;
    public byte     btMaxStage;
    public byte     btDifficulty;
    public byte     btStarCount;
    /// <summary>
    /// Indexed by RESOURCE_TYPE value; DecodeFrom fills only the slots above NONE.
    /// </summary>
    public long[]   nStealResourceAmount = new long[(int)RESOURCE_TYPE.COUNT];
    public int      nBattleType;
    public System.DateTime stClearTime;
    public long     nClearTime;
    public int      nBattleRewardType1;
    public long     nRewardAmount1;
    public int      nBattleRewardType2;
    public long     nRewardAmount2;
    /// <summary>
    /// Set to true only by CBattleHistoryManager.UpdateData; decoding never touches it.
    /// </summary>
    public bool     bReceived;

    /// <summary>
    /// 디코드
    /// </summary>
    public void DecodeFrom(InPacket iPacket)
    {
        // Fields are read in wire order, which differs from declaration order. For example,
        // nClearTime comes before stClearTime and the resource amounts come last.
        nSrl            = (long)iPacket.Decode8();
        nTitleID        = (int)iPacket.Decode4();
        nTitleParam0    = (int)iPacket.Decode4();
        nTitleParam1    = (int)iPacket.Decode4();
        nNPCNameID      = (int)iPacket.Decode4();
        nNPCRankID      = (int)iPacket.Decode4();
        nFieldTypeID    = (int)iPacket.Decode4();
        nFieldNameID    = (int)iPacket.Decode4();
        nHeroID         = (int)iPacket.Decode4();
        nSoldierID      = (int)iPacket.Decode4();
        btStageIndex    = iPacket.Decode1();
        btMaxStage      = iPacket.Decode1();
        btDifficulty    = iPacket.Decode1();
        btStarCount     = iPacket.Decode1();
        nBattleType     = (int)iPacket.Decode4();
        nClearTime      = (long)iPacket.Decode8();
        stClearTime     = iPacket.DecodeDateTime();
        nBattleRewardType1  = (int)iPacket.Decode4();
        nRewardAmount1      = (long)iPacket.Decode8();
        nBattleRewardType2  = (int)iPacket.Decode4();
        nRewardAmount2      = (long)iPacket.Decode8();
        
        // Reads one 8-byte amount for each resource type after NONE; slots up to and including
        // NONE keep zero.
        for (int eType = (int)RESOURCE_TYPE.NONE + 1; eType < (int)RESOURCE_TYPE.COUNT; ++eType)
        {
            nStealResourceAmount[eType] = (long)iPacket.Decode8();
        }
    }

    /// <summary>
    /// Reads only the serial and battle type, enough for the manager to register an entry that
    /// UpdateData fills later.
    /// </summary>
    public void DecodePreData(InPacket iPacket)
    {
        nSrl = (long)iPacket.Decode8();
        nBattleType = (int)iPacket.Decode4();
    }
};

public class CBattleHistoryManager
{
    /// <summary>
    /// Keyed by nSrl; entries are created by DecodePreData and filled in by UpdateData.
    /// </summary>
    public Dictionary<long, CBattleHistory>       dictBattleHistory = new Dictionary<long, CBattleHistory>();

    public void DecodeFrom(InPacket iPacket)
    {
    }

    /// <summary>
    /// Predata 디코드
    /// </summary>
    public void DecodePreData(InPacket iPacket)
    {
        // The count is 4 bytes here, unlike the one-byte achievement count. Existing entries are
        // kept, and a serial already present makes Add throw.
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            CBattleHistory info = new CBattleHistory();
            info.DecodePreData(iPacket);
            dictBattleHistory.Add(info.nSrl, info);
        }
    }

    /// <summary>
    /// When pInfo's serial was never registered by DecodePreData, it returns false and changes
    /// nothing. Otherwise it overwrites the stored entry's details in place and returns true.
    /// </summary>
    public bool UpdateData(CBattleHistory pInfo)
    {
        CBattleHistory pOriginInfo = null;
        if( false == dictBattleHistory.TryGetValue( pInfo.nSrl, out pOriginInfo ) )
            return false;

        pOriginInfo.nTitleID = pInfo.nTitleID;
        pOriginInfo.nTitleParam0 = pInfo.nTitleParam0;
        pOriginInfo.nTitleParam1 = pInfo.nTitleParam1;
        pOriginInfo.nNPCNameID = pInfo.nNPCNameID;
        pOriginInfo.nNPCRankID = pInfo.nNPCRankID;
        pOriginInfo.nFieldTypeID = pInfo.nFieldTypeID;
        pOriginInfo.nFieldNameID = pInfo.nFieldNameID;
        pOriginInfo.nHeroID = pInfo.nHeroID;
        pOriginInfo.nSoldierID = pInfo.nSoldierID;
        pOriginInfo.btStageIndex = pInfo.btStageIndex;
        pOriginInfo.btMaxStage = pInfo.btMaxStage;
        pOriginInfo.btDifficulty = pInfo.btDifficulty;
        pOriginInfo.btStarCount = pInfo.btStarCount;
        pOriginInfo.nBattleType = pInfo.nBattleType;
        pOriginInfo.nClearTime = pInfo.nClearTime;
        pOriginInfo.stClearTime = pInfo.stClearTime;
        pOriginInfo.nBattleRewardType1 = pInfo.nBattleRewardType1;
        pOriginInfo.nRewardAmount1 = pInfo.nRewardAmount1;
        pOriginInfo.nBattleRewardType2 = pInfo.nBattleRewardType2;
        pOriginInfo.nRewardAmount2 = pInfo.nRewardAmount2;
        // Marks the entry so IsReceived reports that its details have arrived.
        pOriginInfo.bReceived = true;
        
        return true;
    }

    public bool IsExist(long nSrl)
    {
        return dictBattleHistory.ContainsKey(nSrl);
    }

    /// <summary>
    /// An unknown serial returns false, the same as a registered entry whose details have not
    /// arrived; use IsExist to tell the two apart.
    /// </summary>
    public bool IsReceived(long nSrl)
    {
        CBattleHistory pOriginInfo = null;
        if (true == dictBattleHistory.TryGetValue(nSrl, out pOriginInfo))
            return pOriginInfo.bReceived;
        else
            return false;
    }
};

/// <summary>
/// One PvP siege record, with attacker and defender fields side by side plus per-resource stolen
/// and stealable amounts.
/// </summary>
public class CBattlePVPSiegeHistoryInfo
{
    public long nSrl;
    public int nAttackerCSN;
    public int nDefenderCSN;
    public string szAttackerName;
    public string szDefenderName;
    public short nAttackerLevel;
    public short nDefenderLevel;
    public long nAttackerFame;
    public long nDefenderFame;
    public short nAttackerAddFame;
    public short nDefenderAddFame;
    public byte btIsAttacketWin;
    public byte btStarCount;
    public byte btDestroyPercent;
    public long nClearTime;
    public System.DateTime dtClearTime;
    public long[] nStealResourceAmount = new long[(int)RESOURCE_TYPE.COUNT];
    public long[] nTotalStealableResourceAmount = new long[(int)RESOURCE_TYPE.COUNT];
    public byte btIsDefenderCheck;
    public byte btRevenge;

    /// <summary>
    /// 디코드
    /// </summary>
    public void DecodeFrom(InPacket iPacket)
    {
        nSrl            = (long)iPacket.Decode8();
        nAttackerCSN    = (int)iPacket.Decode4();
        nDefenderCSN    = (int)iPacket.Decode4();
        szAttackerName  = iPacket.DecodeStr();
        szDefenderName  = iPacket.DecodeStr();
        nAttackerLevel  = (short)iPacket.Decode2();
        nDefenderLevel  = (short)iPacket.Decode2();
        nAttackerFame   = (int)iPacket.Decode8();
        nDefenderFame   = (int)iPacket.Decode8();
        nAttackerAddFame    = (short)iPacket.Decode2();
        nDefenderAddFame    = (short)iPacket.Decode2();
        btIsAttacketWin     = iPacket.Decode1();
        btStarCount         = iPacket.Decode1();
        btDestroyPercent    = iPacket.Decode1();
        nClearTime          = (long)iPacket.Decode8();
        dtClearTime         = iPacket.DecodeDateTime();
        btIsDefenderCheck   = iPacket.Decode1();
        // The two resource arrays follow these flags, stolen amounts first, each covering the
        // types after NONE.
        btRevenge           = iPacket.Decode1();

        for (int eType = (int)RESOURCE_TYPE.NONE + 1; eType < (int)RESOURCE_TYPE.COUNT; ++eType)
        {
            nStealResourceAmount[eType] = (long)iPacket.Decode8();
        }

        for (int eType = (int)RESOURCE_TYPE.NONE + 1; eType < (int)RESOURCE_TYPE.COUNT; ++eType)
        {
            nTotalStealableResourceAmount[eType] = (long)iPacket.Decode8();
        }
    }
};
public class CBattlePVPSiegeHistoryManager
{
    /// <summary>
    /// SortedDictionary enumerates records in ascending serial order; a repeated serial throws from
    /// Add.
    /// </summary>
    public System.Collections.Generic.SortedDictionary<long, CBattlePVPSiegeHistoryInfo> dictHistory = new System.Collections.Generic.SortedDictionary<long, CBattlePVPSiegeHistoryInfo>();

    public void DecodeFrom(InPacket iPacket)
    {
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            CBattlePVPSiegeHistoryInfo info = new CBattlePVPSiegeHistoryInfo();
            info.DecodeFrom(iPacket);
            dictHistory.Add(info.nSrl, info);
        }
    }
};

/// <summary>
/// One PvP match record; it has no resource arrays but ends with per-side dead and total counts and
/// a remaining time.
/// </summary>
public class CBattlePVPMatchHistoryInfo
{
    public long nSrl;
    public int nAttackerCSN;
    public int nDefenderCSN;
    public string szAttackerName;
    public string szDefenderName;
    public short nAttackerLevel;
    public short nDefenderLevel;
    public long nAttackerFame;
    public long nDefenderFame;
    public short nAttackerAddFame;
    public short nDefenderAddFame;
    public byte btIsAttacketWin;
    public byte btStarCount;
    public long nClearTime;
    public System.DateTime dtClearTime;
    public byte btIsDefenderCheck;
    public byte btRevenge;
    public byte btAttackerDeadCount;
    public byte btDefenderDeadCount;
    public byte btAttackerTotalCount;
    public byte btDefenderTotalCount;
    public int nRemainTime;

    /// <summary>
    /// 디코드
    /// </summary>
    public void DecodeFrom(InPacket iPacket)
    {
        nSrl            = (long)iPacket.Decode8();
        nAttackerCSN    = (int)iPacket.Decode4();
        nDefenderCSN    = (int)iPacket.Decode4();
        szAttackerName  = iPacket.DecodeStr();
        szDefenderName  = iPacket.DecodeStr();
        nAttackerLevel  = (short)iPacket.Decode2();
        nDefenderLevel  = (short)iPacket.Decode2();
        nAttackerFame   = (int)iPacket.Decode8();
        nDefenderFame   = (int)iPacket.Decode8();
        nAttackerAddFame    = (short)(short)iPacket.Decode2();
        nDefenderAddFame    = (short)(short)iPacket.Decode2();
        btIsAttacketWin     = iPacket.Decode1();
        btStarCount         = iPacket.Decode1();
        nClearTime          = (long)iPacket.Decode8();
        dtClearTime         = iPacket.DecodeDateTime();
        btIsDefenderCheck   = iPacket.Decode1();
        btRevenge           = iPacket.Decode1();

        // Each count is a single byte, so it ranges from 0 to 255.
        btAttackerDeadCount     = iPacket.Decode1();
        btDefenderDeadCount     = iPacket.Decode1();
        btAttackerTotalCount    = iPacket.Decode1();
        btDefenderTotalCount    = iPacket.Decode1();

        //남은 시간
        nRemainTime = (int)iPacket.Decode4();
    }
};
public class CBattlePVPMatchHistoryManager
{
    /// <summary>
    /// Same 4-byte count and serial-keyed sorted layout as the siege history.
    /// </summary>
    public System.Collections.Generic.SortedDictionary<long, CBattlePVPMatchHistoryInfo> dictHistory = new System.Collections.Generic.SortedDictionary<long, CBattlePVPMatchHistoryInfo>();

    public void DecodeFrom(InPacket iPacket)
    {
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            CBattlePVPMatchHistoryInfo info = new CBattlePVPMatchHistoryInfo();
            info.DecodeFrom(iPacket);
            dictHistory.Add(info.nSrl, info);
        }
    }
};
