// Stand-in for the game server's PvP part: siege targets, revenge, the start of a PvP match or siege, the
// live-match lobby and invitations, watching one's own defence.
using System;
using System.Collections.Generic;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	public partial class Server
	{
		const long PvPRoomSrl = 8101;
		const int BattleTypeMatch = 1;			// Constant.BATTLE_TYPE.BT_MATCH
		const int BattleTypeSiege = 2;			// Constant.BATTLE_TYPE.BT_SIEGE

		// the player each session is about to fight (from the target search, a revenge or the lobby)
		readonly Dictionary<ClientSession, PlayerState> _pvpTargets = new Dictionary<ClientSession, PlayerState>();
		// the attack (a match or a siege) each defender's session was told of last
		readonly Dictionary<ClientSession, LiveMatchState> _defences = new Dictionary<ClientSession, LiveMatchState>();

		partial void RegisterPvP()
		{
			Handlers[CI.CI_GetRandomPVPSiegeTarget] = OnGetRandomPVPSiegeTarget;
			Handlers[CI.CI_PVPSiegeStartBattle] = delegate(ClientSession s, InPacket p) { OnPvPStartBattle(s, p, IC.IC_PVPSiegeStartBattleResult); };
			Handlers[CI.CI_PVPMatchStartBattle] = delegate(ClientSession s, InPacket p) { OnPvPStartBattle(s, p, IC.IC_PVPMatchStartBattleResult); };
			Handlers[CI.CI_RevengePVP] = OnRevengePVP;
			Handlers[CI.CI_BattleWithFriendPVPMatchRequestResponse] = OnFriendMatchInvitationResponse;
			Handlers[CI.CI_EntryPVPLobbyRequest] = OnEntryPVPLobby;
			Handlers[CI.CI_EntryPVPLobbySceneLoadCompleteRequest] = OnEntryPVPLobbySceneLoadComplete;
			Handlers[CI.CI_EntryPVPLobbyCancelRequest] = OnEntryPVPLobbyCancel;
			Handlers[CI.CI_RequestOtherUserData] = OnRequestOtherUserData;
			Handlers[CI.CI_BattleSendPacketToDefending] = OnBattleSendPacketToDefending;
		}

		//------------------------------
		// watching one's own defence
		//------------------------------

		/// <summary>
		/// IC_DefendingPlayerStartRoomAccept (no body): attacker has started a match (or a siege)
		/// against defender, with formation, which defender may watch: the attack told of.
		/// </summary>
		public LiveMatchState PushDefendingStart(PlayerState defender, PlayerState attacker, bool siege = false, int formation = 1)
		{
			LiveMatchState attack = new LiveMatchState();
			attack.Attacker = attacker;
			attack.Defender = defender;
			attack.Siege = siege;
			attack.Formation = formation;
			List<ClientSession> sessions;
			lock (_sessions)
				sessions = new List<ClientSession>(_sessions);
			foreach (ClientSession s in sessions)
			{
				if (s.Player == defender && !s.Closed)
				{
					lock (_pvpTargets)
						_defences[s] = attack;
					s.Send(Packets.Reply(IC.IC_DefendingPlayerStartRoomAccept));
				}
			}
			return attack;
		}

		/// <summary>
		/// IC_ReleaseDefendingTarget (no body): the attack has ended; the defender's sessions told of
		/// it (not of a later one) are let go, unless it is watched (a watching one is at its view's
		/// end, Server.Live.cs). A siege may still be watched as fought, from the popup it was shown;
		/// a match not (its view places the sides by the defending flag the release clears).
		/// </summary>
		public void ReleaseDefender(LiveMatchState attack)
		{
			if (attack.Watched)
				return;
			List<ClientSession> sessions;
			lock (_sessions)
				sessions = new List<ClientSession>(_sessions);
			foreach (ClientSession s in sessions)
			{
				LiveMatchState told;
				lock (_pvpTargets)
				{
					if (s.Closed || !_defences.TryGetValue(s, out told) || told != attack)
						continue;
					if (!attack.Siege)
						_defences.Remove(s);
				}
				s.Send(Packets.Reply(IC.IC_ReleaseDefendingTarget));
			}
		}

		/// <summary>
		/// The defender watches (the attack's live match is kept for its view, Server.Live.cs): → u32
		/// error, u8 battle type; a match: the attacker as PVPUserData.DecodeFromForPVPMatch reads
		/// it (UserInfo.DecodeFromForPVP, deck, heroes, items, u16 castle level, u32 battle map); a
		/// siege: the attacker and the defender's own territory as DecodeFromForPVPSiege reads it.
		/// </summary>
		void OnBattleSendPacketToDefending(ClientSession session, InPacket packet)
		{
			LiveMatchState attack = null;
			lock (_pvpTargets)
			{
				if (session.Player != null)
					_defences.TryGetValue(session, out attack);
			}
			OutPacket reply = Packets.Reply(IC.IC_BattleSendPacketToDefendingResult);
			if (attack == null)
			{
				SendError(session, IC.IC_BattleSendPacketToDefendingResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			PlayerState attacker = attack.Attacker;
			bool siege = attack.Siege;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1((byte)(siege ? BattleTypeSiege : BattleTypeMatch));
			EncodePvPUser(reply, attacker);
			if (siege)
			{
				EncodePvPTerritory(reply, session.Player);
				reply.Encode2(CastleLevel(session.Player));
				EncodeTrapCharges(reply, session.Player);
			}
			else
			{
				EncodePvPDeck(reply, attacker);
				reply.Encode2(CastleLevel(attacker));
				reply.Encode4(1);					// battle map (DATA_battle_map)
			}
			session.Send(reply);
			attack.Watched = true;
			lock (LiveMatches)
				LiveMatches.Add(attack);
		}

		//------------------------------
		// dual control lobby
		//------------------------------

		/// <summary>
		/// Players waiting in the live-match lobby for an opponent (a player of this session joins
		/// it once its lobby scene is loaded).
		/// </summary>
		public readonly List<PlayerState> PVPLobby = new List<PlayerState>();

		/// <summary>
		/// → u32 error, u32 entry error: the player may go to the lobby (it needs the level
		/// squared in food).
		/// </summary>
		void OnEntryPVPLobby(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_EntryPVPLobbyResult);
			reply.Encode4((int)(player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.SUCCESS));
			if (player != null)
				reply.Encode4((int)(player.Food < player.Level * player.Level || DeckHeroes(player).Count == 0 ? ErrorCode.SOMETHING_WRONG : ErrorCode.SUCCESS));
			session.Send(reply);
		}

		/// <summary>
		/// The lobby scene is up: → u32 error. A player waiting is matched with this one (one at
		/// random, another than the last opponent where there is another):
		/// IC_StartLoadPVPControlLobby (u32 battle map, u8 friend match, u8 zero rank); the live match
		/// of the two starts, this player attacking (Server.Live.cs). Otherwise this player waits.
		/// </summary>
		void OnEntryPVPLobbySceneLoadComplete(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_EntryPVPLobbySceneLoadCompleteResult);
			reply.Encode4((int)(player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.SUCCESS));
			session.Send(reply);
			if (player == null)
				return;
			PlayerState opponent;
			lock (PVPLobby)
			{
				opponent = PickOther(player, PVPLobby, LastOpponent(player));
				if (opponent == null)
				{
					if (!PVPLobby.Contains(player))
						PVPLobby.Add(player);
					return;
				}
				PVPLobby.Remove(opponent);
			}
			lock (_pvpTargets)
				_pvpTargets[session] = opponent;
			NewLiveMatch(player, opponent);

			OutPacket load = Packets.Reply(IC.IC_StartLoadPVPControlLobby);
			load.Encode4(1);						// battle map (DATA_battle_map)
			load.Encode1(0);					// not a friend match
			load.Encode1(0);
			session.Send(load);

		}

		/// <summary>
		/// u64 lobby srl → IC_SendOtherUserData: u32 csn, u8 team, the matched opponent
		/// (PVPUserData.DecodeFromForPVPControl), u32 win rate, u16 own and opponent rank, u16 rank
		/// points for a win and a loss.
		/// </summary>
		void OnRequestOtherUserData(ClientSession session, InPacket packet)
		{
			packet.Decode8();
			PlayerState opponent = null;
			lock (_pvpTargets)
			{
				if (session.Player != null)
					_pvpTargets.TryGetValue(session, out opponent);
			}
			LiveMatchState match = session.Player == null ? null : LiveMatchOf(session.Player);
			if (match != null)
				opponent = match.Other(session.Player);		// after a move to the battle server too
			if (opponent == null)
				return;
			OutPacket other = Packets.Reply(IC.IC_SendOtherUserData);
			other.Encode4(opponent.CSN);
			other.Encode1(1);					// the opponent's team
			EncodePvPUser(other, opponent);
			other.Encode4(opponent.Heroes.Count);
			foreach (HeroState h in opponent.Heroes)
				h.Encode(other);
			for (int d = 0; d < opponent.Decks.Length; d++)
			{
				other.Encode1((byte)d);
				for (int i = 0; i < 10; i++)
					other.Encode8(opponent.Decks[d][i]);
			}
			other.Encode4(opponent.Items.Count);
			foreach (ItemState item in opponent.Items)
				item.Encode(other);
			other.Encode4(opponent.Structures.Count);
			foreach (StructureState st in opponent.Structures)
			{
				other.Encode8(st.Srl);
				other.Encode4(st.ID);
				other.Encode2(st.Level);
				other.Encode8(0);
				other.Encode2(st.X);
				other.Encode2(st.Y);
			}
			other.Encode2(CastleLevel(opponent));
			other.Encode4(1);						// battle map
			other.Encode4(50);						// expected win rate
			other.Encode2(1);				// ranks
			other.Encode2(1);
			other.Encode2(10);				// rank points for a win, a loss
			other.Encode2(-10);
			session.Send(other);
		}

		/// <summary>
		/// The player leaves the lobby: → u32 error.
		/// </summary>
		void OnEntryPVPLobbyCancel(ClientSession session, InPacket packet)
		{
			lock (PVPLobby)
				PVPLobby.Remove(session.Player);
			OutPacket reply = Packets.Reply(IC.IC_EntryPVPLobbyCancelResult);
			reply.Encode4((int)(session.Player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.SUCCESS));
			session.Send(reply);
		}

		/// <summary>
		/// Answers to live-match invitations, by the inviting player's csn: true accepted.
		/// </summary>
		public readonly Dictionary<uint, bool> FriendMatchAnswers = new Dictionary<uint, bool>();

		/// <summary>
		/// IC_BattleWithFriendPVPMatchToFriend: the player from invites its friends online (or the
		/// one friend to) to a live match. u32 the inviter's csn.
		/// </summary>
		public void PushFriendMatchInvitation(PlayerState from, PlayerState to = null)
		{
			OutPacket push = Packets.Reply(IC.IC_BattleWithFriendPVPMatchToFriend);
			push.Encode4(from.CSN);
			List<ClientSession> sessions;
			lock (_sessions)
				sessions = new List<ClientSession>(_sessions);
			foreach (ClientSession s in sessions)
			{
				if (s.Player != null && !s.Closed && (to == null || s.Player == to) && from.Friends.Exists(f => f.CSN == s.Player.CSN))
					s.Send(push);
			}
		}

		/// <summary>
		/// u32 inviter csn, u8 accepted: the answer is kept and passed to the inviter if online
		/// (IC_BattleWithFriendPVPMatchToFriendResponse: u32 the answering player's csn, u8 accepted).
		/// An accepted invitation of a friend starts the friend's match (Server.Live.cs).
		/// </summary>
		void OnFriendMatchInvitationResponse(ClientSession session, InPacket packet)
		{
			uint inviter = packet.Decode4();
			bool accepted = packet.Decode1() == 1;
			if (session.Player == null)
				return;
			lock (FriendMatchAnswers)
				FriendMatchAnswers[inviter] = accepted;
			List<ClientSession> sessions;
			lock (_sessions)
				sessions = new List<ClientSession>(_sessions);
			foreach (ClientSession s in sessions)
			{
				if (s.Player != null && s.Player.CSN == inviter && !s.Closed)
				{
					OutPacket answer = Packets.Reply(IC.IC_BattleWithFriendPVPMatchToFriendResponse);
					answer.Encode4(session.Player.CSN);
					answer.Encode1((byte)(accepted ? 1 : 0));
					s.Send(answer);
				}
			}
			PlayerState from = Players.FindByCSN(inviter);
			if (accepted && from != null && from.Friends.Exists(f => f.CSN == session.Player.CSN))
				StartFriendMatch(session, from);
		}

		/// <summary>
		/// → u32 error, u64 gold paid (20 a lord level), the target's territory
		/// (PVPUserData.DecodeFromForPVPSiege: UserInfo.DecodeFromForPVP, structures, runes, food,
		/// gold, mana stone, u16 castle level, trap charges). The target is another player with
		/// buildings, picked at random (another than the one shown before, where there is another).
		/// </summary>
		void OnGetRandomPVPSiegeTarget(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_GetRandomPVPSiegeTargetResult);
			PlayerState target = player == null ? null : RandomOther(session, player, delegate(PlayerState p) { return p.Structures.Count > 0; });
			long cost = player == null ? 0 : SearchCost(player);
			if (target == null || player.Gold < cost)
			{
				SendError(session, IC.IC_GetRandomPVPSiegeTargetResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			player.Gold -= cost;
			lock (_pvpTargets)
				_pvpTargets[session] = target;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(cost);
			EncodePvPUser(reply, target);
			EncodePvPTerritory(reply, target);
			reply.Encode2(CastleLevel(target));
			EncodeTrapCharges(reply, target);
			session.Send(reply);
		}

		// u32 count, (u64 srl, u8 charges): the target's charged traps
		static void EncodeTrapCharges(OutPacket p, PlayerState target)
		{
			List<StructureState> traps = new List<StructureState>();
			foreach (StructureState s in target.Structures)
			{
				if (s.ChargeCount > 0)
					traps.Add(s);
			}
			p.Encode4(traps.Count);
			foreach (StructureState s in traps)
			{
				p.Encode8(s.Srl);
				p.Encode1(s.ChargeCount);
			}
		}

		/// <summary>
		/// u32 kind (1 a match, 2 a siege), u64 defence history srl → u32 error, u32 revenge error,
		/// u32 battle type, u64 srl, the attacker (UserInfo.DecodeFromForPVP; for a siege its
		/// structures, runes and resources; for a match its deck, heroes, items and battle map),
		/// u16 castle level. A match or siege is revenged once (again: BATTLE_PVP_SIEGE_ALREADY_REVENGE).
		/// </summary>
		void OnRevengePVP(ClientSession session, InPacket packet)
		{
			int kind = (int)packet.Decode4();
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_RevengePVPResult);
			PVPHistoryState found = null;
			PVPSiegeHistoryState foundSiege = null;
			if (player != null && kind == 1)
				found = player.PVPMatchDefenses.Find(h => h.Srl == srl);
			if (player != null && kind == 2)
				foundSiege = player.PVPSiegeDefenses.Find(h => h.Srl == srl);
			uint attackerCSN = found != null ? found.AttackerCSN : foundSiege != null ? foundSiege.AttackerCSN : 0;
			PlayerState attacker = attackerCSN == 0 ? null : Players.FindByCSN(attackerCSN);
			if (attacker == null)
			{
				SendError(session, IC.IC_RevengePVPResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			int battleType = kind == 2 ? BattleTypeSiege : BattleTypeMatch;
			reply.Encode4((int)ErrorCode.SUCCESS);
			if ((found != null ? found.Revenge : foundSiege.Revenge) != 0)
			{
				reply.Encode4((int)ErrorCode.BATTLE_PVP_SIEGE_ALREADY_REVENGE);
				reply.Encode4(battleType);
				reply.Encode8(srl);
				session.Send(reply);
				return;
			}
			if (found != null)
				found.Revenge = 1;
			else
				foundSiege.Revenge = 1;
			lock (_pvpTargets)
				_pvpTargets[session] = attacker;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(battleType);
			reply.Encode8(srl);
			EncodePvPUser(reply, attacker);
			if (kind == 2)
				EncodePvPTerritory(reply, attacker);
			else
			{
				EncodePvPDeck(reply, attacker);
				reply.Encode4(1);					// battle map (DATA_battle_map)
			}
			reply.Encode2(CastleLevel(attacker));
			session.Send(reply);
		}

		/// <summary>
		/// u32 formation, (for a siege: 12 u16 facings), u64 item srls → u32 error, CCombatRoom:
		/// the heroes of the player's current deck against those of the target's deck (a siege: its
		/// buildings). The fight is kept for the client's load (Server.PvPFight.cs); the defender of
		/// a match or siege, if online, is told it may watch (PushDefendingStart).
		/// </summary>
		void OnPvPStartBattle(ClientSession session, InPacket packet, IC replyType)
		{
			int formation = (int)packet.Decode4();
			PlayerState player = session.Player;
			PlayerState target = null;
			lock (_pvpTargets)
			{
				if (player != null)
					_pvpTargets.TryGetValue(session, out target);
			}
			OutPacket reply = Packets.Reply(replyType);
			List<HeroState> deck = player == null ? null : DeckHeroes(player);
			if (target == null || deck.Count == 0)
			{
				SendError(session, replyType, ErrorCode.SOMETHING_WRONG);
				return;
			}
			bool siege = replyType == IC.IC_PVPSiegeStartBattleResult || replyType == IC.IC_FriendSiegeStartBattleResult;
			reply.Encode4((int)ErrorCode.SUCCESS);
			EncodePvPRoom(reply, player, target, siege, formation);
			session.Send(reply);
			PvPFight fight = KeepPvPFight(session, target, siege, reply);
			if (replyType == IC.IC_PVPMatchStartBattleResult || replyType == IC.IC_PVPSiegeStartBattleResult)
				fight.Defence = PushDefendingStart(target, player, siege, formation);
		}

		// CCombatRoom: the heroes of the player's current deck, placed by the formation sent, against
		// those of the target's deck where the start windows show them, by formation 1 (Server.Live.cs)
		// (a siege: its buildings)
		static void EncodePvPRoom(OutPacket reply, PlayerState player, PlayerState target, bool siege, int formation)
		{
			reply.Encode8(PvPRoomSrl);
			reply.Encode8(target.CSN);
			reply.Encode4(0);						// stage index
			EncodeSide(reply, player, DeckHeroes(player), formation, null, true);
			if (siege)
				EncodeSiegedStructures(reply, target);	// a siege's other side: the target's buildings
			else
				EncodeSide(reply, target, DeckHeroes(target), 1, null, false);
			for (int i = 0; i < 4; i++)
				reply.Encode1(0);			// no usable items
			for (int i = 1; i < ResourceTypeCount; i++)
				reply.Encode8(0);
		}

		readonly Random _pvpRandom = new Random();

		// a random other player that has what a random target needs: another than the one the
		// session was shown last, where there is another
		PlayerState RandomOther(ClientSession session, PlayerState player, Predicate<PlayerState> has)
		{
			PlayerState shown;
			lock (_pvpTargets)
				_pvpTargets.TryGetValue(session, out shown);
			return PickOther(player, Players.All().FindAll(has), shown);
		}

		// one of candidates but player, at random, not shown where there is another
		PlayerState PickOther(PlayerState player, List<PlayerState> candidates, PlayerState shown)
		{
			List<PlayerState> others = candidates.FindAll(p => p != player);
			if (others.Count > 1)
				others.Remove(shown);
			if (others.Count == 0)
				return null;
			lock (_pvpRandom)
				return others[_pvpRandom.Next(others.Count)];
		}

		// what a search for a PvP target costs, as the windows show it: 20 a lord level
		static long SearchCost(PlayerState player)
		{
			return player.Level * 20;
		}

		// the heroes of the player's current deck, in deck order
		static List<HeroState> DeckHeroes(PlayerState player)
		{
			return DeckHeroes(player, null);
		}

		// the heroes of the deck of srls (null: the player's current deck), in deck order
		static List<HeroState> DeckHeroes(PlayerState player, long[] srls)
		{
			List<HeroState> deck = new List<HeroState>();
			foreach (long srl in srls ?? player.Decks[player.CurrentDeck])
			{
				foreach (HeroState h in player.Heroes)
				{
					if (srl != 0 && h.Srl == srl)
						deck.Add(h);
				}
			}
			return deck;
		}

		// the soldiers of the heroes, all told (a fight's units, as its results count them)
		static int Soldiers(List<HeroState> heroes)
		{
			int soldiers = 0;
			foreach (HeroState h in heroes)
				soldiers += h.SoldierCount;
			return soldiers;
		}

		// the target's current deck, its heroes and its items (CDeck, CHeroManager, CInventoryManager):
		// the deck's heroes only, the enemies the match windows list
		static void EncodePvPDeck(OutPacket p, PlayerState target)
		{
			p.Encode1(target.CurrentDeck);
			for (int i = 0; i < 10; i++)
				p.Encode8(target.Decks[target.CurrentDeck][i]);
			List<HeroState> deck = DeckHeroes(target);
			p.Encode4(deck.Count);
			foreach (HeroState h in deck)
				h.Encode(p);
			p.Encode4(target.Items.Count);
			foreach (ItemState item in target.Items)
				item.Encode(p);
		}

		// UserInfo.DecodeFromForPVP (no shield: no date follows)
		static void EncodePvPUser(OutPacket p, PlayerState target)
		{
			p.Encode4(target.CSN);
			p.EncodeStr(target.Name);
			p.Encode2(target.Level);
			p.Encode8(target.Fame);
			p.Encode8(target.Food);
			p.Encode8(target.Gold);
			p.Encode8(target.ManaStone);
			p.Encode8(0);
		}

		// CStructureManager.DecodefromForPVP, RuneInfoManager.Decodefrom, then the food, gold and
		// mana stone to steal
		static void EncodePvPTerritory(OutPacket p, PlayerState target)
		{
			EncodePvPStructures(p, target);
			p.Encode8(target.Food / 10);
			p.Encode8(target.Gold / 10);
			p.Encode8(target.ManaStone / 10);
		}

		// the target's structures (CStructureManager.DecodefromForPVP) and its runes (none)
		static void EncodePvPStructures(OutPacket p, PlayerState target)
		{
			p.Encode4(target.Structures.Count);
			foreach (StructureState s in target.Structures)
			{
				p.Encode8(s.Srl);
				p.Encode4(s.ID);
				p.Encode2(s.Level);
				p.Encode8(0);					// no effect running
				p.Encode2(s.X);
				p.Encode2(s.Y);
			}
			p.Encode1(0);						// no runes
		}

		// the level of the castle (structure type 28), 1 without one
		static short CastleLevel(PlayerState player)
		{
			foreach (StructureState s in player.Structures)
			{
				if (s.TypeID == 28)
					return s.Level;
			}
			return 1;
		}
	}
}
