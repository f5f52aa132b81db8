// Stand-in for the game server: the start's upkeep (pings, network checks) and a way to drop the connections.
using System.Collections.Generic;
using NetworkModule;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// Upkeep requests received: CI_PingRequest, and CI_ClientNetworkCheckResponse (the answer to IC_ClientNetworkCheck).
		/// </summary>
		public int PingCount;
		public int NetworkCheckResponseCount;

		partial void RegisterStart()
		{
			Handlers[CI.CI_PingRequest] = OnPingRequest;
			Handlers[CI.CI_ClientNetworkCheckResponse] = OnClientNetworkCheckResponse;
		}

		void OnPingRequest(ClientSession session, InPacket packet)
		{
			PingCount++;
			OnPing(session, packet);
		}

		void OnClientNetworkCheckResponse(ClientSession session, InPacket packet)
		{
			NetworkCheckResponseCount++;
		}

		/// <summary>
		/// One round of the keep-alive: IC_ClientNetworkCheck to every logged-in session.
		/// </summary>
		public void CheckAll()
		{
			foreach (ClientSession s in OpenSessions())
			{
				if (s.AccountID != null)
					s.Send(Packets.Reply(IC.IC_ClientNetworkCheck));
			}
		}

		/// <summary>
		/// The server goes away: every connection is closed from this side.
		/// </summary>
		public void DropAll()
		{
			foreach (ClientSession s in OpenSessions())
				s.Close();
		}

		List<ClientSession> OpenSessions()
		{
			lock (_sessions)
			{
				return new List<ClientSession>(_sessions);
			}
		}
	}
}
