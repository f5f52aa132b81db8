/************************************************************
  * [Summary]
  * UserManager는 Client단으로서 다른 Manager들의 Instance들을 관리함.
  * 개개인의 유저들이 접속할 시 각각의 UserManager입(이)가 생성 됨.
  * 
  * 각 게임정보에 대한 데이터 관리 및 게임 CLient DB 관리 또한 해당 Class에서 처리함.
************************************************************/


using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using NetworkModule;

using UnityEngine.Advertisements;

/// <summary>
/// Singleton holding the signed-in player's state. Reset replaces each sub-manager as a whole
/// instead of clearing it.
/// </summary>
public class UserManager : GSingleton<UserManager>
{
    //! 페이스북을 사용할 것인지
    public bool UseFacebook = false;

    //! 로비에서 유저고유번호
    public Int64 nLobbySrl = 0;

    /* [Summary] Client와 DB의 Time 차이값 및 따른 Client의 시간 오차를 계산하기 위한 필드 */
    public DateTime dtServerTime;
    /* [Summary] Client와 DB의 Time 차이값 및 따른 Client의 시간 오차를 계산하기 위한 필드 */
    public float nTimeSpan = new float();

    //! 어떤 한쪽이 공성전에서 방어상태인지 [PVP SIEGE]
    public bool bIsDefending = false;

    //! 어떤 한쪽이 공성전에서 방어타겟인지 [PVP SIEGE]
    public bool bIsTargetted = false;

    //! 방에서 적과 만났을 때 어떻게 겜을 진행해야할 지의 값 [~~~HISTORY]
    public Constant.BATTLE_TYPE eDefendingType = Constant.BATTLE_TYPE.BT_NONE;

    //! PVP Control이냐 아니냐 [PVP CONTROL]
    public bool bIsPVPControl = false;
    //! PVP Control에서 Attacker의 CSN [PVP CONTROL]
    public int nPVPControlAttackerCSN = 0;

    //! CVP Test용
    public int nBattleMapID = 0;

    //! Attack 했을때 Defenderview인지? [PVP SIEGE]
    public bool bIsDefendingView = false;

    //! 채팅찾기(찾아서 생성)
    private ChattingWindowController chatController = null;

    /* [Summary] 채팅정보 리스트(채팅창 Open시 Refresh하기 위한 데이터) */
    public List<ChatData> listChat = new List<ChatData>();

    // =Points====================================================================

    public PVPUserData pvpUserData = new PVPUserData();


    /// <summary>
    /// Reset runs at construction, so every manager property is non-null before InitFromDBUser
    /// decodes into it.
    /// </summary>
    public UserManager()
    {
        Reset();
    }


    /// <summary>
    /// Read by GetUserGroup, where only BT_MATCH changes the defender-view mapping.
    /// </summary>
    public Constant.BATTLE_TYPE BattleType { get; set; }


    /// <summary>
    /// Set by FacebookController after the profile request and null until then. These fields are
    /// static, so they survive Reset.
    /// </summary>
    public static List<System.Object> facebookFriends = null;
    public static Dictionary<string, string> facebookProfile = null;
    public static Dictionary<string, Texture> facebookFriendImages = new Dictionary<string, Texture>();

    // ---------------------------------------------

    /* [Summary] 내가 공격자인지? */
    public bool IsAttacker()
    {
        // Compares against the current UserInfo, which Reset replaces with a new instance.
        return nPVPControlAttackerCSN == this.UserInfo.CSN;
    }

    /* [Summary] UserGroup을 타겟의 방어또는 공격유무에 따라 return */
    public Constant.COMBAT_UNIT_GROUP GetUserGroup(byte btAlly)
    {
        // PVP 컨트롤이 아닐 경우...
        if (false == bIsPVPControl)
        {
            //! 누군가 방어타겟으로 지정된 상태에서 공격(UserInfo 하고 , SelectedFriend하고 BattleInit 다를경우 → view defenderview)
            if (bIsDefendingView)
            {
                // In the defender view only a match keeps btAlly 1 as ally. Every other battle
                // type falls back to the same mapping as the plain attack branch below, where
                // btAlly 1 is the enemy. In PVP control the attacker sees btAlly 1 as enemy and
                // the defender sees it as ally. So in a controlled battle the same unit lands on
                // opposite sides on the two clients.
                if (BattleType == Constant.BATTLE_TYPE.BT_MATCH)
                    return ((btAlly == 1) ? Constant.COMBAT_UNIT_GROUP.CUG_ALLY : Constant.COMBAT_UNIT_GROUP.CUG_ENEMY);
                else
                    return ((btAlly == 1) ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY);
            }
            // Attack & Defence 판단
            else
                return ((btAlly == 1) ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY);
        }
        // PVP 컨트롤일 경우...
        else
        {
            // 자신이 공격자
            if (IsAttacker())
                return ((btAlly == 1) ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY);
            else
                return ((btAlly == 1) ? Constant.COMBAT_UNIT_GROUP.CUG_ALLY : Constant.COMBAT_UNIT_GROUP.CUG_ENEMY);
        }
    }

    /* [Summary] 공성전 : 자신이 공격자이면 Ally(적), 자신이 방어자이면 Enemy(아군) [PVP SIEGE]*/
    public Constant.COMBAT_UNIT_GROUP GetPlayerUserGroup()
    {
        // PVP 컨트롤이 아닐 경우...
        if (false == bIsPVPControl)
        {
            // Attack & Defence 판단
            return Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
        }
        // PVP 컨트롤일 경우...
        else
        {
            // 자신이 공격자
            if (IsAttacker())
                return Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
            else
                return Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
        }
    }

    //! 채팅데이터 입력 
    public void InsertChatData(ChatData data)
    {
        // The chat window is looked up by name only while no controller is cached. If the panel is
        // not in the scene, the lookup repeats on the next call.
        if (chatController == null)
        {
            GameObject Chatting = GameObject.Find("Panel_Chatting");
            if (Chatting != null)
            {
                chatController = Chatting.GetComponent<ChattingWindowController>();
            }
        }

        // Messages are kept even when no window exists, so a window opened later can rebuild from
        // listChat.
        listChat.Add(data);
        if (chatController != null)
            chatController.InsertChat();
    }

    //! DB로 부터 받은 유저 정보 데이터를 Decode하기 위한 Function
    public void InitFromDBUser(InPacket iPacket)
    {
        // The order of these reads follows the server's packet layout. Each decoder consumes its
        // own bytes from the shared stream, so moving or dropping one shifts every field after it.
        // The managers must already exist, which the constructor's Reset guarantees.
        UserInfo.Decodefrom(iPacket);
        HeroManager.Decodefrom(iPacket);
        DeckManager.Decodefrom(iPacket);
        InventoryManager.Decodefrom(iPacket);
        StructureManager.Decodefrom(iPacket);
        ResearchManager.Decodefrom(iPacket);

        BattleHistoryManager.DecodePreData(iPacket);
        BattlePVPSiegeAttackHistoryManager.DecodeFrom(iPacket);
        BattlePVPSiegeDefenseHistoryManager.DecodeFrom(iPacket);
        BattlePVPMatchAttackHistoryManager.DecodeFrom(iPacket);
        BattlePVPMatchDefenseHistoryManager.DecodeFrom(iPacket);

        TrainingManager.Decodefrom(iPacket);
        RuneManager.Decodefrom(iPacket);

        AchievementManager.DecodeFrom(iPacket);
        DailyQuest.DecodeFrom(iPacket);

        HeroAlbumManager.DecodeFrom(iPacket);
        ItemAlbumManager.DecodeFrom(iPacket);
        FriendManager.DecodeFrom(iPacket);
        FriendSendRequestManager.DecodeFrom(iPacket);
        FriendReceiveRequestManager.DecodeFrom(iPacket);
        BattlePVPControlMatchHistoryManager.DecodeFrom(iPacket);


        /* [Summary] Client와 DB의 Time 차이값 적용 */
        dtServerTime = iPacket.DecodeDateTime();

        DateTime now = DateTime.Now;
        // Positive when the client clock is ahead of the server. A client time of 12:00:10 against
        // a server time of 12:00:00 gives nTimeSpan 10 seconds.
        TimeSpan ts = now - dtServerTime;
        /* [Summary] Client와 DB의 Time 차이값 및 따른 Client의 시간 오차를 계산 */
        nTimeSpan = (float)ts.TotalSeconds;

        // Any nonzero flag byte counts as true.
        byte bIsDefending_tmp = iPacket.Decode1();
        bIsDefending = (bIsDefending_tmp > 0) ? true : false;

        byte bIsTargetted_tmp = iPacket.Decode1();
        bIsTargetted = (bIsTargetted_tmp > 0) ? true : false;

        // Defending implies targetted, so a packet with defending 1 and targetted 0 still leaves
        // both true.
        if (bIsDefending == true)
        {
            bIsTargetted = true;
        }

        // The byte is cast straight to BATTLE_TYPE with no range check, so an unknown value is
        // kept as it is.
        eDefendingType = (Constant.BATTLE_TYPE)iPacket.Decode1();
        nBattleMapID = (int)iPacket.Decode4();

        // Trap charge counts come last, after the map id, and go into the same StructureManager
        // decoded above.
        StructureManager.DecodeTrapChargeCount(iPacket);
    }

    //! 데이터 초기화
    public void Reset()
    {
        // 데이터 해제
        #region Reset

        UserInfo = null;
        // Reset replaces every manager and the pvp data. It leaves the siege and control flags,
        // nLobbySrl, the server time, the chat list and the cached chat controller as they are.
        HeroManager = null;
        DeckManager = null;
        InventoryManager = null;
        StructureManager = null;
        BattleInfoManager = null;
        ResearchManager = null;

        BattleHistoryManager = null;
        BattlePVPSiegeAttackHistoryManager = null;
        BattlePVPSiegeDefenseHistoryManager = null;
        BattlePVPMatchAttackHistoryManager = null;
        BattlePVPMatchDefenseHistoryManager = null;
        BattlePVPControlMatchHistoryManager = null;

        TrainingManager = null;
        RuneManager = null;
        RankingManager = null;
        ControlRankingManager = null;

        AchievementManager = null;
        DailyQuest = null;
        HeroAlbumManager = null;
        ItemAlbumManager = null;
        FriendManager = null;

        MailManager = null;
        commuterManager = null;
        timerEventManager = null;

        dailyGiftManager = null;
        #endregion

        // 데이터 초기화
        #region CreateNew

        UserInfo = new UserInfo();
        HeroManager = new CHeroManager();
        DeckManager = new CDeckManager();
        InventoryManager = new CInventoryManager();
        StructureManager = new CStructureManager();
        BattleInfoManager = new CBattleInfoManager();
        ResearchManager = new CResearchManager();

        BattleHistoryManager = new CBattleHistoryManager();
        BattlePVPSiegeAttackHistoryManager = new CBattlePVPSiegeHistoryManager();
        BattlePVPSiegeDefenseHistoryManager = new CBattlePVPSiegeHistoryManager();
        BattlePVPMatchAttackHistoryManager = new CBattlePVPMatchHistoryManager();
        BattlePVPMatchDefenseHistoryManager = new CBattlePVPMatchHistoryManager();
        BattlePVPControlMatchHistoryManager = new CBattlePVPMatchHistoryManager();

        TrainingManager = new CTrainingManager();
        RuneManager = new RuneInfoManager();
        RankingManager = new CPVPRankingManager();
        ControlRankingManager = new CPVPRankingManager();

        AchievementManager = new CAchievementManager();
        DailyQuest = new CDailyQuest();
        HeroAlbumManager = new CHeroAlbumManager();
        ItemAlbumManager = new CItemAlbumManager();
        FriendManager = new CFriendManager();
        FriendSendRequestManager = new CAddFriendRequestManager();
        FriendReceiveRequestManager = new CAddFriendRequestManager();

        MailManager = new CMailManager();
        commuterManager = new CommuterManager();

        timerEventManager = new TimerEventManager();

        dailyGiftManager = new DailyGiftInfo();

        pvpUserData.Reset();
        #endregion
    }

    public void Clear()
    {
    }

    // =Points====================================================================

    public UserInfo UserInfo { get; set; } // 유저 기본정보 
    public CHeroManager HeroManager { get; set; } // 영웅정보
    public CDeckManager DeckManager { get; set; } // 덱정보
    public CInventoryManager InventoryManager { get; set; } // 인벤토리 정보
    public CStructureManager StructureManager { get; set; } // 구조물정보
    public CBattleInfoManager BattleInfoManager { get; set; }// 배틀정보
    public CResearchManager ResearchManager { get; set; } // 연구정보

    public CBattleHistoryManager BattleHistoryManager { get; set; }
    public CBattlePVPSiegeHistoryManager BattlePVPSiegeAttackHistoryManager { get; set; }
    public CBattlePVPSiegeHistoryManager BattlePVPSiegeDefenseHistoryManager { get; set; }
    public CBattlePVPMatchHistoryManager BattlePVPMatchAttackHistoryManager { get; set; }
    public CBattlePVPMatchHistoryManager BattlePVPMatchDefenseHistoryManager { get; set; }
    public CTrainingManager TrainingManager { get; set; }
    public RuneInfoManager RuneManager { get; set; }

    public CPVPRankingManager RankingManager { get; set; }
    public CPVPRankingManager ControlRankingManager { get; set; }

    public CAchievementManager AchievementManager { get; set; }

    public CDailyQuest DailyQuest { get; set; }

    public CHeroAlbumManager HeroAlbumManager { get; set; }
    public CItemAlbumManager ItemAlbumManager { get; set; }
    public CFriendManager FriendManager { get; set; }

    public CAddFriendRequestManager FriendSendRequestManager { get; set; }

    public CAddFriendRequestManager FriendReceiveRequestManager { get; set; }



    public CMailManager MailManager { get; set; }
    public CBattlePVPMatchHistoryManager BattlePVPControlMatchHistoryManager { get; set; }

    public CommuterManager commuterManager { get; set; }
    public DailyGiftInfo dailyGiftManager { get; set; }
    public TimerEventManager timerEventManager { get; set; }
}


// PVP 상대방 정보나 아이템 등.. 을 관리 데이터 임시 저장용
public class PVPUserData
{
    // 적 본성 레벨
    public short nCastleLevel;

    // 공격할 맵 아이디
    public int nMapID;

    // PVP 컨트롤 모드에서 어떤 정보가 온건지 체크
    // 1 : 컨트롤 영웅, 2 : 컨트롤 구조물, 4 : 컨트롤 룬인포

    // 3일 경우는 컨트롤 영웅, 구조물
    // 5일 경우는 컨트롤 영웅, 룬인포
    // 6일 경우는 컨트롤 구조물, 룬인포
    public byte btReadyOK = (byte)0;

    // 친구통한 컨트롤인가?
    public bool bIsFriendcontrol = false;

    public bool bIsRankIsZero = false;
    public bool bIsRankIsLess = false;
    public short nWinGetRank = 0;
    public short nLoseGetRank = 0;

    public PVPUserData()
    {
    }

    /// <summary>
    /// Every opponent container is replaced with a fresh instance, so data from the previous
    /// opponent cannot carry into the next decode.
    /// </summary>
    public void Reset()
    {
        nMapID = 0;
        nCastleLevel = 0;
        btReadyOK = (byte)0;

        nWinGetRank = 0;
        nLoseGetRank = 0;

        bIsFriendcontrol = false;
        bIsRankIsZero = false;
        bIsRankIsLess = false;

        PVPUserInfo = null;
        PVPStructureManager = null;
        PVPRuneInfo = null;
        PVPHeroManager = null;
        PVPDeckManager = null;
        PVPDeck = null;
        PVPInventory = null;
        PVPResearchManager = null;

        PVPUserInfo = new UserInfo();
        PVPStructureManager = new CStructureManager();
        PVPRuneInfo = new RuneInfoManager();
        PVPHeroManager = new CHeroManager();
        PVPDeckManager = new CDeckManager();
        PVPDeck = new CDeck();
        PVPInventory = new CInventoryManager();
        PVPResearchManager = new CResearchManager();
    }


    /// <summary>
    /// The read order is fixed by the control packet: castle level and map id follow the
    /// structures. Unlike siege and match, the castle level is kept in nCastleLevel here rather
    /// than in BattleInfoManager.
    /// </summary>
    public void DecodeFromForPVPControl(InPacket iPacket)
    {
        PVPUserInfo.DecodeFromForPVP(iPacket);
        PVPHeroManager.Decodefrom(iPacket);
        PVPDeckManager.Decodefrom(iPacket);
        PVPInventory.Decodefrom(iPacket);
        PVPStructureManager.DecodefromForPVP(iPacket);

        nCastleLevel = (short)iPacket.Decode2();
        nMapID = (int)iPacket.Decode4();
    }

    /// <summary>
    /// Siege decoding writes the castle level and resources into the BattleInfoManager singleton,
    /// not into this object.
    /// </summary>
    public void DecodeFromForPVPSiege(InPacket iPacket)
    {
        PVPUserInfo.DecodeFromForPVP(iPacket);
        PVPStructureManager.DecodefromForPVP(iPacket);
        PVPRuneInfo.Decodefrom(iPacket);
        
        // Four slots are made but only indexes 1 to 3 are read, so slot 0 stays 0 when the array
        // is handed to BattleInfoManager.
        long[] nLongArray = new long[4];
        for (int i = 1; i < 4; i++)
        {
            nLongArray[i] = (long)iPacket.Decode8();
        }

        ClassSingleton<BattleInfoManager>.Instance.CastleLevel = (short)iPacket.Decode2();
        // Trap charge counts sit after the castle level in the siege packet.
        PVPStructureManager.DecodeTrapChargeCount(iPacket);

        ClassSingleton<BattleInfoManager>.Instance.PvPResource = nLongArray;
    }

    /// <summary>
    /// The match packet carries a single deck read into PVPDeck, not a deck manager, and ends with
    /// the stage id.
    /// </summary>
    public void DecodeFromForPVPMatch(InPacket iPacket)
    {
        PVPUserInfo.DecodeFromForPVP(iPacket);
        PVPDeck.Decodefrom(iPacket);
        PVPHeroManager.Decodefrom(iPacket);
        PVPInventory.Decodefrom(iPacket);
        ClassSingleton<BattleInfoManager>.Instance.CastleLevel = (short)iPacket.Decode2();
        ClassSingleton<BattleInfoManager>.Instance.BattleStageID = (int)iPacket.Decode4();
    }

    public UserInfo PVPUserInfo { get; set; } // 상대 유저 기본정보 
    public CStructureManager PVPStructureManager { get; set; }
    public RuneInfoManager PVPRuneInfo { get; set; }
    public CHeroManager PVPHeroManager { get; set; } // 상대 영웅정보
    public CDeckManager PVPDeckManager { get; set; } // 상대 덱정보
    public CDeck PVPDeck { get; set; } // 상대 덱정보
    public CInventoryManager PVPInventory { get; set; }
    public CResearchManager PVPResearchManager { get; set; } // 상대 연구정보
}
