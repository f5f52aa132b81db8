/*
 * Bundles a packet with a float time, its kind and a start position inside it, all set by the
 * constructor but left publicly writable.
 */
using NetworkModule;

public class BattlePacket2
{
    public float _time;
    public PacketProtocol.EINTERCLIENT _packetKind;
    public InPacket _packet;
    public int _packetStartPosition;

    public BattlePacket2(float time, PacketProtocol.EINTERCLIENT packetKind, InPacket packet, int packetStartPosition)
    {
        _time = time;
        _packetKind = packetKind;
        _packet = packet;
        _packetStartPosition = packetStartPosition;
    }
}
