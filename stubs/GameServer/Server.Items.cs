// Stand-in for the game server: items, making queues, soldiers, research and decks.
using System;
using System.Collections.Generic;
using System.Threading;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	/// <summary>
	/// One entry of a building's making queue: Param[0] what is made (item or soldier id),
	/// Param[1] how many are still queued; End is when the current unit is done.
	/// </summary>
	public class MakedState
	{
		public long Srl;
		public long StructureSrl;
		public long TargetSrl;			// the hero whose soldiers are made, 0 for items
		public DateTime End;
		public int UnitSeconds;
		public int[] Param = new int[2];
		public int PriceType;
		public long UnitPrice;

		// CStructureMakedList.DecodeFrom
		public void Encode(OutPacket p, DateTime now)
		{
			p.Encode8(Srl);
			p.Encode8(StructureSrl);
			p.Encode8(End <= now ? 0 : (long)(End - now).TotalSeconds);
			Packets.EncodeDateTime(p, End);
			p.Encode4(Param[0]);
			p.Encode4(Param[1]);
			p.Encode8(TargetSrl);
		}
	}

	public partial class Server
	{
		public const int ConsumeItemFirstID = 10080000;
		DataTable _item;
		DataTable _consumeItem;
		DataTable _soldier;
		DataTable _soldierIncrease;
		DataTable _research;
		DataTable _researchAmount;
		DataTable _commander;
		DataTable _rune;
		DataTable _cubic;
		DataTable _itemReinforcePrice;
		DataTable _itemReinforceSuccess;
		readonly Random _itemRandom = new Random();
		Timer _makeTimer;

		partial void RegisterItems()
		{
			_item = DataTable.Load("item");
			_consumeItem = DataTable.Load("consume_item");
			_soldier = DataTable.Load("soldier");
			_soldierIncrease = DataTable.Load("soldier_increaseMax_price_percent");
			_research = DataTable.Load("research");
			_researchAmount = DataTable.Load("research_amount_percent");
			_commander = DataTable.Load("commander");
			_rune = DataTable.Load("rune");
			_cubic = DataTable.Load("cubic_item");
			_itemReinforcePrice = DataTable.Load("item_reinforce_price_percent");
			_itemReinforceSuccess = DataTable.Load("item_reinforce_success_percent");
			Handlers[CI.CI_SellItem] = OnSellItem;
			Handlers[CI.CI_CreateItem] = OnCreateItem;
			Handlers[CI.CI_CancelStructureMakedList] = OnCancelStructureMakedList;
			Handlers[CI.CI_BoostStructureMakedList] = OnBoostStructureMakedList;
			Handlers[CI.CI_CreateSoldier] = OnCreateSoldier;
			Handlers[CI.CI_SoldierChangeClass] = OnSoldierChangeClass;
			Handlers[CI.CI_SoldierIncreaseMaxCount] = OnSoldierIncreaseMaxCount;
			Handlers[CI.CI_DeckUpdate] = OnDeckUpdate;
			Handlers[CI.CI_ResearchStart] = OnResearchStart;
			Handlers[CI.CI_ItemReinforce] = OnItemReinforce;
			Handlers[CI.CI_EquipRune] = OnEquipRune;
			Handlers[CI.CI_InsertCubicRequest] = OnInsertCubic;
			Handlers[CI.CI_RemoveCubicRequest] = OnRemoveCubic;
			Handlers[CI.CI_ItemCombine] = OnItemCombine;
			Handlers[CI.CI_CancelResearch] = OnCancelResearch;
			Handlers[CI.CI_ResearchBoost] = OnResearchBoost;
			// finished units of the making queues go out as IC_UpdateStructureMakedListResult
			_makeTimer = new Timer(CheckMakedLists, null, 1000, 1000);
		}

		//------------------------------
		// the client's formulas (RankManager, Constants, the produce and enchant windows)
		//------------------------------

		static readonly string[] ResColumns = { "RES_IMPACT", "RES_HOLY", "RES_FIRE", "RES_ICE", "RES_LIGHTNING" };
		static readonly float[] RankShares = { 0, 0.05f, 0.1f, 0.2f, 0.25f, 0.16f, 0.13f, 0.11f };	// CR_E..CR_SS

		/// <summary>
		/// RankManager.CalculateRankValue over the given stats and the row's move speed, range and
		/// resistances, each resistance less 'middle' as the caller takes it off (Util.GetResMiddleValue
		/// 500 for a unit held, 100 for a table row's rank).
		/// </summary>
		public static int RankValue(DataTable table, int id, int hp, int atk, int def, int dex, int middle)
		{
			int res = 0;
			foreach (string column in ResColumns)
				res += table.Int(id, column) - middle;
			return hp * 2 + 80 * (atk + def + dex) + 5 * (table.Int(id, "MOVE_SPEED") + table.Int(id, "AT_RANGE")) + res + 100 * 5;
		}

		// the rank value of an item or hero as Item/Hero.ImportServerData compute it from the stats sent
		public static int RankValue(DataTable table, int id, short[] stat)
		{
			return RankValue(table, id, stat[0], stat[1], stat[2], stat[3], 500);
		}

		/// <summary>
		/// Util.GetItemDataRank: the table row's rank value placed in the min..max band of its item
		/// type (RankManager.GetItemRank), CR_E 1 .. CR_SS 7.
		/// </summary>
		public static byte ItemGrade(int id)
		{
			DataTable item = DataTable.Shared("item");
			int type = item.Int(id, "ITEM_TYPE");
			int value = TableRankValue(item, id);
			int min = 0, max = 0;
			foreach (int key in item.Keys)
			{
				if (item.Int(key, "ITEM_TYPE") != type)
					continue;
				int v = TableRankValue(item, key);
				if (min == 0)
					min = max = v;
				else if (max < v)
					max = v;
				else if (v < min)
					min = v;
			}
			if (max <= value)
				return 7;
			if (value <= min)
				return 1;
			int unit = max - min;
			for (int rank = 7; rank >= 1; rank--)
			{
				int low = max - (int)(unit * RankShares[rank]);
				if (low < value && value <= max)
					return (byte)rank;
				max = low;
			}
			return 1;
		}

		static int TableRankValue(DataTable table, int id)
		{
			return RankValue(table, id, table.Int(id, "HP"), table.Int(id, "ATK"), table.Int(id, "DEF"), table.Int(id, "DEX"), 100);
		}

		// Constants.CalculateItemPrice
		public static int ItemPrice(int value, int priceType)
		{
			int price = (int)Math.Floor(Math.Pow(value * 0.005, 2.6) * 3500);
			if (100 < price)
				price = (int)(Math.Floor(price * 0.01) * 100);
			if (priceType == 3 || priceType == RT_FIGHT_MONEY)
				price = price / 300;
			return price;
		}

		// Constants.CalculateItemEnchantCost
		int ItemEnchantCost(int value, int enchantCount)
		{
			int price = ItemPrice(value, RT_GOLD);
			price = (int)Math.Floor(price * (_itemReinforcePrice.Float(enchantCount + 1, "PRICE_PERCENT") * 0.01));
			if (100 < price)
				price = (int)(Math.Floor(price * 0.01) * 100);
			return price;
		}

		/// <summary>
		/// The chance the enchant and transcend windows show: the row of the next try whose
		/// BASE_RANK is the base's grade, the column of the material's grade; +10 for the same kind,
		/// +5 per failure on this base (FAIL_BONUS). 0 when no row matches.
		/// </summary>
		static int ReinforceChance(DataTable table, int enchantCount, byte baseGrade, byte materialGrade, bool same, int fails)
		{
			foreach (int row in table.Keys)
			{
				if (table.Int(row, "TRY_TIMES") == enchantCount + 1 && table.Int(row, "BASE_RANK") == baseGrade)
					return table.Int(row, materialGrade.ToString()) + (same ? 10 : 0) + fails * 5;
			}
			return 0;
		}

		/// <summary>
		/// The roll, and the failures in a row on this base that the window counts for its bonus
		/// (the result goes to the enchant or transcend window that sent it; each counts them).
		/// </summary>
		static bool RollReinforce(ClientSession session, long baseSrl, int chance, Random random)
		{
			int fails = Fails(session, baseSrl);
			bool success = random.Next(100) < chance;
			session.ReinforceFailSrl = success ? 0 : baseSrl;
			session.ReinforceFailCount = success ? 0 : fails + 1;
			return success;
		}

		static int Fails(ClientSession session, long baseSrl)
		{
			return session.ReinforceFailSrl == baseSrl ? session.ReinforceFailCount : 0;
		}

		/// <summary>
		/// DevelopManager's level of a soldier type (research ITEM_TYPE 0..9) or a consumable (its
		/// id): the highest LEVEL among the researches done; 0 when a kind needs none
		/// (baseNeedsNone), else -1.
		/// </summary>
		int DevelopLevel(PlayerState player, int itemType, bool baseNeedsNone)
		{
			int level = baseNeedsNone ? 0 : -1;
			foreach (int id in player.Researches)
			{
				if (id != player.ResearchID && _research.Int(id, "ITEM_TYPE") == itemType)
					level = Math.Max(level, _research.Int(id, "LEVEL"));
			}
			return level;
		}

		int SoldierDevelopLevel(PlayerState player, int soldierID)
		{
			int type = _soldier.Int(soldierID, "TYPE");
			bool baseKind = false;
			foreach (int id in _soldier.Keys)
			{
				if (_soldier.Int(id, "TYPE") == type && _soldier.Int(id, "RESEARCH_REQUIRED_ID") == 0)
					baseKind = true;
			}
			return DevelopLevel(player, type, baseKind);
		}

		/// <summary>
		/// Soldier.GetRankValueByOrigin with the research bonus of the soldier's type
		/// (research_amount_percent SOLDIER_AMOUNT_PERCENT): the base of a soldier's price.
		/// </summary>
		int SoldierRankValue(PlayerState player, HeroState hero)
		{
			int level = SoldierDevelopLevel(player, hero.SoldierID);
			float percent = 1f;
			if (level > 0)
				percent = _researchAmount.Float(level, "SOLDIER_AMOUNT_PERCENT") * 0.01f + 1f;
			short[] s = hero.SoldierStat;
			return RankValue(_soldier, hero.SoldierID, (int)(s[0] * percent), (int)(s[1] * percent), (int)(s[2] * percent), (int)(s[3] * percent), 500);
		}

		// ProduceSoldierListItem: 10% of the rank value in food, 5% in mana stone, else all of it
		int SoldierPrice(PlayerState player, HeroState hero, int priceType)
		{
			int value = SoldierRankValue(player, hero);
			if (priceType == 1)
				return (int)Math.Floor(value * 0.1f);
			if (priceType == 3)
				return (int)Math.Floor(value * 0.05f);
			return 0;
		}

		// ProduceSoldierListItem: MAKE_TIME less the command center's TRAINING_TIME_FASTER_PERCENT (commander.csv by its level)
		int SoldierMakeTime(PlayerState player, int soldierID)
		{
			int seconds = _soldier.Int(soldierID, "MAKE_TIME");
			StructureState center = player.Structures.Find(delegate(StructureState s) { return s.TypeID == 26; });
			if (center != null)
				seconds = (int)(seconds * (1.0f - _commander.Float(center.Level, "TRAINING_TIME_FASTER_PERCENT") * 0.01f));
			return seconds;
		}

		/// <summary>
		/// The price the produce windows show: equipment by the rank value of its row
		/// (ProduceEquipItem), a consumable by its PRICE times CONSUMEITEM_COST_RISE_PERCENT of its
		/// research level (ProduceConsumeItemListItem).
		/// </summary>
		int MakePrice(PlayerState player, int itemID, int priceType)
		{
			if (itemID < ConsumeItemFirstID)
			{
				int value = RankValue(_item, itemID, _item.Int(itemID, "HP"), _item.Int(itemID, "ATK"), _item.Int(itemID, "DEF"), _item.Int(itemID, "DEX"), 500);
				return ItemPrice(value, priceType);
			}
			int price = _consumeItem.Int(itemID, "PRICE");
			int level = DevelopLevel(player, itemID, _consumeItem.Int(itemID, "RESEARCH_LEVEL_REQUIRED") == 0);
			if (0 < level)
				price = (int)decimal.Multiply(price, (decimal)(_researchAmount.Float(level, "CONSUMEITEM_COST_RISE_PERCENT") * 0.01f));
			return price;
		}

		// one gem per started minute left (DevelopingPanel shows the same)
		static long BoostGems(DateTime end, DateTime now)
		{
			if (end <= now)
				return 0;
			long seconds = (long)Math.Ceiling((end - now).TotalSeconds);
			return (seconds + 59) / 60;
		}

		//------------------------------
		// selling
		//------------------------------

		/// <summary>
		/// i64 item srl → u32 error, i64 srl, u32 resource type, i64 resource held after the sale.
		/// The item's PRICE_TYPE resource grows by 30% of its PRICE; a stack loses one.
		/// </summary>
		void OnSellItem(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_SellItemResult);
			ItemState item = player == null ? null : FindItem(player, srl);
			if (item == null)
			{
				SendError(session, IC.IC_SellItemResult, ErrorCode.ITEM_NOT_EXIST);
				return;
			}

			int type = _item.Int(item.ID, "PRICE_TYPE");
			AddResource(player, type, (int)Math.Floor(ItemPrice(RankValue(_item, item.ID, item.Stat), type) * 0.3f));
			if (item.Count <= 1)
			{
				player.Items.Remove(item);
				foreach (HeroState hero in player.Heroes)
				{
					for (int i = 0; i < hero.EquipItem.Length; i++)
					{
						if (hero.EquipItem[i] == srl)
							hero.EquipItem[i] = 0;
					}
				}
			}
			else
				item.Count--;

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
		}

		//------------------------------
		// making queues
		//------------------------------

		/// <summary>
		/// i64 building srl, i32 item id → u32 error, i64 slot srl (0: a new entry), u32 count,
		/// i64 building srl, i32 item id, end time, i64 seconds left, u32 resource type, i64 resource
		/// held after paying, i64 srl of the new entry. A consumable already queued in the building
		/// adds one to its entry.
		/// </summary>
		void OnCreateItem(ClientSession session, InPacket packet)
		{
			long buildingSrl = (long)packet.Decode8();
			int itemID = (int)packet.Decode4();
			PlayerState player = session.Player;
			DataTable table = itemID >= ConsumeItemFirstID ? _consumeItem : _item;
			int type = table.Int(itemID, "PRICE_TYPE");
			int price = player == null ? 0 : MakePrice(player, itemID, type);
			int seconds = table.Int(itemID, "MAKE_TIME");

			OutPacket reply = Packets.Reply(IC.IC_CreateItemResult);
			ErrorCode err = ErrorCode.SUCCESS;
			if (player == null || FindStructure(player, buildingSrl) == null)
				err = ErrorCode.ITEM_NOT_EXIST_STRUCTURE;
			else if (!table.Has(itemID))
				err = ErrorCode.ITEM_NOT_EXIST;
			else if (GetResource(player, type) < price)
				err = NotEnough(type);
			if (err != ErrorCode.SUCCESS)
			{
				reply.Encode4((int)err);
				session.Send(reply);
				return;
			}

			AddResource(player, type, -price);
			MakedState entry = null;
			if (itemID >= ConsumeItemFirstID)
				entry = player.Maked.Find(delegate(MakedState m) { return m.StructureSrl == buildingSrl && m.Param[0] == itemID; });
			long slotSrl = 0;
			if (entry != null)
			{
				entry.Param[1]++;
				slotSrl = entry.Srl;
			}
			else
				entry = Enqueue(player, buildingSrl, 0, itemID, seconds, type, price);

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(slotSrl);
			reply.Encode4(entry.Param[1]);
			reply.Encode8(buildingSrl);
			reply.Encode4(itemID);
			Packets.EncodeDateTime(reply, entry.End);
			reply.Encode8((long)Math.Max(0, (entry.End - DateTime.Now).TotalSeconds));
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			reply.Encode8(entry.Srl);
			session.Send(reply);
		}

		/// <summary>
		/// A new queue entry of one unit; it starts when the building's last entry ends.
		/// </summary>
		static MakedState Enqueue(PlayerState player, long buildingSrl, long targetSrl, int id, int seconds, int type, long price)
		{
			DateTime start = DateTime.Now;
			foreach (MakedState m in player.Maked)
			{
				if (m.StructureSrl == buildingSrl && m.End > start)
					start = m.End.AddSeconds(m.UnitSeconds * (m.Param[1] - 1));
			}
			MakedState entry = new MakedState();
			entry.Srl = player.NextSrl();
			entry.StructureSrl = buildingSrl;
			entry.TargetSrl = targetSrl;
			entry.UnitSeconds = seconds;
			entry.End = start.AddSeconds(seconds);
			entry.Param[0] = id;
			entry.Param[1] = 1;
			entry.PriceType = type;
			entry.UnitPrice = price;
			player.Maked.Add(entry);
			return entry;
		}

		/// <summary>
		/// i64 entry srl → u32 error, i64 srl, u32 units left, i64 next entry srl (0: none),
		/// i64 its seconds left, u32 resource type, i64 resource held after the refund, and with a
		/// next entry its end time. One unit is taken off and its price paid back; the building's
		/// later entries move up by the time it freed.
		/// </summary>
		void OnCancelStructureMakedList(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_CancelStructureMakedListResult);
			MakedState entry = player == null ? null : player.Maked.Find(delegate(MakedState m) { return m.Srl == srl; });
			if (entry == null)
			{
				SendError(session, IC.IC_CancelStructureMakedListResult, ErrorCode.STRUCTURE_NOT_EXIST_MAKED_LIST_SRL);
				return;
			}

			AddResource(player, entry.PriceType, entry.UnitPrice);
			DateTime now = DateTime.Now;
			DateTime start = entry.End.AddSeconds(-entry.UnitSeconds);
			// a running entry's last unit frees what is left of it, any other unit its whole time
			TimeSpan freed = entry.Param[1] > 1 ? TimeSpan.FromSeconds(entry.UnitSeconds) : entry.End - (start > now ? start : now);
			entry.Param[1]--;
			if (entry.Param[1] <= 0)
				player.Maked.Remove(entry);
			MakedState next = null;
			foreach (MakedState m in player.Maked)
			{
				if (m.StructureSrl == entry.StructureSrl && m.Srl > srl)
				{
					m.End -= freed;
					if (next == null || m.Srl < next.Srl)
						next = m;
				}
			}

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode4(Math.Max(0, entry.Param[1]));
			reply.Encode8(next == null ? 0 : next.Srl);
			reply.Encode8(next == null || next.End <= now ? 0 : (long)(next.End - now).TotalSeconds);
			reply.Encode4(entry.PriceType);
			reply.Encode8(GetResource(player, entry.PriceType));
			if (next != null)
				Packets.EncodeDateTime(reply, next.End);
			session.Send(reply);
		}

		/// <summary>
		/// i64 entry srl → u32 error, i64 srl, u32 RT_GEM, i64 gems held after paying, then as in
		/// IC_UpdateStructureMakedListResult: the finished units, the items made, the entries left.
		/// Every unit of the building's queue finishes now, for one gem per started minute.
		/// </summary>
		void OnBoostStructureMakedList(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			DateTime now = DateTime.Now;
			OutPacket reply = Packets.Reply(IC.IC_BoostStructureMakedListResult);
			MakedState entry = player == null ? null : player.Maked.Find(delegate(MakedState m) { return m.Srl == srl; });
			if (entry == null)
			{
				SendError(session, IC.IC_BoostStructureMakedListResult, ErrorCode.STRUCTURE_NOT_EXIST_MAKED_LIST_SRL);
				return;
			}

			List<MakedState> queue = player.Maked.FindAll(delegate(MakedState m) { return m.StructureSrl == entry.StructureSrl; });
			DateTime last = now;
			foreach (MakedState m in queue)
			{
				DateTime end = m.End.AddSeconds(m.UnitSeconds * (m.Param[1] - 1));
				if (end > last)
					last = end;
			}
			long gems = BoostGems(last, now);
			if (player.Gem < gems)
			{
				SendError(session, IC.IC_BoostStructureMakedListResult, ErrorCode.NOT_ENOUGH_GEM);
				return;
			}
			player.Gem -= gems;

			foreach (MakedState m in queue)
				m.End = now.AddSeconds(-m.UnitSeconds * m.Param[1]);

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode4(RT_GEM);
			reply.Encode8(player.Gem);
			EncodeFinished(session, player, queue, now, reply);
			session.Send(reply);
		}

		/// <summary>
		/// Takes the finished units off the entries and encodes three lists: one record per
		/// finished unit, the items made (absolute counts; new ones enter the item book), and the
		/// entries still running.
		/// </summary>
		void EncodeFinished(ClientSession session, PlayerState player, List<MakedState> entries, DateTime now, OutPacket p)
		{
			List<MakedState> done = new List<MakedState>();
			List<DateTime> doneNext = new List<DateTime>();
			List<ItemState> made = new List<ItemState>();
			foreach (MakedState m in entries)
			{
				while (m.Param[1] > 0 && m.End <= now)
				{
					done.Add(m);
					m.Param[1]--;
					m.End = m.End.AddSeconds(m.UnitSeconds);
					doneNext.Add(m.End);
					if (m.TargetSrl != 0)
						FinishSoldier(player, m);
					else
					{
						ItemState item = FinishItem(player, m.Param[0]);
						if (!made.Contains(item))
							made.Add(item);
						AlbumItem(session, player, item.ID);
					}
				}
				if (m.Param[1] <= 0)
					player.Maked.Remove(m);
			}

			p.Encode4(done.Count);
			for (int i = 0; i < done.Count; i++)
			{
				MakedState m = done[i];
				p.Encode8(m.Srl);
				p.Encode8(m.StructureSrl);
				p.Encode8(doneNext[i] <= now ? 0 : (long)(doneNext[i] - now).TotalSeconds);
				Packets.EncodeDateTime(p, doneNext[i]);
				p.Encode4(m.Param[0]);
				p.Encode4(m.Param[1]);
				p.Encode8(m.TargetSrl);
			}
			p.Encode4(made.Count);
			foreach (ItemState item in made)
				item.Encode(p);
			List<MakedState> running = entries.FindAll(delegate(MakedState m) { return m.Param[1] > 0; });
			p.Encode4(running.Count);
			foreach (MakedState m in running)
				m.Encode(p, now);
		}

		ItemState FinishItem(PlayerState player, int id)
		{
			if (id >= ConsumeItemFirstID)
			{
				ItemState stack = player.Items.Find(delegate(ItemState i) { return i.ID == id; });
				if (stack != null)
				{
					stack.Count++;
					return stack;
				}
			}
			return player.AddItem(id);
		}

		static void FinishSoldier(PlayerState player, MakedState m)
		{
			HeroState hero = player.Heroes.Find(delegate(HeroState h) { return h.Srl == m.TargetSrl; });
			if (hero != null && hero.SoldierCount < hero.SoldierMaxCount)
				hero.SoldierCount++;
		}

		/// <summary>
		/// Every second: the units whose time is up go to their player as
		/// IC_UpdateStructureMakedListResult (u32 error, then the three lists of EncodeFinished).
		/// </summary>
		void CheckMakedLists(object state)
		{
			List<ClientSession> sessions;
			lock (_sessions)
			{
				sessions = new List<ClientSession>(_sessions);
			}
			DateTime now = DateTime.Now;
			// a player's newest connection only (one left behind by a return to the start may linger)
			List<PlayerState> seen = new List<PlayerState>();
			for (int s = sessions.Count - 1; s >= 0; s--)
			{
				ClientSession session = sessions[s];
				PlayerState player = session.Player;
				if (player == null || session.Closed || seen.Contains(player))
					continue;
				seen.Add(player);
				lock (Players.SyncRoot)
				{
					if (player.ResearchID != 0 && player.ResearchEnd <= now)
					{
						OutPacket done = Packets.Reply(IC.IC_ResearchComplete);
						done.Encode4(player.ResearchID);
						player.ResearchID = 0;
						session.Send(done);
					}
					List<MakedState> finished = player.Maked.FindAll(delegate(MakedState m) { return m.End <= now; });
					if (finished.Count == 0)
						continue;
					OutPacket push = Packets.Reply(IC.IC_UpdateStructureMakedListResult);
					push.Encode4((int)ErrorCode.SUCCESS);
					// with the rest of those buildings' queues, whose times the client takes again
					EncodeFinished(session, player, player.Maked.FindAll(delegate(MakedState m) { return finished.Exists(delegate(MakedState f) { return f.StructureSrl == m.StructureSrl; }); }), now, push);
					session.Send(push);
				}
			}
		}

		//------------------------------
		// soldiers
		//------------------------------

		// CSoldier.Decodefrom
		static void EncodeSoldier(OutPacket p, HeroState h)
		{
			p.Encode4(h.SoldierID);
			p.Encode2(h.SoldierLevel);
			p.Encode8(h.SoldierExp);
			p.Encode4(h.SoldierCount);
			p.Encode4(h.SoldierMaxCount);
			for (int i = 0; i < 4; i++)
				p.Encode2(h.SoldierStat[i]);
			p.Encode2(h.SoldierReinforceCount);
		}

		/// <summary>
		/// i64 barrack srl, i64 hero srl → u32 error, i64 entry srl (0: a new entry), u32 count,
		/// i64 barrack srl, i64 hero srl, end time, i64 seconds left, u32 resource type, i64
		/// resource held after paying, i64 srl of the new entry. One soldier of the hero's kind
		/// (soldier.csv PRICE, MAKE_TIME) joins the hero's entry in the queue.
		/// </summary>
		void OnCreateSoldier(ClientSession session, InPacket packet)
		{
			long buildingSrl = (long)packet.Decode8();
			long heroSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = player == null ? null : player.Heroes.Find(delegate(HeroState h) { return h.Srl == heroSrl; });
			ErrorCode err = ErrorCode.SUCCESS;
			int type = 0;
			int price = 0;
			if (player == null || FindStructure(player, buildingSrl) == null)
				err = ErrorCode.SOLDIER_NOT_EXIST_STRUCTURE;
			else if (hero == null)
				err = ErrorCode.SOLDIER_NOT_EXIST_HERO;
			else
			{
				type = _soldier.Int(hero.SoldierID, "PRICE_TYPE");
				price = SoldierPrice(player, hero, type);
				int queued = 0;
				foreach (MakedState m in player.Maked)
				{
					if (m.TargetSrl == heroSrl)
						queued += m.Param[1];
				}
				if (hero.SoldierCount + queued >= hero.SoldierMaxCount)
					err = ErrorCode.SOLDIER_CAN_NOT_CREATE;
				else if (GetResource(player, type) < price)
					err = NotEnough(type);
			}
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_CreateSoldierResult, err);
				return;
			}

			AddResource(player, type, -price);
			MakedState entry = player.Maked.Find(delegate(MakedState m) { return m.StructureSrl == buildingSrl && m.TargetSrl == heroSrl; });
			long slotSrl = 0;
			if (entry != null)
			{
				entry.Param[1]++;
				slotSrl = entry.Srl;
			}
			else
				entry = Enqueue(player, buildingSrl, heroSrl, 0, SoldierMakeTime(player, hero.SoldierID), type, price);

			OutPacket reply = Packets.Reply(IC.IC_CreateSoldierResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(slotSrl);
			reply.Encode4(entry.Param[1]);
			reply.Encode8(buildingSrl);
			reply.Encode8(heroSrl);
			Packets.EncodeDateTime(reply, entry.End);
			reply.Encode8((long)Math.Max(0, (entry.End - DateTime.Now).TotalSeconds));
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			reply.Encode8(entry.Srl);
			session.Send(reply);
			CountDailyQuest(player, 3);
		}

		/// <summary>
		/// i64 hero srl, i32 soldier id → u32 error, i64 hero srl, the new soldier (CSoldier), u32
		/// resource type, i64 resource held after paying (soldier.csv UPGRADE_PRICE of the new kind).
		/// The new kind's stats are those SoldierPrefermentWindow previews: its HP..DEX, and for each
		/// level past the first the truncated log10 of a roll between a tenth of RISE_&lt;stat&gt; and
		/// all of it (HP's times the level + 1).
		/// </summary>
		void OnSoldierChangeClass(ClientSession session, InPacket packet)
		{
			long heroSrl = (long)packet.Decode8();
			int soldierID = (int)packet.Decode4();
			PlayerState player = session.Player;
			HeroState hero = player == null ? null : player.Heroes.Find(delegate(HeroState h) { return h.Srl == heroSrl; });
			int type = _soldier.Int(soldierID, "UPGRADE_PRICE_TYPE");
			int price = _soldier.Int(soldierID, "UPGRADE_PRICE");
			ErrorCode err = ErrorCode.SUCCESS;
			if (hero == null)
				err = ErrorCode.SOLDIER_NOT_EXIST_HERO;
			else if (!_soldier.Has(soldierID))
				err = ErrorCode.SOLDIER_NO_INFO;
			else if (GetResource(player, type) < price)
				err = NotEnough(type);
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_SoldierChangeClassResult, err);
				return;
			}

			AddResource(player, type, -price);
			hero.SoldierID = soldierID;
			string[] stats = { "HP", "ATK", "DEF", "DEX" };
			for (int j = 0; j < stats.Length; j++)
			{
				hero.SoldierStat[j] = (short)_soldier.Float(soldierID, stats[j]);
				float rise = _soldier.Float(soldierID, "RISE_" + stats[j]);
				for (int i = 1; i < hero.SoldierLevel && rise > 0; i++)
					hero.SoldierStat[j] += (short)(Math.Log10(rise * 0.1f + _itemRandom.NextDouble() * rise * 0.9f) * (j == 0 ? i + 1 : 1));
			}
			OutPacket reply = Packets.Reply(IC.IC_SoldierChangeClassResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(heroSrl);
			EncodeSoldier(reply, hero);
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
		}

		/// <summary>
		/// i64 hero srl → u32 error, i64 hero srl, u32 new max count, u32 RT_FOOD, i64 food held
		/// after paying: PRICE_PERCENT_&lt;max count&gt; of the soldier's PRICE, at the row of its
		/// MAX_SOLDIER.
		/// </summary>
		void OnSoldierIncreaseMaxCount(ClientSession session, InPacket packet)
		{
			long heroSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = player == null ? null : player.Heroes.Find(delegate(HeroState h) { return h.Srl == heroSrl; });
			if (hero == null)
			{
				SendError(session, IC.IC_SoldierIncreaseMaxCountResult, ErrorCode.SOLDIER_NOT_EXIST_HERO);
				return;
			}
			const int food = 1;
			int row = _soldier.Int(hero.SoldierID, "MAX_SOLDIER");
			float percent = _soldierIncrease.Float(row, "PRICE_PERCENT_" + hero.SoldierMaxCount) * 0.01f;
			long price = (int)(SoldierRankValue(player, hero) * percent);
			if (GetResource(player, food) < price)
			{
				SendError(session, IC.IC_SoldierIncreaseMaxCountResult, ErrorCode.NOT_ENOUGH_FOOD);
				return;
			}

			AddResource(player, food, -price);
			hero.SoldierMaxCount++;
			OutPacket reply = Packets.Reply(IC.IC_SoldierIncreaseMaxCountResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(heroSrl);
			reply.Encode4(hero.SoldierMaxCount);
			reply.Encode4(food);
			reply.Encode8(GetResource(player, food));
			session.Send(reply);
		}

		//------------------------------
		// decks
		//------------------------------

		/// <summary>
		/// u8 deck, then the deck's hero srls (8 bytes each, up to ten; the rest empty) → u32 error,
		/// the deck (CDeck: u8 number, ten srls). Only the player's own heroes may stand in it.
		/// </summary>
		void OnDeckUpdate(ClientSession session, InPacket packet)
		{
			byte deck = packet.Decode1();
			long[] srls = new long[10];
			for (int i = 0; i < srls.Length && packet.BytesAvalable >= 8; i++)
				srls[i] = (long)packet.Decode8();
			PlayerState player = session.Player;
			ErrorCode err = ErrorCode.SUCCESS;
			if (player == null || deck >= player.Decks.Length)
				err = ErrorCode.SOMETHING_WRONG;
			else
			{
				foreach (long srl in srls)
				{
					if (srl != 0 && player.Heroes.Find(delegate(HeroState h) { return h.Srl == srl; }) == null)
						err = ErrorCode.HERO_NOT_EXIST;
				}
			}
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_DeckUpdateResult, err);
				return;
			}

			player.Decks[deck] = srls;
			OutPacket reply = Packets.Reply(IC.IC_DeckUpdateResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1(deck);
			for (int i = 0; i < srls.Length; i++)
				reply.Encode8(srls[i]);
			session.Send(reply);
		}

		//------------------------------
		// research
		//------------------------------

		/// <summary>
		/// i32 research id → u32 error, i32 id, i64 seconds left, end time, u32 resource type, i64
		/// resource held after paying (research.csv PRICE, MAKE_TIME). One research at a time; its
		/// end goes out as IC_ResearchComplete (u32 id).
		/// </summary>
		void OnResearchStart(ClientSession session, InPacket packet)
		{
			int id = (int)packet.Decode4();
			PlayerState player = session.Player;
			int type = _research.Int(id, "PRICE_TYPE");
			int price = _research.Int(id, "PRICE");
			int level = _research.Int(id, "LEVEL");
			StructureState academy = player == null ? null : player.Structures.Find(delegate(StructureState s) { return s.TypeID == 20; });
			ErrorCode err = ErrorCode.SUCCESS;
			if (player == null || !_research.Has(id))
				err = ErrorCode.ITEM_RESEARCH_DATA_IS_NULL;
			else if (player.ResearchID != 0)
				err = ErrorCode.ITEM_RESEARCH_NOT_COMPLETED;
			else if (player.Researches.Contains(id))
				err = ErrorCode.RESEARCH_ALREADY_COMPLETED;
			else if (level > 1 && DevelopLevel(player, _research.Int(id, "ITEM_TYPE"), false) < level - 1)
				err = ErrorCode.RESEARCH_BEFORE_RESEARCH_NOT_COMPLETED;
			else if (academy == null)
				err = ErrorCode.RESEARCH_NOT_EXIST_ACADEMY;
			else if (academy.Level < _research.Int(id, "LAB_LEVEL_REQUIRED"))
				err = ErrorCode.RESEARCH_ACADEMY_LEVEL_TOO_LOW;
			else if (GetResource(player, type) < price)
				err = NotEnough(type);
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_ResearchStartResult, err);
				return;
			}

			AddResource(player, type, -price);
			int seconds = _research.Int(id, "MAKE_TIME");
			player.ResearchID = id;
			player.Researches.Add(id);
			player.ResearchEnd = DateTime.Now.AddSeconds(seconds);
			OutPacket reply = Packets.Reply(IC.IC_ResearchStartResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(id);
			reply.Encode8(seconds);
			Packets.EncodeDateTime(reply, player.ResearchEnd);
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
		}

		/// <summary>
		/// i32 research id → u32 error, i32 id, u32 resource type, i64 resource held after the
		/// refund of its price.
		/// </summary>
		void OnCancelResearch(ClientSession session, InPacket packet)
		{
			int id = (int)packet.Decode4();
			PlayerState player = session.Player;
			if (player == null || player.ResearchID == 0 || player.ResearchID != id)
			{
				SendError(session, IC.IC_CancelResearchResult, ErrorCode.ITEM_RESEARCH_DATA_IS_NULL);
				return;
			}
			int type = _research.Int(id, "PRICE_TYPE");
			AddResource(player, type, _research.Int(id, "PRICE"));
			player.ResearchID = 0;
			player.Researches.Remove(id);
			OutPacket reply = Packets.Reply(IC.IC_CancelResearchResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(id);
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
		}

		/// <summary>
		/// i32 research id → u32 error, i32 id, i64 gems held after paying (one per started minute
		/// left), i64 seconds left (0), end time (now). The research is done.
		/// </summary>
		void OnResearchBoost(ClientSession session, InPacket packet)
		{
			int id = (int)packet.Decode4();
			PlayerState player = session.Player;
			DateTime now = DateTime.Now;
			if (player == null || player.ResearchID == 0 || player.ResearchID != id)
			{
				SendError(session, IC.IC_ResearchBoostResult, ErrorCode.ITEM_RESEARCH_DATA_IS_NULL);
				return;
			}
			long gems = BoostGems(player.ResearchEnd, now);
			if (player.Gem < gems)
			{
				SendError(session, IC.IC_ResearchBoostResult, ErrorCode.NOT_ENOUGH_GEM);
				return;
			}
			player.Gem -= gems;
			player.ResearchID = 0;
			OutPacket reply = Packets.Reply(IC.IC_ResearchBoostResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(id);
			reply.Encode8(player.Gem);
			reply.Encode8(0);
			Packets.EncodeDateTime(reply, now);
			session.Send(reply);
		}

		//------------------------------
		// dwarf village: enchant, transcend, mix
		//------------------------------

		// takes an item out of the inventory, and off the hero wearing it (its srl and slot, or 0, -1)
		static void TakeItem(PlayerState player, ItemState item, out long heroSrl, out int slot)
		{
			heroSrl = 0;
			slot = -1;
			player.Items.Remove(item);
			foreach (HeroState hero in player.Heroes)
			{
				for (int i = 0; i < hero.EquipItem.Length; i++)
				{
					if (hero.EquipItem[i] == item.Srl)
					{
						hero.EquipItem[i] = 0;
						heroSrl = hero.Srl;
						slot = i;
					}
				}
			}
		}

		/// <summary>
		/// i64 base srl, i64 material srl → u32 error, u8 success, the base item (CInventoryItem),
		/// i64 material srl, i64 hero that wore the material (0: none), u32 its slot, u32 RT_GOLD,
		/// i64 gold held. The enchant and transcend windows' price (CalculateItemEnchantCost) is
		/// paid and the material used up; the base gains one enchant with the chance they show.
		/// </summary>
		void OnItemReinforce(ClientSession session, InPacket packet)
		{
			long baseSrl = (long)packet.Decode8();
			long materialSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			ItemState item = player == null ? null : FindItem(player, baseSrl);
			ItemState material = player == null || materialSrl == baseSrl ? null : FindItem(player, materialSrl);
			if (item == null)
			{
				SendError(session, IC.IC_ItemReinforceResult, ErrorCode.ITEM_BASE_ITEM_NOT_EXIST);
				return;
			}
			if (material == null)
			{
				SendError(session, IC.IC_ItemReinforceResult, ErrorCode.ITEM_INGREDIENT_ITEM_NOT_EXIST);
				return;
			}
			int price = ItemEnchantCost(RankValue(_item, item.ID, item.Stat), item.ReinforceCount);
			if (player.Gold < price)
			{
				SendError(session, IC.IC_ItemReinforceResult, ErrorCode.NOT_ENOUGH_GOLD);
				return;
			}

			int chance = ReinforceChance(_itemReinforceSuccess, item.ReinforceCount, item.Grade, material.Grade, item.ID == material.ID, Fails(session, baseSrl));
			bool success = RollReinforce(session, baseSrl, chance, _itemRandom);
			player.Gold -= price;
			long heroSrl;
			int slot;
			TakeItem(player, material, out heroSrl, out slot);
			if (success)
				item.ReinforceCount++;
			OutPacket reply = Packets.Reply(IC.IC_ItemReinforceResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1((byte)(success ? 1 : 0));
			item.Encode(reply);
			reply.Encode8(materialSrl);
			reply.Encode8(heroSrl);
			reply.Encode4(Math.Max(0, slot));
			reply.Encode4(RT_GOLD);
			reply.Encode8(GetResource(player, RT_GOLD));
			session.Send(reply);
		}

		/// <summary>
		/// i64 base srl, i64 material srl → u32 error, for each of the two: i64 srl, i64 hero that
		/// wore it (0: none), u32 its slot; then the new item (CInventoryItem), u32 RT_MANASTONE,
		/// i64 mana stone held after paying 1000 (EquipmentMixPanel). The new item is the base one
		/// grade up.
		/// </summary>
		void OnItemCombine(ClientSession session, InPacket packet)
		{
			long baseSrl = (long)packet.Decode8();
			long materialSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			const int mana = 3;
			const int price = 1000;
			ItemState item = player == null ? null : FindItem(player, baseSrl);
			ItemState material = player == null || materialSrl == baseSrl ? null : FindItem(player, materialSrl);
			ErrorCode err = ErrorCode.SUCCESS;
			if (item == null)
				err = ErrorCode.ITEM_BASE_ITEM_NOT_EXIST;
			else if (material == null)
				err = ErrorCode.ITEM_INGREDIENT_ITEM_NOT_EXIST;
			else if (GetResource(player, mana) < price)
				err = ErrorCode.NOT_ENOUGH_MANA;
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_ItemCombineResult, err);
				return;
			}

			AddResource(player, mana, -price);
			OutPacket reply = Packets.Reply(IC.IC_ItemCombineResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			foreach (ItemState used in new ItemState[] { item, material })
			{
				long heroSrl;
				int slot;
				TakeItem(player, used, out heroSrl, out slot);
				reply.Encode8(used.Srl);
				reply.Encode8(heroSrl);
				reply.Encode4(Math.Max(0, slot));
			}
			ItemState made = MixItem(player, item, material);
			AlbumItem(session, player, made.ID);
			made.Encode(reply);
			made.ReinforceCount++;		// EquipmentMixSuccessPanel counts the mix as one enchant step
			reply.Encode4(mana);
			reply.Encode8(GetResource(player, mana));
			session.Send(reply);
		}

		/// <summary>
		/// What EquipmentMixPanel expects: one grade above the base, of the base's type (of either
		/// one's when the types differ, the question mark). A kind of that type and grade from the
		/// item table if there is one, else the chosen one's own kind a grade up.
		/// </summary>
		ItemState MixItem(PlayerState player, ItemState item, ItemState material)
		{
			ItemState kind = _itemRandom.Next(2) == 0 || _item.Int(item.ID, "ITEM_TYPE") == _item.Int(material.ID, "ITEM_TYPE") ? item : material;
			int type = _item.Int(kind.ID, "ITEM_TYPE");
			byte grade = (byte)(item.Grade + 1);
			List<int> rows = new List<int>();
			foreach (int id in _item.Keys)
			{
				if (_item.Int(id, "ITEM_TYPE") == type && _item.Str(id, "BASE_ITEM") != "T" && ItemGrade(id) == grade)
					rows.Add(id);
			}
			if (rows.Count > 0)
				return player.AddItem(rows[_itemRandom.Next(rows.Count)]);
			ItemState made = player.AddItem(kind.ID);
			made.Grade = grade;
			Array.Copy(kind.Stat, made.Stat, made.Stat.Length);
			return made;
		}

		//------------------------------
		// runes
		//------------------------------

		/// <summary>
		/// i64 structure srl, three rune srls (0: empty) → u32 error, the structure's runes
		/// (RuneInfo: i64 structure srl, then per slot i64 rune srl and i32 rune id).
		/// </summary>
		void OnEquipRune(ClientSession session, InPacket packet)
		{
			long structureSrl = (long)packet.Decode8();
			long[] runes = new long[3];
			for (int i = 0; i < runes.Length; i++)
				runes[i] = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState structure = player == null ? null : FindStructure(player, structureSrl);
			ErrorCode err = ErrorCode.SUCCESS;
			if (structure == null)
				err = ErrorCode.ITEM_NOT_EXIST_STRUCTURE;
			else
			{
				// as the rune list shows it (Rune.cs): a rune with no copy left unused, or one the
				// building's level is short of, can't go in
				foreach (long srl in runes)
				{
					ItemState rune = srl == 0 ? null : FindItem(player, srl);
					if (srl == 0)
						continue;
					if (rune == null)
						err = ErrorCode.RUNE_ITEM_NOT_EXIST;
					else if (!_rune.Has(rune.ID))
						err = ErrorCode.RUNE_CANT_EQUIP_BECAUSE_ITEM_IS_NOT_RUNE;
					else if (structure.Level < _rune.Int(rune.ID, "STRUCTURE_LEVEL_REQUIRED"))
						err = ErrorCode.RUNE_CANT_EQUIP_BECAUSE_TOWER_LEVEL_TOO_LOW;
					else if (RuneUses(player, structureSrl, runes, srl) > rune.Count)
						err = ErrorCode.RUNE_ITEM_NOT_EXIST;
				}
			}
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_EquipRuneResult, err);
				return;
			}

			player.Runes[structureSrl] = runes;
			OutPacket reply = Packets.Reply(IC.IC_EquipRuneResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(structureSrl);
			foreach (long srl in runes)
			{
				reply.Encode8(srl);
				reply.Encode4(srl == 0 ? 0 : FindItem(player, srl).ID);
			}
			session.Send(reply);
		}

		// the slots holding this rune, in every building, with the given slots for this one
		static int RuneUses(PlayerState player, long structureSrl, long[] slots, long srl)
		{
			int uses = 0;
			foreach (KeyValuePair<long, long[]> held in player.Runes)
			{
				if (held.Key == structureSrl)
					continue;
				uses += Array.FindAll(held.Value, delegate(long r) { return r == srl; }).Length;
			}
			return uses + Array.FindAll(slots, delegate(long r) { return r == srl; }).Length;
		}

		//------------------------------
		// cubics
		//------------------------------

		// CubicListPopupWindow.GetCategoryID, for the equipment types
		static int CubicCategory(int itemType)
		{
			if (itemType >= 1 && itemType <= 6)
				return 0;
			if (itemType >= 7 && itemType <= 12)
				return 1;
			switch (itemType)
			{
				case 13: return 2;
				case 14: return 3;
				case 15: case 17: case 18: return 4;
				case 16: return 5;
				case 19: return 6;
			}
			return 34;
		}

		// CubicListPopupWindow.ContainType: one of the cubic's USEABLE_CATEGORY entries is the item's category
		bool CubicFits(int cubicID, int itemType)
		{
			foreach (string entry in _cubic.Str(cubicID, "USEABLE_CATEGORY").Split(';'))
			{
				int category;
				if (int.TryParse(entry, out category) && category == CubicCategory(itemType) && category != itemType)
					return true;
			}
			return false;
		}

		/// <summary>
		/// i64 item srl, i64 cubic srl, u8 slot → u32 error, i64 item srl, i64 cubic srl, u8 slot.
		/// </summary>
		void OnInsertCubic(ClientSession session, InPacket packet)
		{
			long itemSrl = (long)packet.Decode8();
			long cubicSrl = (long)packet.Decode8();
			byte slot = packet.Decode1();
			PlayerState player = session.Player;
			ItemState item = player == null ? null : FindItem(player, itemSrl);
			ItemState cubic = player == null ? null : FindItem(player, cubicSrl);
			if (item == null || cubic == null || slot >= item.CubicSrl.Length)
			{
				SendError(session, IC.IC_InsertCubicResult, ErrorCode.ITEM_NOT_EXIST);
				return;
			}
			if (item.CubicSrl[slot] != 0)
			{
				SendError(session, IC.IC_InsertCubicResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			ErrorCode err = ErrorCode.SUCCESS;
			if (!_cubic.Has(cubic.ID))
				err = ErrorCode.CUBIC_NOT_EXIST_CUBIC_ITEM_DATA;
			else if (player.Items.Exists(delegate(ItemState i) { return Array.IndexOf(i.CubicSrl, cubicSrl) >= 0; }))
				err = ErrorCode.CUBIC_ALREADY_USE_THIS_CUBIC;
			else if (!CubicFits(cubic.ID, _item.Int(item.ID, "ITEM_TYPE")))
				err = ErrorCode.CUBIC_CANT_INSERT_BECAUSE_CANT_INSERT_CATEGORY;
			if (err != ErrorCode.SUCCESS)
			{
				SendError(session, IC.IC_InsertCubicResult, err);
				return;
			}

			item.CubicSrl[slot] = cubicSrl;
			OutPacket reply = Packets.Reply(IC.IC_InsertCubicResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(itemSrl);
			reply.Encode8(cubicSrl);
			reply.Encode1(slot);
			session.Send(reply);
		}

		/// <summary>
		/// i64 remover srl, i64 item srl, u8 slot → u32 error, i64 remover srl, i64 item srl, i64
		/// cubic srl, u8 slot. One remover is used up; the cubic goes back to the inventory.
		/// </summary>
		void OnRemoveCubic(ClientSession session, InPacket packet)
		{
			long removerSrl = (long)packet.Decode8();
			long itemSrl = (long)packet.Decode8();
			byte slot = packet.Decode1();
			PlayerState player = session.Player;
			ItemState remover = player == null ? null : FindItem(player, removerSrl);
			ItemState item = player == null ? null : FindItem(player, itemSrl);
			if (remover == null || item == null || slot >= item.CubicSrl.Length || item.CubicSrl[slot] == 0)
			{
				SendError(session, IC.IC_RemoveCubicResult, ErrorCode.ITEM_NOT_EXIST);
				return;
			}

			long cubicSrl = item.CubicSrl[slot];
			item.CubicSrl[slot] = 0;
			if (remover.Count <= 1)
				player.Items.Remove(remover);
			else
				remover.Count--;
			OutPacket reply = Packets.Reply(IC.IC_RemoveCubicResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(removerSrl);
			reply.Encode8(itemSrl);
			reply.Encode8(cubicSrl);
			reply.Encode1(slot);
			session.Send(reply);
		}
	}
}
