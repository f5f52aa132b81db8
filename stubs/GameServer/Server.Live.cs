// Stand-in for the game server's live PvP: the room of a live match (the lobby's match or a friend's),
// its formation, ready and fight, the move of a friend's match to the battle server, and the attack a
// defender watches live. The other player of a live match is played by this server.
using System;
using System.Collections.Generic;
using System.Threading;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;
using RC = PacketProtocol.ERRORCODE;

namespace GameServer
{
	/// <summary>
	/// One live match: the lobby's match of two players, a friend's match, or an attack its
	/// defender is told of (and may watch).
	/// </summary>
	public class LiveMatchState
	{
		public long LobbySrl;
		public PlayerState Attacker;
		public PlayerState Defender;
		public bool Friend;					// a friend's match (BT_NONE)
		public bool Watched;				// an attack the defender watches (a PvP match or siege)
		public bool Siege;					// an attack that is a siege
		public bool Moving;					// the player is on the way to the battle server
		public int Formation = 1;			// the attacker's formation in the lobby (an attack's: sent at its start)
		public int DefenderFormation = 1;	// the defender's
		public long[] AttackerDeck;			// the decks picked in the lobby (null: the current deck)
		public long[] DefenderDeck;
		public short[] AttackerPositions;	// the formations' position ids (DATA_battle_position) of
		public short[] DefenderPositions;	// each deck slot sent in the lobby (null: the formation's)
		public bool Ready;
		public bool Started;				// the room is sent; the fight starts once it is loaded
		public DateTime Start;				// when the room was sent
		public bool Ended;
		public PVPHistoryState History;		// the record of its end
		public List<OutPacket> Sent = new List<OutPacket>();	// the start and the fight as sent (its replay)

		public PlayerState Other(PlayerState player)
		{
			return player == Attacker ? Defender : Attacker;
		}
	}

	public partial class Server
	{
		const long LiveRoomSrl = 8201;
		const int LiveWinFightMoney = 5;	// a live match's (its end and its replay's)
		// live match records go into both players' histories: their srls come from one counter
		static long s_liveRecordSrl = 6000000;

		/// <summary>
		/// The live matches made, in order.
		/// </summary>
		public readonly List<LiveMatchState> LiveMatches = new List<LiveMatchState>();

		RequestHandler _otherLogin;
		RequestHandler _otherLoadComplete;

		partial void RegisterLive()
		{
			Handlers[CI.CI_ControlLobbyFormationNumberUpdate] = OnControlLobbyFormationNumber;
			Handlers[CI.CI_ControlLobbyFormationUpdate] = OnControlLobbyFormationUpdate;
			Handlers[CI.CI_ControlLobbyReadyToStart] = OnControlLobbyReady;
			Handlers[CI.CI_ControlLobbyDeckUpdate] = OnControlLobbyDeckUpdate;
			Handlers[CI.CI_ControlLobbyGiveUp] = OnControlLobbyGiveUp;
			Handlers[CI.CI_ControlLobbyRescreening] = OnControlLobbyRescreening;
			Handlers[CI.CI_BattleDefendingPlayerResourceLoading] = OnDefendingPlayerResourceLoading;
			// a player moving to the battle server logs in there; other logins and loaded battles go
			// to their own handlers
			_otherLogin = Handlers[CI.CI_AccountLogin];
			Handlers[CI.CI_AccountLogin] = OnBattleServerLogin;
			Handlers.TryGetValue(CI.CI_ResourceLoadComplete, out _otherLoadComplete);
			Handlers[CI.CI_ResourceLoadComplete] = OnLiveResourceLoadComplete;
		}

		// the live match of player not yet ended
		LiveMatchState LiveMatchOf(PlayerState player)
		{
			lock (LiveMatches)
			{
				for (int i = LiveMatches.Count - 1; i >= 0; i--)
				{
					LiveMatchState m = LiveMatches[i];
					if (!m.Ended && (m.Attacker == player || m.Defender == player))
						return m;
				}
			}
			return null;
		}

		// the opponent of player's last live match (null: none)
		PlayerState LastOpponent(PlayerState player)
		{
			lock (LiveMatches)
			{
				for (int i = LiveMatches.Count - 1; i >= 0; i--)
				{
					if (LiveMatches[i].Attacker == player || LiveMatches[i].Defender == player)
						return LiveMatches[i].Other(player);
				}
			}
			return null;
		}

		LiveMatchState NewLiveMatch(PlayerState attacker, PlayerState defender)
		{
			LiveMatchState match = new LiveMatchState();
			match.LobbySrl = attacker.NextSrl();
			match.Attacker = attacker;
			match.Defender = defender;
			lock (LiveMatches)
				LiveMatches.Add(match);
			return match;
		}

		//------------------------------
		// the lobby
		//------------------------------

		/// <summary>
		/// u64 lobby srl, u32 formation → IC_LobbyFormationNumberUpdateResult: u32 error, u32 csn,
		/// u32 formation (the client passes only the other player's on).
		/// </summary>
		void OnControlLobbyFormationNumber(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			int formation = (int)packet.Decode4();
			LiveMatchState match = session.Player == null ? null : LiveMatchOf(session.Player);
			OutPacket reply = Packets.Reply(IC.IC_LobbyFormationNumberUpdateResult);
			if (match == null)
			{
				SendError(session, IC.IC_LobbyFormationNumberUpdateResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			if (session.Player == match.Attacker)
				match.Formation = formation;
			else
				match.DefenderFormation = formation;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(session.Player.CSN);
			reply.Encode4(formation);
			session.Send(reply);
		}

		/// <summary>
		/// u64 lobby srl, 12 u16 position ids (a deck slot's each) → IC_LobbyFormationUpdateResult:
		/// u32 error, u32 csn, the 12 ids.
		/// </summary>
		void OnControlLobbyFormationUpdate(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			short[] positions = new short[12];
			for (int i = 0; i < positions.Length; i++)
				positions[i] = (short)packet.Decode2();
			PlayerState player = session.Player;
			LiveMatchState match = player == null ? null : LiveMatchOf(player);
			if (match == null || match.Started)
			{
				SendError(session, IC.IC_LobbyFormationUpdateResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			if (player == match.Attacker)
				match.AttackerPositions = positions;
			else
				match.DefenderPositions = positions;
			OutPacket reply = Packets.Reply(IC.IC_LobbyFormationUpdateResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(player.CSN);
			for (int i = 0; i < positions.Length; i++)
				reply.Encode2(positions[i]);
			session.Send(reply);
		}

		/// <summary>
		/// u64 lobby srl, u8 deck, 10 u64 hero srls: the deck the player fights the match with →
		/// IC_LobbyDeckUpdateResult: u32 error, u32 csn, u8 deck, the 10 srls (heroes the player does
		/// not hold are dropped).
		/// </summary>
		void OnControlLobbyDeckUpdate(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			byte index = packet.Decode1();
			PlayerState player = session.Player;
			long[] deck = new long[10];
			int n = 0;
			for (int i = 0; i < deck.Length; i++)
			{
				long srl = (long)packet.Decode8();
				if (srl != 0 && player != null && player.Heroes.Exists(delegate(HeroState h) { return h.Srl == srl; }))
					deck[n++] = srl;
			}
			LiveMatchState match = player == null ? null : LiveMatchOf(player);
			if (match == null || match.Started || n == 0)
			{
				SendError(session, IC.IC_LobbyDeckUpdateResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			if (player == match.Attacker)
				match.AttackerDeck = deck;
			else
				match.DefenderDeck = deck;
			OutPacket reply = Packets.Reply(IC.IC_LobbyDeckUpdateResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(player.CSN);
			reply.Encode1(index);
			for (int i = 0; i < deck.Length; i++)
				reply.Encode8(deck[i]);
			session.Send(reply);
		}

		/// <summary>
		/// u64 lobby srl: the player leaves the live match before its fight → IC_LobbyGiveUpResult:
		/// u32 the csn of who gave up. The match ends with nothing won or lost.
		/// </summary>
		void OnControlLobbyGiveUp(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			PlayerState player = session.Player;
			if (player == null)
				return;
			LiveMatchState match = LiveMatchOf(player);
			if (match != null && !match.Started)
				match.Ended = true;
			lock (PVPLobby)
				PVPLobby.Remove(player);
			lock (_pvpTargets)
				_pvpTargets.Remove(session);
			OutPacket reply = Packets.Reply(IC.IC_LobbyGiveUpResult);
			reply.Encode4(player.CSN);
			session.Send(reply);
		}

		/// <summary>
		/// u64 lobby srl: the player searches again → IC_LobbyRescreeningResult: u64 food needed, u32
		/// csn. The search costs the food the window shows (20 a lord level), which the client takes
		/// off what it holds. The match ends; the opponent waits in the lobby again and the player's
		/// next lobby picks among the others there (Server.PvP.cs).
		/// </summary>
		void OnControlLobbyRescreening(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			PlayerState player = session.Player;
			if (player == null)
				return;
			LiveMatchState match = LiveMatchOf(player);
			if (match != null && !match.Started)
			{
				match.Ended = true;
				PlayerState opponent = match.Other(player);
				lock (PVPLobby)
				{
					if (!PVPLobby.Contains(opponent))
						PVPLobby.Add(opponent);
				}
			}
			long cost = SearchCost(player);
			player.Food -= cost;
			OutPacket reply = Packets.Reply(IC.IC_LobbyRescreeningResult);
			reply.Encode8(cost);
			reply.Encode4(player.CSN);
			session.Send(reply);
		}

		/// <summary>
		/// u64 lobby srl, u8 ready → IC_LobbyReadyToStartResult (u32 error, u32 csn, u8 ready). The
		/// other player is ready at once: its ready, IC_LobbyCountdownToStart (u32 error), then the
		/// room: IC_PVPControlMatchStartBattleResult (IC_FriendControlMatchStartBattleResult for a
		/// friend's match): u32 error, u32 attacker csn, CCombatRoom.
		/// </summary>
		void OnControlLobbyReady(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			byte ready = packet.Decode1();
			PlayerState player = session.Player;
			LiveMatchState match = player == null ? null : LiveMatchOf(player);
			OutPacket reply = Packets.Reply(IC.IC_LobbyReadyToStartResult);
			if (match == null || match.Started)
			{
				SendError(session, IC.IC_LobbyReadyToStartResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			match.Ready = ready == 1;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(player.CSN);
			reply.Encode1(ready);
			session.Send(reply);
			if (!match.Ready)
				return;

			OutPacket other = Packets.Reply(IC.IC_LobbyReadyToStartResult);
			other.Encode4((int)ErrorCode.SUCCESS);
			other.Encode4(match.Other(player).CSN);
			other.Encode1(1);
			session.Send(other);
			OutPacket countdown = Packets.Reply(IC.IC_LobbyCountdownToStart);
			countdown.Encode4((int)ErrorCode.SUCCESS);
			session.Send(countdown);

			match.Started = true;
			match.Start = DateTime.Now;
			OutPacket start = Packets.Reply(match.Friend ? IC.IC_FriendControlMatchStartBattleResult : IC.IC_PVPControlMatchStartBattleResult);
			start.Encode4((int)ErrorCode.SUCCESS);
			start.Encode4(match.Attacker.CSN);
			EncodeLiveRoom(start, match);
			SendRecorded(session, start, match.Sent);
		}

		// CCombatRoom: the attacker's deck on side 0 (units 1..), the defender's on side 1 (101..):
		// the decks picked in the lobby, else the current ones
		static void EncodeLiveRoom(OutPacket p, LiveMatchState match)
		{
			p.Encode8(LiveRoomSrl);
			p.Encode8(match.Defender.CSN);
			p.Encode4(0);							// stage index
			EncodeSide(p, match.Attacker, DeckHeroes(match.Attacker, match.AttackerDeck), match.Formation, match.AttackerPositions, true);
			EncodeSide(p, match.Defender, DeckHeroes(match.Defender, match.DefenderDeck), match.DefenderFormation, match.DefenderPositions, false);
			for (int i = 0; i < 4; i++)
				p.Encode1(0);					// no usable items
			for (int i = 1; i < ResourceTypeCount; i++)
				p.Encode8(0);
		}

		static readonly DataTable s_formation = DataTable.Shared("DATA_battle_formation");
		static readonly DataTable s_position = DataTable.Shared("DATA_battle_position");

		// u32 count, CCombatUnit: a side's heroes (the attacker's on side 0, units 1..; the
		// defender's on side 1, 101..), each where its deck slot's position stands (DATA_battle_position,
		// tenths): the one its formation update sent (null: none), else the slot's of the formation
		// (the attacker's Unit columns, the defender's Enemy ones)
		static void EncodeSide(OutPacket p, PlayerState owner, List<HeroState> heroes, int formation, short[] sent, bool attacker)
		{
			p.Encode4(heroes.Count);
			for (int g = 0; g < heroes.Count; g++)
			{
				int at = sent != null && sent[g] != 0 ? sent[g] : s_formation.Int(formation, string.Format(attacker ? "Unit{0}_pos" : "Enemy{0}_pos", g));
				EncodeCombatUnit(p, owner.CSN, heroes[g].Srl, (short)(attacker ? g + 1 : 101 + g), heroes[g].ID, (byte)g, (byte)(attacker ? 0 : 1), heroes[g].SkillID, (short)(s_position.Float(at, "X_POSITION") * 10), (short)(s_position.Float(at, "Z_POSITION") * 10));
			}
		}

		//------------------------------
		// a friend's match: the move to the battle server
		//------------------------------

		/// <summary>
		/// The friend's match of an accepted invitation: the inviter attacks. The player gets
		/// IC_BattleWithFriendPVPMatchCreateLobbyResult (u32 error, u64 lobby srl, u64 battle session
		/// key, u32 ipv4, str ip, u16 port: this server, u32 attacker csn, u8 not PvE), then
		/// IC_MoveServerForPVP, and logs in anew on the battle server.
		/// </summary>
		void StartFriendMatch(ClientSession session, PlayerState inviter)
		{
			LiveMatchState match = NewLiveMatch(inviter, session.Player);
			match.Friend = true;
			match.Moving = true;
			OutPacket lobby = Packets.Reply(IC.IC_BattleWithFriendPVPMatchCreateLobbyResult);
			lobby.Encode4((int)ErrorCode.SUCCESS);
			lobby.Encode8(match.LobbySrl);
			lobby.Encode8(match.LobbySrl ^ session.Player.CSN);
			lobby.Encode4(0x7f000001);
			lobby.EncodeStr("127.0.0.1");
			lobby.Encode2((short)_port);
			lobby.Encode4(inviter.CSN);
			lobby.Encode1(0);
			session.Send(lobby);
			session.Send(Packets.Reply(IC.IC_MoveServerForPVP));
		}

		/// <summary>
		/// A login on the battle server of a player on the way to its friend's match: IC_AccountLogin
		/// (success, id, csn), then IC_StartLoadPVPControlLobby (u32 battle map, u8 friend match, u8
		/// zero rank). Other logins go to the login's own handler.
		/// </summary>
		void OnBattleServerLogin(ClientSession session, InPacket packet)
		{
			int start = packet.Position;
			packet.Decode1();
			string id = packet.DecodeStr();
			PlayerState player = Players.Find(id);
			LiveMatchState match = player == null ? null : LiveMatchOf(player);
			if (match == null || !match.Moving)
			{
				packet.Position = start;
				_otherLogin(session, packet);
				return;
			}
			match.Moving = false;
			session.AccountID = id;
			session.Player = player;
			OutPacket reply = Packets.Reply(IC.IC_AccountLogin);
			reply.Encode1((byte)RC.RC_Success);
			reply.EncodeStr(id);
			reply.Encode4(player.CSN);
			session.Send(reply);
			OutPacket load = Packets.Reply(IC.IC_StartLoadPVPControlLobby);
			load.Encode4(1);						// battle map (DATA_battle_map)
			load.Encode1(1);					// a friend's match
			load.Encode1(0);
			session.Send(load);
		}

		//------------------------------
		// watching one's own defence
		//------------------------------

		/// <summary>
		/// The defender's view is loaded: the attack's room, as the attacker got it, is relayed to it
		/// (IC_PVPMatchStartBattleResult, a siege's IC_PVPSiegeStartBattleResult: u32 error, CCombatRoom).
		/// </summary>
		void OnDefendingPlayerResourceLoading(ClientSession session, InPacket packet)
		{
			LiveMatchState match = session.Player == null ? null : LiveMatchOf(session.Player);
			if (match == null || !match.Watched || match.Started)
				return;
			match.Started = true;
			match.Start = DateTime.Now;
			OutPacket room = Packets.Reply(match.Siege ? IC.IC_PVPSiegeStartBattleResult : IC.IC_PVPMatchStartBattleResult);
			room.Encode4((int)ErrorCode.SUCCESS);
			EncodePvPRoom(room, match.Attacker, match.Defender, match.Siege, match.Formation);
			SendRecorded(session, room, match.Sent);
		}

		//------------------------------
		// the fight
		//------------------------------

		/// <summary>
		/// u32 attacker csn: a live match's room is loaded. IC_DoCombatPlaying, the attacker's first
		/// hero strikes the defender's first hero down (it falls), and the end: a live match's end packet, or
		/// for a watched attack the match's end and IC_ReleaseDefendingTarget (a watched siege:
		/// WatchSiege; a match the attacker has fought: that fight's packets). Other battles (the
		/// attacker's own of a watched attack too) go to their own handler.
		/// </summary>
		void OnLiveResourceLoadComplete(ClientSession session, InPacket packet)
		{
			LiveMatchState match = session.Player == null ? null : LiveMatchOf(session.Player);
			if (match == null || !match.Started || match.Watched && session.Player != match.Defender)
			{
				if (_otherLoadComplete != null)
					_otherLoadComplete(session, packet);
				return;
			}
			match.Ended = true;
			if (match.Siege)
			{
				WatchSiege(session, match);
				return;
			}
			// a watched match the attacker's own fight has ended (Server.PvPFight.cs): that fight
			PVPHistoryState fought = match.Watched ? match.Defender.PVPMatchDefenses.FindLast(h => h.AttackerCSN == match.Attacker.CSN && !h.DefenderChecked) : null;
			if (fought != null)
			{
				for (int i = 1; i < fought.Record.Count; i++)
					session.Send(fought.Record[i]);
				match.History = fought;
				SendWatchedMatchEnd(session, match);
				return;
			}
			OutPacket playing = Packets.Reply(IC.IC_DoCombatPlaying);
			playing.Encode8(LiveRoomSrl);
			SendRecorded(session, playing, match.Sent);
			SendStrike(session, 0, match.Sent);
			SendDeaths(session, 1, 101, 0, match.Sent);

			PVPHistoryState history = new PVPHistoryState();
			history.Srl = Interlocked.Increment(ref s_liveRecordSrl);
			history.AttackerCSN = match.Attacker.CSN;
			history.AttackerName = match.Attacker.Name;
			history.DefenderCSN = match.Defender.CSN;
			history.DefenderName = match.Defender.Name;
			history.AttackerWin = true;
			history.Stars = 3;
			history.Record = match.Sent;
			if (match.Watched)
				history.DefenderFameAdd = MoveFame(match.Attacker, match.Defender);
			List<HeroState> defenders = DeckHeroes(match.Defender, match.DefenderDeck);
			history.Fought(match.Attacker, match.Defender, Soldiers(DeckHeroes(match.Attacker, match.AttackerDeck)), Soldiers(defenders), defenders[0].SoldierCount, match.Start);
			match.History = history;
			if (match.Friend)
				SendFriendControlEnd(session, match);
			else if (match.Watched)
				SendWatchedMatchEnd(session, match);
			else
				SendControlEnd(session, match);
		}

		/// <summary>
		/// IC_PVPControlMatchEnd, as BattlePacketManager.OnPVPControlGameEnd reads it: u32 error, u32
		/// the defender's csn, u32 the attacker's csn (the handler takes the csn read second as the
		/// side of the record's attacker flag and fame gain), u64 ×2, u64 fames, u16 ×2 points, u8
		/// state, u8, u16 fight money, 4 u8, u16 honor, 3 u32 resources, u64 ×2 used items, u32
		/// heroes, the match record (kept in both players' live-match histories). Rank points: 10 to the
		/// winner, 10 off the loser.
		/// </summary>
		void SendControlEnd(ClientSession session, LiveMatchState match)
		{
			PlayerState player = session.Player;
			match.Attacker.RankPoint += 10;
			match.Defender.RankPoint = Math.Max(0, match.Defender.RankPoint - 10);
			match.Attacker.PVPControlMatches.Add(match.History);
			match.Defender.PVPControlMatches.Add(match.History);
			player.FightMoney += LiveWinFightMoney;
			OutPacket end = Packets.Reply(IC.IC_PVPControlMatchEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode4(match.Defender.CSN);
			end.Encode4(match.Attacker.CSN);
			end.Encode8(0);
			end.Encode8(0);
			end.Encode8(match.Defender.Fame);
			end.Encode8(match.Attacker.Fame);
			end.Encode2(-10);
			end.Encode2(10);
			end.Encode1((byte)(player == match.Attacker ? 0 : 1));	// COMBAT_END_STATE
			end.Encode1(0);
			end.Encode2(LiveWinFightMoney);
			for (int i = 0; i < 4; i++)
				end.Encode1(0);
			end.Encode2(0);					// honor
			for (int i = 1; i < ResourceTypeCount; i++)
				end.Encode4(0);						// territory resources
			end.Encode8(0);					// no item used up
			end.Encode8(0);
			EncodeFightHeroes(end, player, false, player == match.Attacker ? match.AttackerDeck : match.DefenderDeck);
			match.History.Encode(end);
			session.Send(end);
			if (player == match.Attacker)
				CountDailyQuest(player, 2);
		}

		/// <summary>
		/// IC_FriendControlMatchEnd: u32 error, u8 COMBAT_END_STATE, u8 stars, u16 the player's soldiers
		/// fallen (the loser's: those of its first hero, struck down) and its soldiers in the fight (the
		/// result shows the survivors as their difference, of the whole, as for IC_FriendBattleEnd).
		/// </summary>
		void SendFriendControlEnd(ClientSession session, LiveMatchState match)
		{
			bool win = session.Player == match.Attacker;
			List<HeroState> deck = win ? DeckHeroes(match.Attacker, match.AttackerDeck) : DeckHeroes(match.Defender, match.DefenderDeck);
			short soldiers = (short)Soldiers(deck);
			OutPacket end = Packets.Reply(IC.IC_FriendControlMatchEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode1((byte)(win ? 0 : 1));
			end.Encode1((byte)(win ? 3 : 0));
			end.Encode2(win ? (short)0 : (short)deck[0].SoldierCount);
			end.Encode2(soldiers);
			session.Send(end);
		}

		/// <summary>
		/// IC_PVPMatchBattleEnd to the watching defender, as BattlePacketManager.OnPVPMatchEndGameEnd
		/// reads it: u32 the attacker's csn, u16 fame, u64 ×2 used items, u32 heroes, 3 u64
		/// resources, the match record (one fought for the view goes to both players), 4 u64
		/// resources. Then IC_ReleaseDefendingTarget (no body) lets the defender go.
		/// </summary>
		void SendWatchedMatchEnd(ClientSession session, LiveMatchState match)
		{
			if (!match.Defender.PVPMatchDefenses.Contains(match.History))
			{
				match.Attacker.PVPMatchAttacks.Add(match.History);
				match.Defender.PVPMatchDefenses.Add(match.History);
			}
			match.History.DefenderChecked = true;		// the defender watched it
			OutPacket end = Packets.Reply(IC.IC_PVPMatchBattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode4(match.Attacker.CSN);
			end.Encode2(0);
			end.Encode8(0);
			end.Encode8(0);
			end.Encode4(0);
			for (int i = 1; i < ResourceTypeCount; i++)
				end.Encode8(0);
			match.History.Encode(end);
			for (int i = 1; i <= ResourceTypeCount; i++)
				end.Encode8(0);
			session.Send(end);
			session.Send(Packets.Reply(IC.IC_ReleaseDefendingTarget));
			lock (_pvpTargets)
				_defences.Remove(session);
		}
	}
}
