/*
 * Holds a partial structure update (serial, remaining upgrade time and its date, target serial)
 * that CStructureManager.UpdateDataBySimple applies, read from a packet in that field order.
 */
using UnityEngine;
using NetworkModule;


public class CSimpleStructure
{
    public long Srl{ get; set; }
    public long UpgradeRemainTime { get; set; }
    public System.DateTime dtUpgradeRemainTime = new System.DateTime();
    public long TargetStructureSrl { get; set; }

    public void DecodeFrom(InPacket iPacket)
    {
        Srl = (long)iPacket.Decode8();

        UpgradeRemainTime = (long)iPacket.Decode8();
        dtUpgradeRemainTime = iPacket.DecodeDateTime();

        TargetStructureSrl = (long)iPacket.Decode8();
    }
}
