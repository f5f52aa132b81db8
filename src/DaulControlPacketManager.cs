/*
 * Holds control packets in a first-in, first-out queue: AddPacket appends, and each HandlePacket
 * call runs at most one packet, doing nothing when the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DaulControlPacketManager : ClassSingleton<DaulControlPacketManager> {
    private Queue<DaulCtrlPacket> _Packet;

    public DaulControlPacketManager()
    {
        _Packet = new Queue<DaulCtrlPacket>();

    }

    public void HandlePacket()
    {
        if(_Packet.Count == 0)
        {
            return;
        }

        DaulCtrlPacket packet = _Packet.Dequeue();

        packet.WorkPacket();
    }

    public void AddPacket(DaulCtrlPacket packet)
    {
        _Packet.Enqueue(packet);

    }
}
