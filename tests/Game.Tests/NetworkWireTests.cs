using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetworkModule;
using Xunit;

// The wire format as BlockingSocket reads it: a packet packed by OutPacket with a sequence seed
// comes back out of InPacket.unPack with the same seed.
public class NetworkWireTests
{
	static InPacket RoundTrip(OutPacket op, uint seed)
	{
		var chunks = new List<byte[]>();
		op.Pack(chunks, 3, seed);
		var all = new List<byte>();
		foreach (byte[] c in chunks)
			all.AddRange(c);
		var ip = new InPacket(all.ToArray());
		ip.unPack(seed);
		Assert.Equal(0u, ip.Decode4());
		return ip;
	}

	[Fact]
	public void PackedPacketDecodesWithItsSeed()
	{
		var op = new OutPacket(PacketProtocol.ECLIENTINTER.CI_AccountLogin);
		op.Encode1(1);
		op.EncodeStr("guest-01");
		op.Encode4(123456u);
		op.Encode8(-5L);

		InPacket ip = RoundTrip(op, 0x1234567u);
		Assert.Equal((ushort)PacketProtocol.ECLIENTINTER.CI_AccountLogin, ip.Decode2());
		Assert.Equal(1, ip.Decode1());
		Assert.Equal("guest-01", ip.DecodeStr());
		Assert.Equal(123456u, ip.Decode4());
		Assert.Equal(unchecked((ulong)-5L), ip.Decode8());
	}

	[Fact]
	public void LongPacketSplitsIntoChunksAndStillDecodes()
	{
		var op = new OutPacket(PacketProtocol.ECLIENTINTER.CI_NewChar);
		string name = new string('x', Preparer.SOCKET_BUFFSIZE);
		op.EncodeStr(name);

		var chunks = new List<byte[]>();
		op.Pack(chunks, 3, 99u);
		Assert.True(chunks.Count > 1);

		InPacket ip = RoundTrip(op, 99u);
		Assert.Equal((ushort)PacketProtocol.ECLIENTINTER.CI_NewChar, ip.Decode2());
		Assert.Equal(name, ip.DecodeStr());
	}

	// The 12-byte sequence block of a new connection, come in two reads: the first half waits for
	// the second, and the whole block is read (a send sequence of 0x8000 makes the half a header
	// of negative length)
	[Fact]
	public void SequenceBlockSplitAcrossTwoReadsIsReadWhole()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		BlockingSocket socket = new BlockingSocket();
		bool received = false;
		socket.RecvedSeqInfoHandler = delegate { received = true; };
		Assert.True(socket.CreateSocket());
		socket.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		using (TcpClient server = listener.AcceptTcpClient())
		{
			byte[] block = new byte[12];
			BitConverter.GetBytes(0x8000u).CopyTo(block, 4);
			server.GetStream().Write(block, 0, 6);
			for (int i = 0; i < 20; i++)
			{
				Thread.Sleep(10);
				socket.UpdateData();
			}
			server.GetStream().Write(block, 6, 6);
			for (int i = 0; i < 200 && !received; i++)
			{
				Thread.Sleep(10);
				socket.UpdateData();
			}
		}
		listener.Stop();
		Assert.True(received);
		Assert.False(socket.bDisconnected);
	}
}
