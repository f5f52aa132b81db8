/*
 * Holds territory packets in a first-in, first-out queue; each HandlePacket call runs at most one
 * packet, the oldest, and does nothing when the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TerritoryPacketManager : ClassSingleton<TerritoryPacketManager>
{
    private Queue<TerritoryPacket> _Packet;

    public TerritoryPacketManager()
    {
        _Packet = new Queue<TerritoryPacket>();
    }
	
	public void HandlePacket()
	{
		if(_Packet.Count == 0)
			return;
		
		TerritoryPacket packet = _Packet.Dequeue();
		packet.WorkPacket();
	}
	
	public void AddPacket(TerritoryPacket packet)
	{
		_Packet.Enqueue(packet);
	}
}
