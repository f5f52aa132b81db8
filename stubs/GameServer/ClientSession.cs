// Stand-in for the game server's connection: the seq info, the framing and cipher of the game's NetworkModule.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using NetworkModule;

namespace GameServer
{
	public static class Packets
	{
		/// <summary>
		/// InPacket.DecodeDateTime: year, month, day of week, day, hour, minute, second, millisecond.
		/// </summary>
		public static void EncodeDateTime(OutPacket p, DateTime t)
		{
			p.Encode2((ushort)t.Year);
			p.Encode2((ushort)t.Month);
			p.Encode2((ushort)t.DayOfWeek);
			p.Encode2((ushort)t.Day);
			p.Encode2((ushort)t.Hour);
			p.Encode2((ushort)t.Minute);
			p.Encode2((ushort)t.Second);
			p.Encode2((ushort)t.Millisecond);
		}

		/// <summary>
		/// OutPacket writes a request code first; a reply code is written in its place.
		/// </summary>
		public static OutPacket Reply(PacketProtocol.EINTERCLIENT type)
		{
			return new OutPacket((PacketProtocol.ECLIENTINTER)(ushort)type);
		}
	}

	/// <summary>
	/// One client connection. The server sends 12 bytes of seq info (a key offset, the client's
	/// send seed, the client's receive seed); then each packet in either direction is
	/// [u16][u32 N][N bytes encrypted from the current seed], and each side's seed advances one
	/// step per packet (BlockingSocket.ProcessPacket / SendPacket).
	/// </summary>
	public class ClientSession
	{
		static int s_nextID = 0;

		readonly Socket _socket;
		readonly Server _server;
		readonly object _sendLock = new object();
		uint _seqRecv;		// the client's send seed
		uint _seqSend;		// the client's receive seed

		public int ID;
		public string AccountID;			// set by CI_AccountLogin
		public PlayerState Player;			// set once the character exists
		public bool Closed;
		public DateTime LastReceived = DateTime.Now;
		public long ReinforceFailSrl;		// the base of the last failed enchant and the failures in a row on it, which
		public int ReinforceFailCount;		// the enchant windows count while open, as no window outlives its connection (Server.Items.cs)
		int _closeOnce;

		public ClientSession(Socket socket, Server server)
		{
			_socket = socket;
			_server = server;
			ID = Interlocked.Increment(ref s_nextID);
			Random rnd = new Random();
			_seqRecv = (uint)rnd.Next();
			_seqSend = (uint)rnd.Next();
		}

		public void Run()
		{
			try
			{
				byte[] seqInfo = new byte[12];
				BitConverter.GetBytes((uint)0).CopyTo(seqInfo, 0);
				BitConverter.GetBytes(_seqRecv).CopyTo(seqInfo, 4);
				BitConverter.GetBytes(_seqSend).CopyTo(seqInfo, 8);
				lock (_sendLock)
				{
					_socket.Send(seqInfo);
				}

				List<byte> pending = new List<byte>();
				byte[] buffer = new byte[65536];
				while (true)
				{
					int n = _socket.Receive(buffer);
					if (n <= 0)
						break;
					for (int i = 0; i < n; i++)
						pending.Add(buffer[i]);

					while (pending.Count >= Preparer.HEADERSIZE)
					{
						int bodyLen = BitConverter.ToInt32(pending.ToArray(), 2);
						if (bodyLen < 0)
							throw new InvalidOperationException("negative body length");
						int total = Preparer.HEADERSIZE + bodyLen;
						if (pending.Count < total)
							break;

						byte[] frame = pending.GetRange(0, total).ToArray();
						pending.RemoveRange(0, total);

						InPacket packet = new InPacket(frame);
						packet.unPack(_seqRecv);
						EncDec.CrtRand(ref _seqRecv);
						packet.Decode4();
						PacketProtocol.ECLIENTINTER type = (PacketProtocol.ECLIENTINTER)packet.Decode2();
						LastReceived = DateTime.Now;
						_server.Handle(this, type, packet);
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (Exception e)
			{
				Server.Log("session " + ID + ": " + e);
			}
			Close();
		}

		public void Send(OutPacket packet)
		{
			List<byte[]> chunks = new List<byte[]>();
			lock (_sendLock)
			{
				if (Closed)
					return;
				packet.Pack(chunks, 3, _seqSend);
				EncDec.CrtRand(ref _seqSend);
				try
				{
					foreach (byte[] chunk in chunks)
						_socket.Send(chunk);
				}
				catch (Exception)
				{
					Closed = true;
				}
			}
			Server.Log("session " + ID + " <- " + (PacketProtocol.EINTERCLIENT)(ushort)packet.m_eE + " (" + packet.Offset + " bytes)");
		}

		public void Close()
		{
			if (Interlocked.Exchange(ref _closeOnce, 1) != 0)
				return;
			lock (_sendLock)
			{
				Closed = true;
			}
			try
			{
				_socket.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			_socket.Close();
			_server.Remove(this);
		}
	}
}
