// Stand-in for the game server's PvP fights: a PvP match (against a random target or in revenge) and a
// siege of a target's territory, fought from the client's load to the mode's end packet.
using System;
using System.Collections.Generic;
using System.Threading;
using NetworkModule;
using Constant;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	/// <summary>
	/// One PvP siege record (CBattlePVPSiegeHistoryInfo.DecodeFrom).
	/// </summary>
	public class PVPSiegeHistoryState
	{
		public long Srl;
		public uint AttackerCSN;
		public uint DefenderCSN;
		public string AttackerName = string.Empty;
		public string DefenderName = string.Empty;
		public bool AttackerWin;
		public byte Stars;
		public DateTime ClearTime = DateTime.Now;
		public byte Revenge;
		public bool DefenderChecked = true;	// false: the defender has not seen it yet
		public short AttackerLevel = 1;
		public short DefenderLevel = 1;
		public long AttackerFame;			// the fames after the fight
		public long DefenderFame;
		public short DefenderFameAdd = -Server.PvPWinFame;	// the defender's fame as it moved (to 0 at most)
		public long[] Stolen = new long[Server.ResourceTypeCount];		// food, gold, mana stone (slot 0 unused)
		public long[] Stealable = new long[Server.ResourceTypeCount];
		public byte AttackerTotal;			// the attacker's soldiers fought, as a match's (its replay's end)
		public int RemainTime;				// seconds left on the battle's clock at its end
		public List<OutPacket> Record = new List<OutPacket>();		// the start and the fight as sent (its replay)

		public void Encode(OutPacket p)
		{
			p.Encode8(Srl);
			p.Encode4(AttackerCSN);
			p.Encode4(DefenderCSN);
			p.EncodeStr(AttackerName);
			p.EncodeStr(DefenderName);
			p.Encode2(AttackerLevel);
			p.Encode2(DefenderLevel);
			p.Encode8(AttackerFame);
			p.Encode8(DefenderFame);
			p.Encode2((short)(AttackerWin ? Server.PvPWinFame : -Server.PvPWinFame));
			p.Encode2((short)(AttackerWin ? DefenderFameAdd : Server.PvPWinFame));
			p.Encode1((byte)(AttackerWin ? 1 : 0));
			p.Encode1(Stars);
			p.Encode1((byte)(AttackerWin ? 100 : 0));	// destroyed percent
			p.Encode8(0);
			Packets.EncodeDateTime(p, ClearTime);
			p.Encode1((byte)(DefenderChecked ? 1 : 0));
			p.Encode1(Revenge);
			for (int i = 1; i < Server.ResourceTypeCount; i++)
				p.Encode8(Stolen[i]);
			for (int i = 1; i < Server.ResourceTypeCount; i++)
				p.Encode8(Stealable[i]);
		}
	}

	public partial class Server
	{
		// what a PvP win changes: the fame won and lost, the fight money and a match's gold won
		// (PVPHistoryState shows the same fame; rank points move only in a live match, whose end
		// the client reads them from)
		public const int PvPWinFame = 10;
		public const int PvPWinFightMoney = 10;
		public const long MatchWinGold = 100;

		// the PvP fight each session has started and not yet fought: its target, a siege or a match
		class PvPFight
		{
			public PlayerState Target;
			public bool Siege;
			public bool Friend;		// a friend battle (Server.Friend.cs): it ends in IC_FriendBattleEnd
			public LiveMatchState Defence;	// the attack its defender was told of (PushDefendingStart)
			public DateTime Start = DateTime.Now;	// its start reply
			public List<OutPacket> Sent = new List<OutPacket>();	// the start and the fight as sent
		}

		readonly Dictionary<ClientSession, PvPFight> _pvpFights = new Dictionary<ClientSession, PvPFight>();
		// PvP records are shared by both players' histories: their srls come from one counter
		static long s_pvpRecordSrl = 5000000;

		partial void RegisterPvPFight()
		{
			// the fights need no request of their own: OnPvPStartBattle keeps one (KeepPvPFight),
			// OnResourceLoadComplete fights it (FightPvP)
		}

		// the start reply of a match or siege against target has gone out
		PvPFight KeepPvPFight(ClientSession session, PlayerState target, bool siege, OutPacket start)
		{
			PvPFight fight = new PvPFight();
			fight.Target = target;
			fight.Siege = siege;
			fight.Sent.Add(start);
			lock (_pvpFights)
				_pvpFights[session] = fight;
			return fight;
		}

		/// <summary>
		/// The client has loaded the PvP fight the session started (false: none): IC_DoCombatPlaying,
		/// the player's first hero runs at the other side, and the mode's end packet reports the
		/// attacker's win. The match or siege goes into both players' histories; fame, fight money
		/// and resources move with it; the win counts for the daily quest.
		/// </summary>
		bool FightPvP(ClientSession session, PlayerState player)
		{
			PvPFight fight;
			lock (_pvpFights)
			{
				if (!_pvpFights.TryGetValue(session, out fight))
					return false;
				_pvpFights.Remove(session);
			}
			lock (_pvpTargets)
				_pvpTargets.Remove(session);
			PlayerState target = fight.Target;
			OutPacket playing = Packets.Reply(IC.IC_DoCombatPlaying);
			playing.Encode8(PvPRoomSrl);
			SendRecorded(session, playing, fight.Sent);

			OutPacket move = Packets.Reply(IC.IC_BattleActorMove);
			move.Encode1(1);
			move.Encode1(0);					// the player's side
			move.Encode2(1);					// its first hero
			move.Encode1(2);					// CAMM_MOVE_ATTACK
			move.Encode2(0);					// from (tenths)
			move.Encode2(0);
			move.Encode2(90);				// to the other side
			move.Encode2(190);
			SendRecorded(session, move, fight.Sent);
			if (fight.Friend)
				return EndFriendBattle(session, target, fight.Siege);

			player.FightMoney += PvPWinFightMoney;
			if (fight.Siege)
				EndSiege(session, player, target, fight.Sent, fight.Start, fight.Defence);
			else
				EndMatch(session, player, target, fight.Sent, fight.Start, fight.Defence);
			CountDailyQuest(player, 2);
			return true;
		}

		// a PvP win's fame: the winner's up, the loser's down (to 0 at most); the loser's change as made
		static short MoveFame(PlayerState winner, PlayerState loser)
		{
			long fame = loser.Fame;
			winner.Fame += PvPWinFame;
			loser.Fame = Math.Max(0, fame - PvPWinFame);
			return (short)(loser.Fame - fame);
		}

		// a packet of a fight, kept in its record (null: none kept) as sent
		static void SendRecorded(ClientSession session, OutPacket p, List<OutPacket> record)
		{
			session.Send(p);
			if (record != null)
				record.Add(p);
		}

		// the units of the target's side from unit srl firstSrl on fall where they stand (x): its
		// heroes, or a siege's buildings (kept in record, if any)
		static void SendDeaths(ClientSession session, int count, short firstSrl, short x, List<OutPacket> record = null)
		{
			OutPacket die = Packets.Reply(IC.IC_BattleUnitCombat);
			die.Encode1((byte)count);
			for (int i = 0; i < count; i++)
			{
				die.Encode1(3);				// UCM_DIE
				die.Encode1(0);
				die.Encode1(1);				// the target's side
				die.Encode2((short)(firstSrl + i));
				die.Encode2(x);
				die.Encode2(200);
				die.Encode4(0);						// no skill
			}
			SendRecorded(session, die, record);
		}

		// IC_PVPMatchBattleEnd as BattlePacketManager.OnPVPMatchEndGameEnd reads it
		void EndMatch(ClientSession session, PlayerState player, PlayerState target, List<OutPacket> sent, DateTime start, LiveMatchState defence)
		{
			PVPHistoryState match = new PVPHistoryState();
			match.Srl = Interlocked.Increment(ref s_pvpRecordSrl);
			match.AttackerCSN = player.CSN;
			match.DefenderCSN = target.CSN;
			match.AttackerName = player.Name;
			match.DefenderName = target.Name;
			match.AttackerWin = true;
			match.Stars = 3;
			match.DefenderChecked = false;
			match.Record = sent;
			match.DefenderFameAdd = MoveFame(player, target);
			List<HeroState> defenders = DeckHeroes(target);
			match.Fought(player, target, Soldiers(DeckHeroes(player)), Soldiers(defenders), Soldiers(defenders), start);
			player.PVPMatchAttacks.Add(match);
			target.PVPMatchDefenses.Add(match);
			player.Gold += MatchWinGold;
			SendStrike(session, 0, sent);
			SendDeaths(session, defenders.Count, 101, 0, sent);

			OutPacket end = Packets.Reply(IC.IC_PVPMatchBattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode4(player.CSN);				// the attacker: the player's side of the end
			end.Encode2(PvPWinFightMoney);
			end.Encode8(0);					// no material used up
			end.Encode8(0);
			EncodeFightHeroes(end, player);
			end.Encode8(0);					// bonus food, gold, mana stone
			end.Encode8(MatchWinGold);
			end.Encode8(0);
			match.Encode(end);
			EncodeTotals(end, player);
			session.Send(end);
			// a defender told of it may still watch it, as fought, from its popup while the match's
			// clock runs; then it is let go of this match
			System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(match.RemainTime)).ContinueWith(t => ReleaseDefender(defence));
		}

		// IC_BattleStealResource and IC_BattleUpdateStar, then IC_PVPSiegeBattleEnd as
		// BattlePacketManager.OnPVPSiegeEndGameEnd reads it, to the session of the attacker (or of
		// the defender whose view fights it, WatchSiege); a defender told of it is let go, one that
		// watches gets it as fought
		PVPSiegeHistoryState EndSiege(ClientSession session, PlayerState player, PlayerState target, List<OutPacket> sent, DateTime start, LiveMatchState defence)
		{
			PVPSiegeHistoryState siege = new PVPSiegeHistoryState();
			siege.Srl = Interlocked.Increment(ref s_pvpRecordSrl);
			siege.AttackerCSN = player.CSN;
			siege.DefenderCSN = target.CSN;
			siege.AttackerName = player.Name;
			siege.DefenderName = target.Name;
			siege.AttackerWin = true;
			siege.Stars = 3;
			siege.DefenderChecked = session.Player == target;	// unseen, unless fought for the defender's view
			siege.Record = sent;
			// the stealable tenth EncodePvPTerritory showed
			siege.Stealable[1] = siege.Stolen[1] = target.Food / 10;
			siege.Stealable[2] = siege.Stolen[2] = target.Gold / 10;
			siege.Stealable[3] = siege.Stolen[3] = target.ManaStone / 10;
			target.Food -= siege.Stolen[1];
			target.Gold -= siege.Stolen[2];
			target.ManaStone -= siege.Stolen[3];
			player.Food += siege.Stolen[1];
			player.Gold += siege.Stolen[2];
			player.ManaStone += siege.Stolen[3];
			siege.DefenderFameAdd = MoveFame(player, target);
			siege.AttackerLevel = player.Level;
			siege.DefenderLevel = target.Level;
			siege.AttackerFame = player.Fame;
			siege.DefenderFame = target.Fame;
			siege.AttackerTotal = (byte)Soldiers(DeckHeroes(player));
			siege.RemainTime = PVPHistoryState.TimeLeft(start, siege.ClearTime);
			player.PVPSiegeAttacks.Add(siege);
			target.PVPSiegeDefenses.Add(siege);

			// the first hero strikes the first building (a siege's combat packets mark a unit 1 and
			// a building 0), robs it, and the buildings fall
			OutPacket attack = Packets.Reply(IC.IC_BattleUnitCombat);
			attack.Encode1(1);
			attack.Encode1(0);				// UCM_ATTACK
			attack.Encode1(0);				// attack type
			attack.Encode1(1);				// the player's first hero
			attack.Encode2(1);
			attack.Encode2(90);
			attack.Encode2(190);
			attack.Encode1(0);				// the first building
			attack.Encode2(0);
			attack.Encode2(100);
			attack.Encode2(200);
			SendRecorded(session, attack, sent);
			for (int i = 1; i < ResourceTypeCount; i++)
			{
				OutPacket steal = Packets.Reply(IC.IC_BattleStealResource);
				steal.Encode1(0);				// from the first building
				steal.Encode2(0);
				steal.Encode1((byte)i);				// RESOURCE_TYPE
				steal.Encode2((short)Math.Min(siege.Stolen[i], short.MaxValue));
				SendRecorded(session, steal, sent);
			}
			SendDeaths(session, target.Structures.Count, 0, 0, sent);
			OutPacket star = Packets.Reply(IC.IC_BattleUpdateStar);
			star.Encode1(siege.Stars);
			SendRecorded(session, star, sent);
			session.Send(SiegeEnd(player, target, siege, session.Player));
			if (session.Player == player)
				ReleaseDefender(defence);
			return siege;
		}

		// IC_PVPSiegeBattleEnd: the attacker's side, the record, and reader's totals (the attacker
		// is credited what it won, the defender debited what it lost)
		static OutPacket SiegeEnd(PlayerState player, PlayerState target, PVPSiegeHistoryState siege, PlayerState reader)
		{
			OutPacket end = Packets.Reply(IC.IC_PVPSiegeBattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode4(player.CSN);				// the attacker: the player's side of the end
			end.Encode2(PvPWinFightMoney);
			end.Encode8(0);					// no material used up
			end.Encode8(0);
			EncodeFightHeroes(end, player);
			for (int i = 1; i < ResourceTypeCount; i++)
				end.Encode8(siege.Stolen[i]);		// resources won
			end.Encode8(target.Food);				// the defender's left
			end.Encode8(target.Gold);
			end.Encode8(target.ManaStone);
			for (int i = 1; i < ResourceTypeCount; i++)
				end.Encode8(siege.Stolen[i]);		// the result window's resources won
			for (int i = 1; i < ResourceTypeCount; i++)
				end.Encode8(0);				// defence buffs
			for (int i = 1; i < ResourceTypeCount; i++)
				end.Encode8(0);				// attack bonus
			siege.Encode(end);
			end.Encode1(0);					// buildings broken
			EncodeTotals(end, reader);
			return end;
		}

		/// <summary>
		/// The watching defender's view is loaded: the attacker's siege as fought (its packets after
		/// the start), or fought now for the view where the attacker's own fight has not ended; the
		/// end with the defender's totals, then IC_ReleaseDefendingTarget lets it go.
		/// </summary>
		void WatchSiege(ClientSession session, LiveMatchState match)
		{
			PVPSiegeHistoryState siege = match.Defender.PVPSiegeDefenses.FindLast(h => h.AttackerCSN == match.Attacker.CSN && !h.DefenderChecked);
			if (siege == null)
			{
				OutPacket playing = Packets.Reply(IC.IC_DoCombatPlaying);
				playing.Encode8(PvPRoomSrl);
				SendRecorded(session, playing, match.Sent);
				siege = EndSiege(session, match.Attacker, match.Defender, match.Sent, match.Start, match);
			}
			else
			{
				siege.DefenderChecked = true;
				for (int i = 1; i < siege.Record.Count; i++)
					session.Send(siege.Record[i]);
				session.Send(SiegeEnd(match.Attacker, match.Defender, siege, match.Defender));
			}
			session.Send(Packets.Reply(IC.IC_ReleaseDefendingTarget));
			lock (_pvpTargets)
				_defences.Remove(session);
		}

		// u32 count, CCombatUnit: the sieged territory's buildings, unit srls from 0, in one group
		// on the target's side (no equipment on the wire)
		static void EncodeSiegedStructures(OutPacket p, PlayerState target)
		{
			p.Encode4(target.Structures.Count);
			for (int i = 0; i < target.Structures.Count; i++)
			{
				StructureState s = target.Structures[i];
				p.Encode4(target.CSN);
				p.Encode8(s.Srl);
				p.Encode2((short)i);
				p.Encode1(1);					// a structure
				p.Encode1(0);					// not a hero
				p.Encode1(1);					// the target's side
				p.Encode1(0);
				p.Encode4(s.ID);
				p.Encode1(0);					// group 0, index i
				p.Encode2((short)i);
				p.Encode1((byte)s.Level);
				p.Encode1(0);					// rank
				p.Encode4(0);						// no skill
				p.Encode1(0);					// soldiers
				p.Encode1(0);
				p.Encode2((short)((26.5f - s.X) * 10));	// on the map (ConvertGridToVector3 of a 1x1 tile), tenths
				p.Encode2((short)((26.5f - s.Y) * 10));
				p.Encode1(0);					// siege direction
				int[] stat = { 100, 10, 5, 5, 0 };	// STAT_TYPE: HP, ATK, DEF, DEX, MOVE_SPEED
				for (int j = 0; j < stat.Length; j++)
					p.Encode4(stat[j]);
				p.Encode1(0);					// pvp resource
				p.Encode4(0);
			}
		}

		// u32 (a quest's end: u8) count, CHero: the deck's heroes after the fight (srls: the deck
		// fought with; null: the current deck)
		static void EncodeFightHeroes(OutPacket p, PlayerState player, bool byteCount = false, long[] srls = null)
		{
			List<HeroState> deck = DeckHeroes(player, srls);
			if (byteCount)
				p.Encode1((byte)deck.Count);
			else
				p.Encode4(deck.Count);
			foreach (HeroState h in deck)
				h.Encode(p);
		}

		// the player's food, gold, mana stone and gems after the fight
		static void EncodeTotals(OutPacket p, PlayerState player)
		{
			p.Encode8(player.Food);
			p.Encode8(player.Gold);
			p.Encode8(player.ManaStone);
			p.Encode8(player.Gem);
		}
	}
}
