/*
 * Runs a TCP client connection that frames, decodes and dispatches server packets, and packs
 * outgoing packets with a rolling sequence value. After CreateSocket and Connect, the caller polls
 * UpdateData, which reads raw bytes into m_buffer; OnReceive then appends them to m_RecvBuffer.
 * The first 12 bytes set both sequence counters, and ProcessPacket cuts every later byte into
 * header-plus-body packets, which it unpacks and queues in m_lRecvPacket. UpdateHandle hands at
 * most one packet per call to the handler registered for its type, and holds back most types while
 * a battle or loading scene is active. DestorySocket resets all sequence and buffer state, so each
 * new connection starts again with the 12-byte block.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;

using NetworkModule;
using static PacketProtocol;

/// <summary>
/// Every member shares conn and the buffers without locking. ConnectCallback runs from the socket's
/// asynchronous connect completion, not from the polling loop.
/// </summary>
public class BlockingSocket
{
    /// <summary>
    /// Stays false until the 12-byte opening block has been read. While it is false, OnReceive only
    /// buffers bytes and does not parse packets.
    /// </summary>
    bool m_RecvedSeqInfo = false;
    /// <summary>
    /// Used by SendPacket to pack each outgoing packet and then advanced by EncDec.CrtRand. Each
    /// packet consumes one step whether or not the send succeeds.
    /// </summary>
    uint m_uSeqSend = 0;
    /// <summary>
    /// Used to unpack each received packet and then advanced once per packet, so packets must be
    /// unpacked in arrival order with none skipped.
    /// </summary>
    uint m_uSeqRecv = 0;

    /// <summary>
    /// Accumulates received bytes across reads, so a packet split over several reads is parsed only
    /// once all of it has arrived.
    /// </summary>
    NetworkModule.RecvBuffer m_RecvBuffer = new NetworkModule.RecvBuffer(NetworkModule.Preparer.RECVDATA_MAXSIZE);

    /// <summary>
    /// Packed byte chunks that are waiting to go out. A chunk is removed only after it has been
    /// sent in full, so a failed chunk stays at the front and goes out first on the next flush.
    /// </summary>
    private List<byte[]> m_lSendBuff = new List<byte[]>();
    /// <summary>
    /// Decoded packets in arrival order. ProcessPacket appends to it and HandlePacket takes from
    /// the front.
    /// </summary>
    private List<InPacket> m_lRecvPacket = new List<InPacket>();

    int m_nReceivedBufferIndex = 0;

    public delegate void DeleRecvedSeqInfo();
    public DeleRecvedSeqInfo RecvedSeqInfoHandler;

    List<OutPacket> m_SendBuffer = new List<OutPacket>();
    /// <summary>
    /// Shared read target for UpdateData and Receive_Completed. A single read takes at most 65536
    /// bytes.
    /// </summary>
    byte[] m_buffer = new byte[65536];
    private Socket conn = null;
    /// <summary>
    /// One handler per ushort packet type. HandlePacket drops a packet whose type has no entry
    /// here.
    /// </summary>
    private Dictionary<ushort, NetworkModule.OnPacket> m_packetHandlers = new Dictionary<ushort, NetworkModule.OnPacket>();

    private Dictionary<ECLIENTINTER, EINTERCLIENT> m_packetSendReceiverProtocol = new Dictionary<ECLIENTINTER, EINTERCLIENT>();

    ECLIENTINTER m_sendedPacketExist = ECLIENTINTER.CI_None;

    public void ClearSendedPacketExist()
    {
        m_sendedPacketExist = ECLIENTINTER.CI_None;
    }

    /// <summary>
    /// fReceiveSecond holds the Time.time of the last packet dispatched directly by HandlePacket.
    /// Deferred packets and replayed saved packets do not update it.
    /// </summary>
    public bool bAppDown = false;
    public bool bDisconnected = false;
    public float fReceiveSecond = 0.0f;

    /// <summary>
    /// Socket.Connected reflects the state after the last send or receive, so a peer that has
    /// dropped may still read as connected until the next I/O.
    /// </summary>
    public bool IsConnect()
    {
        if (conn == null)
            return false;

        return conn.Connected;
    }
    public bool bIsBattleConnect = false;

    bool bIsIpv6 = false;

    /// <summary>
    /// Does nothing and returns true if a socket already exists, which is why MoveServer destroys
    /// the old socket first. Any exception, including a failed lookup or an empty address list,
    /// returns false.
    /// </summary>
    public bool CreateSocket()
    {
        try
        {
            if (null == conn)
            {
                // The address family of the first address for this fixed host decides whether the
                // socket is IPv6 or IPv4.
                IPHostEntry ihost = Dns.GetHostEntry("login.gameserver.example");
                if (ihost.AddressList[0].AddressFamily == AddressFamily.InterNetworkV6)
                {
                    bIsIpv6 = true;
                }
                // New sockets start with the sequence exchange still pending, so the first 12
                // bytes received are read as sequence info.
                m_RecvedSeqInfo = false;
                m_uSeqSend = 0;
                m_uSeqRecv = 0;
                if (bIsIpv6 == true)
                {
                    conn = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                }
                else
                {
                    conn = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
                // Blocking mode makes Send wait until its buffer has been handed to the socket.
                // UpdateData avoids stalling on receive by polling first.
                conn.Blocking = true;
            }
        }
        catch (Exception e)
        {
            Debug.Log("[DRAMERIXNetworkManager] CreateSocket error = " + e.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// If Disconnect or Close throws, it returns false early and leaves conn, the buffers and the
    /// sequence state unchanged. On success, any unsent chunks and undispatched packets are
    /// discarded.
    /// </summary>
    public bool DestorySocket()
    {
        try
        {
            if (conn != null)
            {
                if ( conn.Connected ) {
                    conn.Disconnect(false);
                }
                conn.Close();
            }
        }
        catch (Exception)
        {
            return false;
        }

        conn = null;

        m_RecvBuffer.Clear();
        m_SendBuffer.Clear();
        m_RecvedSeqInfo = false;
        m_uSeqSend = 0;
        m_uSeqRecv = 0;

        m_lSendBuff.Clear();
        m_lRecvPacket.Clear();

        return true;
    }

    private ManualResetEvent connectDone = new ManualResetEvent(false);
    private ManualResetEvent sendDone = new ManualResetEvent(false);
    private ManualResetEvent receiveDone = new ManualResetEvent(false);

    public bool bConnectFail = false;
    public bool bCompletedConnectCallback = false;
    /// <summary>
    /// bCompletedConnectCallback is set before anything else, so callers can tell that the attempt
    /// has finished even when it failed. A socket that is not connected sets bConnectFail and
    /// returns without calling EndConnect.
    /// </summary>
    private void ConnectCallback( IAsyncResult ar )
    {
        try
        {
            bCompletedConnectCallback = true;

            Socket client = (Socket)ar.AsyncState;
            if ( !client.Connected )
            {
                bConnectFail = true;
                return;
            }

            // Complete the connection.  
            client.EndConnect(ar);

            Console.WriteLine("Socket connected to {0}",
                client.RemoteEndPoint.ToString());

        }
        catch (System.Exception ex)
        {
            // Errors raised here, including from EndConnect, are only shown in a popup.
            // bConnectFail is not set in this case.
            MessagePopupWindowParam popupMsg = new MessagePopupWindowParam();
            popupMsg.Text = "exception : " + ex.ToString();
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, popupMsg);
            Console.WriteLine(ex.ToString());
        }
    }

    /// <summary>
    /// Requires conn to exist already, from CreateSocket. A true result only means the connect was
    /// started without an exception; the real outcome arrives later through
    /// bCompletedConnectCallback and bConnectFail.
    /// </summary>
    public bool Connect(string ip, int port)
    {
        try
        {
            // Only addresses of the socket's own family are used. The first match is tried; the
            // connect completes in ConnectCallback, which flags a failed one.
            if (conn.AddressFamily == AddressFamily.InterNetworkV6)
            {
                IPHostEntry ihost = Dns.GetHostEntry(ip);
                foreach (IPAddress ipaddress in ihost.AddressList)
                {
                    if (ipaddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        IPEndPoint ep = new IPEndPoint(ipaddress, port);
                        conn.BeginConnect(ep, ConnectCallback, conn);
                        break;
                    }
                }
            }
            else
            {
                IPAddress[] ipaddress = Dns.GetHostAddresses(ip);
                foreach (var address in ipaddress)
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        IPEndPoint ep = new IPEndPoint(address, port);
                        conn.BeginConnect(ep, ConnectCallback, conn);
                        
                        break;
                    }
                }
            }
        }
        catch (SocketException se)
        {
            // Any socket error during lookup or BeginConnect shows a popup and returns false. No
            // retry is made.
            Debug.Log("[DRAMERIXNetworkManager] Connect error [" + se.ErrorCode + "] Connect error" + se.ToString());

            MessagePopupWindowParam popupMsg = new MessagePopupWindowParam();
            popupMsg.Text = "[DRAMERIXNetworkManager] Connect error1:" + se.ToString();
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, popupMsg);

            if (se.ErrorCode == 10061)
            {
            }
            else if (se.ErrorCode == 10060)
            {
            }

            return false;
        }
        catch (System.Exception ex)
        {
            MessagePopupWindowParam popupMsg = new MessagePopupWindowParam();
            popupMsg.Text = "[DRAMERIXNetworkManager] Connect error:" + ex.ToString();
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, popupMsg);
            Debug.Log("[DRAMERIXNetworkManager] Connect error2" + ex.ToString());
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false if the socket throws or accepts fewer bytes than the whole buffer. The caller
    /// then keeps the chunk for another attempt.
    /// </summary>
    bool Send(byte[] buffer)
    {
        try
        {
            if (conn != null) {
                int nSendBytes = conn.Send(buffer);
                if (nSendBytes != buffer.Length)
                {
                    return false;
                }
            }
        }
        catch (System.Exception)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Sends chunks strictly from the front of m_lSendBuff. Stopping at the first failure keeps the
    /// remaining chunks, and their order, for the next call.
    /// </summary>
    bool _SendPacket()
    {
        if (conn == null || conn.Connected == false)
        {
            return false;
        }

        while (m_lSendBuff.Count > 0)
        {
            if (!Send(m_lSendBuff[0]))
            {
                return false;
            }

            m_lSendBuff.RemoveAt(0);
        }

        return true;
    }

    /// <summary>
    /// Pack appends the encoded packet to m_lSendBuff using the current m_uSeqSend, and the
    /// sequence advances right after. On failure the chunk stays queued and goes out ahead of later
    /// packets on the next SendPacket.
    /// </summary>
    public bool SendPacket(OutPacket oPacket)
    {
        bool bResult = false;

        oPacket.Pack(m_lSendBuff, 3, m_uSeqSend);
        EncDec.CrtRand(ref m_uSeqSend);

        bResult = _SendPacket();

        return bResult;
    }

    /// <summary>
    /// On data, it passes the byte count to OnReceive, zeroes those bytes and starts the next
    /// asynchronous receive on m_buffer. A zero-byte result or a dropped socket tears the
    /// connection down and sets bDisconnected.
    /// </summary>
    void Receive_Completed(object sender, SocketAsyncEventArgs e)
    {

        Socket socket = (Socket)sender;
        if (socket.Connected && e.BytesTransferred > 0)
        {
            byte[] vRecvBuffer = e.Buffer;
            OnReceive(e.BytesTransferred);

            for ( int i = 0 ; i < e.BytesTransferred;++i) {
                m_buffer[i] = 0;
            }
            e.SetBuffer(m_buffer, 0, m_buffer.Length);
            socket.ReceiveAsync(e);
        }
        else
        {
            DestorySocket();
            if (conn != null)
                conn.Dispose();
            bDisconnected = true;
        }
    }

    /// <summary>
    /// Performs at most one read per call. Poll with a zero timeout returns at once, and it reports
    /// readable either when data is waiting or when the peer has closed.
    /// </summary>
    public void UpdateData()
    {
        int nBytes = 0;
        try
        {
            if (conn == null)
            {
                return;
            }
            if ( conn.Connected == false ) {
                return;
            }
            if ( conn.Poll(0, SelectMode.SelectRead) )
            {
                nBytes = conn.Receive(m_buffer);

                // A read of zero bytes after a readable poll means the peer closed the connection,
                // so the socket is torn down.
                if ( nBytes == 0 )
                {
                    DestorySocket();
                    bDisconnected = true;
                }
            }
        }
        catch ( System.Net.Sockets.SocketException se)
        {
            if (se.ErrorCode == 10054)
            {
                
            }
            // Any receive failure tears the connection down and sets bDisconnected, so the caller
            // sees a disconnect, not an exception.
            DestorySocket();
            bDisconnected = true;
        }
        catch (System.Exception)
        {
            DestorySocket();
            bDisconnected = true;
        }

        // OnReceive runs outside the try block, so exceptions from parsing are not caught here.
        if ( nBytes > 0 )
            OnReceive(nBytes);
    }

    /// <summary>
    /// Dispatches at most one packet per call and returns false when there is nothing to handle or
    /// no connection. Saved battle packets are not replayed while disconnected.
    /// </summary>
    public bool UpdateHandle()
    {
        if (conn != null && conn.Connected == true)
        {
            return HandlePacket();
        }

        return false;
    }

    bool bMoveServer;
    /// <summary>
    /// Steps run in a fixed order. DestorySocket must succeed so that conn is null, because
    /// otherwise CreateSocket would keep the old socket. bMoveServer is set only after the new
    /// connect has started.
    /// </summary>
    public bool MoveServer(string szServerIP, int nPort)
    {
        if (DestorySocket() == false)
        {
            return false;
        }

        if (CreateSocket() == false)
            return false;

        if (Connect(szServerIP, nPort) == false)
            return false;

        bMoveServer = true;

        return true;
    }

    /// <summary>
    /// Stores the type separately because the packet's read position is already past its type
    /// field, so the type cannot be decoded again at replay time.
    /// </summary>
    class SavePacketFromBattle
    {
        public ushort packetType;
        public InPacket packet;
    }

    Queue<SavePacketFromBattle> queueSavePacketFromBattle = new Queue<SavePacketFromBattle>();

    /// <summary>
    /// Saved packets are replayed first, one per call, once neither a battle nor loading is active,
    /// before any new packet is taken. The type is read with Decode2 after the 4-byte value that
    /// ProcessPacket has already decoded.
    /// </summary>
    bool HandlePacket()
    {
        if (!ClassSingleton<SceneLoader>.Instance.IsBattle && 
            !ClassSingleton<SceneLoader>.Instance.IsLoading &&
            queueSavePacketFromBattle.Count > 0)
        {
            SavePacketFromBattle packetFromBattle = queueSavePacketFromBattle.Dequeue();
            PacketProcess(packetFromBattle.packetType, packetFromBattle.packet, bIsBattleConnect);
            return true;
        }

        InPacket oPacket = null;

        //일단 패킷이 없으면 리턴
        if (m_lRecvPacket.Count == 0)
            return false;

        oPacket = m_lRecvPacket[0];
        m_lRecvPacket.RemoveAt(0);

        ushort packetType = oPacket.Decode2();

        if (m_packetHandlers.ContainsKey(packetType))
        {
            // During a battle or loading, a handled packet is saved for later unless its type
            // falls in the set below. Types in that set are dispatched at once, for example 50
            // (within 39 to 62) or 124, while 65 is saved.
            if (ClassSingleton<SceneLoader>.Instance.IsBattle || ClassSingleton<SceneLoader>.Instance.IsLoading)
            {
                bool bAddQueueThisPacket = true;
                // 배틀중에 처리하지 않을 패킷 정의
                if (39 <= packetType && 62 >= packetType)
                {
                    bAddQueueThisPacket = false;
                }
                else if (70 <= packetType && 94 >= packetType)
                {
                    bAddQueueThisPacket = false;
                }
                else if (packetType == 124)
                {
                    bAddQueueThisPacket = false;
                }
                else if (packetType == 3)
                {
                    bAddQueueThisPacket = false;
                }
                else if (packetType == 152)
                {
                    bAddQueueThisPacket = false;
                }
                else if (packetType == 161)
                {
                    bAddQueueThisPacket = false;
                }
                if (bAddQueueThisPacket)
                {
                    SavePacketFromBattle savepacket = new SavePacketFromBattle();
                    savepacket.packetType = packetType;
                    savepacket.packet = oPacket;

                    queueSavePacketFromBattle.Enqueue(savepacket);
                    return true;
                }
            }

            fReceiveSecond = Time.time;

            PacketProcess(packetType, oPacket, bIsBattleConnect);
            return true;
        }

        // A packet with no registered handler is dropped, yet the call still returns true because
        // a packet was consumed.
        return true;
    }
    /// <summary>
    /// The indexer throws if no handler exists. HandlePacket checks ContainsKey before both direct
    /// dispatch and saving, so every packet that reaches here has one.
    /// </summary>
    void PacketProcess(ushort packetType, InPacket packet, bool bIsBattleConnect)
    {
        m_packetHandlers[packetType].Invoke(packet, null, bIsBattleConnect);
    }

    void OnReceive(int nBytes)
    {
        m_RecvBuffer.Add(m_buffer, nBytes);

        if (m_RecvedSeqInfo)
        {
            ProcessPacket();
        }
        else
        {
            // The first 12 bytes are read as three uint values: key offset, send sequence, then
            // receive sequence. Fewer than 12 wait in the buffer for the rest of the block. Any
            // bytes after them stay buffered and are only parsed on the next OnReceive call.
            if (m_RecvBuffer.Length >= 12)
            {
                // The 8-byte array is reused for each 4-byte read, and each value is taken from
                // its first four bytes.
                byte[] buffer = new byte[8];
                m_RecvBuffer.ReadBytes(ref buffer, 4);

                uint uXchgKeyOffset = BitConverter.ToUInt32(buffer, 0);
                m_RecvBuffer.ReadBytes(ref buffer, 4);
                m_uSeqSend = BitConverter.ToUInt32(buffer, 0);

                m_RecvBuffer.ReadBytes(ref buffer, 4);
                m_uSeqRecv = BitConverter.ToUInt32(buffer, 0);

                m_RecvedSeqInfo = true;

                // Fires once per connection, as soon as both sequence counters are known.
                if (RecvedSeqInfoHandler != null)
                {
                    RecvedSeqInfoHandler();
                }
            }
        }
    }

    /// <summary>
    /// Each packet starts with a header holding a ushort type at offset 0 and an int body length at
    /// offset 2. Parsing stops at a partial packet and resumes from the same place on the next
    /// receive.
    /// </summary>
    void ProcessPacket()
    {
        while (m_RecvBuffer.BytesAvalable >= Preparer.HEADERSIZE)
        {
            int nBasePos = m_RecvBuffer.Position;

            byte[] buffer = new byte[NetworkModule.Preparer.HEADERSIZE];
            m_RecvBuffer.ReadBytes(ref buffer, Preparer.HEADERSIZE);

            ushort uPacketType = BitConverter.ToUInt16(buffer, 0);
            int nBodyLen = BitConverter.ToInt32(buffer, 2);

            // A negative body length cannot frame a packet, so the connection is dropped instead
            // of reading further.
            if (nBodyLen < 0)
            {
                DestorySocket();
                bDisconnected = true;
                return;
            }

            if (m_RecvBuffer.BytesAvalable < nBodyLen)
            {
                // Rewinding to the header means a packet whose body is still incomplete stays
                // buffered intact. For example, if the body length is 10 and only 7 body bytes
                // have arrived, nothing is consumed.
                m_RecvBuffer.Position = nBasePos;
                break;
            }
            else
            {
                // Rewinding again lets the header and body be copied into the packet as one block.
                m_RecvBuffer.Position = nBasePos;

                byte[] temp = new byte[Preparer.HEADERSIZE + nBodyLen];


                m_RecvBuffer.ReadBytes(ref temp, Preparer.HEADERSIZE + nBodyLen);
                
                uint headerlength = (uint)(Preparer.HEADERSIZE + nBodyLen);

                InPacket iPacket = new InPacket(temp);
                iPacket.unPack(m_uSeqRecv);
                NetworkModule.EncDec.CrtRand(ref m_uSeqRecv);
                // Reads a 4-byte value so that, once queued, the packet's read position sits past
                // it.
                uint hashvalue = iPacket.Decode4();
                m_lRecvPacket.Add(iPacket);

            }
        }
    }

    /// <summary>
    /// Registering a type a second time replaces its previous handler.
    /// </summary>
    public void AddPacketHandler(EINTERCLIENT packetType, OnPacket handler)
    {
        ushort uPacketType = (ushort)packetType;
        m_packetHandlers[uPacketType] = handler;
    }

    /// <summary>
    /// Maps outgoing request types to the response types expected for them. Dictionary.Add throws
    /// on a duplicate key, so calling this twice on the same instance fails.
    /// </summary>
    public void SetSendReceiveProtocol()
    {
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)5, (EINTERCLIENT)9);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)6, (EINTERCLIENT)13);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)7, (EINTERCLIENT)11);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)8, (EINTERCLIENT)12);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)9, (EINTERCLIENT)14);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)10, (EINTERCLIENT)15);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)11, (EINTERCLIENT)16);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)12, (EINTERCLIENT)17);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)13, (EINTERCLIENT)18);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)14, (EINTERCLIENT)19);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)15, (EINTERCLIENT)20);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)16, (EINTERCLIENT)22);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)17, (EINTERCLIENT)23);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)18, (EINTERCLIENT)24);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)19, (EINTERCLIENT)32);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)20, (EINTERCLIENT)25);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)21, (EINTERCLIENT)26);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)22, (EINTERCLIENT)27);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)23, (EINTERCLIENT)28);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)24, (EINTERCLIENT)29);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)25, (EINTERCLIENT)30);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)26, (EINTERCLIENT)31);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)27, (EINTERCLIENT)33);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)28, (EINTERCLIENT)34);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)29, (EINTERCLIENT)35);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)32, (EINTERCLIENT)38);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)45, (EINTERCLIENT)63);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)46, (EINTERCLIENT)64);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)47, (EINTERCLIENT)66);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)48, (EINTERCLIENT)67);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)49, (EINTERCLIENT)68);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)105, (EINTERCLIENT)69);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)50, (EINTERCLIENT)70);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)51, (EINTERCLIENT)71);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)52, (EINTERCLIENT)72);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)57, (EINTERCLIENT)80);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)63, (EINTERCLIENT)96);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)67, (EINTERCLIENT)100);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)68, (EINTERCLIENT)101);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)69, (EINTERCLIENT)102);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)70, (EINTERCLIENT)103);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)71, (EINTERCLIENT)105);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)72, (EINTERCLIENT)111);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)74, (EINTERCLIENT)114);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)75, (EINTERCLIENT)116);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)64, (EINTERCLIENT)97);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)33, (EINTERCLIENT)39);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)34, (EINTERCLIENT)40);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)58, (EINTERCLIENT)81);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)59, (EINTERCLIENT)82);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)104, (EINTERCLIENT)150);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)106, (EINTERCLIENT)151);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)108, (EINTERCLIENT)153);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)109, (EINTERCLIENT)154);
        m_packetSendReceiverProtocol.Add((ECLIENTINTER)41, (EINTERCLIENT)55);
    }
}
