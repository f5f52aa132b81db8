// Stand-in for the game server: answers the client's requests with the replies its PacketHandler reads.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;
using RC = PacketProtocol.ERRORCODE;

namespace GameServer
{
	public delegate void RequestHandler(ClientSession session, InPacket packet);

	public partial class Server
	{
		static readonly object s_logLock = new object();

		public static void Log(string line)
		{
			lock (s_logLock)
			{
				Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
			}
		}

		public readonly PlayerStore Players = new PlayerStore();

		/// <summary>
		/// Request code → handler; each part's Register… method adds its requests here.
		/// </summary>
		public readonly Dictionary<CI, RequestHandler> Handlers = new Dictionary<CI, RequestHandler>();

		readonly List<ClientSession> _sessions = new List<ClientSession>();
		readonly int _port;
		readonly int _checkIntervalSeconds;
		TcpListener _listener;

		public Server(int port, int checkIntervalSeconds)
		{
			_port = port;
			_checkIntervalSeconds = checkIntervalSeconds;

			Handlers[CI.CI_AccountLogin] = OnAccountLogin;
			Handlers[CI.CI_NewChar] = OnNewChar;
			Handlers[CI.CI_MigrateIn] = OnMigrateIn;
			Handlers[CI.CI_AliveAck] = OnNothing;
			Handlers[CI.CI_ClientNetworkCheckResponse] = OnNothing;
			Handlers[CI.CI_PingRequest] = OnPing;
			Handlers[CI.CI_CurrentDeckNumUpdate] = OnCurrentDeckNumUpdate;
			Handlers[CI.CI_SaveTutorial] = OnSaveTutorial;
			Handlers[CI.CI_MailListRequest] = OnMailList;
			Handlers[CI.CI_CommuterCheckRequest] = OnCommuterCheck;
			Handlers[CI.CI_DailyGiftCheckRequest] = OnDailyGiftCheck;
			RegisterStart();
			RegisterTerritory();
			RegisterHeroes();
			RegisterItems();
			RegisterBattle();
			RegisterPvP();
			RegisterPvPFight();
			RegisterLive();
			RegisterFriend();
			RegisterSocial();
		}

		// each area's requests, in a file of its own (Server.<Area>.cs)
		partial void RegisterStart();
		partial void RegisterTerritory();
		partial void RegisterHeroes();
		partial void RegisterItems();
		partial void RegisterBattle();
		partial void RegisterPvP();
		partial void RegisterPvPFight();
		partial void RegisterLive();
		partial void RegisterFriend();
		partial void RegisterSocial();

		public void Start()
		{
			_listener = new TcpListener(IPAddress.Loopback, _port);
			_listener.Start();
			Log("game server on 127.0.0.1:" + _port);

			Thread accept = new Thread(AcceptLoop);
			accept.IsBackground = true;
			accept.Start();

			if (_checkIntervalSeconds > 0)
			{
				Thread check = new Thread(CheckLoop);
				check.IsBackground = true;
				check.Start();
			}
		}

		void AcceptLoop()
		{
			while (true)
			{
				Socket socket = _listener.AcceptSocket();
				socket.NoDelay = true;
				ClientSession session = new ClientSession(socket, this);
				lock (_sessions)
				{
					_sessions.Add(session);
				}
				Log("session " + session.ID + " connected from " + socket.RemoteEndPoint);
				Thread t = new Thread(session.Run);
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>
		/// The client shows the disconnect popup after 180 s without a handled packet; from
		/// CI_AccountLogin on, a client gets IC_ClientNetworkCheck (answered with
		/// CI_ClientNetworkCheckResponse) every interval, as the keep-alive.
		/// </summary>
		void CheckLoop()
		{
			while (true)
			{
				Thread.Sleep(_checkIntervalSeconds * 1000);
				List<ClientSession> sessions;
				lock (_sessions)
				{
					sessions = new List<ClientSession>(_sessions);
				}
				foreach (ClientSession s in sessions)
				{
					if (s.AccountID != null && !s.Closed)
						s.Send(Packets.Reply(IC.IC_ClientNetworkCheck));
				}
			}
		}

		public void Remove(ClientSession session)
		{
			lock (_sessions)
			{
				_sessions.Remove(session);
			}
			Log("session " + session.ID + " closed");
		}

		public void Handle(ClientSession session, CI type, InPacket packet)
		{
			Log("session " + session.ID + " -> " + type + " (" + packet.BytesAvalable + " bytes)");
			RequestHandler handler;
			if (!Handlers.TryGetValue(type, out handler))
			{
				Log("session " + session.ID + ": no answer for " + type);
				return;
			}
			// One player's state is changed by one request at a time.
			lock (Players.SyncRoot)
			{
				// a day passed while playing: the daily counts start again on both sides
				if (session.Player != null && NewDay(session.Player))
					session.Send(Packets.Reply(IC.IC_UpdateDailyWork));
				handler(session, packet);
			}
		}

		//------------------------------
		// login
		//------------------------------

		/// <summary>
		/// u8 account type, id, pw, access token, facebook user id, talk id, version, picture url.
		/// Known id: success then IC_DBUser; unknown id: RC_UserNotExist (the client goes on to
		/// 2_CreateCharacter and sends CI_NewChar).
		/// </summary>
		void OnAccountLogin(ClientSession session, InPacket packet)
		{
			byte accountType = packet.Decode1();
			string id = packet.DecodeStr();
			string pw = packet.DecodeStr();
			string accessToken = packet.DecodeStr();
			string facebookUserID = packet.DecodeStr();
			string talkID = packet.DecodeStr();
			string version = packet.DecodeStr();
			string pictureUrl = packet.DecodeStr();
			Log("session " + session.ID + ": login type " + accountType + " id '" + id + "' version '" + version + "'");

			// a Facebook login plays the account its device took by a device code (bound to its
			// Facebook account id), else the player linked to that Facebook id; one not linked yet is
			// a new account of its own
			PlayerState player;
			if (accountType == 1 && facebookUserID.Length > 0)
			{
				session.AccountID = FacebookAccount + facebookUserID;
				player = Players.Find(session.AccountID);
				if (player == null)
				{
					player = Players.FindByFacebookID(facebookUserID);
					if (player != null)
						session.AccountID = player.AccountID;
				}
			}
			else
			{
				session.AccountID = id;
				player = Players.Find(id);
			}
			uint csn = player != null ? player.CSN : Players.GetCSN(session.AccountID);

			OutPacket reply = Packets.Reply(IC.IC_AccountLogin);
			reply.Encode1((byte)(player != null ? RC.RC_Success : RC.RC_UserNotExist));
			reply.EncodeStr(id);
			reply.Encode4(csn);
			session.Send(reply);

			if (player != null)
			{
				if (accountType == 1)
					player.PhotoUrl = pictureUrl;
				SendDBUser(session, player);
				SendTimerEvents(session);
			}
		}

		// the account id of a Facebook user's own account: this, then the Facebook id
		const string FacebookAccount = "facebook:";

		/// <summary>
		/// str name → IC_NewChar u8 result; on success IC_DBUser follows.
		/// </summary>
		void OnNewChar(ClientSession session, InPacket packet)
		{
			string name = packet.DecodeStr();
			RC result = RC.RC_Success;
			if (session.AccountID == null)
				result = RC.RC_InvalidClient;
			else if (Players.Find(session.AccountID) != null)
				result = RC.RC_CreateCharacterAlreadyExist;
			else if (name.Trim().Length < 2)
				result = RC.RC_TooMinCreateCharacterName;
			else if (Players.IsNameUsed(name))
				result = RC.RC_CreateCharacterAlreadyExist;

			OutPacket reply = Packets.Reply(IC.IC_NewChar);
			reply.Encode1((byte)result);
			session.Send(reply);

			if (result == RC.RC_Success)
			{
				PlayerState player = Players.Create(session.AccountID, name);
				player.SetTutorialState();
				if (session.AccountID.StartsWith(FacebookAccount))
					player.FacebookID = session.AccountID.Substring(FacebookAccount.Length);
				Log("session " + session.ID + ": new character '" + name + "' csn " + player.CSN);
				SendDBUser(session, player);
				SendTimerEvents(session);
			}
		}

		/// <summary>
		/// u32 CSN, u32 session key, u8 device code: the client comes back after a server move.
		/// </summary>
		void OnMigrateIn(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			uint sessionKey = packet.Decode4();
			byte deviceCode = packet.Decode1();
			PlayerState player = Players.FindByCSN(csn);
			if (player == null)
			{
				Log("session " + session.ID + ": migrate in for unknown csn " + csn);
				session.Close();
				return;
			}
			session.AccountID = player.AccountID;
			SendDBUser(session, player);
		}

		void SendDBUser(ClientSession session, PlayerState player)
		{
			session.Player = player;
			NewDay(player);
			OutPacket reply = Packets.Reply(IC.IC_DBUser);
			player.EncodeDBUser(reply);
			session.Send(reply);
		}

		//------------------------------
		// upkeep
		//------------------------------

		void OnNothing(ClientSession session, InPacket packet)
		{
		}

		void OnPing(ClientSession session, InPacket packet)
		{
			session.Send(Packets.Reply(IC.IC_PingResult));
		}

		//------------------------------
		// player requests
		//------------------------------

		/// <summary>
		/// u8 deck → u32 error, u8 deck.
		/// </summary>
		void OnCurrentDeckNumUpdate(ClientSession session, InPacket packet)
		{
			byte deck = packet.Decode1();
			OutPacket reply = Packets.Reply(IC.IC_CurrentDeckNumUpdateResult);
			if (session.Player == null || deck >= 5)
			{
				reply.Encode4((int)ErrorCode.SOMETHING_WRONG);
			}
			else
			{
				session.Player.CurrentDeck = deck;
				reply.Encode4((int)ErrorCode.SUCCESS);
				reply.Encode1(deck);
			}
			session.Send(reply);
		}

		/// <summary>
		/// u8 tutorial step → u32 error, u8 step.
		/// </summary>
		void OnSaveTutorial(ClientSession session, InPacket packet)
		{
			byte step = packet.Decode1();
			OutPacket reply = Packets.Reply(IC.IC_SaveTutorialResult);
			if (session.Player == null)
			{
				reply.Encode4((int)ErrorCode.SOMETHING_WRONG);
			}
			else
			{
				session.Player.TutorialGrade = step;
				reply.Encode4((int)ErrorCode.SUCCESS);
				reply.Encode1(step);
			}
			session.Send(reply);
		}

		/// <summary>
		/// → u32 error, u32 count, mails.
		/// </summary>
		void OnMailList(ClientSession session, InPacket packet)
		{
			SendMailList(session);
		}

		// also sent unasked when a gift reaches the mailbox
		void SendMailList(ClientSession session)
		{
			OutPacket reply = Packets.Reply(IC.IC_MailListResult);
			if (session.Player == null)
			{
				reply.Encode4((int)ErrorCode.SOMETHING_WRONG);
			}
			else
			{
				reply.Encode4((int)ErrorCode.SUCCESS);
				reply.Encode4(session.Player.Mails.Count);
				foreach (MailState mail in session.Player.Mails)
					mail.Encode(reply);
			}
			session.Send(reply);
		}

		/// <summary>
		/// → u32 error, i32 shop id, u8 total days, u8 remaining days, 25 day flags. A player
		/// without a commuter pass gets COMMUTER_NOT_EXIST_DB_DATA (the client then shows nothing).
		/// </summary>
		void OnCommuterCheck(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_CommuterCheckResult);
			if (player == null || player.CommuterShopID == 0)
			{
				reply.Encode4((int)ErrorCode.COMMUTER_NOT_EXIST_DB_DATA);
				reply.Encode4(0);
				reply.Encode1(0);
				reply.Encode1(0);
				for (int i = 0; i < 25; i++)
					reply.Encode1(0);
			}
			else
			{
				ErrorCode err = ErrorCode.COMMUTER_ALREADY_RECEIVED;
				int today = player.CommuterTotalDay - player.CommuterRemainDay;
				if (player.CommuterRemainDay > 0 && today < 25 && player.CommuterDay[today] == 0)
				{
					player.CommuterDay[today] = 1;
					player.CommuterRemainDay--;
					err = ErrorCode.SUCCESS;
					// the pass's day: the gems of its shop_product row (PARAM1) to the mailbox
					int package = _shop.Int(player.CommuterShopID, "PACKAGEID");
					if (_shopProduct.Int(package, "PRODUCT_TYPE") == (int)eProductType.COUPON)
						SendGiftMail(session, MailGEM, _shopProduct.Int(package, "PARAM1"), "Commuter pass, day " + (today + 1) + "/" + player.CommuterTotalDay);
				}
				reply.Encode4((int)err);
				reply.Encode4(player.CommuterShopID);
				reply.Encode1(player.CommuterTotalDay);
				reply.Encode1(player.CommuterRemainDay);
				for (int i = 0; i < 25; i++)
					reply.Encode1(player.CommuterDay[i]);
			}
			session.Send(reply);
		}

		/// <summary>
		/// → u32 error, u8 day index, 7 day flags. The first check of a day takes that day's gift
		/// (success, the client opens the daily gift popup); later checks that day fail.
		/// </summary>
		void OnDailyGiftCheck(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_DailyGiftCheckResult);
			if (player == null)
			{
				reply.Encode4((int)ErrorCode.SOMETHING_WRONG);
				reply.Encode1(0);
				for (int i = 0; i < 7; i++)
					reply.Encode1(0);
				session.Send(reply);
				return;
			}

			ErrorCode err = ErrorCode.SOMETHING_WRONG;
			if (player.DailyGiftDate != DateTime.Today)
			{
				if (player.DailyGiftDate != DateTime.MinValue)
					player.DailyGiftIndex = (byte)((player.DailyGiftIndex + 1) % 7);
				if (player.DailyGiftIndex == 0)
					player.DailyGiftDay = new byte[7];
				player.DailyGiftDay[player.DailyGiftIndex] = 1;
				player.DailyGiftDate = DateTime.Today;
				err = ErrorCode.SUCCESS;
				// the day's daily_gift row: a resource (TYPE as Constant.RESOURCE_TYPE: 1 food, 2 gold,
				// 3 mana stone, 4 gems) of AMOUNT, to the mailbox; other types show no amount, none is given
				int day = player.DailyGiftIndex + 1;
				int type = _dailyGift.Int(day, "TYPE");
				if (type >= 1 && type <= 4)
					SendGiftMail(session, s_resourceMail[type], _dailyGift.Int(day, "AMOUNT"), "Daily gift, day " + day);
			}
			reply.Encode4((int)err);
			reply.Encode1(player.DailyGiftIndex);
			for (int i = 0; i < 7; i++)
				reply.Encode1(player.DailyGiftDay[i]);
			session.Send(reply);
		}
	}
}
