/*
 * Caches PVP ranking lists received from the server, one dictionary per battle type for each of
 * three ranking kinds: grade, season and total. DecodeFromForType fills one list from a packet and
 * marks it received in arrReceived. IsRequestSendAble reads that flag, so a list is requested
 * again only after RemoveType clears it. SendRequest sends the request packet and shows a loading
 * popup when the send succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class CPVPRankingManager
{
    /// <summary>
    /// Row index into arrReceived; the MAX entry only sizes that array.
    /// </summary>
    public enum RANKING_TYPE
    {
        RANKING_TYPE_GRADE = 0,
        RANKING_TYPE_SEASON,
        RANKING_TYPE_TOTAL,

        RANKING_TYPE_MAX,
    }
    
    /// <summary>
    /// Each array has three slots indexed by the battle type's integer value, so a battle type
    /// outside 0 to 2 throws IndexOutOfRangeException; slots stay null until that list is first
    /// decoded.
    /// </summary>
    public Dictionary<short, CPVPRanking>[] dictRankingGrade = new Dictionary<short, CPVPRanking>[3];
    public Dictionary<short, CPVPRanking>[] dictRankingSeason = new Dictionary<short, CPVPRanking>[3];
    public Dictionary<short, CPVPRanking>[] dictRankingTotal = new Dictionary<short, CPVPRanking>[3];
    /// <summary>
    /// Received flags indexed by [ranking kind, battle type]; true means the matching dictionary
    /// holds server data.
    /// </summary>
    public bool[,] arrReceived = new bool[(int)RANKING_TYPE.RANKING_TYPE_MAX, 3];

    public void DecodeFromForType(InPacket iPacket, Constant.BATTLE_TYPE eBattleType, Constant.PVP_RANKING_TYPE eRankingType)
    {
        // PVP_RANKING_TYPE_ALL fills the season slot rather than a separate one; any other ranking
        // type reads nothing from the packet.
        if (eRankingType == Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE)
        {
            if (dictRankingGrade[(int)eBattleType] == null)
                dictRankingGrade[(int)eBattleType] = new Dictionary<short, CPVPRanking>();

            // The flag is set before the rows are read, so the list counts as received even if
            // decoding throws partway.
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_GRADE, (int)eBattleType] = true;

            Dictionary<short, CPVPRanking> dictRanking = dictRankingGrade[(int)eBattleType];
            // Clearing makes each decode a full replacement; rows are keyed by rank, so two rows
            // with the same rank make Add throw.
            dictRanking.Clear();

            int nCount = (int)iPacket.Decode4();
            for (int i = 0; i < nCount; ++i)
            {
                CPVPRanking pRanking = new CPVPRanking();
                pRanking.DecodeFrom(iPacket);

                dictRanking.Add(pRanking.nRanking, pRanking);
            }
        }
        else if (eRankingType == Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL)
        {
            if (dictRankingSeason[(int)eBattleType] == null)
                dictRankingSeason[(int)eBattleType] = new Dictionary<short, CPVPRanking>();

            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_SEASON, (int)eBattleType] = true;

            Dictionary<short, CPVPRanking> dictRanking = dictRankingSeason[(int)eBattleType];
            dictRanking.Clear();

            int nCount = (int)iPacket.Decode4();
            for (int i = 0; i < nCount; ++i)
            {
                CPVPRanking pRanking = new CPVPRanking();
                pRanking.DecodeFrom(iPacket);

                dictRanking.Add(pRanking.nRanking, pRanking);
            }
        }
        else if (eRankingType == Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL)
        {
            if (dictRankingTotal[(int)eBattleType] == null)
                dictRankingTotal[(int)eBattleType] = new Dictionary<short, CPVPRanking>();

            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_TOTAL, (int)eBattleType] = true;

            Dictionary<short, CPVPRanking> dictRanking = dictRankingTotal[(int)eBattleType];
            dictRanking.Clear();

            int nCount = (int)iPacket.Decode4();
            for (int i = 0; i < nCount; ++i)
            {
                CPVPRanking pRanking = new CPVPRanking();
                pRanking.DecodeFrom(iPacket);

                dictRanking.Add(pRanking.nRanking, pRanking);
            }
        }
    }

    public void RemoveType(Constant.BATTLE_TYPE eType)
    {
        // Clears the BATTLE_TYPE_ALL list of each kind as well as the given type's list, so a
        // change in one battle type also invalidates the combined ranking. Each cleared list's
        // flag goes false, so IsRequestSendAble allows a new request.
        if (dictRankingGrade[(int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL] != null)
        {
            dictRankingGrade[(int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL].Clear();
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_GRADE, (int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL] = false;
        }

        if (dictRankingGrade[(int)eType] != null)
        {
            dictRankingGrade[(int)eType].Clear();
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_GRADE, (int)eType] = false;
        }

        if (dictRankingSeason[(int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL] != null)
        {
            dictRankingSeason[(int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL].Clear();
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_SEASON, (int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL] = false;
        }

        if (dictRankingSeason[(int)eType] != null)
        {
            dictRankingSeason[(int)eType].Clear();
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_SEASON, (int)eType] = false;
        }

        if (dictRankingTotal[(int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL] != null)
        {
            dictRankingTotal[(int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL].Clear();
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_TOTAL, (int)Constant.BATTLE_TYPE.BATTLE_TYPE_ALL] = false;
        }

        if (dictRankingTotal[(int)eType] != null)
        {
            dictRankingTotal[(int)eType].Clear();
            arrReceived[(int)RANKING_TYPE.RANKING_TYPE_TOTAL, (int)eType] = false;
        }

    }

    public bool IsRequestSendAble(Constant.BATTLE_TYPE eBattleType, Constant.PVP_RANKING_TYPE eRankingType)
    {
        if (eRankingType == Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE)
        {
            // Returns true only when that list has not been received yet.
            if (arrReceived[(int)CPVPRankingManager.RANKING_TYPE.RANKING_TYPE_GRADE, (int)eBattleType] == true)
                return false;
            else
                return true;
        }
        else if (eRankingType == Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL)
        {
            if (arrReceived[(int)CPVPRankingManager.RANKING_TYPE.RANKING_TYPE_SEASON, (int)eBattleType] == true)
                return false;
            else
                return true;
        }
        else if (eRankingType == Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL)
        {
            if (arrReceived[(int)CPVPRankingManager.RANKING_TYPE.RANKING_TYPE_TOTAL, (int)eBattleType] == true)
                return false;
            else
                return true;
        }

        // Ranking types not handled above are always allowed.
        return true;
    }

    public void SendRequest(bool bIsControl, Constant.BATTLE_TYPE eBattleType, Constant.PVP_RANKING_TYPE eRankingType)
    {
        // bIsControl chooses between the control ranking request and the normal ranking request;
        // the body is the battle type and then the ranking type, each as 4 bytes.
        OutPacket oPacket = new OutPacket(bIsControl == true ? PacketProtocol.ECLIENTINTER.CI_GetControlRanking : PacketProtocol.ECLIENTINTER.CI_GetRanking);
        oPacket.Encode4((int)eBattleType); // BattleType
        oPacket.Encode4((int)eRankingType); // RankingType

        // The loading popup opens only when SendPacket reports success.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPacket) == true)
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
    }
}
