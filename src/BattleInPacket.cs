/*
 * Holds one received packet, its kind and a battle flag.
 */
using NetworkModule;

public class BattleInPacket
{
    public PacketProtocol.EINTERCLIENT ePacket;
    public InPacket packet;
    public bool bIsBattle = false;
}
