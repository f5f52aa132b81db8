/*
 * Holds one structure's state and supports two packet layouts: DecodeFrom reads the full record,
 * and DecodeFromForPVP reads a shorter one without dates, target or Param. Upgrade copies the
 * upgrade-related fields from another instance onto this one.
 */
using UnityEngine;
using NetworkModule;

public class CStructure
{
    public long Srl { get; set; }
    public int ID { get; set; }
    public short Level { get; set; }
    public long UpgradeRemainTime { get; set; }
    public System.DateTime dtUpgradeRemainTime = new System.DateTime();
    public long EffectRemainTime { get; set; }
    public System.DateTime dtEffectRemainTime = new System.DateTime();
    public CGrid GridPosition = new CGrid();
    public long TargetStructureSrl { get; set; }
    public long Param { get; set; }
    public byte ChargeCount { get; set; }

    public void DecodeFrom(InPacket iPacket)
    {
        Srl = (long)iPacket.Decode8();
        ID = (int)iPacket.Decode4();
        Level = (short)iPacket.Decode2();

        UpgradeRemainTime = (long)iPacket.Decode8();
        dtUpgradeRemainTime = iPacket.DecodeDateTime();

        EffectRemainTime = (long)iPacket.Decode8();
        dtEffectRemainTime = iPacket.DecodeDateTime();

        GridPosition.DecodeFrom(iPacket);

        TargetStructureSrl = (long)iPacket.Decode8();
        Param = (long)iPacket.Decode8();
    }

    public void DecodeFromForPVP(InPacket iPacket)
    {
        Srl = (long)iPacket.Decode8();
        ID = (int)iPacket.Decode4();
        Level = (short)iPacket.Decode2();
        // Only the effect time is read here, not its date, and the grid position follows directly.
        EffectRemainTime = (long)iPacket.Decode8();

        GridPosition.DecodeFrom(iPacket);
    }

    /// <summary>
    /// Copies ID, level, upgrade time and its date, and target serial from pLeft; serial, grid
    /// position, effect times, Param and ChargeCount keep this instance's values.
    /// </summary>
    public void Upgrade(CStructure pLeft)
    {
        ID = pLeft.ID;
        Level = pLeft.Level;
        UpgradeRemainTime = pLeft.UpgradeRemainTime;
        dtUpgradeRemainTime = pLeft.dtUpgradeRemainTime;
        TargetStructureSrl = pLeft.TargetStructureSrl;
    }
}
