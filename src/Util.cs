using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class Util
{
	//-- const
	public const bool IsMobile = true;
	public const bool IsEditor = false;
	public const bool IsWeb = false;

	//-- structure
	// structure type에 Outer 타입인지 판별
	public static bool IsOuterWallType( Constant.STRUCTURE_TYPE eType )
	{
		if( eType == Constant.STRUCTURE_TYPE.STT_OUTER_GATE_3
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_WALL_3
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_GATE_1
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_WALL_1
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_GATE_7
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_WALL_7
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_GATE_9
			|| eType == Constant.STRUCTURE_TYPE.STT_OUTER_WALL_9
			|| eType == Constant.STRUCTURE_TYPE.STT_CORNER_6
			|| eType == Constant.STRUCTURE_TYPE.STT_CORNER_2
			|| eType == Constant.STRUCTURE_TYPE.STT_CORNER_4
			|| eType == Constant.STRUCTURE_TYPE.STT_CORNER_8
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_GATE_3
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_WALL_3
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_GATE_1
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_WALL_1
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_GATE_7
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_WALL_7
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_GATE_9
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_OUTER_WALL_9
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_CORNER_6
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_CORNER_2
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_CORNER_4
			|| eType == Constant.STRUCTURE_TYPE.STT_MONSTER_CORNER_8
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_GATE_3
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_WALL_3
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_GATE_1
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_WALL_1
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_GATE_7
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_WALL_7
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_GATE_9
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_OUTER_WALL_9
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_CORNER_6
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_CORNER_2
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_CORNER_4
			|| eType == Constant.STRUCTURE_TYPE.STT_UNDEAD_CORNER_8
			)
		{
			return true;
		}

		return false;
	}

	public static bool IsWeaponItem( Constant.ITEM_TYPE eType )
	{
		switch( eType )
		{
		case Constant.ITEM_TYPE.IT_SWORD:
		case Constant.ITEM_TYPE.IT_LANCE:
		case Constant.ITEM_TYPE.IT_AXE:
		case Constant.ITEM_TYPE.IT_BOW:
		case Constant.ITEM_TYPE.IT_STAFF:
		case Constant.ITEM_TYPE.IT_SCEPTRE:
			return true;
		}

		return false;
	}

	//-- item
	public static bool IsArmorItem( Constant.ITEM_TYPE eType )
	{
		if( (int)eType > 6 && (int)eType < 20 )
		{
			return true;
		}

		return false;
	}

	//-- resource
	public static int GetResMiddleValue()
	{
		return 500;
	}

	//-- common commuter
	// 출퇴근 정보 받았는지 확인
	public static void SendCommuterCheck()
	{
		NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_CommuterCheckRequest );
		DRAMERIXNetworkManager.UniqueInstance.SendPacket( outPacket );
	}

	//-- common dailygift
	// 일일 선물 정보 받았는지 확인
	public static void SendDailyGiftCheck()
	{
		NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_DailyGiftCheckRequest );
		DRAMERIXNetworkManager.UniqueInstance.SendPacket( outPacket );
	}

	//-- locale
	public static StringTable.eLanguage GetOSLocaleNum()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;

		switch( systemLanguage )
		{
		case SystemLanguage.Korean:
			return StringTable.eLanguage.KOR;
		case SystemLanguage.Japanese:
			return StringTable.eLanguage.JAPANESE;
		case SystemLanguage.ChineseTraditional:
			return StringTable.eLanguage.TAIWAN;
		default:
			return StringTable.eLanguage.ENG;
		}
	}

	public static void ImportCSVData()
	{
		// 데이터 폴더 지정
		ClassSingleton< CSVDataManager >.Instance.DataFolderPath = "Data/";

		// 데이터 로드
		ClassSingleton< CSVDataManager >.Instance.ImportData( "class" );                               // class
		ClassSingleton< CSVDataManager >.Instance.ImportData( "hero" );                                // hero
		ClassSingleton< CSVDataManager >.Instance.ImportData( "soldier" );                             // soldier
		ClassSingleton< CSVDataManager >.Instance.ImportData( "item" );                                // item
		ClassSingleton< CSVDataManager >.Instance.ImportData( "item_type" );                           // item_type
		ClassSingleton< CSVDataManager >.Instance.ImportData( "consume_item" );                        // consume_item
		ClassSingleton< CSVDataManager >.Instance.ImportData( "monster_hero" );                        // monster_hero
		ClassSingleton< CSVDataManager >.Instance.ImportData( "monster_soldier" );                     // monster_soldier
        ClassSingleton<CSVDataManager>.Instance.ImportData("structure");                               // structure
		ClassSingleton< CSVDataManager >.Instance.ImportData( "structure_type" );                      // structure_type
		ClassSingleton< CSVDataManager >.Instance.ImportData( "level" );                               // level
		ClassSingleton< CSVDataManager >.Instance.ImportData( "skill" );                               // skill
		ClassSingleton< CSVDataManager >.Instance.ImportData( "skill_client" );                        // skill_client
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_title" );                   // DATA_battle_title
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_dialogue" );                // DATA_battle_dialogue
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_formation" );               // DATA_battle_formation
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_MapName" );                 // DATA_battle_MapName
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_MapType" );                 // DATA_battle_MapType
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_NPCName" );                 // DATA_battle_NPCName
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_NPCRank" );                 // DATA_battle_NPCRank
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_reward" );                  // DATA_battle_reward
		ClassSingleton< CSVDataManager >.Instance.ImportData( "item_reinforce_price_percent" );        // item_reinforce_price_percent
		ClassSingleton< CSVDataManager >.Instance.ImportData( "item_reinforce_success_percent" );      // item_reinforce_success_percent
		ClassSingleton< CSVDataManager >.Instance.ImportData( "hero_reinforce_price_percent" );        // hero_reinforce_price_percent
		ClassSingleton< CSVDataManager >.Instance.ImportData( "hero_reinforce_success_percent" );      // hero_reinforce_success_percent
		ClassSingleton< CSVDataManager >.Instance.ImportData( "soldier_increaseMax_price_percent" );   // soldier_increaseMax_price_percent
		ClassSingleton< CSVDataManager >.Instance.ImportData( "research_amount_percent" );             // research_amount_percent
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_map" );                     // DATA_battle_map
		ClassSingleton< CSVDataManager >.Instance.ImportData( "attackType" );                          // attackType
		ClassSingleton< CSVDataManager >.Instance.ImportData( "pvp_siege_stealbonus" );                // pvp_siege_stealbonus
		ClassSingleton< CSVDataManager >.Instance.ImportData( "pvp_dual_stealbonus" );                 // pvp_dual_stealbonus
		ClassSingleton< CSVDataManager >.Instance.ImportData( "pvp_control_stealbonus" );              // pvp_control_stealbonus
		ClassSingleton< CSVDataManager >.Instance.ImportData( "castle_level" );                        // castle_level
		ClassSingleton< CSVDataManager >.Instance.ImportData( "research" );                            // research
		ClassSingleton< CSVDataManager >.Instance.ImportData( "inn" );                                 // inn
		ClassSingleton< CSVDataManager >.Instance.ImportData( "AI_siege" );                            // AI_siege
		ClassSingleton< CSVDataManager >.Instance.ImportData( "AI_field" );                            // AI_field
		ClassSingleton< CSVDataManager >.Instance.ImportData( "herostage" );                           // herostage
		ClassSingleton< CSVDataManager >.Instance.ImportData( "NPCstructure" );                        // NPCstructure
		ClassSingleton< CSVDataManager >.Instance.ImportData( "piece" );                               // piece
		ClassSingleton< CSVDataManager >.Instance.ImportData( "shop" );                                // shop
		ClassSingleton< CSVDataManager >.Instance.ImportData( "shop_product" );                        // shop_product
        ClassSingleton< CSVDataManager >.Instance.ImportData("rune");                                  // rune
		ClassSingleton< CSVDataManager >.Instance.ImportData( "commander" );                           // commander
		ClassSingleton< CSVDataManager >.Instance.ImportData( "inn_shop" );                            // inn_shop
		ClassSingleton< CSVDataManager >.Instance.ImportData( "key" );                                 // key
		ClassSingleton< CSVDataManager >.Instance.ImportData( "pvp_siege_compensate" );                // pvp_siege_compensate
		ClassSingleton< CSVDataManager >.Instance.ImportData( "pvp_dual_compensate" );                 // pvp_dual_compensate
		ClassSingleton< CSVDataManager >.Instance.ImportData( "pvp_control_compensate" );              // pvp_control_compensate
		ClassSingleton< CSVDataManager >.Instance.ImportData( "tutorial_dialogue" );                   // tutorial_dialogue
		ClassSingleton< CSVDataManager >.Instance.ImportData( "daily_quest" );                         // daily_quest
		ClassSingleton< CSVDataManager >.Instance.ImportData( "achievement" );                         // achievement
		ClassSingleton< CSVDataManager >.Instance.ImportData( "errorcode" );                           // errorcode
		ClassSingleton< CSVDataManager >.Instance.ImportData( "tip" );                                 // tip
		ClassSingleton< CSVDataManager >.Instance.ImportData( "prohibited_words" );                    // prohibited_words
		ClassSingleton< CSVDataManager >.Instance.ImportData( "herostage_talk" );                      // herostage_talk
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_battle_position" );                // DATA_battle_position
		ClassSingleton< CSVDataManager >.Instance.ImportData( "DATA_siege_formation" );                // DATA_siege_formation
		ClassSingleton<CSVDataManager>.Instance.ImportData( "starting_structure_battleTest_Lv1" );     // starting_structure_battleTest_Lv1
		ClassSingleton<CSVDataManager>.Instance.ImportData( "cubic_item" );							// cubic_item
		ClassSingleton<CSVDataManager>.Instance.ImportData( "cubic_reinforcement" );					// cubic_reinforcement
		ClassSingleton<CSVDataManager>.Instance.ImportData( "trap" );									//trap
    }

	public static string GetTextFromCSV( CSVData csvData, int nKey, string strColumnKey )
	{
		string temp = string.Empty;

		int textId = csvData.GetIntValue( nKey, strColumnKey );

		if( GSingleton< StringTable >.UniqueInstance.TryGetString( textId, false, out temp ) == false )
		{
			Debug.LogError( "Util.GetTextFromCSV, key:" + nKey + ", textid:" + textId + " is not exist" );
			return temp;
		}

		// 텍스트가 비어 있으면 공백문자 삽입
		if( string.IsNullOrEmpty( temp ) == true )
		{
			temp = " ";
		}

		return temp;
	}

	//-- 병과 등급
	public static string GetStringByRank( Constant.COMMON_RANK eRank )
	{
		if( eRank == Constant.COMMON_RANK.CR_E )
		{
			return "E Rank";
		}
		else if( eRank == Constant.COMMON_RANK.CR_D )
		{
			return "D Rank";
		}
		else if( eRank == Constant.COMMON_RANK.CR_C )
		{
			return "C Rank";
		}
		else if( eRank == Constant.COMMON_RANK.CR_B )
		{
			return "B Rank";
		}
		else if( eRank == Constant.COMMON_RANK.CR_A )
		{
			return "A Rank";
		}
		else if( eRank == Constant.COMMON_RANK.CR_S )
		{
			return "S Rank";
		}
		else if( eRank == Constant.COMMON_RANK.CR_SS )
		{
			return "SS Rank";
		}

		return string.Empty;
	}

	public static string GetStringByRankOnlyMark( Constant.COMMON_RANK eRank )
	{
		if( eRank == Constant.COMMON_RANK.CR_E )
		{
			return "E";
		}
		else if( eRank == Constant.COMMON_RANK.CR_D )
		{
			return "D";
		}
		else if( eRank == Constant.COMMON_RANK.CR_C )
		{
			return "C";
		}
		else if( eRank == Constant.COMMON_RANK.CR_B )
		{
			return "B";
		}
		else if( eRank == Constant.COMMON_RANK.CR_A )
		{
			return "A";
		}
		else if( eRank == Constant.COMMON_RANK.CR_S )
		{
			return "S";
		}
		else if( eRank == Constant.COMMON_RANK.CR_SS )
		{
			return "SS";
		}

		return string.Empty;
	}

	public static string GetTextureNameStringByRank( Constant.COMMON_RANK eRank )
	{
		if( eRank == Constant.COMMON_RANK.CR_E )
		{
			return "img_rank7_e";
		}
		else if( eRank == Constant.COMMON_RANK.CR_D )
		{
			return "img_rank6_d";
		}
		else if( eRank == Constant.COMMON_RANK.CR_C )
		{
			return "img_rank5_c";
		}
		else if( eRank == Constant.COMMON_RANK.CR_B )
		{
			return "img_rank4_b";
		}
		else if( eRank == Constant.COMMON_RANK.CR_A )
		{
			return "img_rank3_a";
		}
		else if( eRank == Constant.COMMON_RANK.CR_S )
		{
			return "img_rank2_s";
		}
		else if( eRank == Constant.COMMON_RANK.CR_SS )
		{
			return "img_rank1_ss";
		}

		return string.Empty;
	}

	public static byte GetHeroCreatePlusRemainByCreatePlusCount( int nCount )
	{
		int nRemain = 0;
		if( nCount < 5 )
		{
			nRemain = 5 - nCount;
		}
		else if( nCount < 10 )
		{
			nRemain = 10 - nCount;
		}
		else if( nCount < 20 )
		{
			nRemain = 20 - nCount;
		}
		else if( nCount < 30 )
		{
			nRemain = 30 - nCount;
		}
		else
		{
			nRemain = 0;
		}

		return (byte)nRemain;
	}

	public static string GetTextureNameStringByCreatePlusCount( short nCount )
	{
		if( nCount < 5 )
		{
			return GetTextureNameStringByRank( Constant.COMMON_RANK.CR_A );
		}
		else if( nCount < 20 )
		{
			return GetTextureNameStringByRank( Constant.COMMON_RANK.CR_S );
		}
		else
		{
			return GetTextureNameStringByRank( Constant.COMMON_RANK.CR_SS );
		}
	}

	public static Constant.COMMON_RANK GetItemDataRank( int nID )
	{
		Constant.COMMON_RANK eRank = Constant.COMMON_RANK.CR_NONE;

		CSVData csvData = ClassSingleton< CSVDataManager >.Instance.GetData( "item" );
		Constant.ITEM_TYPE eType = ( Constant.ITEM_TYPE )csvData.GetIntValue( nID, "ITEM_TYPE" );

		int nHp = csvData.GetIntValue( nID, "HP" );
		int nAtk = csvData.GetIntValue( nID, "ATK" );
		int nDex = csvData.GetIntValue( nID, "DEX" );
		int nDef = csvData.GetIntValue( nID, "DEF" );
		int nMove = csvData.GetIntValue( nID, "MOVE_SPEED" );
		int nRange = csvData.GetIntValue( nID, "AT_RANGE" );

		int nRes_Impact = ( csvData.GetIntValue( nID, "RES_IMPACT" ) - 100 );
		int nRes_Holy = ( csvData.GetIntValue( nID, "RES_HOLY" ) - 100 );
		int nRes_Fire = ( csvData.GetIntValue( nID, "RES_FIRE" ) - 100 );
		int nRes_Ice = ( csvData.GetIntValue( nID, "RES_ICE" ) - 100 );
		int nRes_Lightning = ( csvData.GetIntValue( nID, "RES_LIGHTNING" ) - 100 );

		eRank = ClassSingleton< RankManager >.Instance.GetItemRank( eType, nHp, nAtk, nDef, nDex, nMove, nRange, nRes_Impact, nRes_Holy, nRes_Fire, nRes_Ice, nRes_Lightning );

		return eRank;
	}

	//-- class
	//직업 
	public static string GetStringByJob( Constant.JOB_CLASS eClass )
	{
		if( eClass == Constant.JOB_CLASS.JC_WARRIOR )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 40001 );
		}
		else if( eClass == Constant.JOB_CLASS.JC_KNIGHT )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 40002 );
		}
		else if( eClass == Constant.JOB_CLASS.JC_ARCHER )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 40003 );
		}
		else if( eClass == Constant.JOB_CLASS.JC_WIZARD )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 40004 );
		}
		else if( eClass == Constant.JOB_CLASS.JC_CLERIC )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 40005 );
		}
		else if( eClass == Constant.JOB_CLASS.JC_DWARF_WARRIOR )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 40006 );
		}

		return string.Empty;
	}

	//무기, 방어도 타입
	public static string GetStringByItemType( Constant.ITEM_TYPE eType )
	{
		if( eType == Constant.ITEM_TYPE.IT_SWORD )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81001 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_LANCE )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81002 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_AXE )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81003 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_BOW )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81004 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_STAFF )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81005 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_SCEPTRE )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81006 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_FENCERARMOR )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81007 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_KNIGHTARMOR )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81008 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_DWARFARMOR )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81009 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_ROBE )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81010 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_SOUTANE )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81011 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_BOWERARMOR )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81012 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_SHIELD )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81013 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_HORSE )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81014 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_BRACELET )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81015 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_ARROWHEAD )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81016 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_MAGIC_BOOK )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81017 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_GLOVES )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81018 );
		}
		else if( eType == Constant.ITEM_TYPE.IT_RING )
		{
			return GSingleton< StringTable >.UniqueInstance.GetString( 81019 );
		}

		return string.Empty;
	}

	//-- dictionary to string
	public static string DictionaryToString( Dictionary< string, string > dic )
	{
		StringBuilder sb = new StringBuilder();
		bool fix = true;

		foreach( var kvp in dic )
		{
			if( fix )
			{
				fix = false;
			}
			else
			{
				sb.Append( ";" );
			}
			sb.AppendFormat( "{0}={1}", kvp.Key, kvp.Value );
		}

		return sb.ToString();
	}

	//-- bit
	public static byte BuildMask( int a )
	{
		return ( byte )( 1 << a );
	}

	public static uint Min( uint a, uint b )
	{
		return a < b ? a : b;
	}

	public static uint Max( uint a, uint b )
	{
		return a > b ? a : b;
	}

	public static int Clamp( int _value, int _min, int _max )
	{
		return _value <= _min ? _min : _value >= _max ? _max : _value;
	}

	public static int GetOnlyNumber( string s )
	{
		string sz = Regex.Replace( s, @"\D", string.Empty );
		return Convert.ToInt32( sz );
	}

	public static string GetNation()
	{
		switch( Singleton< OptionManager >.Instance._eLanguage )
		{
		case StringTable.eLanguage.KOR:
			return "Korea";
		case StringTable.eLanguage.JAPANESE:
			return "Japan";
		case StringTable.eLanguage.TAIWAN:
			return "Taiwan";
		case StringTable.eLanguage.CHINA:
			return "China";
		default:
			return "English";
		}
	}

	public static string GetDevice()
	{
		return "Android";
	}

	public static bool IsOneStore()
	{
#if ONESTORE
		return true;
# else
		return false;
#endif
	}

	public static bool IsIOS()
	{
#if UNITY_IPHONE
		return true;
#else
		return false;
#endif
	}

	public static byte GetDeviceCode()
	{
		if( IsOneStore() == true )
		{
			return 3;
		}
		else
		{
			return 1;
		}
	}

	public static string GetUniqueID()
	{
		string key, id;
		KeyChainBinding.GetKeyChainData( out key, out id );

		if( string.IsNullOrEmpty( key ) == true )
		{
			string uuid = string.Empty;
			if( PlayerPrefs.HasKey( "loginid" ) == true )
			{
				uuid = PlayerPrefs.GetString( "loginid" );
				KeyChainBinding.SetKeyChainData( "kingdomslayerkey", uuid );
			}
			else
			{
				uuid = SystemInfo.deviceUniqueIdentifier;
				KeyChainBinding.SetKeyChainData( "kingdomslayerkey", uuid );
				PlayerPrefs.SetString( "loginid", uuid );
				PlayerPrefs.Save();
			}

			return uuid;
		}
		else
		{
			return id;
		}
	}

	public static StringTable.eLanguage GetCurrentLocale()
	{
		return Singleton< OptionManager >.Instance._eLanguage;
	}

	//-- color
	public static Color Color32( int _r, int _g, int _b, int _a )
	{
		return new Color( _r / 255f, _g / 255f, _b / 255f, _a / 255f );
	}

	public static Color Color24( int _r, int _g, int _b )
	{
		return new Color( _r / 255f, _g / 255f, _b / 255f, 1f );
	}

	//-- check valid strings
	public static bool IsValidID( string str )
	{
		return true;
	}

	public static bool IsValidPWD( string str )
	{
		return true;
	}

	public static bool IsValidManagerName( string str )
	{
		return true;
	}

	public static bool IsValidClubName( string str )
	{
		return true;
	}

	public static bool IsValidIP( string strIP )
	{
		return true;
	}


	public static bool IsValidPort( string sPort )
	{
		return true;
	}

	public static bool AddMessageBox( PacketProtocol.ERRORCODE error )
	{
		return true;
	}

	//유니티 GameObject에 Transform AddChild시, 원래 값이 보장되지 않는 문제가 발생함.
	public static void AddChildWithLocality( Transform _parent, Transform _child )
	{
		if( _child.parent == _parent )
		{
			return;
		}

		//원래 값을 유지하고 새로운 부모를 찾아간다.
		Vector3 v3OriPos = _child.localPosition;
		Vector3 v3OriScale = _child.localScale;
		Quaternion qOriRot = _child.localRotation;

		_child.parent = _parent;

		_child.localPosition = v3OriPos;
		_child.localScale = v3OriScale;
		_child.localRotation = qOriRot;
    }

    public static int[] SplitInt( string s, char c )
    {
        string[] temp = s.Split(c);
        List<int> tRet = new List<int>();

        for( int i = 0; i < temp.Length; i++ )
        {
            try
            {
                int tryNum = int.Parse(temp[i]);
                tRet.Add(tryNum);
            }
            catch( Exception )
            {

            }            
        }
        return tRet.ToArray();
    }
}

public class PlayerFormationClickLightMessage
{
	public long nPlayerSrl;
	public bool bOn;
}
