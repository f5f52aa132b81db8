using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;

public static class Constants
{
	public const string LOADING_TEXTURE_PATH = "ArtAsset/UI/LoadingTexture";
	/// <summary>
	/// The fame and rank icons, "001_peerage" to "012_peerage" and "001_command" to "012_command",
	/// are loaded from this path.
	/// </summary>
	public const string DEFAULT_TEXTURE_PATH = "ArtAsset/UI/NUIAssetsTexture";				// 기본 텍스쳐
	public const string ITEM_ICON_PATH = "ArtAsset/UI/ItemIcon";							// 아이템 아이콘 텍스쳐 경로 
	public const string SKILL_ICON_PATH = "ArtAsset/UI/SkillIcon";							// 스킬 아이콘 텍스쳐 경로 
	public const string HERO_MINI_PORTRAIT_PATH = "ArtAsset/UI/portraitui108";				// 영웅 미니 초상화 텍스쳐 경로 
	public const string HERO_PORTRAIT_PATH = "ArtAsset/UI/Portrait";						// 영웅 초상화 텍스쳐 경로 
	public const string SOLDIER_ICON_PATH = "ArtAsset/UI/SoldierIcon";						// 병종 아이콘 텍스쳐 경로 
	public const string STRUCTURE_ICON_PATH = "ArtAsset/UI/StructureIcon";					// 건물 아이콘 텍스쳐 경로 
	public const string SHOP_PRODUCT_ICON_PATH = "ArtAsset/UI/ResourceIcon";				// 상점 상품 아이콘 텍스쳐 경로 
	
	public const string ARTASSET_UI_BATTLEFIELD_PATH = "ArtAsset/UI/BattleField";

	public const string HERO_BODY_MAT_PATH = "ArtAsset/Character/Hero/ArmorMaterials";		// 영웅 바디 머트리얼 경로 
	public const string SOLDIER_MAT_PATH = "ArtAsset/Character/SoldierMaterials";			// 병사 머트리얼 경로 
	public const string HORSE_MAT_PATH = "ArtAsset/Character/HorseMaterials";				// 말 머트리얼 경로 
	public const string CONSUME_ITEM_MAT_PATH = "ArtAsset/ConsumeMaterials";				// 소모성 아이템 머트리얼 경로 
	public const string STRUCTURE_01_PREFAB_PATH = "ArtAsset/building/territory01/prefab";	// 건물 프리팹 경로 
	public const string STRUCTURE_01_MATERIAL_PATH = "ArtAsset/building/territory01/source/material";	// 건물 머트리얼 경로 
	public const string STRUCTURE_02_PREFAB_PATH = "ArtAsset/building/territory02/prefab";	// 건물 프리팹 경로 
	public const string STRUCTURE_03_PREFAB_PATH = "ArtAsset/building/territory03/prefab";	// 건물 프리팹 경로 
	public const string EFFECT_COMMON_MAT_PATH = "ArtAsset/Effect/CommonMaterials";			// 이펙트 머트리얼 경로 
	public const string EFFECT_COMMON_SOURCE_MAT_PATH = "ArtAsset/Effect/CommonSourceMaterials";			// 이펙트 머트리얼 경로 
	public const string EFFECT_BATTLE_PREFAB_PATH = "ArtAsset/effect/BattlePrefab";			// 이펙트 프리팹 경로

	public const string PREFABS_UI_PATH = "Prefabs/UI";												// UI 프리팹 경로 
	public const string PREFABS_UI_BUTTONSCALEPREFABS_PATH = "Prefabs/UI/ButtonScalePrefabs";												// UI 프리팹 경로 
	public const string PREFABS_UI_POPUPUIWINDOW_PATH = "Prefabs/UIPopupUIWindow";													// 팝업 UI 프리팹 경로 
	public const string PREFABS_UI_NETWORKCHECKER_PATH = "Prefabs/UINetworkChecker";												// NetworkChecker 경로 

	public const string HERO_FACE_PREFAB_PATH = "Prefabs/Character/HeroFace";						// 영웅 얼굴 프리팹 경로 
	public const string ITEM_ARMOR_PREFAB_PATH = "Prefabs/Character/HeroArmor";						// 영웅 장비 프리팹 경로 
	public const string MONSTER_HERO_PREFAB_PATH = "Prefabs/Character/HeroMonsterHero";				// 몬스터용 영웅 프리팹 경로 
	public const string HORSE_PREFAB_PATH = "Prefabs/Character/Horse";								// 말 프리팹 경로 
	public const string ITEM_WEAPON_PREFAB_PATH = "Prefabs/Weapon";									// 영웅 무기 프리팹 경로 
	public const string SOLDIER_MODEL_PREFAB_PATH = "Prefabs/Character/Soldier";					// 병사 프리팹 경로 
	public const string NPC_PREFAB_PATH = "Prefabs/Character/NPC";									// NPC 프리팹 경로 
	public const string CONSUME_ITEM_PREFAB_PATH = "Prefabs/Consume";								// 소모성 아이템 프리팹 경로 
	public const string PREFABS_EFFET_ETC_PATH = "Prefabs/Effect/etc";								// 프리팹 이펙트(etc) 경로 
	public const string PREFABS_EFFET_BATTLE_PATH = "Prefabs/Effect/Battle";						// 프리팹 이펙트(Battle) 경로 
	public const string PREFABS_EFFET_ENVIRONMENT_PATH = "Prefabs/Effect/Environment";				// 프리팹 이펙트(Environment) 경로 

	public const string PREFABS_TERRITORY_ETC_PATH = "Prefabs/Territory/etc";						// 영지 프리팹 경로 
	public const string PREFABS_TERRITORY_NGUI_PATH = "Prefabs/Territory/NGUI";						// 영지 프리팹 경로 
	public const string PREFABS_COMMON_PATH = "Prefabs/Common";													// 공용 프리팹 경로 

	public const string SOUND_BUTTONSOUND_PATH = "Sound/ButtonSound";								// 버튼 사운드 경로 
	public const string SOUND_BATTLESOUND_PATH = "Sound/BattleSound";								// 전투 사운드 경로 
	public const string SOUND_BGMSOUND_PATH = "Sound/BGMSound";										// BGM 사운드 경로 
	public const string SOUND_STRUCTURESOUND_PATH = "Sound/StructureSound";						// 건설 사운드 경로 

	public const string DATA_PATH = "data";							// CSV 경로 
	public const string STRING_DATA_PATH = "stringdata";			// 문자열 데이터 경로 
	public const string CSV_FILE_FOLDER = "Data/";					// CSV 파일 폴더 
	public const string CLASS_CSV_FILENAME = "class";				// 직업
	public const string HERO_CSV_FILENAME = "hero";					// 게임에 사용되는 영웅 정보 
	public const string SOLDIER_CSV_FILENAME = "soldier";			// 게임에 사용되는 병사 정보 
	public const string LEVEL_CSV_FILENAME = "level";				// 영웅의 level 관련 정보 
	public const string SKILL_CSV_FILENAME = "skill";				// 영웅의 스킬 정보 
	public const string SKILL_CLIENT_FILENAME = "skill_client";		// 클라이언트의 스킬 정보 
	public const string ITEM_CSV_FILENAME = "item";					// 장비 아이템 정보
	public const string ITEM_TYPE_CSV_FILENAME = "item_type";		// 아이템 분류 정보
	public const string CONSUME_ITEM_CSV_FILENAME = "consume_item";	// 소모성 아이템 정보 
	public const string MONSTER_HERO_CSV_FILENAME = "monster_hero";	// 몬스터용 영웅 정보
	public const string MONSTER_SOLDIER_CSV_FILENAME = "monster_soldier";	// 몬스터용 병사 정보
	public const string BATTLE_TITLE_CSV_FILENAME = "DATA_battle_title"; //전투씬에서 데이터참조하기 위한 CSV
	public const string BATTLE_DIALOGUE_CSV_FILENAME = "DATA_battle_dialogue"; //전투씬에서 데이터참조하기 위한 CSV
	public const string BATTLE_FORMATION_CSV_FILENAME = "DATA_battle_formation"; //전투씬에서 데이터참조하기 위한 CSV
	public const string BATTLE_MAP_CSV_FILENAME = "DATA_battle_map"; //전투씬에서 데이터참조하기 위한 CSV
	public const string BATTLE_MAP_NAME_CSV_FILENAME = "DATA_battle_MapName";
	public const string BATTLE_MAP_TYPE_CSV_FILENAME = "DATA_battle_MapType";
	public const string BATTLE_NPC_NAME_CSV_FILENAME = "DATA_battle_NPCName";
	public const string BATTLE_NPC_RANK_CSV_FILENAME = "DATA_battle_NPCRank";
	public const string BATTLE_REWARD_CSV_FILENAME = "DATA_battle_reward";
	public const string RESEARCH_CSV_FILENAME = "research";			// 리서치 
	public const string STRUCTURE_CSV_FILENAME = "structure";		// 건물 
	public const string STRUCTURE_TYPE_CSV_FILENAME = "structure_type";	// 건물타입 
	public const string STRUCTURE_START_CSV_FILENAME = "starting_structure3";	// 시작용 건물과 NPC건물.
	/// <summary>
	/// CalculateItemEnchantCost reads this at row enchantCount + 1, in the PRICE_PERCENT column.
	/// </summary>
	public const string ITEM_REINFORCE_PRICE_PERCENT = "item_reinforce_price_percent";	// 아이템 강화 수수료 %
	public const string ITEM_REINFORCE_SUCCESS_PERCENT = "item_reinforce_success_percent";	// 아이템 강화 성공 %
	public const string HERO_REINFORCE_PRICE_PERCENT = "hero_reinforce_price_percent";		// 영웅 강화 수수료 %
	public const string HERO_REINFORCE_SUCCESS_PERCENT = "hero_reinforce_success_percent";	// 영웅 강화 성공 %
	public const string SOLDIER_INCREASEMAX_PRICE_PERCENT = "soldier_increaseMax_price_percent";	// 병사 최대치 증가 수수료 %
	public const string RESEARCH_AMOUNT_PERCENT = "research_amount_percent";	// 연구대상의 최대곱치 %
	public const string ATTACK_TYPE_CSV_FILENAME = "attackType";	// 공격타입.
	/// <summary>
	/// Besides the steal bonus, this table gives the fame thresholds (HONOR) and the rank name ids
	/// (RANK_NAME_ID), one per row.
	/// </summary>
	public const string PVP_SIEGE_STEAL_BONUS = "pvp_siege_stealbonus";
    public const string PVP_DUAL_STEAL_BONUS = "pvp_dual_stealbonus";
    /// <summary>
    /// Besides the steal bonus, this table gives the battle-power thresholds (BATTLEPOINT) and the
    /// rank name ids (RANK_NAME_ID), one per row.
    /// </summary>
    public const string PVP_CONTROL_STEAL_BONUS = "pvp_control_stealbonus";
    public const string STRUCTURE_CATLE_LEVEL_FILENAME = "castle_level";	//건물 설비 수용량, 배치 제어

	public const string INN_CSV_FILENAME = "inn";		// 여관
	public const string INN_SHOP_CSV_FILENAME = "inn_shop";	// 여관샵
	public const string AI_SIEGE_CSV_FILENAME = "AI_siege";	// AI 오토 진영
	public const string AI_FIELD_CSV_FILENAME = "AI_field";	// AI 야전 진영

	public const string STRUCTURE_NPC_STRUCTURE = "NPCstructure";	// NPC 건물 정보 

	public const string HERO_STAGE_FILENAME = "herostage";	// 영웅 스테이지 정보 
	public const string HERO_STAGE_TALK_FILENAME = "herostage_talk";	// 영웅 스테이지 대화 정보 
	public const string DATA_SIEGE_FORMATION = "DATA_siege_formation";	// 인카운터1, 2, 3 편성.
	public const string DATA_SIEGE_POSITION = "DATA_battle_position";	// 기둥공성시 계산에 필요한 기둥 위치정보.
	public const string STARTING_STRUCTURE_BATTLE_FILENAME = "starting_structure_battleTest_Lv1";	// 전투씬 시작시 건물 정보 파일

	public const string PIECE_CSV_FILENAME = "piece";				// 조각 정보
	public const string SHOP_CSV_FINENAME = "shop";					// 상점 정보 
	public const string SHOP_PRODUCT_CSV_FINENAME = "shop_product";	// 상점 상품 정보 
	public const string RUNE_CSV_FILENAME = "rune";					// 문양
	public const string COMMANDER_CSV_FILENAME = "commander";		// 지휘관
	public const string KEY_CSV_FILENAME = "key";					// 인박스 키

	public const string PVP_SIEGE_COMPENSATE = "pvp_siege_compensate";					//패배 보상
	public const string PVP_DUAL_COMPENSATE = "pvp_dual_compensate";					//패배 보상
	public const string PVP_CONTROL_COMPENSATE = "pvp_control_compensate";					//패배 보상

	public const string TUTORIAL_TALK_FILENAME = "tutorial_dialogue";					//튜토리얼 대화 정보.

	public const string DAILY_QUEST_CSV_FILE = "daily_quest"; // 일일퀘스트
	public const string ACHIEVEMENT_CSV_FILE = "achievement";	//업적.
	/// <summary>
	/// PopupErrorMSG and PopupErrorLineMSG read this table by error code, in the TEXT_KR_ID column.
	/// </summary>
	public const string ERRORCODE_CSV_FILE = "errorcode";	// 에러코드 텍스트.
	public const string TIP_CSV_FILE = "tip";	// 로딩시 팁.

	public const string PROHIBITED_WORDS = "prohibited_words";	// 금지어.

	public const string CUBIC_FILENAME = "cubic_item";	// 결정체.
	public const string CUBIC_REINFORCEMENT_FILENAME = "cubic_reinforcement";	
	public const string TRAP_FILENAME = "trap";	// 함정.

	public const string TIMER_EVENT_FILENAME = "timer_event";	// 타이머 이벤트
	public const string DAILY_GIFT_FILENAME = "daily_gift";	// 매일 선물 아이템

	public const string CONTENTS_CONTROLL_FILENAME = "contents_controll";	// 컨텐츠 제어
	
	public const int MONSTER_HERO_FIRST_ID = 20000000;		// 몬스터용 영웅 id 시작 번호 
	public const int MONSTER_SOLDIER_FIRST_ID = 30000000;	// 몬스터용 병사 id 시작 번호 
	public const int RESEARCH_COST = 20;					// 리서치 비용 
	/// <summary>
	/// This is also the price above which CalculateItemPrice and CalculateItemEnchantCost round
	/// down to hundreds.
	/// </summary>
	public const int TIME_SECOND_PER_MINUTE = 60;
	public const int TIME_MINUTE_PER_HOUR = 60;
	public const int POPUP_WINDOW_START_DEPTH = 100;		// 팝업 윈도우 시작 뎁스 
	public const int FAIL_BONUS = 5;						// 실패시 보너스 성공 수치 
	public const int CONSUME_ITEM_FIRST_ID = 10080000;		// 소모성 아이템 시작 번호 
	public const int PIECE_ITEM_FIRST_ID = 50000000;		// 조각 시작 번호 
	public const int RUNE_ITEM_FIRST_ID = 60000000;			// 문양 시작 번호 
	public const int CUBIC_ITEM_FIRST_ID = 70001000;			// 결정체 시작 번호 
	public const int GEM_COUNT_TIME = 60;					// 아이템 조각 획득시 보석 지급 시간 (60/n 시간)
	/// <summary>
	/// This is also the thousands divisor in ConvertCommaNnumber.
	/// </summary>
	public const int MIX_MANASTONE_COST = 1000;				// 만스톤 조합 비용 
	public const int HERO_QUEST_COST = 1;					// 영웅 퀘스트 비용 

	public const int MAX_TUTORIAL_STEP = 12;				// 튜토리얼 최대 단계 수 
	public const int MAX_PRESENT_COUNT = 20;				// 선물하기 최대 횟수
	public const int MAX_INVITE_COUNT = 20;					// 초대하기 최대 횟수
	public const int MAX_USER_LEVEL = 80;					// 작전 레벨 최대 값
	public const float RANK_VAL_TO_GOLD = 0.1f;					// 1랭크 당 추가되는 보상 골드 비율
	public const float RANK_VAL_TO_MANASTONE = 0.05f;		// 1랭크 당 추가되는 보상 마나석 비율
	public const float BATTLE_REWARD_EXP_TIME = 2.0f;		// 전투 종료 후 실제 출력까지의 시간

	public const float RESOLUTION_WIDTH = 16;													// 해상도 가로 
	public const float RESOLUTION_HEIGHT = 9;													// 해상도 세로

	public const string DISCONNECTED_SERVER_MSG = "서버 연결에 실패했습니다!";
	public const string CHECK_ALIVE_MSG = "똑똑!!..계신가요??";
	public const string CLIENT_VERSION_IS_NOT_SAME = "클라이언트가 최신버전이 아닙니다.\n 업데이트를 해주세요.";
	public const string CHARACTER_CREATE_ALREADY_EXIST = "이미 존재하는 이름입니다.\n 다른 이름으로 시도해주세요.";
	public const string CANT_LOGIN_PVP_TARGETED = "누군가 영주님의 영지에 쳐들어왔어요!\n 전투가 끝날 때까지 로그인할 수 없습니다.";
	public const string SERVER_IS_DOWN = "서버가 점검중입니다.";
	public const string CONNECT_TO_SERVER = "서버에 접속중입니다.";
	public const string CONNECT_TO_SERVER_COMPLETED = "접속이 완료되었습니다.";
	public const string ACCOUNT_IS_DROP_OUT = "이미 탈퇴한 계정입니다.\n 다시 가입하려면 하루를 기다리셔야 합니다.";
	public const string VIEW_DEFENDING = "현재 영지 방어중입니다.\n 방어현황 보러 가기";

	#region 색.

	/// <summary>
	/// These are static fields rather than const, because Color is a struct.
	/// </summary>
	public static Color DEFAULT_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public static Color DISABLE_COLOR = new Color(150.0f / 255.0f, 150.0f / 255.0f, 150.0f / 255.0f, 1.0f);

	public static Color SOLDIER_TYPE_COLOR = new Color(33.0f / 255.0f, 22.0f / 255.0f, 16.0f / 255.0f);
	public static Color NEGATIVE_COLOR = new Color(244.0f / 255.0f, 66.0f / 255.0f, 18.0f / 255.0f);
	public static Color OVER_POSITIVE_COLOR = new Color(182.0f / 255.0f, 233.0f / 255.0f, 26.0f / 255.0f);
	public static Color POSITIVE_COLOR = new Color(193.0f / 255.0f, 245.0f / 255.0f, 27.0f / 255.0f);
	public static Color ENCHANT_COLOR = new Color(255.0f / 255.0f, 220.0f / 255.0f, 26.0f / 255.0f);
	public static Color OVER_ENCHANT_COLOR = new Color(84.0f / 255.0f, 220.0f / 255.0f, 255.0f / 255.0f);

	// 핑 관련 색 
	public static Color PING_LOW_GRADIENT_UP_COLOR 	= new Color( 255.0f  /255.0f, 185.0f / 255.0f,  46.0f / 255.0f, 1.0f );
	public static Color PING_LOW_GRADIENT_DOWN_COLOR = new Color( 244.0f / 255.0f,  135.0f / 255.0f,  28.0f / 255.0f, 1.0f );
	public static Color PING_LOW_OUTLINE_COLOR 		= new Color( 91.0f / 255.0f,  28.0f / 255.0f, 0.0f, 1.0f );
	
	public static Color PING_VERY_LOW_GRADIENT_UP_COLOR 	= new Color( 245.0f / 255.0f, 27.0f / 255.0f, 8.0f / 255.0f, 1.0f );
	public static Color PING_VERY_LOW_GRADIENT_DOWN_COLOR = new Color( 244.0f / 255.0f, 24.0f / 255.0f,  6.0f / 255.0f, 1.0f );
	public static Color PING_VERY_LOW_OUTLINE_COLOR 		= new Color( 96.0f / 255.0f,  18.0f / 255.0f,  3.0f / 255.0f, 1.0f );

	public static Color RANK_LESS_GRADIENT_UP_COLOR = new Color( 255.0f / 255.0f, 155.0f / 255.0f, 30.0f / 255.0f, 1.0f );
	public static Color RANK_LESS_GRADIENT_DOWN_COLOR = new Color( 220.0f / 255.0f,  55.0f / 255.0f, 5.0f / 255.0f, 1.0f );

	#endregion
	
	public static List<Color> ELEMENTAL_COLOR_LIST = null;
	public static List<string> ELEMENTAL_TYPE_NAME_LIST = null;
	public static List<int> ELEMENTAL_TYPE_NAME_ID_LIST = null;		// 속성 아이디.

	private static List<long> _fameList = null;
	private static List<Texture2D> _fameTextureList = null;
	private static List<long> _rankList = null;
	private static List<Texture2D> _rankTextureList = null;

	/// <summary>
	/// The three elemental lists are parallel, so one index means the same element in each, and
	/// index 0 means none. Add or reorder entries in all three together.
	/// </summary>
	static Constants()
	{
		ELEMENTAL_COLOR_LIST = new List<Color>();
		ELEMENTAL_TYPE_NAME_LIST = new List<string>();
		ELEMENTAL_TYPE_NAME_ID_LIST = new List<int>();

		ELEMENTAL_COLOR_LIST.Add(Color.white);								// 없음.
		ELEMENTAL_COLOR_LIST.Add(new Color(251.0f / 255.0f, 152.0f / 255.0f, 5.0f / 255.0f));					// 충격.
		ELEMENTAL_COLOR_LIST.Add(new Color(254.0f / 255.0f, 245.0f / 255.0f, 173.0f / 255.0f));					// 신성.
		ELEMENTAL_COLOR_LIST.Add(new Color(252.0f / 255.0f, 76.0f / 255.0f, 76.0f / 255.0f));					// 불.
		ELEMENTAL_COLOR_LIST.Add(new Color(167.0f / 255.0f, 254.0f / 255.0f, 254.0f / 255.0f));					// 얼음.
		ELEMENTAL_COLOR_LIST.Add(new Color(254.0f / 255.0f, 254.0f / 255.0f, 163.0f / 255.0f));                 // 뇌전.

		ELEMENTAL_TYPE_NAME_LIST.Add("없음");												// 없음.
		ELEMENTAL_TYPE_NAME_LIST.Add("충격");												// 충격.
		ELEMENTAL_TYPE_NAME_LIST.Add("신성");												// 신성.
		ELEMENTAL_TYPE_NAME_LIST.Add("불");													// 불.
		ELEMENTAL_TYPE_NAME_LIST.Add("얼음");												// 얼음.
		ELEMENTAL_TYPE_NAME_LIST.Add("뇌전");                                               // 뇌전.

		// These are the text ids for the element names. They must keep the same order as the
		// colour and name lists above.
		ELEMENTAL_TYPE_NAME_ID_LIST.Add( 140 );												// 없음.
		ELEMENTAL_TYPE_NAME_ID_LIST.Add( 209 );												// 충격.
		ELEMENTAL_TYPE_NAME_ID_LIST.Add( 211 );												// 신성.
		ELEMENTAL_TYPE_NAME_ID_LIST.Add( 118 );												// 불.
		ELEMENTAL_TYPE_NAME_ID_LIST.Add( 212 );												// 얼음.
		ELEMENTAL_TYPE_NAME_ID_LIST.Add( 213 );                                             // 뇌전.
	}
	
	/// <summary>
	/// This returns the first DescriptionAttribute text of the enum member, or else its ToString. T
	/// is not used. A non-enum value throws ArgumentException, and a null value fails at GetType.
	/// </summary>
	public static string EnumToString<T>(this object enumerationValue) where T : struct
	{
		var type = enumerationValue.GetType();
		if (!type.IsEnum){
			throw new System.ArgumentException("EnumerationValue must be of Enum type", "enumerationValue");
		}

		//Tries to find a DescriptionAttribute for a potential friendly name
		//for the enum
		MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
		// Flag combinations and undefined values have no single member name. GetMember then finds
		// nothing, and the plain ToString text is returned.
		if (memberInfo != null && memberInfo.Length > 0)
		{
            object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute),false);

			if (attrs != null && attrs.Length > 0)
			{
				//Pull out the description value
				return ((DescriptionAttribute)attrs[0]).Description;
			}
		}
		//If we have no description attribute, just return the ToString of the enum
		return enumerationValue.ToString();
	}

	/// <summary>
	/// EnumToString&lt;T&gt; for callers that name no T (the generic one does not use it).
	/// </summary>
	public static string EnumToString(this object enumerationValue)
	{
		return EnumToString<int>(enumerationValue);
	}


	
	/// <summary>
	/// 모델 절반 높이 
	/// </summary>
	/// <param name="jobClass"></param>
	/// <returns></returns>
	public static float GetModelHalfHeight(Constant.JOB_CLASS jobClass)
	{
		var height = 0f;

		// Any class not listed here returns a half height of 0.
		switch(jobClass)
		{
            case Constant.JOB_CLASS.JC_KNIGHT:			// 기사 
				height = 1.2f;
				break;
            case Constant.JOB_CLASS.JC_WARRIOR:			// 전사
            case Constant.JOB_CLASS.JC_ARCHER:			// 레인저 
            case Constant.JOB_CLASS.JC_WIZARD:			// 위저드 
            case Constant.JOB_CLASS.JC_CLERIC:			// 클레릭 
				height = 1.0f;
				break;
            case Constant.JOB_CLASS.JC_DWARF_WARRIOR:	// 드워프 전사
				height = 0.8f;
				break;
		}
		return height;
	}

    /// <summary>
    /// 숫자에 현지화된 콤마(,)를 삽입하고, string으로 리턴합니다.
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public static string ConvertCommaNnumber(int number)
    {
        string result = string.Empty;

        // MIX_MANASTONE_COST (1000) is the thousands divisor here, so changing that cost changes
        // this grouping. {1:D3} keeps inner zeros, so 12005 gives "12,005" and 1234567 gives
        // "1,234,567".
        if (MIX_MANASTONE_COST <= number && number < 1000000)
        {
            // 서양식 : x,xxx 로 표시  
            result = string.Format("{0},{1:D3}",
                (number / MIX_MANASTONE_COST),
                (number % MIX_MANASTONE_COST)
            );
        }
        else if (1000000 <= number)
        {
            // 서양식 : xxx,xxx,xxx로 표시  
            result = string.Format("{0},{1:D3},{2:D3}",
                (number / 1000000),
                (number % 1000000) / MIX_MANASTONE_COST,
                (number % 1000000) % MIX_MANASTONE_COST
            );

        }
        else
        {
            // Numbers below 1000, including every negative number, are printed with no separators.
            // For example, -5000 stays "-5000".
            result = number.ToString();
        }

        return result;
    }

	// 명승 등급.
	public static int GetFameGrade(long fame)
	{
		CSVData HonorCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(PVP_SIEGE_STEAL_BONUS);

		// Thresholds are read on the first call and kept for the session, so later changes to the
		// table are not seen. The list is shared with GetFameName, GetFameNameString and
		// GetFameTexture.
		if (_fameList == null)
		{
			_fameList = new List<long>();

			for (int index = 0; index < HonorCsvData.Count; ++index)
			{
				_fameList.Add(HonorCsvData.GetLongValue(index, "HONOR"));	
			}
		}

		int grade = 0;

		// Thresholds must rise row by row. The grade is the last row whose HONOR is at most fame,
		// and the scan stops at the first higher one. With rows 0, 100 and 500, fame 250 gives
		// grade 1. Fame below the first row, or an empty table, gives 0.
		for (int index = 0; index < _fameList.Count; ++index)
		{
			if (_fameList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}
		return grade;
	}

	// 명승 이름.
	public static string GetFameName(long fame)
	{
		CSVData HonorCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(PVP_SIEGE_STEAL_BONUS);

		if (_fameList == null)
		{
			_fameList = new List<long>();

			for (int index = 0; index < HonorCsvData.Count; ++index)
			{
				_fameList.Add(HonorCsvData.GetLongValue(index, "HONOR"));	
			}
		}

		int grade = 0;

		for (int index = 0; index < _fameList.Count; ++index)
		{
			if (_fameList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}

		// An empty name is logged with its grade and returned as an empty string.
		var text = Util.GetTextFromCSV(HonorCsvData, grade, "RANK_NAME_ID");

		if (string.IsNullOrEmpty(text)) {
            Debug.LogError("Constants.GetFameName 1, dataid:" + grade + ", key column:RANK_NAME_ID");
			return string.Empty;
		}
		return text;
	}
	
	// 명승 이름.
	public static int GetFameNameString(long fame)
	{
		CSVData HonorCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(PVP_SIEGE_STEAL_BONUS);
		
		if (_fameList == null)
		{
			_fameList = new List<long>();
			
			for (int index = 0; index < HonorCsvData.Count; ++index)
			{
				_fameList.Add(HonorCsvData.GetLongValue(index, "HONOR"));	
			}
		}
		
		int grade = 0;
		
		for (int index = 0; index < _fameList.Count; ++index)
		{
			if (_fameList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}
		
		// This returns the text id, not the text. GetFameName looks up the text from the same
		// column.
		int stringID = HonorCsvData.GetIntValue(grade, "RANK_NAME_ID");
		

		return stringID;
	}

	// 명승 Texture.
	public static Texture2D GetFameTexture(long fame)
	{
		if (_fameTextureList == null)
		{
			_fameTextureList = new List<Texture2D>();
			// Textures are loaded on the first call and kept for the session. List position n - 1
			// holds icon "00n", so the order must match the grade.
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "001_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "002_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "003_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "004_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "005_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "006_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "007_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "008_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "009_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "010_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "011_peerage"));
			_fameTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "012_peerage"));
		}
		
		
		int grade = 0;
		
		// _fameList is filled through GetFameGrade when no other fame function has run yet.
		if (_fameList == null) GetFameGrade(fame);
		for (int index = 0; index < _fameList.Count; ++index)
		{
			if (_fameList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}
		// The grade indexes a fixed list of 12 textures, so the HONOR table may have at most 12
		// rows. A fame that reaches a 13th row throws out of range.
		return _fameTextureList[grade];
	}

	// 전투력 등급.
	public static int GetRankGrade(long fame)
	{
		CSVData BattleCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(PVP_CONTROL_STEAL_BONUS);

		// Thresholds are read on the first call and kept for the session. The list is shared with
		// GetRankNameID, GetRankName and GetRankTexture.
		if (_rankList == null)
		{
			_rankList = new List<long>();

			for (int index = 0; index < BattleCsvData.Count; ++index)
			{
				_rankList.Add(BattleCsvData.GetLongValue(index, "BATTLEPOINT"));	
			}
		}

		int grade = 0;

		// Thresholds must rise row by row. The grade is the last row whose BATTLEPOINT is at most
		// the value. With rows 0, 1000 and 5000, a value of 4999 gives grade 1. Below the first
		// row, or with an empty table, the grade is 0.
		for (int index = 0; index < _rankList.Count; ++index)
		{
			if (_rankList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}

		return grade;
	}
	
	// 전투력 이름.
	public static int GetRankNameID(long fame)
	{
		CSVData BattleCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(PVP_CONTROL_STEAL_BONUS);
		
		if (_rankList == null)
		{
			_rankList = new List<long>();
			
			for (int index = 0; index < BattleCsvData.Count; ++index)
			{
				_rankList.Add(BattleCsvData.GetLongValue(index, "BATTLEPOINT"));	
			}
		}
		
		int grade = 0;
		
		for (int index = 0; index < _rankList.Count; ++index)
		{
			if (_rankList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}
		
		int nameid = BattleCsvData.GetIntValue(grade, "RANK_NAME_ID");
		return nameid;
	}

	// 전투력 이름.
	public static string GetRankName(long fame)
	{
		CSVData BattleCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(PVP_CONTROL_STEAL_BONUS);

		if (_rankList == null)
		{
			_rankList = new List<long>();

			for (int index = 0; index < BattleCsvData.Count; ++index)
			{
				_rankList.Add(BattleCsvData.GetLongValue(index, "BATTLEPOINT"));	
			}
		}

		int grade = 0;

		for (int index = 0; index < _rankList.Count; ++index)
		{
			if (_rankList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}

        var text = Util.GetTextFromCSV(BattleCsvData, grade, "RANK_NAME_ID");
		// An empty name is logged with its grade and returned as an empty string.
		if (string.IsNullOrEmpty(text)) {
            Debug.LogError("Constants.GetRankName 1, dataid:" + grade + ", key column:RANK_NAME_ID");
			return string.Empty;
		}
		return text;
	}
	
	// 전투력 Texture.
	public static Texture2D GetRankTexture(long fame)
	{
		if (_rankTextureList == null)
		{
			_rankTextureList = new List<Texture2D>();
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "001_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "002_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "003_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "004_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "005_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "006_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "007_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "008_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "009_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "010_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "011_command"));
			_rankTextureList.Add(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(DEFAULT_TEXTURE_PATH, "012_command"));
		}
		
		
		int grade = 0;
		
		// _rankList is filled through GetRankGrade when no other rank function has run yet.
		if (_rankList == null) GetRankGrade(fame);
		for (int index = 0; index < _rankList.Count; ++index)
		{
			if (_rankList[index] <= fame)
			{
				grade = index;
			}
			else
			{
				break;
			}
		}
		// The grade indexes a fixed list of 12 textures, so the BATTLEPOINT table may have at most
		// 12 rows. A power that reaches a 13th row throws out of range.
		return _rankTextureList[grade];
	}

	public static string ColorToHex(Color color)
	{
		// This produces a bracketed "[RRGGBB]" tag with no alpha. Channels are truncated, not
		// rounded, so 0.5 gives 7F. Channels outside 0 to 1 are not clamped.
		string sColor = string.Format("[{0:X2}{1:X2}{2:X2}]", 
			(int)(color.r*255f),
			(int)(color.g*255f),
			(int)(color.b*255f) );
		return sColor;
	}
	
	/// <summary>
	/// 메세지 팝업창 호출.
	/// </summary>
	/// <param name="errorCode"></param>
	public static void PopupErrorMSG(Constant.ErrorCode errorCode)
	{
		CSVData ErrorcodeCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(ERRORCODE_CSV_FILE);

		MessagePopupWindowParam popupParam = new MessagePopupWindowParam ();
        popupParam.Text = Util.GetTextFromCSV(ErrorcodeCsvData, (int)errorCode, "TEXT_KR_ID");
		if (string.IsNullOrEmpty(popupParam.Text)) {
			// This falls back to the enum name, so a popup still appears when the error table has
			// no text.
			popupParam.Text = errorCode.ToString();
		}

		// While no UIManager exists, the call shows nothing and raises no error.
		if (null != LimitedSingleton<UIManager>.Instance)
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow (PopupUIWindow.MESSAGE, popupParam);
	}

    /// <summary>
    /// 살짝 덜 거창한 메세지 팝업창 호출.
    /// </summary>
    /// <param name="errorCode"></param>
    public static void PopupErrorLineMSG(Constant.ErrorCode errorCode)
    {
        CSVData csvData = ClassSingleton<CSVDataManager>.Instance.GetData(ERRORCODE_CSV_FILE);
        MessagePopupWindowParam popupParam = new MessagePopupWindowParam();

        popupParam.Text = Util.GetTextFromCSV(csvData, (int)errorCode, "TEXT_KR_ID");
        // Unlike PopupErrorMSG, a missing text here is only logged, and no popup is shown.
        if (string.IsNullOrEmpty(popupParam.Text))
        {
            Debug.LogError("Constants.PopupErrorLineMSG, dataid:" + (int)errorCode + ", key column:TEXT_KR_ID");
            return;
        }

        if (null != LimitedSingleton<UIManager>.Instance)
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, popupParam);
    }

    /// <summary>
    /// 살짝 덜 거창한 메세지 팝업창 호출.
    /// </summary>
    /// <param name="text"></param>
    public static void PopupErrorLineMSG(string text)
    {
        MessagePopupWindowParam popupParam = new MessagePopupWindowParam();
        popupParam.Text = text;
        if (null != LimitedSingleton<UIManager>.Instance)
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, popupParam);
    }

	/// <summary>
	/// 아이템 가격 계산.
	/// </summary>
	/// <param name="itemValue"></param>
	/// <param name="priceType"></param>
	/// <returns></returns>
	public static int CalculateItemPrice(int itemValue, Constant.RESOURCE_TYPE priceType) {
		// This is a curve on the item value. A value of 400 gives (2.0^2.6) * 3500 = 21220. The
		// value must be zero or more, because Pow of a negative base with a fractional exponent is
		// NaN. A value of zero gives 0.
		int price = (int)System.Math.Floor(System.Math.Pow(itemValue * 0.005, 2.6) * 3500);

		// Prices above 100 are rounded down to whole hundreds, so 21220 becomes 21200 and 577
		// becomes 500. The threshold is POPUP_WINDOW_START_DEPTH, so changing the popup depth
		// moves it.
		if (Constants.POPUP_WINDOW_START_DEPTH < price) {
			price = (int)(System.Math.Floor(price * 0.01) * 100);
		}
		
		switch(priceType) {
		case Constant.RESOURCE_TYPE.RT_MANASTONE:
		case Constant.RESOURCE_TYPE.RT_FIGHT_MONEY:
			// This is integer division after rounding. A gold price of 21200 becomes 70 in these
			// currencies, and any gold price under 300 becomes 0.
			price = (int)(price / 300);
			break;
		}
		
		return price;
	}
	
	// 아이템 강화 비용 계산법.
	public static int CalculateItemEnchantCost(int itemValue, int enchantCount) {
		// The cost always starts from the gold price, which is already rounded to hundreds.
		int price = CalculateItemPrice(itemValue, Constant.RESOURCE_TYPE.RT_GOLD);

		CSVData EnchantCsvData = ClassSingleton<CSVDataManager>.Instance.GetData(ITEM_REINFORCE_PRICE_PERCENT);
		// Row enchantCount + 1 holds the percent for the next level, so the table needs a row past
		// the highest enchant count. A 15 percent row turns 21200 gold into 3180, and the next
		// step rounds that to 3100.
		price = (int)System.Math.Floor(price * (EnchantCsvData.GetDoubleValue(enchantCount + 1, "PRICE_PERCENT") * 0.01));

		// Rounding is applied a second time, after the percent.
		if (Constants.POPUP_WINDOW_START_DEPTH < price) {
			price = (int)(System.Math.Floor(price * 0.01) * 100);
		}

		return price;
	}
}
