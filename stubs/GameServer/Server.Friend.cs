// Stand-in for the game server's friends: the search, friend requests and their answers (kept for
// a player offline until the next login), removal, the daily gifts, the live-match invitation; and
// the friend battles: a match against a friend's deck or a siege of a friend's territory, asked
// from the friend list, started like a PvP fight and fought to IC_FriendBattleEnd. A friend battle
// moves no fame, resources or history.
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
		partial void RegisterFriend()
		{
			Handlers[CI.CI_BattleWithFriendMatchRequest] = delegate(ClientSession s, InPacket p) { OnBattleWithFriend(s, p, false); };
			Handlers[CI.CI_BattleWithFriendSiegeRequest] = delegate(ClientSession s, InPacket p) { OnBattleWithFriend(s, p, true); };
			Handlers[CI.CI_FriendMatchStartBattle] = delegate(ClientSession s, InPacket p) { OnFriendStartBattle(s, p, IC.IC_FriendMatchStartBattleResult); };
			Handlers[CI.CI_FriendSiegeStartBattle] = delegate(ClientSession s, InPacket p) { OnFriendStartBattle(s, p, IC.IC_FriendSiegeStartBattleResult); };
			Handlers[CI.CI_SearchFriendRequest] = OnSearchFriend;
			Handlers[CI.CI_SendAddFriendRequest] = OnSendAddFriend;
			Handlers[CI.CI_SendAddFriendResponseRequest] = OnAddFriendAnswer;
			Handlers[CI.CI_DeleteFriendRequest] = OnDeleteFriend;
			Handlers[CI.CI_SendGiftToFriendRequest] = OnSendGiftToFriend;
			Handlers[CI.CI_ReceiveGiftFromFriendRequest] = OnReceiveGiftFromFriend;
			Handlers[CI.CI_BattleWithFriendPVPMatchRequest] = OnFriendMatchInvitation;
			Handlers[CI.CI_UpdateFriendListRequest] = OnUpdateFriendList;
		}

		// the fight money a friend's gift gives (no table names it)
		const long FriendGiftFightMoney = 10;

		// the entry of csn in a player's list (friends, requests), null: none
		static FriendState Entry(List<FriendState> list, uint csn)
		{
			return list.Find(f => f.CSN == csn);
		}

		/// <summary>
		/// str name → u32 error, u8 found, the other player of that name (CSearchFriend.DecodeFrom:
		/// photo url, name, u32 csn, u16 level, u64 fame, u64 rank point).
		/// </summary>
		void OnSearchFriend(ClientSession session, InPacket packet)
		{
			string name = packet.DecodeStr();
			PlayerState player = session.Player;
			if (player == null)
			{
				SendError(session, IC.IC_SearchFriendResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			PlayerState found = Players.All().Find(p => p != player && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
			OutPacket reply = Packets.Reply(IC.IC_SearchFriendResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1((byte)(found != null ? 1 : 0));
			if (found != null)
			{
				reply.EncodeStr(found.PhotoUrl);
				reply.EncodeStr(found.Name);
				reply.Encode4((int)found.CSN);
				reply.Encode2(found.Level);
				reply.Encode8(found.Fame);
				reply.Encode8(found.RankPoint);
			}
			session.Send(reply);
		}

		/// <summary>
		/// u32 count, str each Facebook id (the Facebook friends of the game not yet friends, sent
		/// after a Facebook login) → u32 error, the players of those ids, now friends on both sides
		/// (CFriendManager.DecodeFrom: u32 count, CFriend each); each of them online gets the player
		/// (IC_UpdateFriendListToTargetUser: CFriend, no error).
		/// </summary>
		void OnUpdateFriendList(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			if (player == null)
			{
				SendError(session, IC.IC_UpdateFriendListResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			List<PlayerState> found = new List<PlayerState>();
			for (int n = (int)packet.Decode4(); n > 0; n--)
			{
				PlayerState other = Players.FindByFacebookID(packet.DecodeStr());
				if (other != null && other != player && Entry(player.Friends, other.CSN) == null && !found.Contains(other))
					found.Add(other);
			}
			OutPacket reply = Packets.Reply(IC.IC_UpdateFriendListResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(found.Count);
			foreach (PlayerState other in found)
			{
				player.Friends.Add(new FriendState(other));
				if (Entry(other.Friends, player.CSN) == null)
				{
					other.Friends.Add(new FriendState(player));
					OutPacket push = Packets.Reply(IC.IC_UpdateFriendListToTargetUser);
					new FriendState(player).Encode(push);
					SendToPlayers(push, other);
				}
				new FriendState(other).Encode(reply);
			}
			session.Send(reply);
		}

		/// <summary>
		/// u32 csn → u32 error, the request sent (CAddFriendRequest.DecodeFrom, of the other player).
		/// The other player has it as a request received: at once if online (IC_SendAddFriendResponse:
		/// u32 error, the asker), else with the next login. None to oneself, a friend
		/// (FRIEND_ALREADY_EXIST_IN_LIST), or a player a request already stands with
		/// (FRIEND_REQUEST_EXIST_IN_LIST).
		/// </summary>
		void OnSendAddFriend(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			PlayerState player = session.Player;
			PlayerState target = player == null ? null : Players.FindByCSN(csn);
			ErrorCode err = target == null || target == player ? ErrorCode.SOMETHING_WRONG
				: Entry(player.Friends, csn) != null ? ErrorCode.FRIEND_ALREADY_EXIST_IN_LIST
				: Entry(player.FriendRequestsSent, csn) != null || Entry(player.FriendRequestsReceived, csn) != null ? ErrorCode.FRIEND_REQUEST_EXIST_IN_LIST
				: ErrorCode.SUCCESS;
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_SendAddFriendResult, err);
				return;
			}
			player.FriendRequestsSent.Add(new FriendState(target));
			target.FriendRequestsReceived.Add(new FriendState(player));

			OutPacket reply = Packets.Reply(IC.IC_SendAddFriendResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			new FriendState(target).EncodeRequest(reply);
			session.Send(reply);

			OutPacket push = Packets.Reply(IC.IC_SendAddFriendResponse);
			push.Encode4((int)ErrorCode.SUCCESS);
			new FriendState(player).EncodeRequest(push);
			SendToPlayers(push, target);
		}

		/// <summary>
		/// u32 the asker's csn, u8 accepted → u32 error, u8 accepted, the asker (CFriend.DecodeFrom);
		/// the asker hears of it (PushFriendAnswer).
		/// </summary>
		void OnAddFriendAnswer(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			bool accepted = packet.Decode1() == 1;
			PlayerState player = session.Player;
			PlayerState asker = player == null || Entry(player.FriendRequestsReceived, csn) == null ? null : Players.FindByCSN(csn);
			if (asker == null)
			{
				SendError(session, IC.IC_SendAddFriendResponseResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			OutPacket reply = Packets.Reply(IC.IC_SendAddFriendResponseResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1((byte)(accepted ? 1 : 0));
			new FriendState(asker).Encode(reply);
			session.Send(reply);
			PushFriendAnswer(player, asker, accepted);
		}

		/// <summary>
		/// u32 csn → u32 error, u32 csn. Each is off the other's friend list (one who removed this
		/// one already: FRIEND_USER_ALREADY_REMOVED).
		/// </summary>
		void OnDeleteFriend(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			PlayerState player = session.Player;
			if (player == null || player.Friends.RemoveAll(f => f.CSN == csn) == 0)
			{
				SendError(session, IC.IC_DeleteFriendResult, player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.FRIEND_USER_ALREADY_REMOVED);
				return;
			}
			PlayerState friend = Players.FindByCSN(csn);
			if (friend != null)
				friend.Friends.RemoveAll(f => f.CSN == player.CSN);
			OutPacket reply = Packets.Reply(IC.IC_DeleteFriendResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4((int)csn);
			session.Send(reply);
		}

		/// <summary>
		/// u32 csn → u32 error, u32 csn: one gift a friend a day (NewDay starts them again; a second:
		/// FRIEND_CANT_SEND_BECAUSE_ALREADY_SEND_GIFT). The friend's gift waits to be taken; a friend
		/// online hears of it (IC_SendGiftToFriendOnline: u32 the sender's csn).
		/// </summary>
		void OnSendGiftToFriend(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			PlayerState player = session.Player;
			FriendState to = player == null ? null : Entry(player.Friends, csn);
			if (to == null || to.SendedGift == 1)
			{
				SendError(session, IC.IC_SendGiftToFriendResult, to != null ? ErrorCode.FRIEND_CANT_SEND_BECAUSE_ALREADY_SEND_GIFT : player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.FRIEND_USER_ALREADY_REMOVED);
				return;
			}
			to.SendedGift = 1;
			PlayerState friend = Players.FindByCSN(csn);
			FriendState from = friend == null ? null : Entry(friend.Friends, player.CSN);
			if (from != null)
				from.ReceivedGift = 1;
			OutPacket reply = Packets.Reply(IC.IC_SendGiftToFriendResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4((int)csn);
			session.Send(reply);

			OutPacket push = Packets.Reply(IC.IC_SendGiftToFriendOnline);
			push.Encode4((int)player.CSN);
			if (friend != null)
				SendToPlayers(push, friend);
		}

		/// <summary>
		/// u32 csn → u32 error, u32 csn, u64 the fight money now, the friend's gift added (one who
		/// removed this one: FRIEND_USER_ALREADY_REMOVED).
		/// </summary>
		void OnReceiveGiftFromFriend(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			PlayerState player = session.Player;
			FriendState from = player == null ? null : Entry(player.Friends, csn);
			if (from == null || from.ReceivedGift != 1)
			{
				SendError(session, IC.IC_ReceiveGiftFromFriendResult, from == null && player != null ? ErrorCode.FRIEND_USER_ALREADY_REMOVED : ErrorCode.SOMETHING_WRONG);
				return;
			}
			from.ReceivedGift = 0;
			player.FightMoney += FriendGiftFightMoney;
			OutPacket reply = Packets.Reply(IC.IC_ReceiveGiftFromFriendResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4((int)csn);
			reply.Encode8(player.FightMoney);
			session.Send(reply);
		}

		/// <summary>
		/// u32 csn of a friend online → u32 error, u32 csn; the friend gets the invitation
		/// (PushFriendMatchInvitation), whose answer starts the match (Server.PvP.cs); one who removed
		/// this one: FRIEND_USER_ALREADY_REMOVED; one offline: FRIEND_NOT_ONLINE.
		/// </summary>
		void OnFriendMatchInvitation(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			PlayerState player = session.Player;
			bool removed = player != null && Entry(player.Friends, csn) == null;
			PlayerState friend = player == null || removed ? null : Players.FindByCSN(csn);
			if (friend == null || !OpenSessions().Exists(s => s.Player == friend && !s.Closed))
			{
				SendError(session, IC.IC_BattleWithFriendPVPMatchResult, removed ? ErrorCode.FRIEND_USER_ALREADY_REMOVED : friend == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.FRIEND_NOT_ONLINE);
				return;
			}
			OutPacket reply = Packets.Reply(IC.IC_BattleWithFriendPVPMatchResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4((int)csn);
			session.Send(reply);
			PushFriendMatchInvitation(player, friend);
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
		/// (nothing is to be stolen from a friend), u16 castle level, trap charges. A player no
		/// longer a friend (who removed this one) is refused with FRIEND_USER_ALREADY_REMOVED.
		/// </summary>
		void OnBattleWithFriend(ClientSession session, InPacket packet, bool siege)
		{
			uint csn = packet.Decode4();
			PlayerState friend = session.Player == null || Entry(session.Player.Friends, csn) == null ? null : FriendTarget(session, csn);
			IC replyType = siege ? IC.IC_BattleWithFriendSiegeResult : IC.IC_BattleWithFriendMatchResult;
			if (friend == null)
			{
				SendError(session, replyType, session.Player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.FRIEND_USER_ALREADY_REMOVED);
				return;
			}
			OutPacket reply = Packets.Reply(replyType);
			reply.Encode4((int)ErrorCode.SUCCESS);
			EncodePvPUser(reply, friend);
			if (siege)
			{
				EncodePvPStructures(reply, friend);
				reply.Encode8(0);				// gold, mana stone
				reply.Encode8(0);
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
		/// player's soldiers fallen (none) and its soldiers in the fight (the result shows the
		/// survivors as their difference, of the whole).
		/// </summary>
		bool EndFriendBattle(ClientSession session, PlayerState friend, bool siege)
		{
			int fallen = siege ? friend.Structures.Count : DeckHeroes(friend).Count;
			int soldiers = Soldiers(DeckHeroes(session.Player));
			if (!siege)
				SendStrike(session, 0);
			SendDeaths(session, fallen, (short)(siege ? 0 : 101), 0);

			OutPacket end = Packets.Reply(IC.IC_FriendBattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode1(0);					// COMBAT_END_STATE: CES_WIN
			end.Encode1(3);					// stars
			end.Encode2(0);
			end.Encode2((short)soldiers);
			session.Send(end);
			return true;
		}
	}
}
