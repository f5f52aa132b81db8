/*
 * Holds a grid X and Y, each read as a 2-byte value, X first.
 */
using UnityEngine;
using NetworkModule;

public class CGrid
{
    public short nX;
    public short nY;

    public void DecodeFrom(InPacket iPacket)
    {
        nX = (short)iPacket.Decode2();
        nY = (short)iPacket.Decode2();
    }
}
