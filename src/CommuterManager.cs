/*
 * Decodes a shop ID, a total and a remaining day count, and a fixed block of 25 per-day bytes from
 * one packet, in that order.
 */
using NetworkModule;

public class CommuterManager
{
	public int nShopID;
	public byte btTotalDay;
	public byte btRemainDay;
	public byte btDayIndex;
	public byte[] btDay = new byte[25];

    public CommuterManager()
    {
    }

    public void Decodefrom( InPacket iPacket )
	{
		nShopID = (int)iPacket.Decode4();
		btTotalDay = iPacket.Decode1();
		btRemainDay = iPacket.Decode1();
		for (int i = 0; i < 25; i++)
		{
			btDay[i] = iPacket.Decode1();
		}
	}
}
