/*
 * Reads achievement progress from a packet: a one-byte count, then that many entries, each with
 * group, step, count and reward flag. Entries are stored in a dictionary keyed by group, so each
 * group holds one entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Constant;
using NetworkModule;

public class CAchievement
{
    public int      nID; // eGroup * 100 + btStep
    public ACHIEVEMENT_TYPE        eGroup;
    public byte     btStep;     // ACHIEVEMENT_STEP
    public byte     btReceiveReward;
    public int      nCount;
    
    /// <summary>
    /// 디코드
    /// </summary>
    public void DecodeFrom(InPacket iPacket)
    {
        eGroup = (ACHIEVEMENT_TYPE)iPacket.Decode4();
        btStep = iPacket.Decode1();
        nCount = (int)iPacket.Decode4();
        btReceiveReward = iPacket.Decode1();
        
        // Combined key built from group and step; group 3 at step 2 gives 3 * 100 + 2 = 302.
        nID = ((int)eGroup * 100) + btStep;
    }
};

public class CAchievementManager
{
    public Dictionary<ACHIEVEMENT_TYPE, CAchievement>       dictAchievement = new Dictionary<ACHIEVEMENT_TYPE, CAchievement>();

    /// <summary>
    /// 디코드
    /// </summary>
    public void DecodeFrom(InPacket iPacket)
    {
        byte nCount = iPacket.Decode1();
        for( int i = 0; i < nCount; ++i )
        {
            CAchievement info = new CAchievement();
            info.DecodeFrom(iPacket);
            // Add throws on a group already present. Nothing clears the dictionary first, so a
            // second decode that repeats a group also throws.
            dictAchievement.Add(info.eGroup, info);
        }
    }
};
