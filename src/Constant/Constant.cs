/*
 * Holds shared enum constants in the Constant namespace: battle kinds, difficulties, rewards,
 * achievements, ranks, elements, combat messages, equipment slots and a DEFAULTVALUE table of
 * fixed counts and limits. A member without an explicit value takes the previous member's value
 * plus one, so inserting a member shifts every implicit value after it. Several enums give one
 * value more than one name; C# rejects two such names as case labels in one switch, and
 * Enum.ToString on a shared value may return either name. Enums declared without a modifier, such
 * as BATTLE_CATEGORY, are internal to their assembly.
 */
using UnityEngine;
using System.ComponentModel;

namespace Constant
{
	/// <summary>
	/// BC_SINGLE through BC_FRIEND_CONTROL take 1 to 6, and BC_MAX is 7, one past the last.
	/// </summary>
	enum BATTLE_CATEGORY
	{
		BC_NONE		= 0,
		BC_SINGLE,
		BC_PVP,
		BC_SEARCH,
		BC_FRIEND,
		BC_PVP_CONTROL,
		BC_FRIEND_CONTROL,
		BC_MAX,
	}
	/// <summary>
	/// Seven types run from 1 to 7 and BT_MAX is 8, so an array indexed by this enum needs 8 slots,
	/// with slot 0 shared by BT_NONE, BT_PVP and BATTLE_TYPE_ALL.
	/// </summary>
	public enum BATTLE_TYPE
	{
		BT_NONE					= 0,
		/// <summary>
		/// The Description strings are reachable only through reflection via System.ComponentModel,
		/// and only three battle types carry one.
		/// </summary>
		[Description("img_mapbtn02_pvp_battle")]
		BT_MATCH				= 1,
		[Description("img_mapbtn01_sw_battle")]
		BT_SIEGE				= 2,
		[Description("img_mapbtn03_explore")]
		BT_ADVENTURE_MELEE		= 3,
		BT_ADVENTURE_SURVIVAL	= 4,
		BT_ADVENTURE_ESCAPE		= 5,
		BT_ADVENTURE_COLLECTING	= 6,
		BT_ADVENTURE_RAIDBOSS	= 7,

		BT_MAX					= 8,

		/// <summary>
		/// Live PvP (dual control) before the mode is chosen; the lobby sets BT_NONE.
		/// </summary>
		BT_PVP					= BT_NONE,
		/// <summary>
		/// Slot 0 of the ranking arrays: the list over every battle type.
		/// </summary>
		BATTLE_TYPE_ALL			= BT_NONE,
	}
	/// <summary>
	/// Difficulties rise from BD_VERY_EASY at 1 to BD_VERY_HARD at 5; BD_MAX is 6, one past the
	/// last.
	/// </summary>
	public enum BATTLE_DIFFICULTY
	{
		BD_NONE			= 0,
		BD_VERY_EASY	= 1,
		BD_EASY			= 2,
		BD_NORMAL		= 3,
		BD_HARD			= 4,
		BD_VERY_HARD	= 5,
		BD_MAX			= 6,
	}
	/// <summary>
	/// Values step 30, 50, 80, 110, 150 rather than by one, so this enum cannot index an array;
	/// BDP_MAX is 151, one above the largest.
	/// </summary>
	public enum BATTLE_DIFFICULTY_PROP
	{
		BDP_NONE		= 0,
		BDP_VERY_EASY	= 30,
		BDP_EASY		= 50,
		BDP_NORMAL		= 80,
		BDP_HARD		= 110,
		BDP_VERY_HARD	= 150,
		BDP_MAX			= 151,
	}
	public enum BATTLE_TITLE_PARAM
	{
		BTP_NONE				= 0,
		BTP_RANDOM_NPC_NAME		= 1,
		BTP_RANDOM_NPC_RANK		= 2,
		BTP_RANDOM_MAP_NAME		= 3,
		BTP_RANDOM_MAP_TYPE		= 4,
		BTP_RANDOM_HERO_NAME	= 5,
		BTP_RANDOM_SOLDIER_NAME	= 6,
		BTP_RANDOM_ITEM_NAME	= 7,
		BTP_RANDOM_ITEM_TYPE	= 8,
		BTP_RACE_TYPE_FOR_SIEGE	= 9,
	}
	/// <summary>
	/// Members from BRT_HERO on have no explicit value and follow BRT_GEM's 5: BRT_HERO is 6 and
	/// BRT_CUBIC_REMOVER is 11, so inserting a member before them renumbers them.
	/// </summary>
	public enum BATTLE_REWARD_TYPE
	{
		BRT_NONE	= 0,
		[Description("img_food")]
		BRT_EXP		= 1,
		[Description("img_gold")]
		BRT_GOLD	= 2,
		[Description("img_food")]
		BRT_FOOD	= 3,
		[Description("img_manastone")]
		BRT_MANASTONE = 4,
		[Description("img_gem")]
		BRT_GEM		= 5,	
		BRT_HERO,
		BRT_EQUIPITEM,
		BRT_PIECE,
		BRT_RUNE,
		BRT_CUBIC,
		BRT_CUBIC_REMOVER,
	}
	/// <summary>
	/// Kinds run from 1 to 36; MAX is an alias of ACHIEVEMENT_TYPE_MAX, 37, so either name gives
	/// the same bound.
	/// </summary>
	public enum ACHIEVEMENT_TYPE
	{
		ACHIEVEMENT_TYPE_NONE							    = 0,
		ACHIEVEMENT_TYPE_GOLD_REPOSITORY_LEVEL				= 1,
		ACHIEVEMENT_TYPE_FOOD_REPOSITORY_LEVEL				= 2,
		ACHIEVEMENT_TYPE_MANA_REPOSITORY_LEVEL				= 3,
		ACHIEVEMENT_TYPE_GET_STAR_COUNT_FROM_SINGLE			= 4,
		ACHIEVEMENT_TYPE_GET_HERO_PIECE_FROM_SEARCH			= 5,
		ACHIEVEMENT_TYPE_GET_ITEM_PIECE_FROM_SEARCH			= 6,
		ACHIEVEMENT_TYPE_MAKE_EQUIP_ITEM					= 7,
		ACHIEVEMENT_TYPE_MAKE_SIEGE_WEAPON					= 8,
		ACHIEVEMENT_TYPE_MAKE_POTION						= 9,
		ACHIEVEMENT_TYPE_MAKE_SCROLL						= 10,
		ACHIEVEMENT_TYPE_UPGRADE_CASTLE						= 11,
		ACHIEVEMENT_TYPE_ALL_OUTER_WALL_UPGRADE				= 12,
		ACHIEVEMENT_TYPE_INNER_WALL_COUNT					= 13,
		ACHIEVEMENT_TYPE_REMOVE_OBSTACLE_COUNT				= 14,
		ACHIEVEMENT_TYPE_STEAL_GOLD							= 15,
		ACHIEVEMENT_TYPE_STEAL_FOOD							= 16,
		ACHIEVEMENT_TYPE_STEAL_MANA							= 17,
		ACHIEVEMENT_TYPE_GET_FAME_FROM_PVP_MATCH			= 18,
		ACHIEVEMENT_TYPE_WIN_COUNT_FROM_PVP_MATCH			= 19,
		ACHIEVEMENT_TYPE_DESTROY_OUTER_WALL_FROM_PVP_SIEGE	= 20,
		ACHIEVEMENT_TYPE_DESTROY_CASTLE_COUNT_FROM_PVP_SIEGE= 21,
		ACHIEVEMENT_TYPE_DEFENSE_WIN_COUNT_FROM_PVP_SIEGE	= 22,
		ACHIEVEMENT_TYPE_ATTACK_WIN_COUNT_FROM_PVP_SIEGE	= 23,
		ACHIEVEMENT_TYPE_DESTROY_WIZARD_TOWER_COUNT_FROM_PVP_SIEGE= 24,
		ACHIEVEMENT_TYPE_HERO_LEVEL							= 25,
		ACHIEVEMENT_TYPE_FAME_GRADE							= 26,
		ACHIEVEMENT_TYPE_MAKE_SOLDIER_SPEARMAN				= 27,
		ACHIEVEMENT_TYPE_MAKE_ELITE_DWARF					= 28,
		ACHIEVEMENT_TYPE_MAKE_ELITE_ELF						= 29,
		ACHIEVEMENT_TYPE_MAKE_ELITE_ELF_ARCHER				= 30,
		ACHIEVEMENT_TYPE_MAKE_DWARF_GUNNER					= 31,
		ACHIEVEMENT_TYPE_MAKE_LANCER						= 32,
		ACHIEVEMENT_TYPE_MAKE_CAT_WOMAN						= 33,
		ACHIEVEMENT_TYPE_MAKE_IRON_GOLEM					= 34,
		ACHIEVEMENT_TYPE_MAKE_WATER_ELEMENTAL				= 35,
		ACHIEVEMENT_TYPE_MAKE_SABER_TIGER					= 36,

		ACHIEVEMENT_TYPE_MAX								= 37,
		MAX													= ACHIEVEMENT_TYPE_MAX,
	}

	/// <summary>
	/// DEVICE_ENVIRONMENT_MAX is 5, one past DEVICE_ENVIRONMENT_DESKTOP at 4.
	/// </summary>
	enum DEVICE_ENVIRONMENT
	{
		DEVICE_ENVIRONMENT_NONE			= 0,
		DEVICE_ENVIRONMENT_ANDROID,
		DEVICE_ENVIRONMENT_IOS,
		DEVICE_ENVIRONMENT_ONE_STORE,
		DEVICE_ENVIRONMENT_DESKTOP,

		DEVICE_ENVIRONMENT_MAX,
	}

	/// <summary>
	/// Ranks rise from CR_E at 1 to CR_SS at 7; CR_MAX takes 8 implicitly.
	/// </summary>
	public enum COMMON_RANK
	{
		CR_NONE	= 0,
		[Description("img_rank7_e")]
		CR_E	= 1,
		[Description("img_rank6_d")]
		CR_D	= 2,
		[Description("img_rank5_c")]
		CR_C	= 3,
		[Description("img_rank4_b")]
		CR_B	= 4,
		[Description("img_rank3_a")]
		CR_A	= 5,
		[Description("img_rank2_s")]
		CR_S	= 6,
		[Description("img_rank1_ss")]
		CR_SS	= 7,

		CR_MAX,
	}
	/// <summary>
	/// Five elements run from 1 to 5; ELEMENTAL_TYPE_MAX is 6.
	/// </summary>
	public enum ELEMENTAL_TYPE
	{
		ELEMENTAL_TYPE_NONE		= 0,
		[Description("img_status_shock")]
		ELEMENTAL_TYPE_IMPACT	= 1,
		[Description("img_status_holy")]
		ELEMENTAL_TYPE_HOLY		= 2,
		[Description("img_status_fire")]
		ELEMENTAL_TYPE_FIRE		= 3,
		[Description("img_status_ice")]
		ELEMENTAL_TYPE_FROST	= 4,
		[Description("img_status_lightning")]
		ELEMENTAL_TYPE_LIGHTNING = 5,

		ELEMENTAL_TYPE_MAX,
	}

	/// <summary>
	/// Seven gift kinds run from 1 to 7; DAILY_GIFT_TYPE_MAX is 8.
	/// </summary>
	enum DAILY_GIFT_TYPE
	{
		DAILY_GIFT_TYPE_NONE	= 0,
		DAILY_GIFT_TYPE_FOOD,
		DAILY_GIFT_TYPE_GOLD,
		DAILY_GIFT_TYPE_MANA,
		DAILY_GIFT_TYPE_FIGHT_MONEY,
		DAILY_GIFT_TYPE_ITEM,
		DAILY_GIFT_TYPE_HERO,
		DAILY_GIFT_TYPE_GEM,

		DAILY_GIFT_TYPE_MAX
	}

	public enum COMBAT_UNIT_STATE_UPDATE
	{
		COMBAT_UNIT_STATE_UPDATE_DAMAGE	= 0,
		COMBAT_UNIT_STATE_UPDATE_HEAL,

		/// <summary>
		/// The damage entry under the name PacketHandler uses; both read the same 12-byte tail.
		/// </summary>
		COMBAT_UNIT_STATE_UPDATE_ATTACKED	= COMBAT_UNIT_STATE_UPDATE_DAMAGE,
	}
	/// <summary>
	/// CUG_MAX is 2, the number of sides; the aliases after it carry explicit values, since an
	/// implicit one would continue from CUG_MAX at 3.
	/// </summary>
	public enum COMBAT_UNIT_GROUP
	{
		CUG_ALLY	= 0,
		CUG_ENEMY,
		CUG_MAX,

		// Other names of the two sides: the local user's side is the attacker and team 1.
		CUG_MY							= CUG_ALLY,
		CUG_ATTACKER					= CUG_ALLY,
		COMBAT_UNIT_GROUP_TEAM01		= CUG_ALLY,
		COMBAT_UNIT_GROUP_TEAM02		= CUG_ENEMY,
	}
	/// <summary>
	/// Each member's value equals its star count, from 0 to 3, so a cast to int gives the stars.
	/// </summary>
	public enum COMBAT_END_STAR
	{
		COMBAT_END_STAR_NONE = 0,
		COMBAT_END_STAR_ONE,
		COMBAT_END_STAR_TWO,
		COMBAT_END_STAR_THREE,
	}
	/// <summary>
	/// CES_WIN is 0, so an unassigned field or default(COMBAT_END_STATE) reads as a win.
	/// </summary>
	public enum COMBAT_END_STATE
	{
		CES_WIN	= 0,
		CES_LOSE,
	}
	public enum COMBAT_BUFF_MESSAGE_TYPE
	{
		COMBAT_BUFF_MESSAGE_TYPE_NONE	= 0,
		COMBAT_BUFF_MESSAGE_TYPE_ADD,
		COMBAT_BUFF_MESSAGE_TYPE_REMOVE,
	}
	/// <summary>
	/// COMBAT_ACTOR_MOVE_MODE_END is 3, one past ATTACK at 2; CAMM_MOVE_ATTACK below it is 2 as
	/// well.
	/// </summary>
	public enum COMBAT_ACTOR_MOVE_MODE
	{
		COMBAT_ACTOR_MOVE_MODE_NONE	= 0,
		COMBAT_ACTOR_MOVE_MODE_NORMAL,
		COMBAT_ACTOR_MOVE_MODE_ATTACK,

		COMBAT_ACTOR_MOVE_MODE_END,

		/// <summary>
		/// Move-and-attack; its move entries carry a second coordinate pair.
		/// </summary>
		CAMM_MOVE_ATTACK				= COMBAT_ACTOR_MOVE_MODE_ATTACK,
	}
	/// <summary>
	/// Twelve attack kinds run from 0 to 11 with no MAX member, and CAT_SWORD at 0 is also the
	/// default value.
	/// </summary>
	public enum COMBAT_ATTACK_TYPE
	{
		CAT_SWORD	= 0,
		CAT_SPEAR,
		CAT_AXE,
		CAT_ARROW,
		CAT_BOLT,
		CAT_BULLET,
		CAT_MAGIC,
		CAT_HEAL,
		CAT_HOLYLIGHT,
		CAT_FIST,
		CAT_STONE,
		CAT_FIRE_STONE,
	}

	/// <summary>
	/// Each member is a constant that needs an (int) cast to be used as a number. Many members
	/// share a value: 11 is FORMATION_POSITION_CNT, BEST_ELEVEN_COUNT and AUTOSUB_SLOT_COUNT, and
	/// 80 is MAX_USER_LEVEL and MAX_HERO_LEVEL; changing one leaves the others as they are.
	/// </summary>
	public enum DEFAULTVALUE
	{
		INVALID_VALUE					= -1,

		DEFAULT_CONTRACTGAMES 			= 60,
		DEFAULT_MORALE 					= 70,

		FORMATION_POSITION_CNT 			= 11,		// 진형 포지션 11포지션
		DEFAULT_FORMATION_ID			= 13,		// 기본 진형 13번

		BEST_ELEVEN_COUNT				= 11,		// 베스트 11 슬롯갯수
		SUBSTITUTE_COUNT				= 7,		// 교체슬롯갯수
		/// <summary>
		/// 18 equals BEST_ELEVEN_COUNT 11 plus SUBSTITUTE_COUNT 7, written as a literal, so it does
		/// not change with them.
		/// </summary>
		FIRST_TEAM_COUNT				= 18,
		AUTOSUB_SLOT_COUNT				= 11,

		DEFAULT_RESERVE_SLOT_COUNT		= 10,
		DEFAULT_PLAYER_SLOT_COUNT		= 28,		// DEFAULT_RESERVE_SLOT_COUNT + BEST_ELEVEN_COUNT + SUBSTITUTE_COUNT

		MAX_RESERVE_SLOT_COUNT			= 50,
		MAX_PLAYER_SLOT_COUNT			= 68,		// MAX_RESERVE_SLOT_COUNT + BEST_ELEVEN_COUNT + SUBSTITUTE_COUNT

		MIN_VALID_PLAYER_FOR_MATCH		= 7,
		DV_MAX_HERO_COUNT_IN_DECK		= 10,
		DV_FIRST_HERO_ID				= 85,
		DV_FIRST_SOLDIER_ID				= 1,
		DV_FIRST_SOLDIER_COUNT			= 10,

		MAX_STRUCTURE_MAKED_LIST		= 2,
		MAX_BATTLE_TITLE_PARAM			= 2,
		MAX_BATTLE_HERO_COUNT			= 10,
		BATTLE_DIALOG_ARRAY				= 3,
		MAX_BATTLE_SIEGE_WEAPON_SLOT	= 2,
		MAX_USER_LEVEL					= 80,
		MAX_RUNE_SLOT					= 3,
		MAX_BATTLE_POS_INDEX			= 12,

		MAX_MAIL_TEXT_PARAM				= 2,
		MAX_SEND_GIFT_COUNT_TO_FRIEND	= 20,

		MAX_FRIEND_COUNT				= 300,
		MIN_SEARCH_FRIEND_COUNT			= 2,
		MAX_SEARCH_FRIEND_COUNT			= 20,

		REINFORCE_LIMIT_COUNT			= 5,

		RES_ELEMENTAL_MIDDLE_VALUE		= 500,

		MAX_UNITY_AD_VIEW_COUNT			= 10,

		MAX_HERO_LEVEL					= 80,

		MAX_CUBIC_COUNT					= 4,

		COMMUTER_TICKET_MAX_DAY			= 25,

		MAX_DAILY_GIFT_DAY_COUNT		= 7,
	}
	/// <summary>
	/// Five cheats run from 0 to 4, with CHEAT_TYPE_WIN_BATTLE also the default value;
	/// CHEAT_TYPE_MAX is 5.
	/// </summary>
	public enum CHEAT_TYPE
	{
		CHEAT_TYPE_WIN_BATTLE = 0,
		CHEAT_TYPE_USER_LEVEL_1,
		CHEAT_TYPE_USER_LEVEL_MAX,
		CHEAT_TYPE_HERO_LEVEL_1,
		CHEAT_TYPE_HERO_LEVEL_MAX,

		CHEAT_TYPE_MAX
	}

	/// <summary>
	/// Slots run from 0 to 4, and CBES_MAX is 5, one past the last.
	/// </summary>
	public enum CLASS_BASIC_EQUIP_SLOT
	{
		CBES_MALE_ARMOR	= 0,
		CBES_FEMALE_ARMOR,
		CBES_WEAPON,
		CBES_SHEILD,
		CBES_HORSE,

		CBES_MAX
	}
	/// <summary>
	/// Only deck 0 has a name; DN_MAX is 5, so deck numbers 1 to 4 lie below DN_MAX without names.
	/// </summary>
	public enum DECK_NUM
	{
		DN_DECK_PVP		= 0,

		DN_MAX			= 5,
	}
	/// <summary>
	/// Shield, book and quiver share slot 2 and horse and ring share slot 3, so only four distinct
	/// slots exist and ES_MAX, explicitly 4, counts them.
	/// </summary>
	public enum EQUIP_SLOT
	{
		ES_WEAPON = 0,
		ES_ARMOR,
		ES_SHIELD,
		ES_BOOK = ES_SHIELD,
		ES_QUIVER = ES_SHIELD,
		/// <summary>
		/// ES_HORSE has no explicit value and follows ES_QUIVER's 2, so ES_HORSE and ES_RING are
		/// both 3.
		/// </summary>
		ES_HORSE,
		ES_RING = ES_HORSE,
		
		ES_MAX = 4,

		// range names of ItemManager: every slot from the first to the last
		ES_2H_WEAPON = ES_WEAPON,
		ES_ACCESSORY = ES_RING,
		MAX = ES_MAX,
	}

	/// <summary>
	/// Cash is 0 and therefore the default; Item is 4.
	/// </summary>
	public enum EPaymentType
	{
		Cash,
		Point,
		FP,
		Energy,
		Item
	}

	/// <summary>
	/// Values start at 90: HERO 90, SOLDIER 91, HEAL 92, ONE_POINT 93, then NONE 99 and MAX 100;
	/// the default value 0 matches no member, so it is not AI_TYPE_NONE.
	/// </summary>
	public enum AI_TYPE
	{
		AI_TYPE_HERO = 90,
		AI_TYPE_SOLDIER,
		AI_TYPE_HEAL,
		AI_TYPE_ONE_POINT,
		AI_TYPE_NONE = 99,
		AI_TYPE_MAX = 100,
	}
}
