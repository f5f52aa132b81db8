/*
 * Parses a saved replay buffer and replays it in one pass, filling a BattlePacketSaveManager for
 * later playback. DataLoading reads the header, whose layout differs for control matches. It then
 * builds the manager for the battle type, looks up the map scene and calls StartReplay.
 * StartReplay walks the rest of the buffer one record at a time. End-of-battle records fill the
 * result fields, the network manager decodes every other record, and each rebuilt packet is stored
 * with its time. _loading stays true until the network manager reports that units are set up.
 */
using UnityEngine;
using NetworkModule;

public class ReplayPacketSaveTransfer : MonoBehaviour 
{
	private InPacket _iPacket;
	/// <summary>
	/// 1 means a siege and 0 means a match. The value also decides which end record type
	/// StartReplay decodes.
	/// </summary>
	private byte 	 _btIsSiege;
	private bool 	 _bIsControl = false;

	public BattlePacketSaveManager	_BattlePacketSaveManager;

	public bool		 _loading  = true;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void DataLoading(InPacket packet, bool bIsControl)
	{
		_loading = true;
		_iPacket = packet;

		// The header fields must be read in exactly this order, because each decode moves the
		// InPacket cursor forward.
		long	fileCreateTime = (long)_iPacket.Decode8();

		if(!bIsControl)
		{
			_btIsSiege = _iPacket.Decode1();
			byte btRange = _iPacket.Decode1();
			
			int packetCount = (int)_iPacket.Decode4();

			// An empty replay returns here without building a manager or starting the replay, and
			// _loading stays true.
			if(packetCount == 0)
			{
				return;
			}

			if(_btIsSiege == 1)
			{
				_BattlePacketSaveManager = new BattlePacketSaveManager(BattleStartType.TERRITORY, Constant.BATTLE_TYPE.BT_SIEGE);
			}
			else
			{
				_BattlePacketSaveManager = new BattlePacketSaveManager(BattleStartType.DUAL, Constant.BATTLE_TYPE.BT_MATCH);
			}
		}
		else
		{
			GSingleton<UserManager>.UniqueInstance.bIsPVPControl = true;

			_bIsControl = bIsControl;
			_btIsSiege = 0;

			int	leaguePointMn = (int)_iPacket.Decode4();

			// A value of zero stops a control replay and clears the control flag set above.
			if(leaguePointMn == 0)
			{
				GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
				return;
			}

			_BattlePacketSaveManager = new BattlePacketSaveManager(BattleStartType.DUAL, Constant.BATTLE_TYPE.BT_MATCH);
		}

		int TargetCSN = (int)_iPacket.Decode4();
		int userCSN   = (int)_iPacket.Decode4();

		_BattlePacketSaveManager._userName  = _iPacket.DecodeStr();
		_BattlePacketSaveManager._enemyName = _iPacket.DecodeStr();

		_BattlePacketSaveManager._battleMapID = (int)_iPacket.Decode4();
		
		int playBtServerVersion = (int)_iPacket.Decode4();

		int packetVersion	    = (int)_iPacket.Decode4();


		CSVData csv = (CSVData)ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_map");

		// The scene name from the battle map table replaces the manager's default map.
		_BattlePacketSaveManager._artMapName = csv.GetStringValue(_BattlePacketSaveManager._battleMapID, "SCENE");

		if(bIsControl)
		{
			GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN = TargetCSN;
		}
		StartReplay();
	}

	void StartReplay()
	{
		long startTime = System.DateTime.Now.Ticks;
		
		while(_iPacket.Position < _iPacket.Length)
		{
			// Each record starts with a 2-byte delay in steps of 100 and a 2-byte packet type.
			// Example: a stored 15 gives a delay of 1500 and a stored time of 1.5 seconds.
			uint delay = _iPacket.Decode2() * 100u;
			PacketProtocol.EINTERCLIENT packetType = (PacketProtocol.EINTERCLIENT)_iPacket.Decode2();

			InPacket outPacket = new InPacket();

			ReplayPacketPVPSiegeEnd 	siegeBattleEnd = new ReplayPacketPVPSiegeEnd();
			ReplayPacketPVPMatchEnd 	matchBattleEnd = new ReplayPacketPVPMatchEnd();
			ReplayPacketPVPControlMatchEnd controlBattleEnd = new ReplayPacketPVPControlMatchEnd( );


		long passTime;

			// 패킷 타입을 인큐
			outPacket.EncodePacketType((ushort)packetType);

			float passTimeMn = 0;

			if(delay != 0)
			{
				// 이전 패킷의 경과 시간 계산
				long endTime = System.DateTime.Now.Ticks;
				passTime = (endTime - startTime) / 10000000 - delay;
				passTimeMn = passTime;
			}

			// 유닛 생성 후 화면 마스크 off
			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bReplaySettingUnit == true)
			{
				// Resetting the flag means the unit groups are copied and _loading is cleared once
				// per signal.
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bReplaySettingUnit = false;
				
				_BattlePacketSaveManager.SetUnitGroup();
				_loading = false;
			}

			// DecodeFrom or HandleReplayPacket reads the record body. Each branch must read
			// exactly its own payload so that the next record header lines up.
			if(_btIsSiege == 1 && packetType == PacketProtocol.EINTERCLIENT.IC_PVPSiegeBattleEnd)
			{
				siegeBattleEnd.DecodeFrom(_iPacket);
				_BattlePacketSaveManager.SetSiegeResult(siegeBattleEnd);
				// End records have no time of their own, and -1 places them just after the
				// previous stored packet.
				_BattlePacketSaveManager.AddPacket(-1, packetType, outPacket);
			}
			else if(_btIsSiege == 0 && packetType == PacketProtocol.EINTERCLIENT.IC_PVPMatchBattleEnd)
			{
				matchBattleEnd.DecodeFrom(_iPacket);
				_BattlePacketSaveManager.SetMatchResult(matchBattleEnd);
				_BattlePacketSaveManager.AddPacket(-1, packetType, outPacket);
			}
			else if(packetType == PacketProtocol.EINTERCLIENT.IC_PVPControlMatchEnd)
			{
				controlBattleEnd.DecodeFrom(_iPacket);
				_BattlePacketSaveManager.SetControlMatchResult(controlBattleEnd);
				_BattlePacketSaveManager.AddPacket(-1, packetType, outPacket);
			}
			else
			{
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.HandleReplayPacket(packetType, _iPacket, outPacket);
				// The stored time is this record's own delay in seconds, not a running total.
				_BattlePacketSaveManager.AddPacket((float)(delay * 0.001f), packetType, outPacket);
			}
		}
	}
}
