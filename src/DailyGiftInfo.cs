/*
 * Reads a day index byte followed by exactly seven per-day bytes from a packet.
 */
using NetworkModule;

public class DailyGiftInfo
{
    public byte btDayIndex;
    public byte[] btDay = new byte[7];

    public DailyGiftInfo()
    {
    }

    public void Decodefrom(InPacket iPacket)
    {
        this.btDayIndex = iPacket.Decode1();
        for (int i = 0; i < 7; i++)
            this.btDay[i] = iPacket.Decode1();
    }
}
