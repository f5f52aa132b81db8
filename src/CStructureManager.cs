/*
 * Stores structures and CStructureMakedList records keyed by serial and fills them from packets.
 * Decodefrom adds both sets, and DecodefromForPVP replaces the structure set using the shorter PVP
 * layout. DecodeTrapChargeCount and UpdateDataBySimple only change structures that are already
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;


public class CStructureManager
{
    public Dictionary<long, CStructure> dictStructure = new Dictionary<long, CStructure>();
    public Dictionary<long, CStructureMakedList> dictStructureMakedList = new Dictionary<long, CStructureMakedList>();

    public CStructure GetStructure(long nSrl)
    {
        // Returns null when no structure has that serial.
        CStructure pStructure = null;
        dictStructure.TryGetValue(nSrl, out pStructure);
        return pStructure;
    }

    /// <summary>
    /// Clears the upgrade link on both the structure and its target, and copies the remaining
    /// upgrade time and its date.
    /// </summary>
    public void UpdateDataBySimple(CSimpleStructure pData)
    {
        long nTargetSrl = pData.TargetStructureSrl;

        CStructure pStructure = new CStructure();
        CStructure pTarget = new CStructure() ;
        // TryGetValue sets the out variable to null when the serial is missing, which replaces the
        // new instances, so the null checks below cover absent entries.
        dictStructure.TryGetValue(pData.Srl, out pStructure);
        dictStructure.TryGetValue(nTargetSrl, out pTarget);

        if (pStructure != null)
        {
            pStructure.TargetStructureSrl = 0;
            pStructure.UpgradeRemainTime = pData.UpgradeRemainTime;
            pStructure.dtUpgradeRemainTime = pData.dtUpgradeRemainTime;
        }
        if (pTarget != null)
        {
            pTarget.TargetStructureSrl = 0;
        }
    }

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        // Neither dictionary is cleared first, so a serial that is already present makes Add
        // throw; the structure list comes before the CStructureMakedList list in the packet.
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            CStructure pStruct = new CStructure();
            pStruct.DecodeFrom(iPacket);
            dictStructure.Add(pStruct.Srl, pStruct);
        }

        nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            CStructureMakedList pMaked = new CStructureMakedList();
            pMaked.DecodeFrom(iPacket);
            dictStructureMakedList.Add(pMaked.Srl, pMaked);
        }
    }

    public void DecodefromForPVP(NetworkModule.InPacket iPacket)
    {
        // Unlike Decodefrom, this clears the structures first, but it leaves
        // dictStructureMakedList untouched.
        dictStructure.Clear();
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            CStructure pStruct = new CStructure();
            pStruct.DecodeFromForPVP(iPacket);
            dictStructure.Add(pStruct.Srl, pStruct);
        }
    }

    public void DecodeTrapChargeCount(NetworkModule.InPacket iPacket)
    {
        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            // Each entry is an 8-byte serial followed by a 1-byte count; entries for unknown
            // serials are still read and then skipped, so later entries stay aligned.
            long nStructureSrl = (long)iPacket.Decode8();
            byte nChargeCount = (byte)iPacket.Decode1();

            CStructure pStruct = null;
            if (true == dictStructure.TryGetValue(nStructureSrl, out pStruct))
                pStruct.ChargeCount = nChargeCount;
        }
    }
}
