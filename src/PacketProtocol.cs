using UnityEngine;
using NetworkModule;

/// <summary>
/// Message and error numbering shared with the game server. Only the numeric values travel, so
/// every enum here is part of the wire format and must match the server's copy exactly.
/// </summary>
public class PacketProtocol
{
    /// <summary>
    /// Client-to-server request codes, sent as ushort. Members have no explicit values, so they
    /// count up from 0 in declaration order: CI_AccountLogin is 0, CI_NewChar 1, CI_AliveAck 2.
    /// Inserting, removing or reordering a member renumbers everything after it, and the server
    /// would read a different request. Add new codes directly above CI_None.
    /// </summary>
    public enum ECLIENTINTER : ushort
    {
        CI_AccountLogin,			/// 서버 로그인.
        CI_NewChar,					/// 캐릭터 생성.
        CI_AliveAck,				/// Alive Message
        CI_MigrateIn,				/// 서버로 이동할 경우 coordinatorServer로 보내는 패킷
        CI_MigrateOut,				/// 클라이언트가 보내는 패킷, GameServer에서 데이터 DB 다 저장후 CoordinatorServer에게 변경된 유저 데이터 전송, 이후 유저를삭제
        CI_CreateStructure,			/// 건물인 스트럭쳐 생성
        CI_CancelStructure,			/// 건설 취소
        CI_UpgradeStructure,		/// 업그레이드
        CI_MoveStructure,			/// 건물 이동
        CI_RemoveStructure,			/// 건물 삭제
        CI_BoostStructure,			/// 건물 건설 부스트
        CI_GatherResourceFromStructure, /// 건물로부터 생산물을 받아옴.
        CI_CancelStructureMakedList,/// 제작 취소
        CI_BoostStructureMakedList,	/// 제작 부스트
        CI_CreateItem,				/// 아이템 제작
        CI_SellItem,				/// 아이템 판매
        CI_CreateHero,				/// 캐릭터 제작
        CI_SellHero,				/// 캐릭터 판매
        CI_CreateSoldier,			/// 군인 제작
        CI_CombinePiece,			/// 조각으로 영웅 변환
        CI_ItemReinforce,			/// 아이템 강화
        CI_ItemCombine,				/// 아이템 조합
        CI_HeroReinforce,			/// 영웅 강화
        CI_HeroCombine,				/// 영웅 조합
        CI_HeroEquipItem,			/// 영웅 아이템 장착
        CI_HeroTraining,			/// 영웅 훈련
        CI_HeroTrainingEnd,			/// 영웅 훈련 끝내기
        CI_SoldierReinforce,		/// 군사 강화
        CI_SoldierIncreaseMaxCount,	/// 군사 최대 출격 수 늘리기
        CI_SoldierChangeClass,		/// 군사가 영웅으로 전직.
        CI_DeckUpdate,				/// 덱 정보 변경
        CI_CurrentDeckNumUpdate,	/// 현재 사용중인 덱 정보 변경
        CI_GetBattleInfo,			/// 전투시작 정보 요청
        CI_StartBattle,				/// 전투시작 요청
        CI_StartSearchBattle,		/// 서치에 의해 시작된 전투시작 요청
        CI_ResourceLoadComplete,	/// 로딩완료 통지
        CI_BattleActorStart,		/// 전투 시작
        CI_BattleActorMove,			/// 캐릭터 이동
        CI_BattleGroupChange,		/// 그룹을 다음것으로 변경 요청.
        CI_BattleUseSkill,			/// 스킬사용
        CI_BattleUseItem,			/// 아이템 사용
        CI_BattleAutoRequest,		/// 자동 조종.
        CI_BattleGiveUp,			/// 전투 포기
        /// <summary>
        /// Although marked for battle testing, this still holds slot 43, and deleting it would
        /// shift every later request code down by one.
        /// </summary>
        CI_BattleSendPacketToDefending,	/// BattleTest용
        CI_BattleRenewal,			/// 턴이 끝난 후 현재 진행상황 요청.
        CI_ResearchStart,			/// 기술연구 시작
        CI_ResearchBoost,			/// 기술 이전단계로 돌리기
        CI_CancelResearch,			/// 기술 취소
        CI_GetBattleHistory,		/// 전투기록 요청
        CI_GetBattleReplay,			/// 전투기록 다시보기
        CI_GetRandomPVPSiegeTarget, /// PVP공성 대상 요청
        CI_GetRandomPVPMatchTarget, /// PVP대결 대상 요청
        CI_RevengePVP,				/// PVP 복수
        CI_BattleWithFriendSiegeRequest,	// 친구 공성 전투 요청
        CI_BattleWithFriendMatchRequest,	// 친구 대결 전투 요청
        CI_BattleWithFriendPVPMatchRequest, // 친구 PVP전투 요청
        CI_BattleWithFriendPVPMatchRequestResponse, // 친구 PVP전투 초대 응답
        CI_PVPSiegeTargetRemove,	/// 공격대상을 제거하는 패킷 요청
        CI_PVPSiegeStartBattle,		/// PVPSiege 공격 시작
        CI_PVPMatchStartBattle,		/// PVPMatch 공격 시작
        CI_FriendSiegeStartBattle,	/// Friend공성 공격 시작.
        CI_FriendMatchStartBattle,	/// Friend대전 공격 시작.
        CI_SendInvitationToFriendRequest,	/// 친구추가 요청

        /// <summary>
        /// The blank line above does not restart the count: CI_SendInvitationToFriendRequest is 62
        /// and CI_UseShop continues at 63.
        /// </summary>
        CI_UseShop,					/// 상점물품 구매
        CI_BuyResourceWithCustomCountRequest,	/// 상점자원 구매
        CI_UseCouponRequest,		/// 쿠폰 사용 요청.
        CI_StartUseInAppRequest,	/// InApp결제 시작 요청.
        CI_EquipRune,				/// 룬장착
        CI_UseInnShop,				/// 여관가챠
        CI_GetRanking,				/// 랭킹 요청
        CI_SaveTutorial,			/// 튜토리얼 변경
        CI_GetAchievementReward,	/// 업적 보상 요청
        CI_GetTargetUserStructure,	/// target 유저의 건물을 가져온다.
        CI_UpdateFriendListRequest,	/// 친구목록 요청
        CI_SendGiftToFriendRequest,	/// 친구에게 선물 보내기.
        CI_ReceiveGiftFromFriendRequest,	/// 친구로부터 선물 수령.
        CI_SendAddFriendRequest,	// 친구추가요청
        CI_SendAddFriendResponseRequest,	// 친구추가 응답
        CI_SearchFriendRequest,		// 친구검색
        CI_DeleteFriendRequest,		// 친구삭제
        CI_DropOutRequest,			// 회원탈퇴.
        /// <summary>
        /// Holds slot 82 like any other code, so removing it renumbers everything after it.
        /// </summary>
        CI_Cheat,					/// 치트
        CI_ClientNetworkCheckResponse,
        CI_ChatToChannel,			/// 채팅
        CI_MailListRequest,			/// 메일목록 요청
        CI_MailReceiveGiftRequest,	/// 메일선물 수령요청
        CI_LobbyDeckUpdateRequest,	// 로비의 덱 번호를 변경 요청
        CI_MigrateInForBattle,		// 배틀만을 위한 MigrateIn요청
        CI_RequestOtherUserData,	// 다른유저의 데이터 요청
        CI_ControlLobbyDeckUpdate,	// 컨트롤 로비 덱 변경
        CI_ControlLobbyFormationUpdate,	// 컨트롤 로비 진영 변경
        CI_ControlLobbyFormationNumberUpdate,	// 각 진영 수치 변경
        CI_ControlLobbyItemUpdate,	// 각 영웅에게 부여한 아이템 변경.
        CI_ControlLobbyReadyToStart,	// 컨트롤 로비에서 싸우기 준비 완료 보냄.
        CI_ControlLobbyGiveUp,		// 컨트롤 로비 나가기.
        CI_ControlLobbyRescreening,	// 컨트롤 로비 재검색
        CI_BattleDefendingPlayerResourceLoading,	/// 공성전의 경우 전투시작 전에 방어유저의 리소스를 받아옴.
        CI_EntryPVPLobbyRequest,		// 컨트롤 로비 입장 요청
        CI_EntryPVPLobbyCancelRequest,	// 컨트롤 로비 입장 취소 요청
        CI_EntryPVPLobbySceneLoadCompleteRequest,	// 컨트롤 로비 씬로딩완료
        CI_BattleSavedItemSlotRequest,			// 아이템 슬롯 요청
        CI_BattleSavedFormationIDRequest,		// 포메이션 번호 요청
        CI_BattleSavedPosIndexRequest,			// 위치 인덱스 요청
        CI_GetControlRanking,		// 컨트롤 랭킹 요청
        CI_TreasureOpenRequest,	// 보물 상자 개봉 요청.
        CI_GetControlBattleReplay,	// 컨트롤 전투 재생 전용.
        CI_ViewUnityAdRequest,		// 광고보고 보상.
        CI_PingRequest,				// 핑
        CI_InsertCubicRequest,		// 큐빅 삽입
        CI_RemoveCubicRequest,		// 큐빅 제거
        CI_ConnectFacebookRequest,	// 페이스북 연결
        CI_ConnectDeviceRequest,	// 동일 디바이스 연결
        CI_MultipleUpgradeStructure,// 선상가건설 템플릿에 의한 연쇄 업그레이드 요청.
        CI_CreateHeroPlusRequest,	// 영웅가챠 10회연속
        CI_TrapRechargeRequest,		// 덫 재설치 요청.
        CI_CommuterCheckRequest,	// 통근버스 수령 요청.
        /// <summary>
        /// Last real request code, value 116. Everything from CI_AccountLogin to here is
        /// contiguous.
        /// </summary>
        CI_DailyGiftCheckRequest,	// 데일리선물 수령 요청.
        /// <summary>
        /// Fixed at 9999 so the "no request" marker keeps its value however many codes are added,
        /// as long as the real codes stay below it. Nothing in the counted sequence reaches it.
        /// </summary>
        CI_None = 9999
    };

    // packet
    public enum EINTERCLIENT : ushort
    {
        /// <summary>
        /// Server-to-client codes, also ushort and numbered from 0 in order, covering replies and
        /// notifications. This list is not aligned with the request list. IC_CharacterLogin has no
        /// request partner, so CI_NewChar is 1 while IC_NewChar is 2, and later pairs drift further
        /// apart. Match a reply by its own name, never by a request's number. Add new codes
        /// directly above IC_None.
        /// </summary>
        IC_AccountLogin,			/// 서버 로그인.
        IC_CharacterLogin,			/// 캐릭터 로그인.
        IC_NewChar,		            /// 캐릭터 생성.
        IC_AliveReq,				/// 유저 Alive Request
        IC_MigrateIn,				/// 서버로 이동 완료
        IC_MigrateOut,				/// 삭제 요청에 대한 패킷
        IC_DBUser,					/// DB에서 가져온 user
        IC_JoinRoom,				/// 룸에 진입
        IC_EnterLobby,				/// 로비에 진입
        IC_CreateStructureResult,		/// 건물인 스트럭쳐 생성 결과
        IC_UpdateStructureTimeResult,	/// 스트럭쳐 시간 업데이트
        IC_UpgradeStructureResult,		/// 업그레이드 결과
        IC_MoveStructureResult,			/// 건물 이동 결과
        IC_CancelStructureResult,		/// 건설 취소 결과
        IC_RemoveStructureResult,		/// 제거 결과
        IC_BoostStructureResult,		/// 부스트 결과
        IC_GatherResourceFromStructureResult, // 생산물 거두어드리기 결과
        IC_CancelStructureMakedListResult,		/// 제작 취소 결과
        IC_BoostStructureMakedListResult,		/// 제작 부스트
        IC_CreateItemResult,		/// 아이템 생성 결과
        IC_SellItemResult,			/// 아이템 판매 결과
        IC_UpdateStructureMakedListResult,		/// 제작 상태 변경.
        IC_CreateHeroResult,		/// 캐릭터 제작 결과
        IC_SellHeroResult,			/// 캐릭터 판매 결과
        IC_CreateSoldierResult,		/// 군인 생성 결과
        IC_ItemReinforceResult,		/// 아이템 강화 결과
        IC_ItemCombineResult,		/// 아이템 조합 결과
        IC_HeroReinforceResult,		/// 영웅 강화 결과
        IC_HeroCombineResult,		/// 영웅 조합 결과
        IC_HeroEquipItemResult,		/// 영웅 아이템 장착 결과
        IC_HeroTrainingResult,		/// 영웅 훈련 결과
        IC_HeroTrainingEndResult,	/// 영웅 훈련 끝내기 결과
        IC_CombinePieceResult,		/// 조각으로 영웅 변환 결과
        IC_SoldierReinforceResult,	/// 군사 강화
        IC_SoldierIncreaseMaxCountResult,	/// 군사 출격 수 증가.
        IC_SoldierChangeClassResult,/// 군사가 영웅으로 전직.
        IC_DeckUpdateResult,		/// 덱 정보 업데이트 결과
        IC_CurrentDeckNumUpdateResult,	/// 현재 사용중인 덱 정보 변경 결과
        IC_GetBattleInfoResult,		/// 전투데이터 결과.
        IC_StartBattleResult,		/// 전투시작 요청 결과.
        IC_StartSearchBattleResult,	/// 전투시작 요청 결과.
        IC_DoCombatPlaying,			/// 전투행위
        IC_BattleActorMove,			/// 전투유닛이동
        IC_BattleStopMove,			/// 유닛이동정지
        IC_BattleKnockback,			/// 넉백
        IC_BattleStun,				/// 스턴
        IC_BattleUnitCombat,		/// 대미지 계산값을 전달.
        IC_BattleUnitStateUpdate,	/// 유닛 상태가 변경됨을 전달.
        IC_BattleChangeGroup,		/// 전투그룹교체
        IC_BattleSpawnGroup,		/// 그룹소환
        IC_BattleSpawnUnit,			/// 유닛 Respawn
        IC_BattleUpdateStar,		/// 공격으로 인한 스타변동
        IC_BattleBuffUpdate,		/// 전투 중 버프 효과 업데이트
        IC_BattleCastingSkill,		/// 캐릭터가 스킬을 시전중임.
        IC_BattleUseSkill,			/// 스킬 사용.
        IC_BattleAutoResult,		/// 자동.
        IC_BattleCancelCastingSkill,// 캐스팅스킬중단.
        IC_BattleGroupStart,		/// 그룹이 시작됨.
        IC_BattleStealResource,		/// 공성전을 했을경우, 약탈당한 방어유저의 건물정보 전달.
        IC_BattleSkillCooltimeAdd,	/// 스킬 쿨타임 증가.
        IC_BattleEnd,				/// 전투가 끝나을 경우 승리/패배 전달.
        IC_SetNextBattleStage,		/// 승리했을 경우 다음 전투스테이지 준비요청.
        IC_BattleRenewalResult,		/// 턴이 끝난 후 전장의 현재 모습.
        IC_ResearchStartResult,		/// 기술연구 시작 결과
        IC_ResearchBoostResult,		/// 기술 이전단계로 돌리기 결과
        IC_ResearchComplete,		/// 기술 연구 완료.
        IC_CancelResearchResult,	/// 기술 취소 결과
        IC_GetBattleHistoryResult,	/// 전투기록 요청 결과
        IC_GetBattleReplayResult,	/// 전투기록 요청 결과
        /// <summary>
        /// Value 69, while the similarly named CI_GetControlBattleReplay is 106. The two numbers
        /// are unrelated.
        /// </summary>
        IC_GetControlBattleReplayResult,
        IC_GetRandomPVPSiegeTargetResult,	/// PVP공성 대상 거점 요청에 대한 결과 패킷
        IC_GetRandomPVPMatchTargetResult,	/// PVP대결 대상 거점 요청의 결과물
        IC_RevengePVPResult,		/// PVP 복수 결과 패킷
        IC_BattleWithFriendSiegeResult,		// 친구 공성 전투 요청 결과.
        IC_BattleWithFriendMatchResult,		// 친구 대결 전투
        IC_BattleWithFriendPVPMatchResult,	// 친구 PVP전투 요청 결과
        IC_BattleWithFriendPVPMatchToFriend,	// 친구의 PVP전투 요청.
        IC_BattleWithFriendPVPMatchToFriendResponse,	// 친구의 PVP전투 응답.
        IC_BattleWithFriendPVPMatchCreateLobbyResult,	// 친구의 PVP전투 방을 생성할 수 없었음.
        IC_BattleWithFriendPVPMatchEnd,		// 전투 종료
        IC_PVPSiegeTargetRemoveResult,		/// 공격대상을 제거하는 패킷 결과
        IC_PVPSiegeStartBattleResult,		/// PVPSiege 공격 시작 결과
        IC_PVPMatchStartBattleResult,		/// PVPMatch 공격 시작 결과
        IC_FriendSiegeStartBattleResult,	/// 친구 공성 전투 요청 결과.
        IC_FriendMatchStartBattleResult,	/// 친구 대결 전투 요청
        IC_PVPControlMatchStartBattleResult,	/// PVP컨트롤전투 시작 결과
        IC_FriendControlMatchStartBattleResult,	/// 친구컨트롤전투 시작 결과
        IC_SendInvitationToFriendResult,	/// 친구추가요청에 대한 응답
        /// <summary>
        /// Its comment marks it as test-only, but it holds slot 88, and removing it would renumber
        /// every later server code.
        /// </summary>
        IC_BattleSendPacketToDefendingResult,	/// BattleTest용
        IC_PVPSiegeBattleEnd,		/// PVPSiege 전투 결과
        IC_PVPMatchBattleEnd,		/// PVPMatch 전투 결과
        IC_SearchBattleEnd,			/// 서치배틀 결과
        IC_FriendBattleEnd,			/// 친구배틀 결과
        IC_PVPControlMatchEnd,		/// PVPControlMatch 전투 결과
        IC_FriendControlMatchEnd,	/// 친구ControlMatch 전투 결과
        IC_UpdateEntryKeyCount,		/// 출정키 개수
        IC_UseShopResult,			/// 상점물품 구매
        IC_BuyResourceWithCustomCountResult,/// 상점자원 구매
        IC_UserCouponResult,		/// 쿠폰 사용
        IC_StartUseInAppResult,		/// 인앱결제 시작에대한 응답
        IC_EquipRuneResult,			/// 룬장착
        IC_UseInnShopResult,		/// 여관가챠
        IC_GetRankingResult,		/// 랭킹 요청
        IC_SaveTutorialResult,		/// 튜토리얼 변경
        IC_UpdateAchievementCount,	/// 업적 수행 완료.
        IC_GetAchievementRewardResult,	/// 업적 보상 수령
        IC_CompleteDailyQuest,		/// 데일리퀘스트 진행중.
        IC_UpdateDailyWork,			/// 데일리퀘스트 진행상황 업데이트
        IC_InsertHeroAlbum,			/// 영웅앨범 등록
        IC_UpdateMaxLevelHeroAlbum,	/// 앨범에서 영웅의 max레벨이 갱신되었음을 전달.
        IC_InsertItemAlbum,			/// 아이템 앨범 등록
        IC_GetTargetUserStructureResult,		/// target 유저의 건물을 가져온다.
        IC_UpdateFriendListResult,	/// 친구목록 요청
        IC_UpdateFriendListToTargetUser,
        IC_SendGiftToFriendResult,	/// 친구에게 선물 보내기 결과.
        IC_SendGiftToFriendOnline,	/// 접속중인 친구에게 선물 보내기
        IC_ReceiveGiftFromFriendResult,	/// 친구로부터 선물 수령 결과.
        IC_SendAddFriendResult,		/// 친구추가요청
        IC_SendAddFriendResponse,	/// 대상에게 친구추가 요청이 왔음.
        IC_SendAddFriendResponseResult,	/// 친구추가 응답에 대한 응답.
        IC_SendAddFriendResponseResultToFriendResult,	/// 친구가 추가되었음을 알림.
        IC_SearchFriendResult,		/// 친구검색
        IC_DeleteFriendResult,		/// 친구삭제
        IC_DisconnectedServer,		/// 서버로 부터의 연결해제 알림
        IC_ClientNetworkCheck,
        IC_DropOutResult,			/// 회원탈퇴 결과.
        IC_ChatToChannelBroadcast,	/// 채팅 따라주기.
        IC_MailListResult,			/// 메일목록 요청
        IC_MailReceiveGiftResult,	/// 메일선물 수령요청
        IC_FriendOnlineOffline,		/// 친구가 접속함을 알림.
        IC_LobbyDeckUpdateResult,	// 로비의 덱 번호를 변경 결과
        IC_LobbyFormationUpdateResult,	// 로비의 포메이션 번호를 변경 결과
        IC_LobbyFormationNumberUpdateResult,	// 로비의 10x10배치 인원을 변경 결과
        IC_LobbyItemUpdateResult,	// 유저 아이템 데이터 변경 알림.
        IC_LobbyReadyToStartResult,	// 플레이어가 레디 완료 처리됨.
        IC_LobbyCountdownToStart,	// 플레이어가 모두 레디완료 상태가 되어 카운트 다운이 시작됨.
        IC_LobbyGiveUpResult,		// 로비 포기
        IC_LobbyRescreening,		// 로비 재탐색
        IC_LobbyRescreeningResult,	// 로비 재탐색에 대한 응답.
        IC_StartLoadPVPControlLobby,	// 로비 씬로딩 시작
        IC_SendOtherUserData,		// 다른유저의 데이터
        IC_DefendingPlayerStartRoomAccept,	/// 공성전의 경우 전투시작 전에 방어유저의 리소스를 받아옴.
        IC_ReleaseDefendingTarget,	/// 배틀방에서 데이터를 빼준다
        IC_EntryPVPLobbyResult,				// 컨트롤 로비 입장 요청
        IC_EntryPVPLobbyCancelResult,		// 컨트롤 로비 입장 취소 요청
        IC_EntryPVPLobbySceneLoadCompleteResult,	// 컨트롤 로비 씬로딩완료
        IC_BattleSavedItemSlotResult,				// 아이템 슬롯 요청 응답
        IC_BattleSavedFormationIDResult,			// 포메이션 번호 요청 응답
        IC_BattleSavedPosIndexResult,				// 위치 인덱스 요청 응답
        IC_GetControlRankingResult,		/// 컨트롤 랭킹 요청에 대한 결과
        IC_TreasureOpenResult,		/// 보물 상자 개봉 결과.
        IC_ViewUnityAdResult,		/// 광고보기 보상.
        IC_PingResult,				/// 핑
        IC_InsertCubicResult,		/// 큐빅 삽입 결과
        IC_RemoveCubicResult,		/// 큐빅 제거 결과
        IC_ConnectFacebookResult,	/// 페이스북 연결에 대한 결과
        IC_ConnectDeviceResult,		/// 디바이스 연결에 대한 결과
        IC_MoveServerForPVP,		// PVP를 위해 서버를 이동함.
        IC_PVPControlLobbyGiveUpResult,		// 컨트롤 로비 나가기 결과. => 친구대결에서만 사용함. 키감소 해주는 패킷
        IC_MultipleUpgradeStructureResult,	/// 선상가건설 템플릿에 의한 연쇄 업그레이드 결과.
        IC_CreateHeroPlusResult,	/// 영웅가챠 10회연속 결과
        IC_BattleTraped,			/// 덫 파괴. => 갱신한 거점 정보 보냄
        IC_TrapRechargeResult,		/// 덫 재설치 결과
        IC_CommuterCheckResult,		/// 통근버스 수령 결과
        IC_DailyGiftCheckResult,	/// 데일리 선물 수령 결과
        /// <summary>
        /// Last real server code, value 165.
        /// </summary>
        IC_UpdateTimerEvent,		/// 주기적 이벤트 발생 응답
        /// <summary>
        /// Same fixed 9999 marker as CI_None, kept clear of the counted codes.
        /// </summary>
        IC_None = 9999
    };

    /// <summary>
    /// Single-member enum used as a named constant; cast to int it gives 3. Enums declared without
    /// a base type, like this one and ERRORCODE, are int rather than ushort.
    /// </summary>
    public enum EPACKET_VERSION
    {
        PACKET_VER = 3
    };

    /// <summary>
    /// Result codes. RC_Success is explicitly 0 and each later member is one more than the one
    /// before: RC_Timeout 1, RC_CriticalFail 3, RC_ClientVersionisNotSame 23. Like the packet codes
    /// these values are positional, so new codes go at the end.
    /// </summary>
    public enum ERRORCODE
    {
        RC_Success = 0,           //////< 성공 
        RC_Timeout,				  //////< Network Timeout 
        RC_Unknown,				  //////< Network Unknown 
        RC_CriticalFail,		  //////< Criticla Fail 크리티컬 퓌일 일 경우 서버다운. nProcess에 Fail난 패킷ID 넣음. 로그를 기록할것. 
        RC_InvalidName,			  //////< 계정이름이 잘못되었을 경우.    
        RC_DupLogin,			  //////< 중복 로그인 중복된 계정의 로그인 시도.  
        RC_DupNick,				  //////< querty 객터 이동 시 현재 존에 동일 닉네임 캐릭터가 존재할 경우.  
        RC_NoMore,				  //////< Account Mode 에서 더 이상 캐릭터를 생성할 수 없는 경우.  
        RC_InvalidPassword,		  //////< Login Mode 에서 password가 틀렸을 경우.  
        RC_InvalidMatrixCode,	  //////< Login Mode 에서 Matrix Code가 틀렸을 경우.  
        RC_DBError,				  //////< DB ERROR   
        RC_UserAlreadyExist,	  //////< 유저 중복.. 회원 가입시.. 유저가 이미 있는 경우   
        RC_UserNotExist,		  //////< 해당 유저가 없음.  
        RC_UserLocked,
        RC_InvalidClient,		  //////< 유효하지 않은 클라이언트..
        RC_ClubManagerDelTrial,
        RC_WaitForResult,
        RC_InvalidCharacterItemBaseID,
        RC_NotExistNick,
        RC_CenterClosed,		// 서버 센터가 죽어있어 계정 생성, 로그인 불가.
        RC_PVPTargetedWaiting, // PVP상대가 선정한 거점인지 확인하는데 시간 소요, 다시 요청할 필요 있음.
        RC_WebFailed,	// 웹 차감 처리에 실패. 다시 해볼것.
        RC_WebClosed,	// 현재 차감 서버점검중
        RC_ClientVersionisNotSame,	// 클라이언트버전 매치가 안맞아서 로그인 불가.

        /// <summary>
        /// The blank line above does not restart the count: this is 24, and the list ends at
        /// RC_TooMinCreateCharacterName with 29.
        /// </summary>
        RC_CreateCharacterAlreadyExist,	// 캐릭터 생성시 이미 존재하는 데이터가 있을 경우 추가 생성 불허
        RC_Cannot_MoveTo_TargetChannel,	// cs over arena가 꺼져 있는 경우
        RC_TargetChannel_NOT_ALLOWED,	// 현재 GM으로 접속해 있는 상황이라, 해당 채널로 이동 불가
        RC_TargetChannel_NOT_EXIST,		// 이동하려는 ChannelID가 존재하지 않음
        RC_AccountIsDropOut,			///< 회원탈퇴
        RC_TooMinCreateCharacterName,	///< 만들 케릭터명이 너무 짧다.
    }
}
