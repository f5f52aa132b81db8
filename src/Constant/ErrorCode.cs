using System;
using System.Text;

namespace Constant
{
    /// <summary>
    /// Result codes shared with the server, grouped by area in blocks of 100 (200-299 buildings,
    /// 300-399 items, and so on). A member without "=" takes the previous value plus one. In the
    /// implicit runs below, inserting, removing or reordering a line renumbers every later member,
    /// and the client then stops matching the server. The compiler accepts two names with one
    /// value, so a run that grows too long silently collides with the next block.
    /// </summary>
    public enum ErrorCode								// 에러 코드											Checked
    {
		#region Error							
        /// <summary>
        /// 0 is also default(ErrorCode), so an ErrorCode field or variable that was never assigned
        /// reads as SUCCESS.
        /// </summary>
        SUCCESS               = 0,                      //성공
        None = SUCCESS, NONE = SUCCESS, COMMON_SUCCESS = SUCCESS, ERR_SUCCESS = SUCCESS, EC_SUCCESS = SUCCESS,   // 성공 (패킷 핸들러별 이름)
        /// <summary>
        /// This value is separate from SUCCESS, so a test that compares only against SUCCESS treats
        /// 1 as a failure.
        /// </summary>
        DBSUCCESS             = 1,                      //DB성공(웹서버에서 보낸코드)

        // User Error
        NOT_ENOUGH_CASH       = 2,      // 캐시가 부족
        /// <summary>
        /// Implicit from here: each member is the previous plus one, 3 through 26. The numbers in
        /// parentheses are plain comments the compiler does not check, so they go stale if a line
        /// is inserted above them.
        /// </summary>
        NOT_ENOUGH_GOLD,		// (3) 골드가 부족
        NOT_ENOUGH_GEM,			// (4) 젬이 부족
        NOT_ENOUGH_FOOD,		// (5) 식량이 부족
        NOT_ENOUGH_MANA,		// (6) 마나가 부족
        USER_LEVEL_TOO_LOW,		// (7) 유저 레벨이 낮다
        CASTLE_LEVEL_TOO_LOW,	// (8) 성 레벨이 낮다
        CASTLE_DATA_EMPTY,      // (9) 성 데이터 없음
        TYPE_DATA_EMPTY,        // (10) 현 유저 데이터 null                                     
        REQUIRE_RESOURCE_WRONG, // (11) 리퀘스트된 자원 종류가 틀림           
        DATA_IS_NULL,           // (12) DB 데이터 널
        INVALID_SRL,            // (13) srl이 유효하지 않음
        INVALID_CSN,            // (14) csn이 유효하지 않음
        SERVER_NOT_EXIST,       // (15) 서버에 유저가 없음
        NOT_ENOUGH_FIGHT_MONEY, // (16) 전투의 유물이 없음
        WL_DATA_FROM_WEB_IS_WRONG,  // (17) 웬서버에서 온 웨이팅 리스트 데이터가 잘못되었음
        WL_CLIENT_NOT_EXIST,    // (18) 클라이언트가 웨이팅 리스트에 없음      
        WL_STATUS_NOT_COMPLETE, // (19) 웨이팅 리스트 상태가 정상이 아님    
        /// <summary>
        /// Implicit value 20. PURCHASE_DATA_IS_ALREADY_EXIST is 21, ACCOUNT_IS_DROP_OUT is 22 and
        /// REGIST_USER_FAIL is 23.
        /// </summary>
        CREATE_CHARACTER_ALREADY_NAME_EXIST,
        PURCHASE_DATA_IS_ALREADY_EXIST,
        ACCOUNT_IS_DROP_OUT,
        REGIST_USER_FAIL,
        SOMETHING_WRONG,                //(24)
        NOT_EXIST_BATTLESERVER,         //(25)
        /// <summary>
        /// Last implicit member, 26. Values 27-99 are free before the grid block.
        /// </summary>
        NOT_EXIST_AUTHEN, //(26)
        ANOTHER_PLATFORM_ACCESS, //(27) 다른 플랫폼에서 접속함
		#endregion

		#region Grid Error
		/// <summary>
		/// The *_BEGIN members open each block. With a block size of 100, a code divided by 100
		/// gives its block, e.g. 203 / 100 = 2 for buildings. The old inventory codes near the end
		/// do not follow this layout.
		/// </summary>
		GRID_ERROR_BEGIN		= 100,
        GRID_X_IS_OVER_THE_MAX	= 101,	// x 그리드 값이 최대값보다 큼                  Checked
		GRID_Y_IS_OVER_THE_MAX	= 102,	// y 그리드 값이 최대값보다 큼
        GRID_ALREADY_ALOCATE    = 103,  // 해당 그리드에 이미 할당된 건물이 있음        Checked
		#endregion	

		#region Structure Error											
        /// <summary>
        /// Every member of this block has an explicit value, so reordering these lines changes no
        /// number.
        /// </summary>
        STRUCTURE_ERROR_BEGIN				 = 200,
        STRUCTURE_CANT_BUILD				 = 201,	 // 해당 데이터를 가지고 짓지 못함 라서, 유저 데이터가 없어서			Checked
        STRUCTURE_COUNT_LIMIT_OVER			 = 202,	 // 해당 건물의 개수 넘김
		STRUCTURE_THERE_IS_NO_ENABLE_HUT	 = 203,  // 건설 가능한 오두막이 없음
        STRUCTURE_INVALID_SRL                = 204,   // srl 쓰레기 값                                                 Checked
        STRUCTURE_MAX_LEVEL                  = 205,   // 레벨 업그레이드 불가.                                         Checked
        STRUCTURE_CANT_MOVE                  = 206,   // 건물 무브 불가능                                              Checked
        STRUCTURE_CANT_REMOVE                = 207,   // 건물 제거 불가능   
        STRUCTURE_NOT_BUILD_NOW              = 208,   // 건설중이 아님
        STRUCTURE_BUILDING_NOW               = 209,   // 건설중임
        STRUCTURE_NOT_HARVESTER              = 210,   // 수확시설이 아님
        STRUCTURE_CANT_HARVEST_YET           = 211,   // 수확이 완료된 상태가 아님
        STRUCTURE_NOT_EXIST_STORAGE          = 212,   // 저장 시설이 없음
        STRUCTURE_CREATE_SOMTHING_NOW        = 213,   // 뭔가 만들고 있는 중
        STRUCTURE_MAX_MAKING_SLOT            = 214,   // 더 만들 수 없음
        STRUCTURE_PRODUCTION_AMOUNT_IS_ZERO  = 215,   // 생산량이 0 임 (못만드는 것.)
        STRUCTURE_DB_WORKING_NOW             = 216,   // DB에서 작동중
        STRUCTURE_MAKED_LIST_DB_WORKING_NOW  = 217,   // 메이드 리스트 DB 작동중
        STRUCTURE_NOT_EXIST_MAKED_LIST_SRL   = 218,   // 메이드 리스트에 해당 SRL이 없음
        STRUCTURE_NOT_BUILDING_NOW           = 219,   // 건설 중인 상태가 아님
        STRUCTURE_NOT_EXIST_HUT              = 220,   // 산장이 없음
        STRUCTURE_MAKED_LIST_NOT_CREAT_NOW   = 221,   // 제조되지 않은 상태
        STRUCTURE_NOT_EXIST_DATA             = 222,   // 데이터가 존재하지 않음
        STRUCTURE_NOT_EXIST_CASTLE           = 223,   // 성이 존재하지 않음
        STRUCTURE_CASTLE_LEVEL_DATA_NOT_EXIST = 224,   // 해당 성 레벨 데이터가 존재하지 않음
        STRUCTURE_CURRENT_COUNT_IS_OVER_THEN_CASTLE_LEVEL = 225,    // 현재 개수가 성 레벨에 최대치를 넘어감            
        STRUCTURE_HERO_TRAINING_NOW          = 226,                 //영웅이 수련중임      
        STRUCTURE_MOVE_POSITION_WRONG        = 227,                 // 잘못된 위치로 이동시키려고함, 그리드 값이 틀림 
        STRUCTURE_CANT_HARVEST_BECAUSE_STORAGE_IS_FULL = 228,       // 수확 불가, 저장고가 가득참   
        STRUCTURE_NOT_TREASURE_BOX       = 229,                     // 보물상자가 아님   
		#endregion

		#region Item Error
		/// <summary>
		/// ITEM_ERROR_CODE_BEGIN and ITEM_SUCCESS both equal 300. Enum.ToString on 300 may return
		/// either name, and a switch cannot have case labels for both, since they are the same
		/// constant.
		/// </summary>
		ITEM_ERROR_CODE_BEGIN					    = 300,
		/// <summary>
		/// This block has its own success value, 300, distinct from SUCCESS (0).
		/// </summary>
		ITEM_SUCCESS								= 300,	// 성공
		ITEM_NO_INFO								= 301,	// 해당 아이템 종류가 없음
		ITEM_CAN_NOT_CREATE							= 302,	// 해당 아이템을 에러로 인해 만들 수 없음
		ITEM_STRUCTURE_TYPE_NOT_MATCH				= 303,	// 해당 건물의 종류가 아님
		ITEM_STRUCTURE_LEVEL_TOO_LOW				= 304,	// 건물 레벨이 낮음
		ITEM_NOT_EXIST_STRUCTURE					= 305,	// 해당 SRL 건물이 존재하지 않음
		ITEM_NOT_EXIST								= 306,  // 해당 아이템이 존재하지 않음
		ITEM_USE_NOW								= 307,  // 해당 아이템이 장비중임
		ITEM_ALREADY_MAX_REINFORCE					= 308,  // 아이템이 이미 강화 횟수 최고
		ITEM_NOT_EXIST_REINFORCE_SUCCESS_DATA		= 309,	// 강화 변수 데이터가 없음
		ITEM_NOT_EXIST_REINFORCE_PRICE_PERCENT_DATA	= 310,	// 강화 타입에 해당하는 데이터가 없음
		ITEM_GET_ITEM_RANK_BY_STAT_FAIL				= 311,	// 아이템 기반이 되는 stat 에서 등급을 못구함
		ITEM_NOT_EXIST_REINFORCE_AMOUNT_DATA		= 312,	// 강화 타입에 해당하는 강화수치 데이터가 없음
		ITEM_REINFORCE_UPGRADE_FALSE				= 313,	// 강화 실패
		ITEM_BASE_ITEM_NOT_EXIST					= 314,	// 겟물이 없습니다.(조합)
		ITEM_INGREDIENT_ITEM_NOT_EXIST				= 315,	// 잿물이 없습니다.(조합)
		ITEM_BASE_ITEM_DATA_NOT_EXIST				= 316	,	// 아이템의 데이터가 없습니다.(강화)
		ITEM_INGREDIENT_ITEM_DATA_NOT_EXIST			= 317	,	// 아이템의 데이터가 없습니다.(강화)
		ITEM_CANT_REINFORCE_CATEGORY				= 318	,	// 카테고리가 일반 장비아이템입니다.
		ITEM_CANT_COMBINE_CATEGORY					= 319	,	// 카테고리가 일반 장비아이템이 아닙니다. 
		ITEM_GET_ITEM_BY_RANDOM_FAIL				= 320	,	// 아이템을 만들기에 실패.
		ITEM_REINFORCE_COUNT_MUST_BE_MAX			= 321	,	// 강화 횟수는 최대여야 합니다.
		ITEM_DB_WORKING_NOW							= 322	,	// DB작동중입니다.
		ITEM_RESEARCH_DATA_IS_NULL					= 323	,	// 연구데이터가 null입니다.(MinRes)
		ITEM_HIGH_RESEARCH_REQUIRE					= 324	,	// 연구하려는 등급보다 연구 상태가 낮습니다.(MinRes)
		ITEM_RESEARCH_NOT_COMPLETED					= 325	,	// 연구가 완료되지 않았습니다.(MinRes)
		ITEM_CANT_COMBINE_BECAUSE_NOT_EXIST_DWARFVILLAGE = 326  , // 드워프 마을이 존재하지 않음
		ITEM_CANT_COMBINE_BECAUSE_DWARFVILLAGE_LEVEL_IS_TOO_LOW = 327 , // 드워프 마을의 레벨이 낮음
		ITEM_CANT_COMBINE_BECAUSE_DWARFVILLAGE_LIMIT_RANK_IS_WRONG = 328 , // 드워프 마을의 제한 등급이 잘못됨
		ITEM_CANT_COMBINE_BECAUSE_RANK_IS_C_OR_SS = 329 ,// 장비의 등급이 C나 SS임
		ITEM_CANT_OVER_REINFORCE_BECAUSE_INGREDIENT_GRADE_MUST_BE_SS = 330 , // 장비의 재료 아이템의 등급이 SS이어야 함
		ITEM_CANT_CREATE_BECAUSE_COUNT_IS_OVER		= 331,  // 생산량이 초과
		#endregion		


		#region Hero Error
		HERO_ERROR_BEGIN					= 400,
		HERO_INVALID_CREATE_TYPE			= 401,  // 유효하지 않는 히어로 생성 종류 (ex. JOB_CLASS가 0 )
		HERO_NOT_EXIST_STRUCTURE			= 402,  // 해당 영웅이 생성 가능한 건물이 없음
		HERO_IS_NOT_INN						= 403,  // 해당 건물이 주막이 아님
		HERO_INN_DATA_IS_NULL				= 404,  // 유저 주막 데이터가 null
		HERO_CREATE_FAIL					= 405,  // 영웅 생성 실패
		HERO_GET_RANDOM_RANK_FAIL			= 406,  // 랜덤 값에 따른 영웅의 랭크 조회 실패
		HERO_NOT_EXIST						= 407,  // 영웅이 없음
		HERO_NO_INFO						= 408,		// 해당 hero Stat Data가 없음

		/// <summary>
		/// Implicit from here: HERO_ALREADY_MAX_REINFORCE is 409, one past HERO_NO_INFO, and each
		/// later line adds one.
		/// </summary>
		HERO_ALREADY_MAX_REINFORCE				,	// 영웅이 강화 횟수 최대여서 불가능(강화)
		HERO_NOT_EXIST_REINFORCE_PRICE_PERCENT_DATA, // 강화 타입에 해당하는 데이터가 없음 (강화)
		HERO_GET_ITEM_RANK_BY_STAT_FAIL			,	// 기준스탯에서 등급을 못 구함(강화)
		HERO_NOT_EXIST_REINFORCE_SUCCESS_DATA	,	// 강화 성공 확률 데이터가 없음(강화)
		HERO_NOT_EXIST_REINFORCE_AMOUNT_DATA	,	// 강화 수치 데이터가 없음(강화)
		HERO_REINFORCE_UPGRADE_FALSE			,	// 강화 실패(강화)
		HERO_BASE_ITEM_NOT_EXIST				, // 거름이 없습니다.(조합)
		HERO_INGREDIENT_ITEM_NOT_EXIST			, // 각각 잿물이 없습니다.(조합)
		HERO_REINFORCE_COUNT_MUST_BE_MAX		, // 강화 횟수는 최대이어야 함(조합)
		HERO_BASE_ITEM_DATA_NOT_EXIST			, // 거름 아이템의 데이터가 없습니다.(강화)
		HERO_INGREDIENT_ITEM_DATA_NOT_EXIST		, // 잿물 아이템의 데이터가 없습니다.(강화)
		HERO_GET_ITEM_BY_RANDOM_FAIL			, // 아이템 생성 실패(강화)
		HERO_DB_WORKING_NOW						, // DB 작동 중.(강화)
		HERO_CANT_USE_ITEM						, // 장착 불가(장착)
		HERO_SLOT_ITEM_NOT_EXIST				, // 해당 슬롯에 장비가 존재하지 않는다(장착)
		HERO_TRAINING_NOW						, // 코너스톤에서 영웅 수련이 진행중(수련)
		/// <summary>
		/// Implicit value 425. The five combine and over-reinforce codes that follow run 426-430.
		/// </summary>
		HERO_CANT_COMBINE_BECAUSE_RANK_IS_C_OR_SS,
		HERO_CANT_COMBINE_BECAUSE_LEVEL_NOT_MAX,
		HERO_CANT_COMBINE_BECAUSE_NOT_EXIST_ELFVILLAGE,
		HERO_CANT_COMBINE_BECAUSE_ELFVILLAGE_LIMIT_RANK_IS_WRONG,
		HERO_CANT_COMBINE_BECAUSE_ELFVILLAGE_LEVEL_IS_TOO_LOW,
		HERO_CANT_OVER_REINFORCE_BECAUSE_INGREDIENT_GRADE_MUST_BE_SS,
		/// <summary>
		/// Implicit value 431. The soldier-production codes are 431-433.
		/// </summary>
		HERO_REINFORCE_INGREDIENT_SOLDIER_MAKE_NOW,	// 더하는 (재료)기사단이 생산 중임
		HERO_COMBINE_BASE_SOLDIER_MAKE_NOW,			// 합성 대상 기물 생산 중임 
		HERO_COMBINE_INGREDIENT_SOLDIER_MAKE_NOW,	// 합성할 기물이 생산중임
		HERO_NOT_EXIST_INN_SHOP_DATA,				// 주점 영웅구매 목록에 없음
		HERO_EQUIPED_ITEM_NOW,						// 현재 해당 영웅이 그 슬롯에 장착한 상태임.
		HERO_EXIST_MAKED_LIST,						// 제조 되어 있는 상태이다
		/// <summary>
		/// Implicit value 437.
		/// </summary>
		HERO_CANT_SELL_BECAUSE_STILL_IN_DECK,		// 덱에 정렬되어 있기 때문에 판매 불가
		HERO_INN_LEVEL_TOO_LOW_WHEN_USE_INN_SHOP,	// 주막 레벨이 낮아서 주막 영웅 보 사용불가
		/// <summary>
		/// Last implicit member, 439. More than 60 new members after it would reach 500 and share a
		/// value with SOLDIER_ERROR_BEGIN, with no compiler error.
		/// </summary>
		HERO_CANT_TRAINING_BECAUSE_ALREADY_MAX_LEVEL,	// 영웅이 이미 만랩이랬단!
		#endregion


		#region Soldier Error
		SOLDIER_ERROR_BEGIN										= 500,
		SOLDIER_NOT_EXIST_HERO                                  = 501,    // 살라고 하는 히어로가 존재하지 않음
		SOLDIER_NOT_EXIST_STRUCTURE								= 502,	// 해당 건물이 없음
		SOLDIER_STRUCTURE_TYPE_NOT_MATCH						= 503,	// 해당 유닛을 생산 할 수 있는 건물이 아님
		SOLDIER_STRUCTURE_LEVEL_TOO_LOW							= 504,	// 건물의 레벨이 부족함
		SOLDIER_CAN_NOT_CREATE									= 505,	// 해당 병사를 에러 때문에 만들 수 없음
		SOLDIER_NOT_EXIST_HERO_DATA								= 506,	// 히어로 데이터가 존재하지 않음
		SOLDIER_NOT_EXIST_HERO_SOLDIER_DATa						= 507,	// 해당 영웅의 해당 종류 기사단 데이터가 존재하지 않음
		SOLDIER_ALREADY_MAX_REINFORCE							= 508,	// 해당 기사단은 이미 증강 횟수가 최대임
		SOLDIER_NO_INFO											= 509, // 해당 종류의 기물Stat 데이터가 없음
		SOLDIER_NOT_EXIST_REINFORCE_PRICE_PERCENT_DATA			= 510, // 강화 타입에 해당하는 데이터가 없음
		SOLDIER_GET_ITEM_RANK_BY_STAT_FAIL						= 511, // 기준스탯에서 등급을 못 구함 
		SOLDIER_NOT_EXIST_REINFORCE_SUCCESS_DATA				= 512, // 강화 성공 확률 데이터가 없음
		SOLDIER_NOT_EXIST_REINFORCE_AMOUNT_DATA					= 513, // 강화 수치 데이터가 없음
		SOLDIER_REINFORCE_UPGRADE_FALSE							= 514, // 강화 실패
		SOLDIER_ALREADY_MAX_COUNT								= 515, // 이미 최대 수량임
		SOLDIER_NOT_EXIST_INCREASE_MAX_COUNT_PRICE_PERCENT_DATA	= 516, // 강화 타입에 해당하는 증원 데이터가 없음
		SOLDIER_IS_NOT_INN										= 517, // 해당 건물은 영웅 주점이 아님
		SOLDIER_CANT_UPGRADE_ANYMORE							= 518, // 해당 유닛은 더 이상 업그레이드 불가
		SOLDIER_UPGRADE_SOLDIER_DATA_NOT_EXIST					= 519, // 해당 기사단이 존재하지 않음(업그레이드)
		SOLDIER_UPGRADE_RESEARCH_NOT_COMPLETED					= 520, // 연구가 완료되지 않음(업그레이드)    
		SOLDIER_UPGRADE_PRICE_NOT_ENOUGH						= 521, // 가격이 부족함(업그레이드)  
		SOLDIER_HERO_TRAINING_NOW                               = 522, // 코너스톤에서 영웅 수련중	
		SOLDIER_CANT_INCREASE_MAX_COUNT_BECAUSE_DATA_COUNT_IS_MAX = 523, // 데이터 수치가 max여서 불가능
		SOLDIER_UPGRADE_DOING_MAKE								= 524,	// 생산중임 못함(업그레이드)
		#endregion

		#region Battle Error
		BATTLE_ERROR_BEGIN						= 600,
		BATTLE_CREATE_BASIC_INFO_FAIL			= 601,			// 배틀 는 배틀 기본 정보 생성 실패
		BATTLE_DB_WORKING_NOW					= 602	,		// DB작동중.
		BATTLE_NOT_EXIST_DATA					= 603,			// 포워드 배틀과 포워드 인포
		BATTLE_BATTLEINFO_COMPLETED				= 604,			// 이미 공격이 진행중이다
		BATTLE_NOT_CREATED						= 605,			// 준비단계가 아님
		BATTLE_CREATE_ROOM_FAIL					= 606,			// 배틀 룸 생성 실패
		BATTLE_ROOM_IS_NULL						= 607,			// 배틀 룸이 없다.
		BATTLE_FOIRMATION_IS_NULL				= 608,			// 배틀 포메이션이 없다.
		BATTLE_ITEM1_IS_NULL					= 609,			// 배틀 ITEM1이 없다.
		BATTLE_ITEM2_IS_NULL					= 610,			// 배틀 ITEM2가 없다.
		BATTLE_NOT_END_YET						= 611,			// 배틀이 아직 종료되지 않음
		BATTLE_SUB_GROUP_IS_NOT_EXIST			= 612,			// 빼야할 그룹이 존재하지 않음
		BATTLE_ADD_GROUP_IS_ALREADY_IN			= 613,			// 더해야 할 그룹이 이미 존재함
		BATTLE_RECEIVED_BATTLE_HISTORY_IS_WRONG = 614,			// 선물(전투 기록)이 잘못됨
		BATTLE_RECEIVED_BATTLE_IS_DB_WORKING	= 615,			// 선물(전투기록) DB 작동중
		BATTLE_HISTORY_ENCODE_FAIL				= 616,			// 전투 기록 인코드 실패
		BATTLE_HISTORY_IS_NOT_EXIST				= 617,			// 배틀 기록이 존재하지 않음.
		BATTLE_PVP_TARGET_IS_WAITING            = 618,          // 공격 하려는 대상이 대기중
		/// <summary>
		/// Implicit from here: 619, one past BATTLE_PVP_TARGET_IS_WAITING, continuing to 639 at the
		/// end of the block. Blank lines between groups do not skip numbers.
		/// </summary>
		BATTLE_PVP_SIEGE_ALREADY_REVENGE		,				// 이미 복수상태인 유저 공격이다.
		BATTLE_PVP_SIEGE_REVENGE_USER_NOT_EXIST	,				// 원수 유저가 존재하지 않음
		BATTLE_PVP_SIEGE_REVENGE_TARGET_LOGINED	,				// 복수하려는 사람이 로그인 상태이다
		BATTLE_PVP_SIEGE_REVENGE_TARGET_HAVE_SHILED,            // 복수하려는 사람이 쉴드를 가지고 있다
		BATTLE_PVP_SIEGE_REVENGE_GET_TARGET_FAIL,               // 복수하려는 사람을 종될수 없음

		/// <summary>
		/// Implicit value 624.
		/// </summary>
		BATTLE_SEARCH_DATA_NOT_EXIST,							// 전투 검색의 데이터가 없다
		BATTLE_SEARCH_KEY_IS_EMPTY,								// 전투 검색의 키가 비엇다
		BATTLE_SEARCH_STAGE_LOCKED,								// 전투화면 스테이지 구매하지않아서 잠겨있음
		BATTLE_SEARCH_COMMANDER_DATA_IS_NOT_EXIST,				// 전투에서 지휘관의 데이터가 없음(정상과정에서는 발생하면안됨)

		/// <summary>
		/// Implicit value 628.
		/// </summary>
		BATTLE_ROOM_CREATE_INSERT_TO_BUFFER_FAIL,				// 버퍼에다가 배틀룸 인서트가 실패했음.
		BATTLE_CANT_SEND_REPLAY_BECAUSE_NOT_EXIST_HISTORY,		// 해당 배틀이 존재하지않음
		BATTLE_PVP_HISTORY_DB_WORKING,							// PVP HISTORY DB 작동중

		/// <summary>
		/// Implicit value 631.
		/// </summary>
		BATTLE_CANT_START_BECAUSE_NOT_FRIEND_BATTLE,			// 친구 배틀 대상이 아니라서 공격에 들어갈 수 없어.

		BATTLE_PVP_FIND_USER_NOT_EXIST,							// 해당 유저가 존재하지 않음

		/// <summary>
		/// Implicit value 633. This is a different member from NOT_EXIST_BATTLESERVER (25) in the
		/// user block.
		/// </summary>
		BATTLE_SERVER_NOT_EXIST,								// 아직 배틀서버의 설정이 해당 유저를 튕기지 않음
		BATTLE_SEND_PACKET_START_TO_DEFENDER_NOT_EXIST_ROOM,	// 방어자에게 BATTLE_ROOM_START 패킷 보내려는데 해당 방이 더이상 없는 상황임.

		/// <summary>
		/// Implicit value 635.
		/// </summary>
		BATTLE_PVP_DATA_SAVED_FORMATION_NOT_EXIST,				// 전투를 한 데이터에 해당 오브젝트와 연동되는 포메이션이 없음.
		BATTLE_PVP_DATA_SAVED_ITEM_SLOT_INDEX_IS_WRONG,			// 해당 아이템 인덱스가 올바르지 않음
		BATTLE_PVP_DATA_SAVED_ITEM_NOT_EXIST,					// 해당 아이템의 SRL이 존재하지 않음

		/// <summary>
		/// Implicit value 638. BATTLE_CANT_USE_SKILL_BECAUSE_SOMETHING_WRONG is 639, the last
		/// battle code.
		/// </summary>
		BATTLE_CANT_USE_SKILL_BECAUSE_HAVE_COOLTIME,			// 스킬 사용 불가 실패. 쿨타임이 아직 충분하지 않음.
		BATTLE_CANT_USE_SKILL_BECAUSE_SOMETHING_WRONG,			// 스킬 사용(Set) 요청이 옳바르지 않음
		#endregion

		#region Research Error
		RESEARCH_ERROR_BEGIN					= 700,			
		RESEARCH_NOT_EXIST_ACADEMY				= 701,			// 연구 시설이 없음
		RESEARCH_NOT_EXIST_DATA					= 702,			// 해당 연구 데이터를 찾을 수 없음
		RESEARCH_LEVEL_1_MUST_BE_COMPLETED		= 703,			// 레벨 1 연구가 완료되지 않음
		RESEARCH_BEFORE_RESEARCH_NOT_COMPLETED	= 704,			// 이전의 연구가 완료되지 않음
		RESEARCH_ACADEMY_LEVEL_TOO_LOW			= 705,			// 연구소의 레벨이 낮음. 해당 연구 레벨까지 연구소 레벨을 올려야 함.
		RESEARCH_LEVEL_IS_MAX					= 706,			// 이미 연구레벨이 최대임
		RESEARCH_DB_WORKING_NOW					= 707,			// 연구 DB 작동중
		RESEARCH_ID_EQUAL_CURRENT_GROUP			= 708,			// Request ID 값이 Current Group 값과 동일함
		RESEARCH_ALREADY_COMPLETED				= 709,			// 이미 연구 그룹 리딩이 완료된 유저
		RESEARCH_REQUESTED_ID_OVER_NEXT_GROUP_ID = 710,			// REQUEST ID가 NEXT GROUP ID 보다 큼
		RESEARCH_NOT_EXIST						= 711,			// 해당 값의 연구 데이터가 없음
		RESEARCH_CANT_BOOST_WHEN_TIME_ENDED		= 712,			// 연구 부스트 할 수 없음, 시간 넘어감
		RESEARCH_CANT_CANCEL_WHEN_TIME_ENDED	= 713,			// 연구 캔슬 할 수 없음, 시간 넘어감
		RESEARCH_CURRENT_UPDATE_IS_NOT_EXIST    = 714,          // 현재 연구 진행중인 업데이트 정보가 없음
		RESEARCH_NOT_UPDATE_RESEARCH            = 715,          // 해당 데이터로 업데이트 연구를 할 수 없음
		#endregion

		#region PVP_SIEGE
		/// <summary>
		/// Separate from the BATTLE_PVP_SIEGE_* codes 619-623 in the battle block.
		/// </summary>
		PVP_SIEGE_ERROR_BEGIN					= 800,
		PVP_SIEGE_TARGET_NOT_EXIST				= 801,			// 타겟 시즈. 약탈할 대상이 존재하지않음
		PVP_SIEGE_NOT_EXIST_TARGET_USER			= 802,			// 해당 하는 유저의 시즈 대상이 존재하지 않음
		PVP_SIEGE_REMOVE_FAIL					= 803,			// 해당 시즈 대상을 지우는데에 실패했음
		#endregion

		#region Training
		TRAINING_ERROR_BEGIN										= 900,
		TRAINING_THIS_HERO_IS_IN_A_DECK								= 901,	// 이 영웅은 덱에 있습니다.
		TRAINING_THIS_HERO_IS_ALREADY_IN_TRAINING_LIST				= 902,	// 이 영웅은 이미 리스트에 있습니다.
		TRAINING_THIS_STRUCTURE_IS_ALREADY_IN_TRAINING_LIST			= 903,	// 이 영웅의 구조물은 이미 리스트에 있습니다.
		TRAINING_THIS_HERO_NOT_EXIST_IN_TRAINING_LIST				= 904,	// 이 영웅은 트레이닝 리스트에 없습니다.
		TRAINING_THIS_STRUCTURE_NOT_EXIST_IN_TRAINING_LIST			= 905,	// 이 건물은 트레이닝 리스트에 없습니다.
		TRAINING_CLIENT_AND_SERVER_STRUCTURE_NOT_SMAE				= 906,	// 클라이언트와 서버의 건축물(Training Center)이 다릅니다.
		TRAINING_THIS_STRUCTURE_NOT_TRAINING_CENTER					= 907,	// 해당 구조물이 Training Center가 아닙니다.
		TRAINING_EXP_EMPTY											= 908,	// 경험치가 0입니다.
		TRAINING_COMMANDER_DATA_NOT_EXIST							= 909,	// 커맨더 데이터가 없어서 트레이닝 실패
		#endregion

		#region Shop Error
		SHOP_ERROR_BEGIN					= 1000,
		SHOP_DATA_NOT_EXIST					= 1001,
		SHOP_PACKAGE_DATA_NOT_EXIST			= 1002,
		SHOP_PRODUCT_DATA_NOT_EXIST			= 1003,
		SHOP_TICKET_BUYING_COUNT_MAX		= 1004,			// 한 계열 티켓 구매 맥스
		SHOP_ENTRY_TICKET_COUNT_MAX         = 1005,         // 입장권(스크롤)이 맥스임 
		SHOP_KEY_DATA_IS_NOT_EXIST         = 1006,          // 해당 사용키에 해당하는 데이터가 존재하지 않음
		SHOP_PURCHASE_DATA_IS_NOT_EXIST       = 1007,      // 인앱 결재 웹서버에서 옴 데이터가 존재하지 않음
		SHOP_SIGNATURE_DATA_IS_NOT_EXIST = 1008,            // 시그니처 데이터가 없음
		SHOP_WEB_PURCHASE_CHECK_FAIL = 1009,
		SHOP_START_IN_APP_FAIL_BECAUSE_DOING_BATTLE = 1010, // 인앱결재를 시작했는데 배틀중이었음. 인앱결재의 대상이 부적합하여 시작 실패함.
		SHOP_CANT_BUY_CUSTOM_RESOURCE_BECAUSE_RT_IS_GEM = 1011, // 커스텀 자원(입장권, 상자)는 젬으로 구매 불가.
		#endregion

		#region Piece Error
		PIECE_ERROR_BEGIN					= 1100,
		PIECE_NOT_EXIST_ITEM				= 1101,			// 해당 아이템이 존재하지 않음
		PIECE_DATA_NOT_EXIST				= 1102,			// 해당 도안 데이터가 존재하지 않음
		PIECE_TYPE_STRUCTURE_NOT_EXIST		= 1103,			// 해당 타입의 건물이 존재하지 않음
		PIECE_STRUCTURE_LEVEL_IS_LOW		= 1104,			// 해당 타입의 건물의 레벨이 만들 수 있을 만큼 레벨이 높지 않음
		PIECE_NOT_ENOUGH_COUNT				= 1105,			// 해당 수량에 id가 없음
		PIECE_WRONG_PIECE_TYPE				= 1106,			// 잘못된 아이템 타입임
		PIECE_CREATE_ITEM_FAIL				= 1107,			// 아이템 생성 실패
		PIECE_RESULT_HERO_DATA_IS_NULL		= 1108,			// 도안 생성 후 영웅 데이터가 NULL 임
		PIECE_DB_WORKING					= 1109,			// DB 작동 중
		#endregion

		#region Rune Error
		RUNE_ERROR_BEGIN						= 1200,
		RUNE_ITEM_NOT_EXIST						= 1201,			// 해당 룬이 존재하지 않음
		RUNE_DB_WORKING							= 1202,			// 룬 테이블 작동중
		RUNE_ITEM_DB_WORKING					= 1203,			// 다른 테이블 작동중 (아이템, 도안)
		RUNE_NOT_EXIST_WIZARD_TOWER				= 1204,			// 아스파이어 타워가 존재하지 않음
		RUNE_NOT_EXIST_ITEM_DATA				= 1205,			// 해당 아이템의 데이터가 존재하지 않음
		RUNE_CANT_EQUIP_BECAUSE_ITEM_IS_NOT_RUNE = 1206,		// 룬 타입이 아닌 아이템이니 장착 불가
		RUNE_CANT_EQUIP_BECAUSE_TOWER_LEVEL_TOO_LOW = 1207,		// 타워 레벨이 낮아서 룬 장착 개수 슬롯을 올리지 못함
		#endregion

		#region Ranking Error
		RANKING_ERROR_BEGIN									= 1300,
        RANKING_BATTLE_TYPE_IS_WRONG						= 1301,			// 요청된 Battle Type 값이 잘못됨
		RANKING_DB_WORKING									= 1302,			// DB 작동중
        #endregion

        #region Tutorial
        TUTORIAL_ERROR_BEGIN                                = 1400,
        TUTORIAL_GRADE_OVER                                 = 1401,          // 요청된 튜토리얼 등급이 오버됨
        TUTORIAL_ALREADY_COMPLETED_GRADE                    = 1402,         // 이미 완료된 튜토리얼 등급
        TUTORIAL_STEP_IS_WRONG                              = 1403,                 // 튜토리얼의 스텝이 잘못됨
        #endregion

        #region Achievement
        ACHIEVEMENT_ERROR_BEGIN                             = 1500,
        ACHIEVEMENT_GROUP_IS_WRONG                          = 1501,         // 해당 그룹에 대한 목표가 종료하지 않았음
        ACHIEVEMENT_CANT_GET_REWARD                         = 1502,         // 해당 목표에 대한 리워드를 얻을 수 없음
        ACHIEVEMENT_GET_REWARD_FAIL                         = 1503,         // 리워드 획득에 실패함
        #endregion

        #region Get User's Structure
        GET_USERS_STRUCTURE_ERROR_BEGIN                     = 1600,
        GET_USERS_STRUCTURE_SEND_CSN_IS_WRONG               = 1601,         // 파라미터로 보낸 csn이 일치하지 않음
        GET_USERS_TARGET_USER_DROP_OUT                      = 1602,         // 대상 유저가 서비스 탈퇴함
        #endregion

        #region Deck Error
        DECK_ERROR_BEGIN                                    = 1700,
        DECK_WRONG_DECK_NUMBER                              = 1701,         // 올바르지 않은 덱 번호임 
        #endregion

        #region Friend
        FRIEND_ERROR_BEGIN                                  = 1800,
        FRIEND_DB_WORKING                                   = 1801,         // 친구 DB 작동중
        FRIEND_CANT_SEND_BECAUSE_FRIEND_NOT_EXIST           = 1802,         // 잘못된 친구 Id
        FRIEND_CANT_RECEIVE_BECAUSE_FLAG_IS_OFF             = 1803,         // 선물 받을 수 없음, 선물 받기 허용 안됨
        FRIEND_CANT_RECEIVE_BECAUSE_COUNT_IS_MAX            = 1804,         // 선물 받을 수 없음, 선물 받기 수량 초과
        FRIEND_CANT_SEND_BECAUSE_ALREADY_SEND_GIFT          = 1805,         // 이미 선물 보낸 사람
        FRIEND_INVITATION_COUNT_IS_MAX_PER_DAY              = 1806,         // 하루동안 보낼 수 있는 모든 요청을 보냈습니다.
        FRIEND_MAX_INVITATION_COUNT                         = 1807,         // 더이상 요청 리스트에 추가할 수 없습니다.
        FRIEND_ALREADY_EXIST_IN_LIST                        = 1808,         // 이미 같은 사용자가 리스트에 있습니다.
        FRIEND_REQUEST_EXIST_IN_LIST                        = 1809,         // 요청 리스트에 이미 추가되어 있습니다.
        FRIEND_MAX_FRIEND_COUNT                             = 1810,         // 더이상 친구를 추가하실 수 없습니다.
        FRIEND_SEARCH_STRING_COUNT_TOO_LOW                  = 1811,         // 입력한 문자열이 너무 적습니다.
        FRIEND_TARGET_HAVE_MAX_FRIEND                       = 1812,         // 회원님을 선택하신 유저는 더이상 친구를 추가할 수 없습니다,.
        FRIEND_REQUEST_NOT_EXIST_IN_LIST                    = 1813,         // 요청 리스트에 없는 사람입니다.
        FRIEND_SEARCH_STRING_COUNT_TOO_MANY                 = 1814,         // 입력한 문자열이 너무 많습니다.
        FRIEND_NOT_EXIST_IN_LIST                            = 1815,         // 요청 리스트에 없는 사람입니다.
        FRIEND_CANT_REQUEST_TO_SELF                         = 1816,         // 나 자신에게 요청할 수 없음
        FRIEND_NOT_ONLINE                                   = 1817,         // 친구가 오프라인임
        FRIEND_PVP_MATCH_REQUEST_TIME_OVER                  = 1818,         // 대전이 가능한 시간이 아님
        FRIEND_ALREADY_SEND_PVP_MATCH_REQUEST               = 1819,         // 이미 대전 요청을 보낸 상태
        FRIEND_FRIEND_ALREADY_SEND_PVP_MATCH_REQUEST        = 1820,         // 상대방이 이미 대전 요청중임
        FRIEND_ALREADY_RECEIVED_PVP_MATCH_REQUEST           = 1821,         // 이미 어떤 친구로부터 대전의 요청을 받았음. 즉 바로 수락하지 않으면 매칭되지 않음
        FRIEND_PVP_REQUEST_SENDER_IS_NOT_SAME               = 1822,         // 대전 수락, 거절 요청의 소스가 잘못됨
        FRIEND_PVP_REQUEST_SENDER_REJECT                    = 1823,         // 거절한 유저가 거절의 요청을 보냄
        FRIEND_NOT_EXIST_REQUEST                            = 1824,         // 처리할 요청이 없음(Batch에서 처리했거나 상대방이 거절함)
        FRIEND_ALREADY_DOING_PVP_CONTROL                    = 1825,         // 이미 친구대전 중임
        FRIEND_USER_EXIST_IN_BATTLE_SERVER                  = 1826,         // 배틀 서버에 이미 존재함
        FRIEND_PVP_CONTROL_END_BECAUSE_TOO_LONG             = 1827,         // 상대방이 너무 오랫동안 미응답
        FRIEND_PVP_CONTROL_END_BECAUSE_GIVE_UP              = 1828,         // 상대방이 기권함
        FRIEND_USER_NOT_EXIST_IN_BATTLE_SERVER              = 1829,         // 배틀 서버에 존재하지 않음
        FRIEND_USER_ALREADY_REMOVED                         = 1830,         // 이미 친구 사이가 아님
        #endregion
        #region Coupon
        COUPON_ERROR_BEGIN                                  = 1900,
        COUPON_CODE_IS_INVALID                              = 1901,         // 쿠폰코드가 유효하지 않음
        COUPON_CODE_IS_NOT_EXIST                            = 1902,         // 쿠폰 코드가 시스템에 존재하지 않음 
        COUPON_CODE_SIZE_IS_WRONG                           = 1903,         // 쿠폰 코드의 크기가 잘못되었음
        COUPON_CODE_IS_USED                                 = 1904,         // 이미 쿠폰이 사용됨
        COUPON_CODE_ALREADY_RECEIVED                        = 1905,         // 이미 해당 쿠폰을 수령함
        COUPON_CODE_NOT_EXIST_COUPON_TYPE_DATA              = 1906,         // 해당 쿠폰 타입에 대한 정보가 존재하지 않음
        COUPON_CODE_ALREADY_RECEIVED_SAME_TYPE              = 1907,         // 이미 같은 타입에 대한 사항을 수행함(방문하기 보상)
        #endregion

        #region Mail
        MAIL_ERROR_BEGIN                                    = 2000,
        MAIL_NOT_FOUND                                      = 2001,         // 메일을 찾을 수 없음
        MAIL_DB_WORKING_NOW                                 = 2002,         // 메일 DB 작업중
        MAIL_PRESENTID_IS_ZERO                              = 2003,         // 받을게 없음
        #endregion

        #region PVP Control
        /// <summary>
        /// These 2101-2106 codes are separate from the friend PvP match codes 1818-1829.
        /// </summary>
        PVP_CONTROL_BEGIN                                   = 2100,
        PVP_CONTROL_ALREADY_IN_WAIT_FOR_INTO_LIST           = 2101,         // 이미 입장 대기 리스트에 있음.
        PVP_CONTROL_NOT_EXIST_IN_WAIT_FOR_INTO_LIST         = 2102,         // 입장 대기 리스트에 없음(로비 입장이 됨.)
        PVP_CONTROL_ALREADY_IN_WAIT_FOR_MATCHING_LIST       = 2103,         // 이미 매칭 대기 리스트에 있음.
        PVP_CONTROL_ENTER_INTO_LOLBBY_TIMEOVER              = 2104,         // 로비 입장 타임오버
        /// <summary>
        /// Per their descriptions, ON and OFF report lobby entry state rather than a failure. A
        /// check that treats every value but SUCCESS as an error would misread them.
        /// </summary>
        PVP_CONTROL_LOBBY_ENTRY_FLAG_ON                     = 2105,         // PvP ControlManager : Lobby 입장 가능한 상태
        PVP_CONTROL_LOBBY_ENTRY_FLAG_OFF                    = 2106,         // PvP ControlManager : Lobby 입장 불가능한 상태
        #endregion

        #region Treasure Box
        TREASURE_BOX_BEGIN                                  = 2200,
        TREASURE_BOX_DATA_NOT_EXIST                         = 2201,         // 보물상자 데이터가 존재하지 않음
        TREASURE_BOX_DATA_REWARD_PIECE_CREATE_FAIL          = 2202,         // 보물상자 보상중 도안 데이터 생성실패
        TREASURE_BOX_DATA_REWARD_RUNE_CREATE_FAIL           = 2203,         // 보물상자 보상중 룬 데이터 생성실패
        #endregion

        #region UNITY ADS
        UNITY_AD_BEGIN                                      = 2300,
        UNITY_AD_VIEW_ALL_COUNT                             = 2301,         // 유저의 시청수가 한계를 넘어섬.
        #endregion
        #region Cubic
        CUBIC_BEGIN                                         = 2400,
        CUBIC_NOT_EXIST_EQUIP_ITEM                          = 2401,         // 장비 아이템이 없음
        CUBIC_NOT_EXIST_CUBIC_ITEM                          = 2402,         // 큐빅이 존재하지 않음
        CUBIC_NOT_EXIST_EQUIP_ITEM_DATA                     = 2403,         // 장비 아이템의 데이터가 없음
        CUBIC_NOT_EXIST_CUBIC_ITEM_DATA                     = 2404,         // 기존 큐빅의 데이터가 없음
        CUBIC_EQUIP_ITEM_DB_WORKING_NOW                     = 2405,         // 장비 아이템 DB가 작동중
        CUBIC_CUBIC_ITEM_DB_WORKING_NOW                     = 2406,         // 큐빅 DB가 작동중
        CUBIC_CANT_INSERT_BECAUSE_CANT_INSERT_CATEGORY      = 2407,         // 장비 큐빅 카테고리와 장비가 맞지 않음
        CUBIC_CANT_INSERT_BECAUSE_EMPTY_SLOT_NOT_EXIST      = 2408,         // 장비에 비워진 큐빅 슬롯이 없음
        CUBIC_ALREADY_USE_THIS_CUBIC                        = 2409,         // 해당 장비에 이미 장착중인 큐빅임
        CUBIC_REINFORCEMENT_DATA_NOT_EXIST                  = 2410,         // 강화 데이터가 존재하지 않음
        CUBIC_NOT_EXIST_REMOVER_ITEM                        = 2411,         // 큐빅 제거자가 존재하지 않음
        CUBIC_REMOVER_ITEM_DB_WORKING_NOW                   = 2412,         // 큐빅 제거자 DB가 작동중임
        CUBIC_NOT_EXIST_REMOVER_ITEM_DATA                   = 2413,         // 큐빅 제거자 데이터가 존재하지 않음
        CUBIC_IT_IS_NOT_REMOVER_ITEM                        = 2414,         // 큐빅 제거자가 아님
        CUBIC_CANT_INSERT_BECAUSE_SLOT_IS_OVER              = 2415,         // 최대 큐빅 슬롯을 넘었음
        #endregion

        #region Connect FaceBook
        CONNECT_FACEBOOK_BEGIN                              = 2500,
        CONNECT_FACEBOOK_ALREADY_CONNECTED_ID               = 2501,         // 이미 연결된 id임
        CONNECT_FACEBOOK_WEB_VERIFY_FAIL                    = 2502,         // 웹 검증 실패
        CONNECT_FACEBOOK_ID_IS_SAME                         = 2503,         // 동일한 ID임
        CONNECT_FACEBOOK_ALREADY_CONNECTED_FACEBOOK_ID      = 2504,         // 이미 연결된 id임(페이스북)
        #endregion

        #region Connect Device
        CONNECT_DEVICE_BEGIN                                = 2600,
        CONNECT_DEVICE_ID_IS_SAME                           = 2601,         // 동일한 ID임
        CONNECT_DEVICE_NOT_EXIST_CODE                       = 2602,         // 코드가 존재하지 않음
        #endregion

        #region Commuter
        COMMUTER_BEGIN                                      = 2700,
        COMMUTER_NOT_EXIST_DB_DATA                          = 2701,         // 데이터가 존재하지 않음
        COMMUTER_END_DATE                                   = 2702,         // 기간이 아님
        COMMUTER_ALREADY_RECEIVED                           = 2703,         // 이미 받음
        #endregion
        #region Old Inventory Error
        /// <summary>
        /// Outside the 100-step scheme, 50030000 lies far above the other blocks but within the
        /// range of int (max 2,147,483,647), the enum's default underlying type.
        /// </summary>
        INVENTORY_ERROR_CODE_BEGIN                          = 50030000,
        /// <summary>
        /// Same value as INVENTORY_ERROR_CODE_BEGIN, so the same ToString and switch caveats as
        /// ITEM_SUCCESS apply.
        /// </summary>
        INVENTORY_SUCCESS                                   = 50030000,     // 인벤토리 쿼리 성공
        INVENTORY_ERROR                                     = 50030001,     // 인벤토리 쿼리 실패
        INVENTORY_NO_HAVE_ITEM                              = 50030002,     // 아이템이 없음
        #endregion
    }

}
