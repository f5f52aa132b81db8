/*
 * Holds a structure's three rune slots, read as the structure serial followed, for each slot, by
 * an 8-byte value and then a 4-byte ID.
 */
using UnityEngine;
using NetworkModule;

public class RuneInfo
{
    public long nStructureSrl;
    public const int MAX_SLOT_COUNT = 3;
    public long[] nrgSlot = new long[MAX_SLOT_COUNT];
    public int[] nrgSlotID = new int[MAX_SLOT_COUNT];

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        nStructureSrl = (long)iPacket.Decode8();

        for (int i = 0; i < MAX_SLOT_COUNT; ++i)
        {
            nrgSlot[i] = (long)iPacket.Decode8();
            nrgSlotID[i] = (int)iPacket.Decode4();
        }
    }
}
