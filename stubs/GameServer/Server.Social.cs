// Stand-in for the game server, social part: mail gifts, the gem shop, ads, coupons, account links, chat, achievements.
using System;
using System.Collections.Generic;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	/// <summary>
	/// One achievement group of a player: its step, the count towards the step's goal, and whether
	/// the step's reward was taken (CAchievement.DecodeFrom).
	/// </summary>
	public class AchievementState
	{
		public int Group;
		public byte Step = 1;
		public int Count;
		public byte ReceiveReward;

		public void Encode(OutPacket p)
		{
			p.Encode4(Group);
			p.Encode1(Step);
			p.Encode4(Count);
			p.Encode1(ReceiveReward);
		}
	}

	public partial class Server
	{
		// shop.csv (a product's price) with shop_product.csv (what its PACKAGEID gives), achievement.csv
		// (a step's goal VALUE, EXP and GEM by group * 100 + step), daily_quest.csv, daily_gift.csv
		DataTable _shop;
		DataTable _shopProduct;
		DataTable _achievement;
		DataTable _dailyQuest;
		DataTable _dailyGift;

		// coupon code → gems it gives
		static readonly Dictionary<string, long> s_coupons = new Dictionary<string, long>
		{
			{ "WELCOME2016", 100 },
		};

		// Constant.MAIL_PRESENT_TYPE
		public const byte MailEXP = 1, MailGOLD = 2, MailFOOD = 3, MailMANASTONE = 4, MailGEM = 5, MailKEY = 12, MailFIGHT_MONEY = 13;
		// the mail present type of each Constant.RESOURCE_TYPE (food, gold, mana stone, gems)
		static readonly byte[] s_resourceMail = { 0, MailFOOD, MailGOLD, MailMANASTONE, MailGEM };

		// gems for one ad watched to the end, and the ads a day (AdButton.init)
		const int AdGem = 1;
		const int MaxAdsPerDay = 10;

		partial void RegisterSocial()
		{
			_shop = DataTable.Load("shop");
			_shopProduct = DataTable.Load("shop_product");
			_achievement = DataTable.Load("achievement");
			_dailyQuest = DataTable.Load("daily_quest");
			_dailyGift = DataTable.Load("daily_gift");

			Handlers[CI.CI_MailReceiveGiftRequest] = OnMailReceiveGift;
			// the battle part answers the battle key and hands the other products on
			if (Handlers.ContainsKey(CI.CI_UseShop))
				_otherShop = OnUseShop;
			else
				Handlers[CI.CI_UseShop] = OnUseShop;
			Handlers[CI.CI_BuyResourceWithCustomCountRequest] = OnBuyResourceWithCustomCount;
			Handlers[CI.CI_StartUseInAppRequest] = OnStartUseInApp;
			Handlers[CI.CI_ViewUnityAdRequest] = OnViewUnityAd;
			Handlers[CI.CI_UseCouponRequest] = OnUseCoupon;
			Handlers[CI.CI_ConnectFacebookRequest] = OnConnectFacebook;
			Handlers[CI.CI_ConnectDeviceRequest] = OnConnectDevice;
			Handlers[CI.CI_DropOutRequest] = OnDropOut;
			Handlers[CI.CI_ChatToChannel] = OnChatToChannel;
			Handlers[CI.CI_GetAchievementReward] = OnGetAchievementReward;
		}

		static OutPacket ErrorReply(IC type, ErrorCode err)
		{
			OutPacket reply = Packets.Reply(type);
			reply.Encode4((int)err);
			return reply;
		}

		// exp raises the level as a finished construction's does (no structure row: no exp of its own)
		void AddExp(PlayerState player, long exp)
		{
			player.Exp += exp;
			GainExp(player, 0);
		}

		// a gift put in the mailbox, and the mail list sent so the mailbox shows it
		void SendGiftMail(ClientSession session, byte presentType, long amount, string message)
		{
			if (amount <= 0)
				return;
			MailState mail = new MailState();
			mail.Srl = session.Player.NextSrl();
			mail.Message = message;
			mail.PresentType = presentType;
			mail.Amount = amount;
			mail.PresentID = (int)amount;	// the client shows a resource gift's nPresentID as its amount
			session.Player.Mails.Add(mail);
			SendMailList(session);
		}

		/// <summary>
		/// The first request or login of a day starts its daily counts again, as the client's
		/// OnUpdateDailyWork does (battle keys bought, friend gifts sent, ads watched, the daily
		/// quest). A player without a daily quest gets the day's: the daily_quest rows, numbered
		/// from 1, in turn.
		/// </summary>
		bool NewDay(PlayerState player)
		{
			bool newDay = player.DailyDate != DateTime.Today;
			if (newDay)
			{
				player.DailyDate = DateTime.Today;
				player.TicketBuyingCount = 0;
				player.ViewUnityAd = 0;
				foreach (FriendState f in player.Friends)
					f.SendedGift = 0;
				player.DailyQuestID = 0;
				player.DailyQuestCount = 0;
				player.DailyQuestCompleted = 0;
			}
			if (player.DailyQuestID == 0)
			{
				int quests = 0;
				while (_dailyQuest.Has(quests + 1))
					quests++;
				player.DailyQuestID = quests == 0 ? 0 : DateTime.Today.DayOfYear % quests + 1;
			}
			return newDay;
		}

		// the goal of each daily_quest row (its string: 1 collect resources 5 times, 2 win a battle,
		// 3 train soldiers once)
		static readonly int[] s_dailyQuestGoals = { 0, 5, 1, 1 };

		/// <summary>
		/// One more of what the daily quest row counts (a harvest, a battle won, a soldier training):
		/// if it is the day's quest, its count goes up and its goal completes it.
		/// </summary>
		void CountDailyQuest(PlayerState player, int quest)
		{
			if (player.DailyQuestID != quest || quest >= s_dailyQuestGoals.Length)
				return;
			player.DailyQuestCount++;
			if (player.DailyQuestCount >= s_dailyQuestGoals[quest])
				PushDailyQuestComplete(player);
		}

		//------------------------------
		// pushes
		//------------------------------

		/// <summary>
		/// Sends a packet to every client playing a character (a broadcast), or to those playing
		/// the one given (a push).
		/// </summary>
		public void SendToPlayers(OutPacket packet, PlayerState only = null)
		{
			List<ClientSession> sessions;
			lock (_sessions)
			{
				sessions = new List<ClientSession>(_sessions);
			}
			foreach (ClientSession s in sessions)
			{
				if (s.Player != null && !s.Closed && (only == null || s.Player == only))
					s.Send(packet);
			}
		}

		/// <summary>
		/// IC_UpdateAchievementCount: u32 error, u32 group, u32 count. The group starts at step 1.
		/// </summary>
		public void PushAchievementCount(PlayerState player, int group, int count)
		{
			lock (Players.SyncRoot)
			{
				AchievementState a = FindAchievement(player, group);
				if (a == null)
				{
					a = new AchievementState();
					a.Group = group;
					player.Achievements.Add(a);
				}
				a.Count = count;
			}
			OutPacket push = Packets.Reply(IC.IC_UpdateAchievementCount);
			push.Encode4((int)ErrorCode.SUCCESS);
			push.Encode4(group);
			push.Encode4(count);
			SendToPlayers(push, player);
		}

		/// <summary>
		/// IC_CompleteDailyQuest: u32 error, u16 level, i64 exp (after the quest's exp: the number
		/// its daily_quest REWARD shows). A quest is done once a day.
		/// </summary>
		public void PushDailyQuestComplete(PlayerState player)
		{
			OutPacket push = Packets.Reply(IC.IC_CompleteDailyQuest);
			lock (Players.SyncRoot)
			{
				if (player.DailyQuestCompleted != 0)
					return;
				player.DailyQuestCompleted = 1;
				string reward = _dailyQuest.Str(player.DailyQuestID, "REWARD");
				long exp;
				long.TryParse(new string(Array.FindAll(reward.ToCharArray(), char.IsDigit)), out exp);
				AddExp(player, exp);
				push.Encode4((int)ErrorCode.SUCCESS);
				push.Encode2(player.Level);
				push.Encode8(player.Exp);
			}
			SendToPlayers(push, player);
		}

		/// <summary>
		/// IC_UpdateTimerEvent: u32 event id (timer_event.csv), u8 1 = starts / 0 = ends, u16 minutes;
		/// to every player, or to the one session given.
		/// </summary>
		public void PushTimerEvent(int eventID, bool start, short minutes, ClientSession only = null)
		{
			OutPacket push = Packets.Reply(IC.IC_UpdateTimerEvent);
			push.Encode4(eventID);
			push.Encode1((byte)(start ? 1 : 0));
			push.Encode2(minutes);
			if (only != null)
				only.Send(push);
			else
				SendToPlayers(push);
		}

		// the timer events the server's operator started (Program's --event): their starts and ends
		// (kept after the end: the minutes a harvest had under one), and the timers that end them
		readonly Dictionary<int, DateTime[]> _timerEvents = new Dictionary<int, DateTime[]>();
		readonly List<System.Threading.Timer> _timerEventEnds = new List<System.Threading.Timer>();

		/// <summary>
		/// Starts a timer event for the minutes given: the players online get it now, each login
		/// while it runs gets it with the minutes left (SendTimerEvents), and all get its end when the
		/// minutes are over.
		/// </summary>
		public void StartTimerEvent(int eventID, short minutes)
		{
			lock (_timerEvents)
			{
				_timerEvents[eventID] = new DateTime[] { DateTime.Now, DateTime.Now.AddMinutes(minutes) };
				_timerEventEnds.Add(new System.Threading.Timer(delegate { EndTimerEvent(eventID); }, null, minutes * 60000, System.Threading.Timeout.Infinite));
			}
			PushTimerEvent(eventID, true, minutes);
		}

		public void EndTimerEvent(int eventID)
		{
			lock (_timerEvents)
			{
				if (_timerEvents.ContainsKey(eventID) && _timerEvents[eventID][1] > DateTime.Now)
					_timerEvents[eventID][1] = DateTime.Now;
			}
			PushTimerEvent(eventID, false, 0);
		}

		// the minutes from a resource's last harvest to now, each minute under a timer event of that
		// resource counted RATE times (timer_event.csv PRODUCT_TYPE, RATE: "Gold mines make double
		// gold for a while.")
		double EventMinutes(int productType, DateTime from, DateTime now)
		{
			DataTable events = DataTable.Shared("timer_event");
			double minutes = (now - from).TotalMinutes;
			lock (_timerEvents)
			{
				foreach (KeyValuePair<int, DateTime[]> e in _timerEvents)
				{
					if (events.Int(e.Key, "PRODUCT_TYPE") == productType)
						minutes += (events.Int(e.Key, "RATE") - 1) * Math.Max(0, new TimeSpan(Math.Min(e.Value[1].Ticks, now.Ticks) - Math.Max(e.Value[0].Ticks, from.Ticks)).TotalMinutes);
				}
			}
			return minutes;
		}

		// a login (not a return from a server move: that client still holds them): the timer events
		// running, with the minutes left
		void SendTimerEvents(ClientSession session)
		{
			DateTime now = DateTime.Now;
			lock (_timerEvents)
			{
				foreach (KeyValuePair<int, DateTime[]> e in _timerEvents)
				{
					if (e.Value[1] > now)
						PushTimerEvent(e.Key, true, (short)Math.Ceiling((e.Value[1] - now).TotalMinutes), session);
				}
			}
		}

		/// <summary>
		/// IC_SendAddFriendResponseResultToFriendResult: the player answerer answered the friend
		/// request of asker, told to the asker if online. u32 error, u8 accepted, then the answerer
		/// (CFriend.DecodeFrom). The request is gone; accepted, each is on the other's friend list.
		/// </summary>
		public void PushFriendAnswer(PlayerState answerer, PlayerState asker, bool accepted)
		{
			OutPacket push = Packets.Reply(IC.IC_SendAddFriendResponseResultToFriendResult);
			push.Encode4((int)ErrorCode.SUCCESS);
			push.Encode1((byte)(accepted ? 1 : 0));
			lock (Players.SyncRoot)
			{
				new FriendState(answerer).Encode(push);
				asker.FriendRequestsSent.RemoveAll(delegate(FriendState f) { return f.CSN == answerer.CSN; });
				answerer.FriendRequestsReceived.RemoveAll(delegate(FriendState f) { return f.CSN == asker.CSN; });
				if (accepted)
				{
					asker.Friends.Add(new FriendState(answerer));
					answerer.Friends.Add(new FriendState(asker));
				}
				SendToPlayers(push, asker);
			}
		}

		//------------------------------
		// mail
		//------------------------------

		/// <summary>
		/// i64 mail serial, u16, u16 → u32 error, i64 serial, u8 present type, then the gift:
		/// resources the amount added, exp the new level and exp, keys the new key count.
		/// The mail is gone after it.
		/// </summary>
		void OnMailReceiveGift(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			packet.Decode2();
			packet.Decode2();
			PlayerState player = session.Player;
			MailState mail = null;
			if (player != null)
				mail = player.Mails.Find(delegate(MailState m) { return m.Srl == srl; });
			if (mail == null)
			{
				session.Send(ErrorReply(IC.IC_MailReceiveGiftResult, ErrorCode.MAIL_NOT_FOUND));
				return;
			}

			OutPacket reply = Packets.Reply(IC.IC_MailReceiveGiftResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode1(mail.PresentType);
			switch (mail.PresentType)
			{
			case MailEXP:
				AddExp(player, mail.Amount);
				reply.Encode2(player.Level);
				reply.Encode8(player.Exp);
				break;
			case MailFOOD:
				player.Food += mail.Amount;
				reply.Encode8(mail.Amount);
				break;
			case MailGOLD:
				player.Gold += mail.Amount;
				reply.Encode8(mail.Amount);
				break;
			case MailMANASTONE:
				player.ManaStone += mail.Amount;
				reply.Encode8(mail.Amount);
				break;
			case MailGEM:
				player.Gem += mail.Amount;
				reply.Encode8(mail.Amount);
				break;
			case MailFIGHT_MONEY:
				player.FightMoney += mail.Amount;
				reply.Encode8(mail.Amount);
				break;
			case MailKEY:
				player.EntryTicketCount += (int)mail.Amount;
				reply.Encode1((byte)player.EntryTicketCount);
				break;
			default:
				session.Send(ErrorReply(IC.IC_MailReceiveGiftResult, ErrorCode.MAIL_PRESENTID_IS_ZERO));
				return;
			}
			player.Mails.Remove(mail);
			session.Send(reply);
		}

		//------------------------------
		// shop
		//------------------------------

		/// <summary>
		/// i32 shop id, str, str (a gem product: its shop.csv PRICE_AMOUNT in gems, PRICE_IS_GEM; its
		/// shop_product row a shield of PARAM1 days; a store receipt never comes here unpaid) →
		/// IC_UseShopResult: u32 error, i32 shop id, i64 gems used, i64 shield seconds, shield end,
		/// i64 food, gold, mana, gems (totals after), u8 keys, u8 items updated, u8 items added,
		/// u8 refill coupon, u32 VIP level.
		/// </summary>
		void OnUseShop(ClientSession session, InPacket packet)
		{
			int shopID = (int)packet.Decode4();
			PlayerState player = session.Player;
			int package = _shop.Int(shopID, "PACKAGEID");
			if (player == null || _shop.Int(shopID, "PRICE_IS_GEM") != 1 || _shopProduct.Int(package, "PRODUCT_TYPE") != (int)eProductType.SHIELD)
			{
				session.Send(ErrorReply(IC.IC_UseShopResult, ErrorCode.SOMETHING_WRONG));
				return;
			}
			int price = _shop.Int(shopID, "PRICE_AMOUNT");
			int shieldDays = _shopProduct.Int(package, "PARAM1");
			if (player.Gem < price)
			{
				session.Send(ErrorReply(IC.IC_UseShopResult, ErrorCode.NOT_ENOUGH_GEM));
				return;
			}
			DateTime now = DateTime.Now;
			player.Gem -= price;
			long shieldSeconds = 0;
			if (shieldDays > 0)
			{
				DateTime from = player.ShieldEnd > now ? player.ShieldEnd : now;
				player.ShieldEnd = from.AddDays(shieldDays);
				shieldSeconds = (long)(player.ShieldEnd - now).TotalSeconds;
			}

			OutPacket reply = Packets.Reply(IC.IC_UseShopResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(shopID);
			reply.Encode8(price);
			reply.Encode8(shieldSeconds);
			Packets.EncodeDateTime(reply, shieldSeconds > 0 ? player.ShieldEnd : now);
			reply.Encode8(player.Food);
			reply.Encode8(player.Gold);
			reply.Encode8(player.ManaStone);
			reply.Encode8(player.Gem);
			reply.Encode1(0);
			reply.Encode1(0);
			reply.Encode1(0);
			reply.Encode1(0);
			reply.Encode4(player.VIPLevel);
			session.Send(reply);
		}

		/// <summary>
		/// u8 resource type (1 food, 2 gold, 3 mana), i32 amount → u32 error, i64 gems after,
		/// u8 type, i64 resource total after. Mana costs a gem per started 100, the others a gem
		/// per started 1000 (BuyResourcePopupWindow).
		/// </summary>
		void OnBuyResourceWithCustomCount(ClientSession session, InPacket packet)
		{
			byte type = packet.Decode1();
			int amount = (int)packet.Decode4();
			PlayerState player = session.Player;
			if (player == null || amount <= 0 || type < 1 || type > 3)
			{
				session.Send(ErrorReply(IC.IC_BuyResourceWithCustomCountResult, ErrorCode.SOMETHING_WRONG));
				return;
			}
			long cost = type == 3 ? (amount + 99) / 100 : (amount + 999) / 1000;
			if (player.Gem < cost)
			{
				session.Send(ErrorReply(IC.IC_BuyResourceWithCustomCountResult, ErrorCode.NOT_ENOUGH_GEM));
				return;
			}
			player.Gem -= cost;
			long total;
			if (type == 1)
				total = player.Food += amount;
			else if (type == 2)
				total = player.Gold += amount;
			else
				total = player.ManaStone += amount;

			OutPacket reply = Packets.Reply(IC.IC_BuyResourceWithCustomCountResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(player.Gem);
			reply.Encode1(type);
			reply.Encode8(total);
			session.Send(reply);
		}

		/// <summary>
		/// The client is about to leave for the store, an ad or a sign-in: → u32 error.
		/// </summary>
		void OnStartUseInApp(ClientSession session, InPacket packet)
		{
			session.Send(ErrorReply(IC.IC_StartUseInAppResult, session.Player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.SUCCESS));
		}

		/// <summary>
		/// An ad watched to the end → u32 error, u8 ads watched today (again from 0 each day:
		/// NewDay), i64 gems after.
		/// </summary>
		void OnViewUnityAd(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			if (player == null)
			{
				session.Send(ErrorReply(IC.IC_ViewUnityAdResult, ErrorCode.SOMETHING_WRONG));
				return;
			}
			if (player.ViewUnityAd >= MaxAdsPerDay)
			{
				session.Send(ErrorReply(IC.IC_ViewUnityAdResult, ErrorCode.UNITY_AD_VIEW_ALL_COUNT));
				return;
			}
			player.ViewUnityAd++;
			player.Gem += AdGem;
			OutPacket reply = Packets.Reply(IC.IC_ViewUnityAdResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1(player.ViewUnityAd);
			reply.Encode8(player.Gem);
			session.Send(reply);
		}

		/// <summary>
		/// str code → IC_UserCouponResult: u32 error, i64 gems after.
		/// </summary>
		void OnUseCoupon(ClientSession session, InPacket packet)
		{
			string code = packet.DecodeStr().Trim();
			PlayerState player = session.Player;
			long gems;
			ErrorCode err = ErrorCode.SUCCESS;
			if (player == null)
				err = ErrorCode.SOMETHING_WRONG;
			else if (!s_coupons.TryGetValue(code, out gems))
				err = ErrorCode.COUPON_CODE_IS_NOT_EXIST;
			else if (player.UsedCoupons.Contains(code))
				err = ErrorCode.COUPON_CODE_ALREADY_RECEIVED;
			else
			{
				player.UsedCoupons.Add(code);
				player.Gem += gems;
			}
			OutPacket reply = ErrorReply(IC.IC_UserCouponResult, err);
			if (err == ErrorCode.SUCCESS)
				reply.Encode8(player.Gem);
			session.Send(reply);
		}

		//------------------------------
		// account
		//------------------------------

		/// <summary>
		/// str facebook user id, str token → u32 error. A facebook id already on another player
		/// is refused.
		/// </summary>
		void OnConnectFacebook(ClientSession session, InPacket packet)
		{
			string facebookID = packet.DecodeStr();
			packet.DecodeStr();
			PlayerState player = session.Player;
			ErrorCode err = ErrorCode.SUCCESS;
			if (player == null || string.IsNullOrEmpty(facebookID))
				err = ErrorCode.SOMETHING_WRONG;
			else if (player.FacebookID == facebookID)
				err = ErrorCode.CONNECT_FACEBOOK_ID_IS_SAME;
			else if (Players.FindByFacebookID(facebookID) != null)
				err = ErrorCode.CONNECT_FACEBOOK_ALREADY_CONNECTED_FACEBOOK_ID;
			else
				player.FacebookID = facebookID;
			session.Send(ErrorReply(IC.IC_ConnectFacebookResult, err));
		}

		/// <summary>
		/// str user code of another account → u32 error; this device then plays that account.
		/// </summary>
		void OnConnectDevice(ClientSession session, InPacket packet)
		{
			string userCode = packet.DecodeStr().Trim();
			PlayerState player = session.Player;
			PlayerState target = Players.FindByUserCode(userCode);
			ErrorCode err = ErrorCode.SUCCESS;
			if (player == null)
				err = ErrorCode.SOMETHING_WRONG;
			else if (target == null)
				err = ErrorCode.CONNECT_DEVICE_NOT_EXIST_CODE;
			else if (target == player)
				err = ErrorCode.CONNECT_DEVICE_ID_IS_SAME;
			else
				Players.Bind(session.AccountID, target);
			session.Send(ErrorReply(IC.IC_ConnectDeviceResult, err));
		}

		/// <summary>
		/// Deletes the account → u32 error; the player's record is gone, so the next login of
		/// this device (or its Facebook user) finds no character.
		/// </summary>
		void OnDropOut(ClientSession session, InPacket packet)
		{
			if (session.Player == null)
			{
				session.Send(ErrorReply(IC.IC_DropOutResult, ErrorCode.SOMETHING_WRONG));
				return;
			}
			Players.Delete(session.Player);
			session.Player = null;
			session.Send(ErrorReply(IC.IC_DropOutResult, ErrorCode.SUCCESS));
		}

		//------------------------------
		// chat
		//------------------------------

		/// <summary>
		/// str text → IC_ChatToChannelBroadcast to every player: str name, u16 level, str text.
		/// </summary>
		void OnChatToChannel(ClientSession session, InPacket packet)
		{
			string text = packet.DecodeStr();
			PlayerState player = session.Player;
			if (player == null || string.IsNullOrEmpty(text))
				return;
			OutPacket broadcast = Packets.Reply(IC.IC_ChatToChannelBroadcast);
			broadcast.EncodeStr(player.Name);
			broadcast.Encode2(player.Level);
			broadcast.EncodeStr(text);
			SendToPlayers(broadcast);
		}

		//------------------------------
		// achievements
		//------------------------------

		static AchievementState FindAchievement(PlayerState player, int group)
		{
			return player.Achievements.Find(delegate(AchievementState a) { return a.Group == group; });
		}

		/// <summary>
		/// u32 group → u32 error, u16 level, i64 exp, i64 gems (after), the group's record. A step
		/// whose goal (achievement.csv VALUE; -1: never reached) is reached gives its EXP and GEM
		/// once, and the group goes to the next step; after the last step the group is done.
		/// </summary>
		void OnGetAchievementReward(ClientSession session, InPacket packet)
		{
			int group = (int)packet.Decode4();
			PlayerState player = session.Player;
			AchievementState a = player == null ? null : FindAchievement(player, group);
			int row = a == null ? 0 : group * 100 + a.Step;
			ErrorCode err = ErrorCode.SUCCESS;
			if (a == null || !_achievement.Has(row))
				err = ErrorCode.ACHIEVEMENT_GROUP_IS_WRONG;
			else if (a.ReceiveReward != 0 || _achievement.Int(row, "VALUE") < 0 || a.Count < _achievement.Int(row, "VALUE"))
				err = ErrorCode.ACHIEVEMENT_CANT_GET_REWARD;
			if (err != ErrorCode.SUCCESS)
			{
				session.Send(ErrorReply(IC.IC_GetAchievementRewardResult, err));
				return;
			}
			AddExp(player, _achievement.Int(row, "EXP"));
			player.Gem += _achievement.Int(row, "GEM");
			if (_achievement.Has(row + 1))
				a.Step++;
			else
				a.ReceiveReward = 1;

			OutPacket reply = Packets.Reply(IC.IC_GetAchievementRewardResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode2(player.Level);
			reply.Encode8(player.Exp);
			reply.Encode8(player.Gem);
			a.Encode(reply);
			session.Send(reply);
		}
	}
}
