// Stand-in for the game server's player records: one player per account id, kept in memory.
using System;
using System.Collections.Generic;
using NetworkModule;

namespace GameServer
{
	public class HeroState
	{
		public long Srl;
		public int ID;
		public short Level = 1;
		public long Exp;
		public short[] Stat = new short[4];
		public int SkillID;
		public short ReinforceCount;
		public long[] EquipItem = new long[4];
		public byte Grade = 1;

		public int SoldierID;
		public short SoldierLevel = 1;
		public long SoldierExp;
		public int SoldierCount = 10;
		public int SoldierMaxCount = 10;
		public short[] SoldierStat = new short[4];
		public short SoldierReinforceCount;

		// CHero.Decodefrom, then CSoldier.Decodefrom
		public void Encode(OutPacket p)
		{
			p.Encode8(Srl);
			p.Encode4(ID);
			p.Encode2(Level);
			p.Encode8(Exp);
			for (int i = 0; i < 4; i++)
				p.Encode2(Stat[i]);
			p.Encode4(SkillID);
			p.Encode2(ReinforceCount);
			for (int i = 0; i < 4; i++)
				p.Encode8(EquipItem[i]);
			p.Encode1(Grade);

			p.Encode4(SoldierID);
			p.Encode2(SoldierLevel);
			p.Encode8(SoldierExp);
			p.Encode4(SoldierCount);
			p.Encode4(SoldierMaxCount);
			for (int i = 0; i < 4; i++)
				p.Encode2(SoldierStat[i]);
			p.Encode2(SoldierReinforceCount);
		}
	}

	public class ItemState
	{
		public long Srl;
		public int ID;
		public int Count = 1;
		public short[] Stat = new short[4];
		public short ReinforceCount;
		public byte Grade = 1;
		public long MakedSrl;
		public byte CubicCount;
		public long[] CubicSrl = new long[4];

		// CInventoryItem.Decodefrom
		public void Encode(OutPacket p)
		{
			p.Encode8(Srl);
			p.Encode4(ID);
			p.Encode4(Count);
			for (int i = 0; i < 4; i++)
				p.Encode2(Stat[i]);
			p.Encode2(ReinforceCount);
			p.Encode1(Grade);
			p.Encode8(MakedSrl);
			p.Encode1(CubicCount);
			for (int i = 0; i < 4; i++)
				p.Encode8(CubicSrl[i]);
		}
	}

	public class StructureState
	{
		public long Srl;
		public int TypeID;
		public short Level = 1;
		public DateTime UpgradeEnd;		// MinValue: not building
		public DateTime EffectEnd;		// MinValue: no effect running
		public short X;
		public short Y;
		public long TargetSrl;				// under construction: the builder's hut; a builder's hut: what it builds
		public long Param;
		public byte ChargeCount;			// a trap's (or the shield's) charges

		// structure table id = TYPE_ID * 100 + level
		public int ID { get { return TypeID * 100 + Level; } }

		// CStructure.DecodeFrom
		public void Encode(OutPacket p, DateTime now)
		{
			p.Encode8(Srl);
			p.Encode4(ID);
			p.Encode2(Level);
			p.Encode8(RemainSeconds(UpgradeEnd, now));
			Packets.EncodeDateTime(p, UpgradeEnd == DateTime.MinValue ? now : UpgradeEnd);
			p.Encode8(RemainSeconds(EffectEnd, now));
			Packets.EncodeDateTime(p, EffectEnd == DateTime.MinValue ? now : EffectEnd);
			p.Encode2(X);
			p.Encode2(Y);
			p.Encode8(TargetSrl);
			p.Encode8(Param);
		}

		static long RemainSeconds(DateTime end, DateTime now)
		{
			if (end <= now)
				return 0;
			return (long)(end - now).TotalSeconds;
		}
	}

	public class MailState
	{
		public long Srl;
		public string Message = string.Empty;
		public int TextID;
		public int[] TextParam = new int[2];
		public byte PresentType;
		public int PresentID;
		public byte GradeRandom;
		public byte CategoryRandom;
		public long Amount;				// resource, exp or key gifts: the amount given (Server.Social.cs)

		// MailInfo.Decodefrom
		public void Encode(OutPacket p)
		{
			p.Encode8(Srl);
			p.EncodeStr(Message);
			p.Encode4(TextID);
			for (int i = 0; i < TextParam.Length; i++)
				p.Encode4(TextParam[i]);
			p.Encode1(PresentType);
			p.Encode4(PresentID);
			p.Encode1(GradeRandom);
			p.Encode1(CategoryRandom);
		}
	}

	public class FriendState
	{
		public string PhotoUrl = string.Empty;
		public string UserID = string.Empty;
		public string Name = string.Empty;
		public uint CSN;
		public byte SendedGift;			// a gift sent to this friend today
		public byte ReceivedGift;			// a gift from this friend waits to be taken
		public byte IsRemoved;
		readonly PlayerState m_Friend;
		// the friend's level, fame and rank point as they are now
		public short Level { get { return m_Friend.Level; } }
		public long Fame { get { return m_Friend.Fame; } }
		public long RankPoint { get { return m_Friend.RankPoint; } }

		public FriendState(PlayerState friend)
		{
			m_Friend = friend;
			PhotoUrl = friend.PhotoUrl;
			UserID = friend.AccountID;
			Name = friend.Name;
			CSN = friend.CSN;
		}

		// CFriend.DecodeFrom
		public void Encode(OutPacket p)
		{
			p.EncodeStr(PhotoUrl);
			p.EncodeStr(UserID);
			p.EncodeStr(Name);
			p.Encode4((int)CSN);
			p.Encode1(SendedGift);
			p.Encode1(ReceivedGift);
			p.Encode2(Level);
			p.Encode8(Fame);
			p.Encode8(RankPoint);
			p.Encode1(IsRemoved);
		}

		// CAddFriendRequest.DecodeFrom: a friend request, of the player it names
		public void EncodeRequest(OutPacket p)
		{
			p.EncodeStr(PhotoUrl);
			p.EncodeStr(UserID);
			p.EncodeStr(Name);
			p.Encode4((int)CSN);
			p.Encode2(Level);
			p.Encode8(Fame);
			p.Encode8(RankPoint);
		}
	}

	/// <summary>
	/// One player's state: what IC_DBUser carries and what the replies read. Lists that no job
	/// fills go out empty.
	/// </summary>
	public class PlayerState
	{
		public string AccountID;
		public uint CSN;
		public string Name;
		public short Level = 1;
		public long Exp;
		public long Fame;
		public long Food = 5000;
		public long Gold = 5000;
		public long ManaStone = 1000;
		public long Gem = 500;
		public byte CurrentDeck;
		public int EntryTicketCount = 5;
		public long FightMoney = 1000;		// the tutorial hires the inn's first hero (inn_shop.csv PRICE)
		public int UnlockStageNum = 1;
		public byte TutorialGrade;			// 0: Opening and the tutorial follow; 12: done
		public long RankPoint;
		public string PhotoUrl = string.Empty;
		public string FacebookID = string.Empty;
		public string UserCode = string.Empty;
		public int VIPLevel;

		public List<HeroState> Heroes = new List<HeroState>();
		public long[][] Decks = new long[5][];
		public List<ItemState> Items = new List<ItemState>();
		public List<StructureState> Structures = new List<StructureState>();
		public List<MailState> Mails = new List<MailState>();
		public List<BattleHistoryState> BattleHistories = new List<BattleHistoryState>();	// PvE battles fought (Server.Battle.cs)
		public List<PVPHistoryState> PVPMatchAttacks = new List<PVPHistoryState>();	// PvP match attacks (Server.Battle.cs)
		public List<PVPHistoryState> PVPMatchDefenses = new List<PVPHistoryState>();	// PvP matches against this player (Server.Battle.cs)
		public List<PVPHistoryState> PVPControlMatches = new List<PVPHistoryState>();	// live PvP matches of this player, either side (replays: Server.Battle.cs)
		public List<PVPSiegeHistoryState> PVPSiegeAttacks = new List<PVPSiegeHistoryState>();	// PvP sieges of this player (Server.PvPFight.cs)
		public List<PVPSiegeHistoryState> PVPSiegeDefenses = new List<PVPSiegeHistoryState>();	// PvP sieges of this player's territory (Server.PvPFight.cs)
		public int TicketBuyingCount;		// battle keys bought today
		public byte ViewUnityAd;			// ads watched today (Server.Social.cs)
		public DateTime ShieldEnd = DateTime.MinValue;	// MinValue: no shield (Server.Social.cs)
		public List<string> UsedCoupons = new List<string>();	// coupon codes taken (Server.Social.cs)
		public List<AchievementState> Achievements = new List<AchievementState>();	// (Server.Social.cs)
		public List<MakedState> Maked = new List<MakedState>();		// making queues of the buildings (Server.Items.cs)
		public int ResearchID;				// the research running (0: none) and its end (Server.Items.cs)
		public DateTime ResearchEnd;
		public List<int> Researches = new List<int>();	// researches done, and the one running (Server.Items.cs)
		public short CreatePlusCount;		// gem summons so far (Server.Heroes.cs)
		public Dictionary<long, long[]> Runes = new Dictionary<long, long[]>();	// rune srls in each structure's three slots (Server.Items.cs)
		public List<TrainingState> Trainings = new List<TrainingState>();	// heroes in training (Server.Heroes.cs)
		public List<int> HeroAlbum = new List<int>();		// hero ids in the pictorial book (Server.Heroes.cs)
		public List<int> ItemAlbum = new List<int>();		// item ids in the pictorial book (Server.Heroes.cs)
		public List<FriendState> Friends = new List<FriendState>();	// the friend list (CFriendManager)
		public List<FriendState> FriendRequestsSent = new List<FriendState>();		// friend requests waiting for an answer, to and from these players (Server.Friend.cs)
		public List<FriendState> FriendRequestsReceived = new List<FriendState>();
		public QuestFightState QuestFight = new QuestFightState();	// the quest fight being started or fought (Server.Battle.cs)
		public int SavedFormation = 1;		// the match window's formation and item picks (Server.Battle.cs)
		public long[] SavedItemSlots = new long[2];

		public int CommuterShopID;			// 0: no commuter pass
		public byte CommuterTotalDay;
		public byte CommuterRemainDay;
		public byte[] CommuterDay = new byte[25];

		public byte DailyGiftIndex;
		public byte[] DailyGiftDay = new byte[7];
		public DateTime DailyGiftDate = DateTime.MinValue;

		public int DailyQuestID;			// today's daily_quest row (0: none), its count and whether it is done (Server.Social.cs)
		public int DailyQuestCount;
		public byte DailyQuestCompleted;
		public DateTime DailyDate = DateTime.Today;	// the day the daily counts belong to (Server.Social.cs)

		// serials are unique on the server, across players, as a database's are
		static long s_nextSrl = 1000;

		public long NextSrl()
		{
			return System.Threading.Interlocked.Increment(ref s_nextSrl);
		}

		public PlayerState(string accountID, uint csn, string name)
		{
			AccountID = accountID;
			CSN = csn;
			Name = name;
			UserCode = "U" + csn.ToString("D8");
			for (int i = 0; i < Decks.Length; i++)
				Decks[i] = new long[10];
		}

		/// <summary>
		/// What a new character starts with: a castle, a builder, a farm, a gold mine, a mana tree
		/// and their storages, the workshops of the item jobs, a reviewing stand, obstacles and a
		/// treasure box, two heroes (in the album, the first in deck 0 on the stand's place), two pieces of equipment and the pieces, rune and cubic the item
		/// jobs take; of each resource no more than its storages hold.
		/// </summary>
		public void SetStartingState()
		{
			AddStructure(28, 26, 26);	// castle, in the middle of the land's 54 x 54 tiles
			AddStructure(9, 20, 28);	// builder
			AddStructure(11, 32, 20);	// farm
			AddStructure(12, 20, 20);	// gold mine
			AddStructure(13, 32, 32);	// mana tree
			AddStructure(15, 36, 26);	// food storage
			AddStructure(14, 16, 26);	// gold storage
			AddStructure(16, 36, 36);	// mana well
			AddStructure(17, 12, 12);	// smithy
			AddStructure(22, 40, 12);	// temple
			AddStructure(25, 12, 40);	// dwarf village
			AddStructure(8, 40, 40);	// magic tower
			AddStructure(27, 26, 10);	// barrack
			AddStructure(20, 26, 42);	// academy
			AddStructure(26, 6, 26);	// command center
			AddStructure(56, 44, 26);	// reviewing stand: a deck place, the one castle_level.csv allows at castle level 1
			AddStructure(32, 48, 4);	// a rock, a tree and a bush on the land, and a treasure box
			AddStructure(33, 4, 48);
			AddStructure(34, 50, 50);
			AddStructure(35, 2, 2);

			// ids of the data tables (hero.csv with its SKILL_ID and SOLDIER_TYPE, soldier.csv, item.csv)
			HeroState hero1 = AddHero(100001, 1010, 200201);
			HeroState hero2 = AddHero(100002, 1020, 200501);
			Decks[0][0] = hero1.Srl;
			HeroAlbum.Add(hero1.ID);
			HeroAlbum.Add(hero2.ID);

			AddItem(10001001).CubicCount = 1;	// with a slot for a cubic
			AddItem(10007001);
			ItemAlbum.AddRange(new int[] { 10001001, 10007001 });
			// what the item jobs work on, as battles and gifts would bring it: the pieces of a hero
			// soul and of a blueprint (piece.csv REQUIRE_NUMBER), a rune, a cubic and the potion
			// that takes a cubic out
			AddItem(50000001).Count = 10;
			AddItem(50100001).Count = 5;
			AddItem(60000001);
			AddItem(70001001);
			AddItem(10090001);

			// no more than the storages hold (BasicUI.SetMaxValues)
			Food = Math.Min(Food, Server.StorageMax(this, 1));
			Gold = Math.Min(Gold, Server.StorageMax(this, 2));
			ManaStone = Math.Min(ManaStone, Server.StorageMax(this, 3));
		}

		/// <summary>
		/// What long play brings a returning player (--player), as battles, mixing and gifts would:
		/// two grade B warriors at +5 to mix, a grade SS one at +5 and Lv. 10 to transcend with five
		/// more of its kind, a grade C archer to use up in an enchant; two grade A swords at +5 to mix,
		/// a grade A sword to enchant with two grade SS swords, a steel lance (grade SS among lances)
		/// at +5 to transcend with six more.
		/// </summary>
		public void AddReturningHoldings()
		{
			for (int i = 0; i < 5; i++)
				AddHero(100008, 1010, 200201);
			for (int i = 0; i < 6; i++)
				AddItem(10002002);
			for (int i = 0; i < 2; i++)
			{
				AddHero(100001, 1010, 200201).ReinforceCount = 5;
				AddItem(10001003).ReinforceCount = 5;
				AddItem(10001004);
			}
			HeroState transcend = AddHero(100008, 1010, 200201);
			transcend.ReinforceCount = 5;
			transcend.Level = 10;		// with the exp of level.csv's level below
			transcend.Exp = DataTable.Shared("level").Int(9, "HERO_EXP");
			AddHero(100003, 1030, 200301);
			AddItem(10001003);
			AddItem(10002002).ReinforceCount = 5;
			HeroAlbum.AddRange(new int[] { 100003, 100008 });
			ItemAlbum.AddRange(new int[] { 10001003, 10001004, 10002002 });
		}

		/// <summary>
		/// A new character's territory as the territory tutorial's steps take it (TerritoryTutorial
		/// UpdateStep1..12): without what they build (the gold mine, gold storage, farm, food storage,
		/// inn, command center, barrack and arrow tower), with its deck empty for the deck step to
		/// place its knight on the reviewing stand's place, and a knight's armour (not a base item)
		/// for the step to put on; a returning player keeps the starting state.
		/// </summary>
		public void SetTutorialState()
		{
			int[] built = { 12, 14, 11, 15, 10, 26, 27, 4 };
			Structures.RemoveAll(s => Array.IndexOf(built, s.TypeID) >= 0);
			Decks[0] = new long[10];
			AddItem(10008002);
			ItemAlbum.Add(10008002);
		}

		public StructureState AddStructure(int typeID, short x, short y)
		{
			StructureState s = new StructureState();
			s.Srl = NextSrl();
			s.TypeID = typeID;
			s.X = x;
			s.Y = y;
			if (typeID >= 11 && typeID <= 13)
				s.EffectEnd = DateTime.Now;	// a farm, gold mine or mana tree makes its goods from now on
			Structures.Add(s);
			return s;
		}

		public HeroState AddHero(int id, int skillID, int soldierID)
		{
			HeroState h = new HeroState();
			h.Srl = NextSrl();
			h.ID = id;
			h.SkillID = skillID;
			h.SoldierID = soldierID;
			// the stats and rank of the hero table row (hero.csv HP..DEX, RANK), the soldier's of soldier.csv
			DataTable hero = DataTable.Shared("hero");
			DataTable soldier = DataTable.Shared("soldier");
			string[] stats = { "HP", "ATK", "DEF", "DEX" };
			for (int i = 0; i < stats.Length; i++)
			{
				h.Stat[i] = (short)hero.Int(id, stats[i]);
				h.SoldierStat[i] = (short)soldier.Int(soldierID, stats[i]);
			}
			h.Grade = (byte)Math.Max(1, hero.Int(id, "RANK"));
			Heroes.Add(h);
			return h;
		}

		public ItemState AddItem(int id)
		{
			ItemState item = new ItemState();
			item.Srl = NextSrl();
			item.ID = id;
			if (id < Server.ConsumeItemFirstID)
				item.Grade = Server.ItemGrade(id);	// equipment: the rank the produce window shows
			string[] stats = { "HP", "ATK", "DEF", "DEX" };	// and the stats of its item.csv (consume_item.csv) row
			for (int i = 0; i < stats.Length; i++)
				item.Stat[i] = (short)DataTable.Shared(id < Server.ConsumeItemFirstID ? "item" : "consume_item").Int(id, stats[i]);
			Items.Add(item);
			return item;
		}

		// UserInfo.Decodefrom (the login and a visit)
		public void EncodeUserInfo(OutPacket p, DateTime now)
		{
			p.Encode4(CSN);
			p.EncodeStr(Name);
			p.Encode2(Level);
			p.Encode8(Exp);
			p.Encode8(Fame);
			p.Encode8(Food);
			p.Encode8(Gold);
			p.Encode8(ManaStone);
			p.Encode8(Gem);
			p.Encode1(CurrentDeck);
			long shield = ShieldEnd > now ? (long)(ShieldEnd - now).TotalSeconds : 0;
			p.Encode8(shield);					// shield time (0: no date follows)
			if (shield != 0)
				Packets.EncodeDateTime(p, ShieldEnd);
			p.Encode4(EntryTicketCount);
			p.Encode1((byte)TicketBuyingCount);	// ticket buying count
			p.Encode1(0);					// update ticket buying count
			p.Encode8(0);					// update ticket timer
			Packets.EncodeDateTime(p, now);
			p.Encode8(FightMoney);
			p.Encode4(UnlockStageNum);
			p.Encode1(TutorialGrade);
			p.Encode1(0);					// send gift to friend count
			p.Encode1(0);					// send invitation message count
			p.Encode2(0);				// accumulated invitations
			p.Encode1(0);					// receive coupon
			p.EncodeStr(PhotoUrl);
			p.Encode8(RankPoint);
			p.Encode1(ViewUnityAd);				// view unity ad
			p.EncodeStr(FacebookID);
			p.EncodeStr(UserCode);
		}

		// CStructureManager.Decodefrom: structures, then making lists (the login and a visit)
		public void EncodeStructures(OutPacket p, DateTime now)
		{
			p.Encode4(Structures.Count);
			foreach (StructureState s in Structures)
				s.Encode(p, now);
			p.Encode4(Maked.Count);
			foreach (MakedState m in Maked)
				m.Encode(p, now);
		}

		/// <summary>
		/// IC_DBUser body in the order of UserManager.InitFromDBUser, then the VIP level
		/// (PacketHandler.OnDBUser).
		/// </summary>
		public void EncodeDBUser(OutPacket p)
		{
			DateTime now = DateTime.Now;

			EncodeUserInfo(p, now);

			// CHeroManager.Decodefrom
			p.Encode4(Heroes.Count);
			foreach (HeroState h in Heroes)
				h.Encode(p);

			// CDeckManager.Decodefrom: five decks
			for (int i = 0; i < 5; i++)
			{
				p.Encode1((byte)i);
				for (int j = 0; j < 10; j++)
					p.Encode8(Decks[i][j]);
			}

			// CInventoryManager.Decodefrom
			p.Encode4(Items.Count);
			foreach (ItemState item in Items)
				item.Encode(p);

			EncodeStructures(p, now);

			// CResearchManager.Decodefrom: research list (id, seconds left, end), update flag and the one running
			p.Encode4(Researches.Count);
			foreach (int id in Researches)
			{
				bool running = id == ResearchID && ResearchEnd > now;
				p.Encode4(id);
				p.Encode8(running ? (long)(ResearchEnd - now).TotalSeconds : 0);
				Packets.EncodeDateTime(p, running ? ResearchEnd : now);
			}
			p.Encode1((byte)(ResearchID != 0 ? 1 : 0));
			if (ResearchID != 0)
				p.Encode4(ResearchID);

			p.Encode4(BattleHistories.Count);	// battle history (pre data)
			foreach (BattleHistoryState h in BattleHistories)
				h.EncodePreData(p);
			p.Encode4(PVPSiegeAttacks.Count);	// pvp siege attack history
			foreach (PVPSiegeHistoryState h in PVPSiegeAttacks)
				h.Encode(p);
			p.Encode4(PVPSiegeDefenses.Count);	// pvp siege defense history
			foreach (PVPSiegeHistoryState h in PVPSiegeDefenses)
				h.Encode(p);
			p.Encode4(PVPMatchAttacks.Count);	// pvp match attack history
			foreach (PVPHistoryState h in PVPMatchAttacks)
				h.Encode(p);
			p.Encode4(PVPMatchDefenses.Count);	// pvp match defense history
			foreach (PVPHistoryState h in PVPMatchDefenses)
				h.Encode(p);
			// the territory's entry shows the defences not yet seen and marks them seen (OfflineDefenceCtrl)
			foreach (PVPSiegeHistoryState h in PVPSiegeDefenses)
				h.DefenderChecked = true;
			foreach (PVPHistoryState h in PVPMatchDefenses)
				h.DefenderChecked = true;

			p.Encode1((byte)Trainings.Count);	// training
			foreach (TrainingState t in Trainings)
				t.Encode(p, now);
			p.Encode1((byte)Runes.Count);		// runes (RuneInfo: structure srl, per slot the rune's srl and id)
			foreach (KeyValuePair<long, long[]> r in Runes)
			{
				p.Encode8(r.Key);
				foreach (long srl in r.Value)
				{
					ItemState rune = Items.Find(delegate(ItemState i) { return i.Srl == srl; });
					p.Encode8(srl);
					p.Encode4(srl == 0 || rune == null ? 0 : rune.ID);
				}
			}
			p.Encode1((byte)Achievements.Count);	// achievements
			foreach (AchievementState a in Achievements)
				a.Encode(p);

			// CDailyQuest.DecodeFrom
			p.Encode1((byte)(DailyQuestID != 0 ? 1 : 0));
			p.Encode4(DailyQuestID);
			p.Encode4(DailyQuestCount);
			p.Encode1(DailyQuestCompleted);

			p.Encode4(HeroAlbum.Count);		// hero album: id, max level count
			foreach (int id in HeroAlbum)
			{
				p.Encode4(id);
				p.Encode4(0);
			}
			p.Encode4(ItemAlbum.Count);		// item album: id
			foreach (int id in ItemAlbum)
				p.Encode4(id);
			p.Encode4(Friends.Count);			// friends
			foreach (FriendState f in Friends)
				f.Encode(p);
			p.Encode4(FriendRequestsSent.Count);	// friend requests sent, received
			foreach (FriendState f in FriendRequestsSent)
				f.EncodeRequest(p);
			p.Encode4(FriendRequestsReceived.Count);
			foreach (FriendState f in FriendRequestsReceived)
				f.EncodeRequest(p);
			p.Encode4(PVPControlMatches.Count);	// pvp control match history
			foreach (PVPHistoryState h in PVPControlMatches)
				h.Encode(p);

			Packets.EncodeDateTime(p, now);		// server time
			p.Encode1(0);					// defending
			p.Encode1(0);					// targetted
			p.Encode1(0);					// defending battle type
			p.Encode4(0);						// battle map id
			int charged = 0;					// trap charge counts
			foreach (StructureState s in Structures)
			{
				if (s.ChargeCount > 0)
					charged++;
			}
			p.Encode4(charged);
			foreach (StructureState s in Structures)
			{
				if (s.ChargeCount > 0)
				{
					p.Encode8(s.Srl);
					p.Encode1(s.ChargeCount);
				}
			}

			p.Encode4(VIPLevel);
		}
	}

	/// <summary>
	/// All players, by account id. Every method locks, since each connection runs on its own thread.
	/// </summary>
	public class PlayerStore
	{
		readonly object _lock = new object();
		readonly Dictionary<string, PlayerState> _players = new Dictionary<string, PlayerState>();
		readonly Dictionary<string, uint> _csnByAccount = new Dictionary<string, uint>();
		uint _nextCsn = 100000;

		public object SyncRoot { get { return _lock; } }

		public PlayerState Find(string accountID)
		{
			lock (_lock)
			{
				PlayerState p;
				_players.TryGetValue(accountID, out p);
				return p;
			}
		}

		public PlayerState FindByCSN(uint csn)
		{
			lock (_lock)
			{
				foreach (PlayerState p in _players.Values)
				{
					if (p.CSN == csn)
						return p;
				}
				return null;
			}
		}

		/// <summary>
		/// The CSN stays the same for one account id, from the first login on.
		/// </summary>
		public uint GetCSN(string accountID)
		{
			lock (_lock)
			{
				uint csn;
				if (!_csnByAccount.TryGetValue(accountID, out csn))
				{
					csn = ++_nextCsn;
					_csnByAccount.Add(accountID, csn);
				}
				return csn;
			}
		}

		public List<PlayerState> All()
		{
			lock (_lock)
			{
				return new List<PlayerState>(_players.Values);
			}
		}

		/// <summary>
		/// An account id no longer bound to its player: its next login finds no character, and a
		/// character made then is a new one (a CSN of its own).
		/// </summary>
		public void Remove(string accountID)
		{
			lock (_lock)
			{
				_players.Remove(accountID);
				_csnByAccount.Remove(accountID);
			}
		}

		/// <summary>
		/// A deleted account (CI_DropOutRequest): the player is gone under every account id bound to it.
		/// </summary>
		public void Delete(PlayerState player)
		{
			lock (_lock)
			{
				foreach (KeyValuePair<string, PlayerState> pair in new List<KeyValuePair<string, PlayerState>>(_players))
				{
					if (pair.Value == player)
						Remove(pair.Key);
				}
			}
		}

		/// <summary>
		/// Links a device's account id to an existing player (CI_ConnectDeviceRequest).
		/// </summary>
		public void Bind(string accountID, PlayerState player)
		{
			lock (_lock)
			{
				_players[accountID] = player;
				_csnByAccount[accountID] = player.CSN;
			}
		}

		public PlayerState FindByFacebookID(string facebookID)
		{
			lock (_lock)
			{
				foreach (PlayerState p in _players.Values)
				{
					if (p.FacebookID == facebookID)
						return p;
				}
				return null;
			}
		}

		public PlayerState FindByUserCode(string userCode)
		{
			lock (_lock)
			{
				foreach (PlayerState p in _players.Values)
				{
					if (p.UserCode == userCode)
						return p;
				}
				return null;
			}
		}

		public bool IsNameUsed(string name)
		{
			lock (_lock)
			{
				foreach (PlayerState p in _players.Values)
				{
					if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
						return true;
				}
				return false;
			}
		}

		public PlayerState Create(string accountID, string name)
		{
			lock (_lock)
			{
				PlayerState p = new PlayerState(accountID, GetCSN(accountID), name);
				p.SetStartingState();
				_players[accountID] = p;
				return p;
			}
		}
	}
}
