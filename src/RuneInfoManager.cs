/*
 * Replaces all rune entries from a packet, keyed by structure serial; the count is one byte, so
 * there are at most 255 entries, and a repeated serial makes Add throw.
 */
using UnityEngine;
using System.Collections.Generic;


public class RuneInfoManager
{
    public Dictionary<long, RuneInfo> dictRune = new Dictionary<long, RuneInfo>();

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        dictRune.Clear();
        byte nCount = iPacket.Decode1();
        for (int i = 0; i < nCount; ++i)
        {
            RuneInfo rune = new RuneInfo();
            rune.Decodefrom(iPacket);
            dictRune.Add(rune.nStructureSrl, rune);
        }
    }
}
