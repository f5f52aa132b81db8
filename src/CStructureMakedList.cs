/*
 * Reads one record from a packet: serial, structure serial, effect time and its date, two 4-byte
 * parameters, and the target serial last.
 */
using UnityEngine;
using NetworkModule;

public class CStructureMakedList
{
    public long Srl { get; set; }
    public long StructureSrl { get; set; }
    public long TargetSrl { get; set; }
    public long EffectRemainTime { get; set; }
    public System.DateTime dtEffectRemainTime = new System.DateTime();
    public int[] Param = new int[2];
    
    public void DecodeFrom(InPacket iPacket)
    {
        Srl = (long)iPacket.Decode8();
        StructureSrl = (long)iPacket.Decode8();

        EffectRemainTime = (long)iPacket.Decode8();
        dtEffectRemainTime = iPacket.DecodeDateTime();

        for (int i = 0; i < Param.Length; ++i)
            Param[i] = (int)iPacket.Decode4();

        // TargetSrl comes after Param in the packet, even though it is declared earlier.
        TargetSrl = (long)iPacket.Decode8();
    }
}
