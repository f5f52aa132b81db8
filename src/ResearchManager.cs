/*
 * Reads research records from a packet into one dictionary keyed by ID and into three per-subtype
 * dictionaries that keep only the highest ID in each group. After the records it reads an optional
 * ID that selects the record currently being updated.
 */
using UnityEngine;
using NetworkModule;
using System.Collections.Generic;

public class ResearchInfo
{
    public int nID;
    public long nMakedTime;
    public System.DateTime dtMakedTime;
    public int nGroup;

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        nID = (int)iPacket.Decode4();
        nMakedTime = (long)iPacket.Decode8();
        // The group is the thousands digits within the subtype; for example, ID 112345 gives 12345
        // / 1000 = 12.
        nGroup = (nID % 100000) / 1000;
        dtMakedTime = iPacket.DecodeDateTime();
    }
}

public class CResearchManager
{
    public ResearchInfo pCurrentUpdate;
    public Dictionary<int, ResearchInfo> dictResearch = new Dictionary<int, ResearchInfo>();
    public Dictionary<int, ResearchInfo>[] dictResearchByGroup = new Dictionary<int, ResearchInfo>[3];

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            ResearchInfo researchInfo = new ResearchInfo();
            researchInfo.Decodefrom(iPacket);

            dictResearch.Add(researchInfo.nID, researchInfo);

            // With three slots, an ID of 300000 or more gives a subtype past the end of the array
            // and throws IndexOutOfRangeException; for example, 112345 gives subtype 1.
            int nSubType = (int)researchInfo.nID / 100000; // -> 결과 0, 1, 2
            ResearchInfo researchInGroup = null;

            if (dictResearchByGroup[nSubType] == null)
                dictResearchByGroup[nSubType] = new Dictionary<int, ResearchInfo>();

            dictResearchByGroup[nSubType].TryGetValue(researchInfo.nGroup, out researchInGroup);
            // A later record replaces the stored one only if its ID is larger, so each group keeps
            // its highest ID whatever the packet order.
            if (researchInGroup != null)
            {
                if (researchInfo.nID > researchInGroup.nID)
                {
                    dictResearchByGroup[nSubType].Remove(researchInfo.nGroup);
                    dictResearchByGroup[nSubType].Add(researchInfo.nGroup, researchInfo);
                }
            }
            else
            {
                dictResearchByGroup[nSubType].Add(researchInfo.nGroup, researchInfo);
            }
        }

        byte nIsUpdate = iPacket.Decode1();
        // A flag other than 1 leaves pCurrentUpdate unchanged; an ID that is not in dictResearch
        // sets it to null.
        if (nIsUpdate == 1)
        {
            int nID = (int)iPacket.Decode4();
            dictResearch.TryGetValue(nID, out pCurrentUpdate);
        }
    }
}
