/*
 * Holds a replayed PvP battle. BattlePacket pairs each rebuilt packet with a playback time, and
 * BattlePacketSaveManager keeps these in arrival order together with a summary of the result. The
 * replay reader creates the manager and appends packets through AddPacket as it decodes the
 * stream. It copies the unit groups once units are set up, and fills the result fields from
 * whichever end packet the stream holds. Each Set...Result method overwrites the shared result
 * fields it touches.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 전술 패킷 구조체
/// </summary>
public class BattlePacket
{
	/// <summary>
	/// 패킷 받을 시간
	/// </summary>
	public float _time;

	/// <summary>
	/// 종류
	/// </summary>
	public PacketProtocol.EINTERCLIENT _packetKind;

	/// <summary>
	/// 패킷 데이터
	/// </summary>
	public NetworkModule.InPacket _packet;

	/// <summary>
	/// The read position of _packet when it was added, taken from packet.Position in AddPacket.
	/// </summary>
	public int _packetStartPosition;


	/// <summary>
	/// 전술 패킷 구조체 생성자
	/// </summary>
	public BattlePacket(float time, PacketProtocol.EINTERCLIENT packetKind, NetworkModule.InPacket packet, int packetStartPosition)
	{
		_time = time;
		_packetKind = packetKind;
		_packet = packet;
		_packetStartPosition = packetStartPosition;
	}
}

public class BattlePacketSaveManager
{
	/// <summary>
	/// Incremented once per AddPacket call, alongside the single entry each call appends.
	/// </summary>
	public int					_packetCount;

	public Constant.BATTLE_TYPE	_battleType;

	public string				_artMapName = string.Empty;

	public BattleStartType		_battleStartType;

	public string				_userName = string.Empty;

	public string				_enemyName = string.Empty;

	public int					_enemyLevel;

	public long					_userFame;
	
	public long					_enemyFame;

	public long					_userRankPoint;
	
	public long					_enemyRankPoint;

	public int					_battleMapID;

	public bool					_isVictory;

	public int					_food;

	public int					_mana;

	public int					_gold;
	
	public int					_fame;

	public int					_bonusFood;
	
	public int					_bonusMana;
	
	public int					_bonusGold;

	public int					_fightMoney;

	public int					_startCount;

	public int					_beforeSoldier;
	
	public int 					_afterSoldier;

	/// <summary>
	/// Holds the same array instance as the combat room, so later changes in the room show here. It
	/// stays null until SetUnitGroup runs.
	/// </summary>
	public Dictionary<int, CCombatUnit>[, ]	_dictUnitByGroup;

	public List<BattlePacket>	_battlePackeList;


	/// <summary>
	/// The art map name set here is only a default. The replay reader replaces it with the scene
	/// name from the map table when it reads the header.
	/// </summary>
	public BattlePacketSaveManager(BattleStartType battleStartType, Constant.BATTLE_TYPE battleType)
	{
		_packetCount = 0;
		_battleStartType = battleStartType;
		_battleType = battleType;
		_battlePackeList = new List<BattlePacket>();
		
		// PvP전은 항상 이 맵으로!!
		_artMapName = "territory01";
	}

	public void SetUnitGroup()
	{
		// Must run after the combat room has created its units. The replay reader calls it when
		// the network manager reports that unit setup is done.
		_dictUnitByGroup = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.dictUnitByGroup;
	}

	public void SetSiegeResult(ReplayPacketPVPSiegeEnd endPacket)
	{
		// 총 아군 유닛 수
		_beforeSoldier = endPacket.btTotalAllyCount;

		// 살아남은 아군 유닛 수
		_afterSoldier = _beforeSoldier - endPacket.btTotalAllyDeadCount;

		// The resource arrays are indexed by eRESOURCES values, and only siege results fill the
		// stolen amounts.
		_food   = endPacket.nrgTotalSteal[(int)eRESOURCES.RES_FOOD];

		_mana   = endPacket.nrgTotalSteal[(int)eRESOURCES.RES_MANA];

		_gold   = endPacket.nrgTotalSteal[(int)eRESOURCES.RES_WOOD];

		_bonusFood = endPacket.nrgBonus[(int)eRESOURCES.RES_FOOD];

		_bonusMana = endPacket.nrgBonus[(int)eRESOURCES.RES_MANA];

		_bonusGold = endPacket.nrgBonus[(int)eRESOURCES.RES_WOOD];

		_fightMoney = endPacket.nEarnFightMoney;

		_fame = endPacket.nGetFame;

		_startCount = (int)endPacket.eStar;

		// An end state of 0 counts as a victory, and any other value is a loss.
		_isVictory = endPacket.eEndState == 0 ? true : false;

		_userFame = endPacket.nFame;

		_enemyFame = endPacket.nTargetFame;

		_userRankPoint = endPacket.nRankPoint;

		_enemyRankPoint = endPacket.nTargetRankPoint;
	}

	/// <summary>
	/// Unlike SetSiegeResult, this sets no stolen resources, so _food, _mana and _gold keep their
	/// earlier values, which are zero on a new manager.
	/// </summary>
	public void SetMatchResult(ReplayPacketPVPMatchEnd endPacket)
	{
		// 총 아군 유닛 수
		_beforeSoldier = endPacket.btTotalAllyCount;
		
		// 살아남은 아군 유닛 수
		_afterSoldier = _beforeSoldier - endPacket.btTotalAllyDeadCount;
		
		_bonusFood = endPacket.nrgBonus[(int)eRESOURCES.RES_FOOD];
		
		_bonusMana = endPacket.nrgBonus[(int)eRESOURCES.RES_MANA];
		
		_bonusGold = endPacket.nrgBonus[(int)eRESOURCES.RES_WOOD];

		_fightMoney = endPacket.nEarnFightMoney;
		
		_fame = endPacket.nGetFame;
		
		_startCount = (int)endPacket.eStar;
		
		_isVictory = endPacket.eEndState == 0 ? true : false;
		
		_userFame = endPacket.nFame;
		
		_enemyFame = endPacket.nTargetFame;
		
		_userRankPoint = endPacket.nRankPoint;
		
		_enemyRankPoint = endPacket.nTargetRankPoint;
	}

	public void SetControlMatchResult(ReplayPacketPVPControlMatchEnd endPacket)
	{
		long	Winuser = endPacket.nWinUser;

		// Victory is decided by comparing the winner's CSN with the local user's CSN, not by an
		// end state.
		bool	Isvictory = Winuser
			== (long)GSingleton < UserManager >.UniqueInstance.UserInfo.CSN ? true : false;

		// 총 아군 유닛 수
		_beforeSoldier = endPacket.nAttacker == (long)GSingleton < UserManager >.
			UniqueInstance.UserInfo.CSN ? endPacket.btTotalAllyCount : endPacket.btTotalEnemyCount;

		// 살아남은 아군 유닛 수
		_afterSoldier = endPacket.nAttacker == (long)GSingleton < UserManager >.
			UniqueInstance.UserInfo.CSN ? _beforeSoldier - endPacket.btTotalAllyDeadCount
				: _beforeSoldier - endPacket.btTotalEnemyDeadCount;

		// Bonuses and fight money are set to zero on a loss.
		_bonusFood = Isvictory ? endPacket.nrgBonus[(int)eRESOURCES.RES_FOOD] : 0;

		_bonusMana = Isvictory ? endPacket.nrgBonus[(int)eRESOURCES.RES_MANA] : 0;

		_bonusGold = Isvictory ? endPacket.nrgBonus[(int)eRESOURCES.RES_WOOD] : 0; 
		
		_fightMoney = Isvictory ? endPacket.nEarnFightMoney : 0;

		// The fame gain is read from a rank field, chosen by the same winner test used for
		// victory.
		_fame = Winuser
			== (long)GSingleton < UserManager >.UniqueInstance.UserInfo.CSN ? endPacket.nGetRank
				: endPacket.nTargetGetRank;

		_startCount = (int)endPacket.eStar;
		
		_isVictory = Isvictory;

		_userFame = endPacket.nFame;
		
		_enemyFame = endPacket.nTargetFame;
		
		_userRankPoint = endPacket.nRankPoint;
		
		_enemyRankPoint = endPacket.nTargetRankPoint;
	}
	
	public void AddPacket(float time, PacketProtocol.EINTERCLIENT packetKind, NetworkModule.InPacket packet)
	{
		_packetCount++;

		// A negative time marks a packet without its own delay, such as a battle end. It is placed
		// 0.01 seconds after the last stored entry, so the list must already hold a packet or
		// indexing Count - 1 throws. Example: a last entry at 2.5 gives 2.51.
		if(time < 0)
		{
			_battlePackeList.Add(new BattlePacket(_battlePackeList[_battlePackeList.Count - 1]._time + 0.01f, packetKind, packet, packet.Position));
		}
		else
		{
			_battlePackeList.Add(new BattlePacket(time, packetKind, packet, packet.Position));
		}
	}
}
