using LitJson;


#region Window_TrainingHero

/// <summary>
/// None is 0, the default for an unassigned field of this type.
/// </summary>
public enum PositionType
{
	None		,
	MainHero	,
	SubHero		,
	SiegeWeapon ,

	// Deck slots 0-4 are main heroes, 5 and up extras.
	Hero		= MainHero,
	Extra		= SubHero,
}

/// <summary>
/// NONE is -1 and DECK_EDIT is 0, so MAX equals the window count, 57, and can size an array indexed
/// by window.
/// </summary>
public enum UIWindow
{
	NONE = -1,

	DECK_EDIT					, // DeckEditUI.cs 버프 리스트				
	SQUAD_INFO					, // SquadManagementUI.cs 분대 정보 관리						
	BUILDING_CATEGORY			, // BuildingCategoryUI.cs 건설 목록 선택					
	BUILDING_LIST				, // BuildingListUI.cs 건설 건물의 품목 선택 								
	BUILDING_UI					, // BuildingUI.cs
	HERO_EMPLOY					,  // HeroEmploymentUI.cs 수도 상단 UI
	GET_HERO					,   // gethero
	WIZARD_TOWER				,// 용병소 팝업 화면
	TEMPLE						,// 신전 팝업 화면
	CARPENTER					,// 대장간 팝업 화면
	BARRACK						,// 병영 팝업 화면
	WEAPON_FORGE				,// 무기 대장간 팝업 화면
	ARMOR_FORGE					,// 방어구 대장간 팝업 화면
	GOODS_STORE					,// 잡화 대장간 팝업 화면
	
	BATTLE_INFO_DUAL			, // BattleUIDual.cs
	BATTLE_INFO_SIEGE			, // BattleUISiege.cs
	BATTLE_INFO_ADV_MELEE		, // BattleUIAdvMelee.cs
	BATTLE_INFO_PVP_TERRITORY	, // BattleUIPvPTerritory.cs
	ITEM_ENCHANT				,
	ITEM_TRANSCEND				,
	ITEM_MIX					,
	ITEM_MIX_SUCCESS			,
	HERO_ENCHANT				,
	HERO_TRANSCEND				,
	HERO_MIX					,
	HERO_MIX_SUCCESS			,
	PVP_BATTLE_HISTORY			,
	ACADEMY						,
	BUILDING_INFO				,
	TRAINING_HERO				,
	BUILDING_UPGARDE			, // BuildingUpgrade.cs 건설 건물의 업그레이드
	BATTLE_REWARD				,
	BATTLE_HERO_INFO_DUAL		,
	BATTLE_HERO_INFO_SIEGE		,
	BATTLE_HERO_INFO_ADV_MELEE	,
	COMPLETE_HERO_SOUL			,
	BATTLE_REVENGE_SIEGE		,
	SOLDIER_PREFERMENT			,
	BATTLE_INFO_PVP_DUAL		,
	BUYING_HERO					,
	RANKING						,
	RANKING_DUAL				,
	COMPLETE_ITEM_DRAWING		,
	EQUIP_RUNE					,
	HERO_PICTORIAL_BOOK			,
	ITEM_PICTORIAL_BOOK			,
	ACHIEVEMENT					,
	BATTLE_REVENGE_DUAL			,
	INSTANT_SHOP				,
	VISIT						,
	KAKAO						,
	BATTLE_FRIEND_PVP_DUAL		,
	BATTLE_FRIEND_PVP_SIEGE		,
	FRIEND						,
	BATTLE_PVP_DUAL_CONTROL		,
	BATTLE_PVP_DUAL_CONTROL_MATCH,
	BATTLE_PVP_DUAL_CONTROL_LOBBY,

	MAX							,
}

#endregion

#region AdjutantCtrl

/// <summary>
/// Experience arrives as two floats, current and maximum, not as a ratio.
/// </summary>
public delegate void OnSetLordExpHandler(float currentExp, float maxExp);
public delegate void OnSetLordLevelHandler(int lordLevel);
public delegate void OnSetLordPeerageHandler(string lordPeerage);

public delegate void ToggleDeckEditMode(bool enable);

public delegate void SetDeckIndex(int deckIndex);
public delegate void SetItemType(Constant.ITEM_TYPE itemType);
public delegate void SetFormationIndex(int formationIndex);

public delegate void SetHeroClass(Constant.JOB_CLASS heroClass);
#endregion

#region BattleResult

/// <summary>
/// WAIT is 0, so a default WorkerState reads as WAIT.
/// </summary>
public enum WorkerState
{
	WAIT,
	BUILD,
	RUN,
	NONE = WAIT,	// Worker's start state
}
#endregion

#region CraftingUI

/// <summary>
/// NONE is 0, the default value; BATTLEKEY is 4.
/// </summary>
public enum ProductType
{
	NONE		,
	GEM			,
	BUILDER		,
	SHIELD		,
	BATTLEKEY	,

	// shop_product PRODUCT_TYPE numbers the instant shop lists (see eProductType)
	CASH_ITEM	= (int)eProductType.ITEM,
	AD			= (int)eProductType.AD_SHOPCLASS,
}

#endregion

#region BattleTutorialCtrl

public interface TerritoryPacket
{
	void WorkPacket();
}

#endregion

#region Tutorial

/// <summary>
/// Values are explicit, so reordering members keeps their numbers.
/// </summary>
public enum FenceShape {
	NONE		= 0,
	DEFAULT		= 1,
	RIGHT		= 2,
	UP			= 3,
	BOTH		= 4
}

#endregion

/// <summary>
/// SA_MAX is 6, the number of stats before it.
/// </summary>
public enum STAT_ARG
{
	SA_HP			,
	SA_ATK			,
	SA_DEF			,
	SA_DEX			,
	SA_MOVE_SPEED	,
	SA_AT_RANGE		,
	SA_MAX			,
}
