// Stand-in for the game server's friend battles: a match against a friend's deck or a siege of a
// friend's territory, asked from the friend list, started like a PvP fight and fought to
// IC_FriendBattleEnd. A friend battle moves no fame, resources or history.
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	public partial class Server
	{
		partial void RegisterFriend()
		{
			Handlers[CI.CI_BattleWithFriendMatchRequest] = delegate(ClientSession s, InPacket p) { OnBattleWithFriend(s, p, false); };
			Handlers[CI.CI_BattleWithFriendSiegeRequest] = delegate(ClientSession s, InPacket p) { OnBattleWithFriend(s, p, true); };
			Handlers[CI.CI_FriendMatchStartBattle] = delegate(ClientSession s, InPacket p) { OnFriendStartBattle(s, p, IC.IC_FriendMatchStartBattleResult); };
			Handlers[CI.CI_FriendSiegeStartBattle] = delegate(ClientSession s, InPacket p) { OnFriendStartBattle(s, p, IC.IC_FriendSiegeStartBattleResult); };
		}

		// the other player of csn, kept as the session's target (null: none)
		PlayerState FriendTarget(ClientSession session, uint csn)
		{
			PlayerState friend = session.Player == null ? null : Players.FindByCSN(csn);
			if (friend == null || friend == session.Player)
				return null;
			lock (_pvpTargets)
				_pvpTargets[session] = friend;
			return friend;
		}

		/// <summary>
		/// u32 friend csn → u32 error, the friend (UserInfo.DecodeFromForPVP), then as
		/// OnBattleWithFriendMatchResult reads it: deck, heroes, items, u16 castle level, u32 battle
		/// map; or as OnBattleWithFriendSiegeResult reads it: structures, runes, gold and mana stone
		/// (nothing is to be stolen from a friend), u16 castle level, trap charges.
		/// </summary>
		void OnBattleWithFriend(ClientSession session, InPacket packet, bool siege)
		{
			PlayerState friend = FriendTarget(session, packet.Decode4());
			IC replyType = siege ? IC.IC_BattleWithFriendSiegeResult : IC.IC_BattleWithFriendMatchResult;
			if (friend == null)
			{
				SendError(session, replyType, ErrorCode.SOMETHING_WRONG);
				return;
			}
			OutPacket reply = Packets.Reply(replyType);
			reply.Encode4((int)ErrorCode.SUCCESS);
			EncodePvPUser(reply, friend);
			if (siege)
			{
				EncodePvPStructures(reply, friend);
				reply.Encode8((long)0);				// gold, mana stone
				reply.Encode8((long)0);
				reply.Encode2(CastleLevel(friend));
				reply.Encode4(0);					// no trap charges
			}
			else
			{
				EncodePvPDeck(reply, friend);
				reply.Encode2(CastleLevel(friend));
				reply.Encode4(1);					// battle map (DATA_battle_map)
			}
			session.Send(reply);
		}

		/// <summary>
		/// The friend windows' start: the room as a PvP match's or siege's (OnPvPStartBattle) against
		/// the friend, the fight kept as a friend's.
		/// </summary>
		void OnFriendStartBattle(ClientSession session, InPacket packet, IC replyType)
		{
			OnPvPStartBattle(session, packet, replyType);
			PvPFight fight;
			lock (_pvpFights)
			{
				if (_pvpFights.TryGetValue(session, out fight))
					fight.Friend = true;
			}
		}

		/// <summary>
		/// The friend's side falls (heroes, or a siege's buildings) and IC_FriendBattleEnd as
		/// BattlePacketManager.OnFriendGameEnd reads it: u32 error, u8 CES_WIN, u8 stars, u16 the
		/// player's and the friend's score (the units each side felled).
		/// </summary>
		bool EndFriendBattle(ClientSession session, PlayerState friend, bool siege)
		{
			int fallen = siege ? friend.Structures.Count : DeckHeroes(friend).Count;
			if (!siege)
				SendStrike(session, 0);
			SendDeaths(session, fallen, (short)(siege ? 0 : 101), 0);

			OutPacket end = Packets.Reply(IC.IC_FriendBattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode1((byte)0);					// COMBAT_END_STATE: CES_WIN
			end.Encode1((byte)3);					// stars
			end.Encode2((short)fallen);
			end.Encode2((short)0);
			session.Send(end);
			return true;
		}
	}
}
