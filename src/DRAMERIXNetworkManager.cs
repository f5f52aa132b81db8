/*
 * Keeps one static blocking socket for the game connection and drives it from FixedUpdate, which
 * calls the socket's UpdateData and UpdateHandle each fixed step and then checks for long silence,
 * connect failures and drops. Connect stores the target address and reopens the socket. When the
 * socket reports sequence info, OnRecvedSeqInfo sends a login packet if there is no session key
 * yet, or a migrate-in packet carrying the stored CSN and session key. Every drop or failure path
 * opens at most one popup, guarded by _bAlreadyOpendDisconnectUI, and its OK leads back through
 * ChangeStartScene or Reset. Handlers registered here are also kept so replay packets reach the
 * same code.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DRAMERIXNetworkManager : MonoSingleton<DRAMERIXNetworkManager>
{
    /// <summary>
    /// Static, so the socket is shared by every instance; the constructor sets it up before Awake
    /// runs Reset.
    /// </summary>
    static BlockingSocket m_clientSocket = new BlockingSocket();

    string m_sTargetServerIP;
    int m_nPort;

    string m_sTargetBattleServerIP;
    int m_nBattlePort;

    string m_sAccountName;
    string m_sAccountPWD;
    int    m_nAccountType = 0;
    /// <summary>
    /// These defaults stand until SetAuthenInfo passes non-null values, but Reset sets the access
    /// token to null and leaves the hashed id alone.
    /// </summary>
    string m_sAccessToken = "Test";
    string m_sHashedTalkUserId = "Test";
    string m_sClientVersion = string.Empty;

    /// <summary>
    /// Zero means no session: OnRecvedSeqInfo picks login when m_nSessionKey is 0 and migrate-in
    /// otherwise, and Reset zeroes all three.
    /// </summary>
    uint   m_nCSN;
    uint   m_nSessionKey;
    uint   m_nBattleSessionKey;

    public bool m_bWatchingReplay = false;
    public bool m_bReplaySettingUnit = false;

    bool   bMoveServer;

    bool   firstWifiSet = false;
    bool   isConnectedToWifi = false;
    bool   isConnectedToInternet = false;
    bool   wasNotifiedNetwork = false;

    /// <summary>
    /// While true, resuming the app skips the pause-length disconnect check.
    /// </summary>
    bool _bStartOtherActivity = false;
    bool _bAlreadyOpendDisconnectUI = false;
    float pausedTime;

    /// <summary>
    /// Public and cleared in ChangeStartScene; while false, OnApplicationPause never opens the
    /// disconnect popup.
    /// </summary>
    public bool _bConnecteOnce = false;
    /// <summary>
    /// Set when the silence popup opens through UIManager, so NetworkChecker's too-long-disconnect
    /// test stops firing until ClearConnect clears it.
    /// </summary>
    bool _bOpenDisconnect = false;

    #region REPLAY_VARIABLE
    /// <summary>
    /// Keyed by the packet id cast to ushort; registering the same id again replaces the earlier
    /// handler.
    /// </summary>
    Dictionary<ushort, NetworkModule.OnPacket> m_packetHandlersForReplay = new Dictionary<ushort, NetworkModule.OnPacket>();
    #endregion //REPLAY_VARIABLE

    /// <summary>
    /// The CreateSocket result is ignored, and the send/receive protocol is set either way.
    /// </summary>
    public DRAMERIXNetworkManager()
    {
        if(!m_clientSocket.CreateSocket())
        {
        }
        m_clientSocket.SetSendReceiveProtocol();
    }
    /// <summary>
    /// Only the access token and hashed id keep their old values on null; a null id, password or
    /// version is stored and later encoded as an empty string by EncodeStr.
    /// </summary>
    public void SetAuthenInfo(string sID, string sPWD, int nAccountType, string sAccessToken, string sHashedTalkUserId, string sClientVersion)
    {
        m_sAccountName = sID;
        m_sAccountPWD = sPWD;

        if (sHashedTalkUserId != null)
        {
            m_sHashedTalkUserId = sHashedTalkUserId;
        }

        if (sAccessToken != null)
        {
            m_sAccessToken = sAccessToken;
        }

        m_sClientVersion = sClientVersion;
        m_nAccountType = nAccountType;
    }

    public void SetAddressInfo(string ip, int port)
    {
        m_sTargetServerIP = ip;
        m_nPort = port;
    }

    public void SetBattleAddressInfo(string ip, int port)
    {
        m_sTargetBattleServerIP = ip;
        m_nBattlePort = port;
    }

    public UInt32 CSN { get { return m_nCSN; } set { m_nCSN = value; } }
    public UInt32 SESSIONKEY { get { return m_nSessionKey; } set { m_nSessionKey = value; } }
    public UInt32 BATTLE_SESSIONKEY { get { return m_nBattleSessionKey; } set { m_nBattleSessionKey = value; } }

    /// <summary>
    /// Destroys and recreates the socket, drops the session and credentials, and rebinds the
    /// sequence-info handler. SetAuthenInfo must be called again before the next login, since name,
    /// password and token are now null.
    /// </summary>
    void Reset()
    {
        m_clientSocket.DestorySocket();
        m_clientSocket.ClearSendedPacketExist();
        if(!m_clientSocket.CreateSocket())
        {
        }

        ClassSingleton<SceneLoader>.Instance.StartPingCheck = false;

        if (ClassSingleton<BattleInfoManager>.Instance != null)
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.NONE;

        m_nCSN = 0;
        m_nSessionKey = 0;
        m_nBattleSessionKey = 0;

        m_sAccountName = null;
        m_sAccountPWD = null;
        m_sAccessToken = null;

        // Rebound after the socket is recreated so the next sequence info again triggers login or
        // migrate-in.
        m_clientSocket.RecvedSeqInfoHandler = OnRecvedSeqInfo;
        GSingleton<PacketHandler>.UniqueInstance.Init();

        MonoSingleton<NetworkChecker>.UniqueInstance.Clear();
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        Reset();
    }

    /// <summary>
    /// OnDestroy marks the socket as shutting down and destroys it, then Reset builds a fresh one.
    /// </summary>
    public void ClearConnect()
    {
        OnDestroy();
        Reset();
        // Zero turns off the 180-second silence check in FixedUpdate.
        m_clientSocket.fReceiveSecond = 0;

        GSingleton<UserManager>.UniqueInstance.Reset();
        ClassSingleton<GameSettingManager>.Instance.Reset();

        BattleMapPreLoader preLoader = FindObjectOfType<BattleMapPreLoader>();
        if (preLoader != null)
            Destroy(preLoader.gameObject);

        UIManager uiManager = FindObjectOfType<UIManager>();
        if(uiManager != null)
            Destroy(uiManager.gameObject);

        UIRoot uiRoot = FindObjectOfType<UIRoot>();
        if(uiRoot != null)
            Destroy(uiRoot.gameObject);

        _bOpenDisconnect = false;
        ClassSingleton<SceneLoader>.Instance.IsBattle = false;
    }

    public void ChangeStartScene()
    {
        // _bAlreadyOpendDisconnectUI is cleared here (and by the connect-fail popup's OK), so only
        // one disconnect popup opens until the game returns to the start screen.
        _bConnecteOnce = false;
		MonoSingleton<SoundManager>.UniqueInstance.StopBGM();
        ClearConnect();

        _bAlreadyOpendDisconnectUI = false;
        // the back-key handlers of the scenes left behind go with them
        Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

        MonoSingleton<DlcManager>.UniqueInstance.Clear();

        // Done before the scene load so that the start scene begins without these singletons.
        DestroyObject(MonoSingleton<BaseLoader>.UniqueInstance);
        DestroyObject(MonoSingleton<FacebookController>.UniqueInstance);
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameStartScene");
    }

    /// <summary>
    /// Pushes the silence deadline out: the check fires once fReceiveSecond + 180 is past, so at
    /// Time.time 100 this gives 400, and the popup can come after 580 unless fReceiveSecond moves.
    /// </summary>
    public void SetStartUseInApp()
    {
        _bStartOtherActivity = true;
        m_clientSocket.fReceiveSecond = Time.time + 300f;
        MonoSingleton<NetworkChecker>.UniqueInstance.SetUseInApp();
    }

    /// <summary>
    /// Shorter grace than the in-app case: at Time.time 100, the popup can come after 310. The
    /// alive packet tells the server the client is back.
    /// </summary>
    public void SetStopUseInApp()
    {
        _bStartOtherActivity = false;
        m_clientSocket.fReceiveSecond = Time.time + 30f;
        NetworkModule.OutPacket oPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_AliveAck);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPacket);
    }

    public bool IsNetworkDisConnect()
    {
        return (m_clientSocket.bDisconnected);
    }

    /// <summary>
    /// On pause, the real time is stored. On resume, the elapsed time decides whether the session
    /// is treated as lost.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            float time = Time.realtimeSinceStartup - pausedTime;

            if (_bStartOtherActivity || !_bConnecteOnce)
            {
                pausedTime = 0f;
            }
            else
            {
                if (m_clientSocket != null)
                {
                    // A dead socket or a pause of 60 seconds or more, such as 75 seconds in the
                    // background, counts as a drop.
                    if (!m_clientSocket.IsConnect() || time >= 60f)
                    {
                        // Set before opening the popup so FixedUpdate does not open a second one.
                        _bAlreadyOpendDisconnectUI = true;

                        MessagePopupWindowParam param = new MessagePopupWindowParam();
                        param.Text = GSingleton<StringTable>.UniqueInstance.GetString(1004, false);
                        param.delAction = () =>
                        {
                            ChangeStartScene();
                        };

                        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                    }
                }
            }
            
        }
        else
        {
            pausedTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// The order matters: data is pumped first, then the silence check, then connect failure, then
    /// a plain drop, and each popup branch sets _bAlreadyOpendDisconnectUI so later branches and
    /// frames stay quiet.
    /// </summary>
    public void FixedUpdate()
    {
        m_clientSocket.UpdateData();
        if (m_clientSocket.UpdateHandle())
            MonoSingleton<NetworkChecker>.UniqueInstance.ReceiveChecked();

        bool bShowDisconnect = false;

        if (!_bAlreadyOpendDisconnectUI)
        {
            // A zero deadline means the check is off. Otherwise it fires 180 seconds past
            // fReceiveSecond; with fReceiveSecond at 50, that is once Time.time passes 230.
            if (m_clientSocket.fReceiveSecond != 0 &&
            m_clientSocket.fReceiveSecond + 180f < Time.time)
            {
                bShowDisconnect = true;
            }

            if (!_bOpenDisconnect)
            {
                if (MonoSingleton<NetworkChecker>.UniqueInstance.IsTooLongDisconnect())
                {
                    bShowDisconnect = true;
                }
            }
        }

        if (!ClassSingleton<SceneLoader>.Instance.IsBattle && !ClassSingleton<SceneLoader>.Instance.IsLoading && bShowDisconnect && !_bAlreadyOpendDisconnectUI)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = GSingleton<StringTable>.UniqueInstance.GetString(1004, false);
            param.delAction = () =>
            {
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
            };

            if (ClassSingleton<SceneLoader>.Instance.IsBattle)
            {
                BattleStageManager battleStageManager = FindObjectOfType<BattleStageManager>();
                if (battleStageManager != null)
                {
                    if (battleStageManager._battleTalkUI != null && battleStageManager._battleTalkUI.gameObject.activeSelf)
                        battleStageManager._battleUI.gameObject.SetActive(true);
                    battleStageManager._battleUI.OpenDisconnectPopup(ChangeStartScene);
                }

                ReplayUI replayUI = FindObjectOfType<ReplayUI>();
                if (replayUI != null)
                {
                    replayUI.OpenDisconnectPopup(ChangeStartScene);
                }
            }
            else 
            {
                // _bOpenDisconnect is only set when the UIManager exists to show the popup.
                if (LimitedSingleton<UIManager>.Instance != null)
                {
                    _bOpenDisconnect = true;
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                }
            }
            bShowDisconnect = false;
            _bAlreadyOpendDisconnectUI = true;

            // Clearing these stops the drop branch below and the silence check from firing again
            // on the same loss.
            m_clientSocket.bDisconnected = false;
            m_clientSocket.fReceiveSecond = 0f;
        }

        // A failed connect closes any wait-room accept popup and the loading popup before showing
        // its own message.
        if (m_clientSocket.bConnectFail && !_bAlreadyOpendDisconnectUI)
        {
            m_clientSocket.bConnectFail = false;
            m_clientSocket.bDisconnected = false;

            if (GSingleton<PacketHandler>.UniqueInstance.objectWaitRoomAcceptPopup != null)
            {
                MessagePopupWindow window = GSingleton<PacketHandler>.UniqueInstance.objectWaitRoomAcceptPopup.GetComponent<MessagePopupWindow>();
                LimitedSingleton<UIManager>.Instance.ClosePopupWindow(window);
            }

            if (LimitedSingleton<UIManager>.Instance != null)
            {
                LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
            }

            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = GSingleton<StringTable>.UniqueInstance.GetString(1005, false);
            // after its OK the next connect may fail again and show this popup again
            param.delAction = () => { _bAlreadyOpendDisconnectUI = false; Reset(); };

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);

            _bAlreadyOpendDisconnectUI = true;
        }
        else if (!ClassSingleton<SceneLoader>.Instance.IsLoading && m_clientSocket.bDisconnected && !_bAlreadyOpendDisconnectUI)
        {            
            // Stops ping checks and tears down the socket before telling the player; the flag is
            // cleared so the drop is handled once.
            ClassSingleton<SceneLoader>.Instance.StartPingCheck = false;
            OnDestroy();
            m_clientSocket.bDisconnected = false;

            // In battle the popup goes through the battle UI, which is activated first if the talk
            // UI is showing, and through any replay UI.
            if (ClassSingleton<SceneLoader>.Instance.IsBattle)
            {
                BattleStageManager battleStageManager = FindObjectOfType<BattleStageManager>();
                if (battleStageManager != null)
                {
                    if (battleStageManager._battleTalkUI != null && battleStageManager._battleTalkUI.gameObject.activeSelf)
                        battleStageManager._battleUI.gameObject.SetActive(true);
                    battleStageManager._battleUI.OpenDisconnectPopup(ChangeStartScene);
                }

                ReplayUI replayUI = FindObjectOfType<ReplayUI>();
                if (replayUI != null)
                {
                    replayUI.OpenDisconnectPopup(ChangeStartScene);
                }
            }
            else 
            {
                if (LimitedSingleton<UIManager>.Instance != null)
                {
                    MessagePopupWindowParam param = new MessagePopupWindowParam();
                    param.Text = GSingleton<StringTable>.UniqueInstance.GetString(1004, false);
                    param.delAction = ChangeStartScene;

                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                }
            }
                     
            _bAlreadyOpendDisconnectUI = true;
            bMoveServer = false;
            m_clientSocket.bDisconnected = false;
        }
    }

    /// <summary>
    /// bAppDown is set before the socket is destroyed.
    /// </summary>
    void ResetSocketAndThread()
    {
        m_clientSocket.bAppDown = true;
        m_clientSocket.DestorySocket();
    }

    void OnDestroy()
    {
        ResetSocketAndThread();
    }

    void OnApplicationQuit()
    {
        ResetSocketAndThread();
    }

    /// <summary>
    /// Reports the socket's connect-callback flag, which Connect clears at the start of each
    /// attempt.
    /// </summary>
    public bool IsReConnectable()
    {
        if (m_clientSocket.bCompletedConnectCallback == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsConnected()
    {
        return m_clientSocket.IsConnect();
    }

    /// <summary>
    /// Returns false if the socket can't be recreated, and otherwise the socket's Connect result;
    /// the address is stored even when the attempt fails.
    /// </summary>
    public bool Connect(string sIP, int port)
    {
        m_clientSocket.bCompletedConnectCallback = false;
        SetAddressInfo(sIP, port);

        m_clientSocket.DestorySocket();

        bool result = m_clientSocket.CreateSocket();
        if (result)
        {
            result = m_clientSocket.Connect(m_sTargetServerIP, m_nPort);
        }
        return result;
    }

    public bool Disconnect()
    {
        return m_clientSocket.DestorySocket();
    }

    /// <summary>
    /// Uses the address from the last Connect or SetAddressInfo and returns true whatever the
    /// socket's MoveServer result.
    /// </summary>
    public bool MoveServer()
    {
        bMoveServer = true;

        bool result = m_clientSocket.MoveServer(m_sTargetServerIP, m_nPort);

        if (!result)
        {
        }

        return true;
    }

    /// <summary>
    /// Login field order: account type byte, name, password, token, Facebook user id or empty,
    /// hashed id, client version, then the profile picture URL or empty. Migrate-in sends CSN,
    /// session key, the lobby serial only for dual-control battles, and then the device code.
    /// </summary>
    void OnRecvedSeqInfo()
    {
        if (m_nSessionKey == 0)
        {
            NetworkModule.OutPacket oPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_AccountLogin);
            oPacket.Encode1((byte)m_nAccountType);
            oPacket.EncodeStr(m_sAccountName);
            oPacket.EncodeStr(m_sAccountPWD);
            oPacket.EncodeStr(m_sAccessToken);
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                oPacket.EncodeStr(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
            }
            else
            {
                oPacket.EncodeStr(string.Empty);
            }
            oPacket.EncodeStr(m_sHashedTalkUserId);
            oPacket.EncodeStr(m_sClientVersion);
            
            if (GSingleton<UserManager>.UniqueInstance.UseFacebook)
            {
                oPacket.EncodeStr(MonoSingleton<FacebookController>.UniqueInstance.profile["pictureurl"]);
            }
            else
            {
                oPacket.EncodeStr(string.Empty);
            }

            m_clientSocket.SendPacket(oPacket);
        }
        else
        {
            if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.DUALCONTROL)
            {
                NetworkModule.OutPacket oPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_MigrateInForBattle);
                oPacket.Encode4(m_nCSN);
                oPacket.Encode4(m_nSessionKey);
                oPacket.Encode8(GSingleton<UserManager>.UniqueInstance.nLobbySrl);
                byte uDeviceCode = Util.GetDeviceCode();
                oPacket.Encode1(uDeviceCode);
                m_clientSocket.SendPacket(oPacket);
            }
            else
            {
                NetworkModule.OutPacket oPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_MigrateIn);
                oPacket.Encode4(m_nCSN);
                oPacket.Encode4(m_nSessionKey);
                byte uDeviceCode = Util.GetDeviceCode();
                oPacket.Encode1(uDeviceCode);
                m_clientSocket.SendPacket(oPacket);
            }
        }
    }

    /// <summary>
    /// Registers with the socket for live traffic and in the replay table under the same id.
    /// </summary>
    public void AddPacketHandler(PacketProtocol.EINTERCLIENT packetType, NetworkModule.OnPacket handler)
    {
        m_clientSocket.AddPacketHandler(packetType, handler);
        UInt16 packetId = (UInt16)packetType;
        m_packetHandlersForReplay[packetId] = handler;
    }

    /// <summary>
    /// Replay dispatch passes both packets and false to the live handler; ids with no registered
    /// handler are ignored.
    /// </summary>
    public void HandleReplayPacket(PacketProtocol.EINTERCLIENT packetType, NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketReplay)
    {
        if (m_packetHandlersForReplay.ContainsKey((UInt16)packetType))
        {
            m_packetHandlersForReplay[(UInt16)packetType](iPacket, iPacketReplay, false);
        }
        else
        {
        }
    }

    public bool SendPacket(NetworkModule.OutPacket oPacket)
    {
        return m_clientSocket.SendPacket(oPacket);
    }
}
