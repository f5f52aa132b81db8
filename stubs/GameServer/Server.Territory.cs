// Stand-in for the game server's territory part: building, moving, upgrading, boosting, cancelling,
// removing and harvesting structures, traps, treasure boxes and visits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	/// <summary>
	/// The game's CSV tables as the client reads them (row 0 the header, column 0 the key), from the
	/// Resources/data folder next to the build or in the source tree.
	/// </summary>
	public class DataTable
	{
		readonly Dictionary<int, Dictionary<string, string>> _rows = new Dictionary<int, Dictionary<string, string>>();
		static readonly Dictionary<string, DataTable> s_shared = new Dictionary<string, DataTable>();

		// one loaded copy per table, for the player records (PlayerState) that read the tables too
		public static DataTable Shared(string name)
		{
			lock (s_shared)
			{
				DataTable table;
				if (!s_shared.TryGetValue(name, out table))
				{
					table = Load(name);
					s_shared.Add(name, table);
				}
				return table;
			}
		}

		public IEnumerable<int> Keys { get { return _rows.Keys; } }

		public static DataTable Load(string name)
		{
			DataTable table = new DataTable();
			string path = FindData(name + ".csv");
			if (path == null)
			{
				Server.Log("no data table " + name);
				return table;
			}
			string[] lines = File.ReadAllText(path).Replace("\r", "").Split('\n');
			string[] header = lines[0].Split(',');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split(',');
				int key;
				if (cells.Length < 2 || !int.TryParse(cells[0], out key))
					continue;
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 0; c < header.Length && c < cells.Length; c++)
					row[header[c].Trim()] = cells[c].Trim();
				table._rows[key] = row;
			}
			return table;
		}

		static string FindData(string file)
		{
			string p = Path.Combine(AppContext.BaseDirectory, "Resources", "data", file);
			if (File.Exists(p))
				return p;
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				p = Path.Combine(d.FullName, "src", "Resources", "data", file);
				if (File.Exists(p))
					return p;
			}
			return null;
		}

		public bool Has(int key)
		{
			return _rows.ContainsKey(key);
		}

		public int Int(int key, string column)
		{
			Dictionary<string, string> row;
			string v;
			int n;
			if (_rows.TryGetValue(key, out row) && row.TryGetValue(column, out v) && int.TryParse(v, out n))
				return n;
			return 0;
		}

		// CSVData.GetFloatValue; 0 for a missing or empty cell
		public float Float(int key, string column)
		{
			Dictionary<string, string> row;
			string v;
			float n;
			if (_rows.TryGetValue(key, out row) && row.TryGetValue(column, out v)
				&& float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out n))
				return n;
			return 0;
		}

		// the key of the first row whose column holds the value; 0 for none
		public int Find(string column, int value)
		{
			foreach (KeyValuePair<int, Dictionary<string, string>> row in _rows)
			{
				string v;
				if (row.Value.TryGetValue(column, out v) && v == value.ToString())
					return row.Key;
			}
			return 0;
		}

		public string Str(int key, string column)
		{
			Dictionary<string, string> row;
			string v;
			if (_rows.TryGetValue(key, out row) && row.TryGetValue(column, out v))
				return v;
			return string.Empty;
		}
	}

	public partial class Server
	{
		const int BuilderType = 9;
		const int TreasureType = 35;

		DataTable _structure;
		DataTable _structureType;
		DataTable _level;
		DataTable _trap;
		Timer _buildTimer;

		partial void RegisterTerritory()
		{
			_structure = DataTable.Load("structure");
			_structureType = DataTable.Load("structure_type");
			_level = DataTable.Load("level");
			_trap = DataTable.Load("trap");

			Handlers[CI.CI_CreateStructure] = OnCreateStructure;
			Handlers[CI.CI_MoveStructure] = OnMoveStructure;
			Handlers[CI.CI_UpgradeStructure] = OnUpgradeStructure;
			Handlers[CI.CI_BoostStructure] = OnBoostStructure;
			Handlers[CI.CI_CancelStructure] = OnCancelStructure;
			Handlers[CI.CI_RemoveStructure] = OnRemoveStructure;
			Handlers[CI.CI_GatherResourceFromStructure] = OnGatherResource;
			Handlers[CI.CI_TrapRechargeRequest] = OnTrapRecharge;
			Handlers[CI.CI_TreasureOpenRequest] = OnTreasureOpen;
			Handlers[CI.CI_GetTargetUserStructure] = OnGetTargetUserStructure;

			// constructions whose time has passed are finished and pushed once a second
			_buildTimer = new Timer(delegate { FinishDueStructures(DateTime.Now); }, null, 1000, 1000);
		}

		//------------------------------
		// helpers
		//------------------------------

		static StructureState FindStructure(PlayerState player, long srl)
		{
			foreach (StructureState s in player.Structures)
			{
				if (s.Srl == srl)
					return s;
			}
			return null;
		}

		static int CountType(PlayerState player, int typeID)
		{
			int n = 0;
			foreach (StructureState s in player.Structures)
			{
				if (s.TypeID == typeID)
					n++;
			}
			return n;
		}

		// a builder's hut with no construction in hand
		static StructureState FreeBuilder(PlayerState player)
		{
			foreach (StructureState s in player.Structures)
			{
				if (s.TypeID == BuilderType && s.TargetSrl == 0)
					return s;
			}
			return null;
		}

		static long GetResource(PlayerState player, int type)
		{
			switch (type)
			{
				case 1: return player.Food;
				case 2: return player.Gold;
				case 3: return player.ManaStone;
				case 4: return player.Gem;
			}
			return 0;
		}

		static void AddResource(PlayerState player, int type, long amount)
		{
			switch (type)
			{
				case 1: player.Food += amount; break;
				case 2: player.Gold += amount; break;
				case 3: player.ManaStone += amount; break;
				case 4: player.Gem += amount; break;
			}
		}

		/// <summary>
		/// What the storages of a resource hold (BasicUI.SetMaxValues): the CAPACITY of each food
		/// storage, gold storage or mana well (resource 1, 2, 3), bar one still being built.
		/// </summary>
		public static long StorageMax(PlayerState player, int resourceType)
		{
			int storage = resourceType == 1 ? 15 : resourceType == 2 ? 14 : resourceType == 3 ? 16 : 0;
			DataTable structure = DataTable.Shared("structure");
			long max = 0;
			foreach (StructureState s in player.Structures)
			{
				if (s.TypeID == storage && !(s.TargetSrl != 0 && s.Level == 1))
					max += structure.Int(s.ID, "CAPACITY");
			}
			return max;
		}

		static ErrorCode NotEnough(int type)
		{
			switch (type)
			{
				case 1: return ErrorCode.NOT_ENOUGH_FOOD;
				case 3: return ErrorCode.NOT_ENOUGH_MANA;
				case 4: return ErrorCode.NOT_ENOUGH_GEM;
			}
			return ErrorCode.NOT_ENOUGH_GOLD;
		}

		// the price of a structure table row; a builder's hut doubles with each one owned, the
		// power rounded down first as BuildButtonNGUI does (the second hut is free)
		int Price(PlayerState player, int id)
		{
			int price = _structure.Int(id, "PRICE");
			if (_structure.Int(id, "TYPE_ID") == BuilderType)
				price *= (int)Math.Pow(2, CountType(player, BuilderType) - 2);
			return price;
		}

		// a finished construction gives its build time as exp; the level rises past level.csv USER_EXP
		void GainExp(PlayerState player, int id)
		{
			player.Exp += Math.Max(0, _structure.Int(id, "BUILD_TIME"));
			while (_level.Has(player.Level) && player.Exp >= _level.Int(player.Level, "USER_EXP"))
				player.Level++;
		}

		// the achievement groups (Constant.ACHIEVEMENT_TYPE) that count the highest level of a
		// structure type ("Raise a treasury to level {0}."): treasury 14, granary 15, mana well 16, castle 28
		static readonly Dictionary<int, int> s_levelAchievements = new Dictionary<int, int> { { 14, 1 }, { 15, 2 }, { 16, 3 }, { 28, 11 } };

		// a construction of that type has finished: its level achievement counts the highest finished
		// level of the type, pushed if it grew
		void CountLevelAchievement(PlayerState player, int typeID)
		{
			int group;
			if (!s_levelAchievements.TryGetValue(typeID, out group))
				return;
			int level = 0;
			foreach (StructureState s in player.Structures)
			{
				if (s.TypeID == typeID)
					level = Math.Max(level, s.TargetSrl != 0 ? s.Level - 1 : s.Level);
			}
			AchievementState a = FindAchievement(player, group);
			if (a == null || a.Count < level)
				PushAchievementCount(player, group, level);
		}

		static void SendError(ClientSession session, IC type, ErrorCode err)
		{
			OutPacket reply = Packets.Reply(type);
			reply.Encode4((int)err);
			session.Send(reply);
		}

		//------------------------------
		// build
		//------------------------------

		/// <summary>
		/// i32 structure id, i16 x, i16 y → u32 error, structure (its target the builder), u32 price
		/// type, i64 new balance, u8 finished at once, i16 level, i64 exp, u8 charge count.
		/// </summary>
		void OnCreateStructure(ClientSession session, InPacket packet)
		{
			int id = (int)packet.Decode4();
			short x = (short)packet.Decode2();
			short y = (short)packet.Decode2();
			PlayerState player = session.Player;
			if (player == null || !_structure.Has(id))
			{
				SendError(session, IC.IC_CreateStructureResult, ErrorCode.STRUCTURE_NOT_EXIST_DATA);
				return;
			}
			int typeID = _structure.Int(id, "TYPE_ID");
			int priceType = _structureType.Int(typeID, "PRICE_TYPE");
			int price = Price(player, id);
			int buildTime = _structure.Int(id, "BUILD_TIME");
			StructureState builder = null;
			if (buildTime > 0)
			{
				builder = FreeBuilder(player);
				if (builder == null)
				{
					SendError(session, IC.IC_CreateStructureResult, ErrorCode.STRUCTURE_THERE_IS_NO_ENABLE_HUT);
					return;
				}
			}
			if (GetResource(player, priceType) < price)
			{
				SendError(session, IC.IC_CreateStructureResult, NotEnough(priceType));
				return;
			}

			DateTime now = DateTime.Now;
			AddResource(player, priceType, -price);
			StructureState s = player.AddStructure(typeID, x, y);
			s.Level = (short)_structure.Int(id, "LEVEL");
			bool atOnce = builder == null;
			if (atOnce)
				GainExp(player, id);
			else
			{
				s.UpgradeEnd = now.AddSeconds(buildTime);
				s.TargetSrl = builder.Srl;
				builder.TargetSrl = s.Srl;
			}
			Log("session " + session.ID + ": build " + id + " at " + x + "," + y + " srl " + s.Srl);

			OutPacket reply = Packets.Reply(IC.IC_CreateStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			s.Encode(reply, now);
			reply.Encode4(priceType);
			reply.Encode8(GetResource(player, priceType));
			reply.Encode1((byte)(atOnce ? 1 : 0));
			reply.Encode2(player.Level);
			reply.Encode8(player.Exp);
			reply.Encode1(0);
			session.Send(reply);
			if (atOnce)
				CountLevelAchievement(player, s.TypeID);
		}

		/// <summary>
		/// i64 srl → u32 error, structure (one level up, its target the builder), u32 price type,
		/// i64 new balance, u8 finished at once, i16 level, i64 exp, u8 charge count.
		/// </summary>
		void OnUpgradeStructure(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null)
			{
				SendError(session, IC.IC_UpgradeStructureResult, ErrorCode.STRUCTURE_INVALID_SRL);
				return;
			}
			int next = s.ID + 1;
			if (!_structure.Has(next))
			{
				SendError(session, IC.IC_UpgradeStructureResult, ErrorCode.STRUCTURE_MAX_LEVEL);
				return;
			}
			if (s.TargetSrl != 0)
			{
				SendError(session, IC.IC_UpgradeStructureResult, ErrorCode.STRUCTURE_BUILDING_NOW);
				return;
			}
			int priceType = _structureType.Int(s.TypeID, "PRICE_TYPE");
			int price = _structure.Int(next, "PRICE");
			int buildTime = _structure.Int(next, "BUILD_TIME");
			StructureState builder = null;
			if (buildTime > 0)
			{
				builder = FreeBuilder(player);
				if (builder == null || builder == s)
				{
					SendError(session, IC.IC_UpgradeStructureResult, ErrorCode.STRUCTURE_THERE_IS_NO_ENABLE_HUT);
					return;
				}
			}
			if (GetResource(player, priceType) < price)
			{
				SendError(session, IC.IC_UpgradeStructureResult, NotEnough(priceType));
				return;
			}

			DateTime now = DateTime.Now;
			AddResource(player, priceType, -price);
			s.Level++;
			bool atOnce = builder == null;
			if (atOnce)
				GainExp(player, next);
			else
			{
				s.UpgradeEnd = now.AddSeconds(buildTime);
				s.TargetSrl = builder.Srl;
				builder.TargetSrl = s.Srl;
			}
			Log("session " + session.ID + ": upgrade " + srl + " to " + s.ID);

			OutPacket reply = Packets.Reply(IC.IC_UpgradeStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			s.Encode(reply, now);
			reply.Encode4(priceType);
			reply.Encode8(GetResource(player, priceType));
			reply.Encode1((byte)(atOnce ? 1 : 0));
			reply.Encode2(player.Level);
			reply.Encode8(player.Exp);
			reply.Encode1(0);
			session.Send(reply);
			if (atOnce)
				CountLevelAchievement(player, s.TypeID);
		}

		/// <summary>
		/// Finishes every construction of the player whose time has passed by 'now' and pushes
		/// IC_UpdateStructureTimeResult: i16 level, i64 exp, u32 count, (i64 srl, i64 remaining
		/// seconds, date, i64 the builder's srl) each, then the level achievements that grew. A test
		/// may call it with a later time.
		/// </summary>
		public void FinishDueStructures(DateTime now)
		{
			List<ClientSession> sessions;
			lock (_sessions)
			{
				sessions = new List<ClientSession>(_sessions);
			}
			lock (Players.SyncRoot)
			{
				foreach (ClientSession session in sessions)
				{
					PlayerState player = session.Player;
					if (player == null || session.Closed)
						continue;
					List<StructureState> done = new List<StructureState>();
					List<long> builders = new List<long>();
					foreach (StructureState s in player.Structures)
					{
						if (s.TypeID == BuilderType || s.TargetSrl == 0 || s.UpgradeEnd > now)
							continue;
						StructureState builder = FindStructure(player, s.TargetSrl);
						if (builder != null)
							builder.TargetSrl = 0;
						builders.Add(s.TargetSrl);
						s.TargetSrl = 0;
						s.UpgradeEnd = DateTime.MinValue;
						GainExp(player, s.ID);
						done.Add(s);
					}
					if (done.Count == 0)
						continue;

					OutPacket push = Packets.Reply(IC.IC_UpdateStructureTimeResult);
					push.Encode2(player.Level);
					push.Encode8(player.Exp);
					push.Encode4(done.Count);
					for (int i = 0; i < done.Count; i++)
					{
						push.Encode8(done[i].Srl);
						push.Encode8(0);
						Packets.EncodeDateTime(push, DateTime.Now);
						push.Encode8(builders[i]);
					}
					Log("session " + session.ID + ": " + done.Count + " construction(s) finished");
					session.Send(push);
					foreach (StructureState s in done)
						CountLevelAchievement(player, s.TypeID);
				}
			}
		}

		/// <summary>
		/// i64 srl → u32 error, i64 srl, date, i64 remaining seconds (0), i64 gem balance, i64 the
		/// builder's srl, i16 level, i64 exp. One gem per started minute left, at least one.
		/// </summary>
		void OnBoostStructure(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null || s.TargetSrl == 0)
			{
				SendError(session, IC.IC_BoostStructureResult, s == null ? ErrorCode.STRUCTURE_INVALID_SRL : ErrorCode.STRUCTURE_NOT_BUILDING_NOW);
				return;
			}
			DateTime now = DateTime.Now;
			long cost = (long)Math.Ceiling(Math.Max(0, (s.UpgradeEnd - now).TotalSeconds) / 60.0);
			if (cost == 0)
				cost = 1;
			if (player.Gem < cost)
			{
				SendError(session, IC.IC_BoostStructureResult, ErrorCode.NOT_ENOUGH_GEM);
				return;
			}
			player.Gem -= cost;
			long builderSrl = s.TargetSrl;
			StructureState builder = FindStructure(player, builderSrl);
			if (builder != null)
				builder.TargetSrl = 0;
			s.TargetSrl = 0;
			s.UpgradeEnd = DateTime.MinValue;
			GainExp(player, s.ID);
			Log("session " + session.ID + ": boost " + srl + " for " + cost + " gems");

			OutPacket reply = Packets.Reply(IC.IC_BoostStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(s.Srl);
			Packets.EncodeDateTime(reply, now);
			reply.Encode8(0);
			reply.Encode8(player.Gem);
			reply.Encode8(builderSrl);
			reply.Encode2(player.Level);
			reply.Encode8(player.Exp);
			session.Send(reply);
			CountLevelAchievement(player, s.TypeID);
		}

		/// <summary>
		/// i64 srl → u32 error, i64 srl, u8 new construction, u32 price type, i64 balance after the
		/// refund, i64 the builder's srl. A new construction goes away; an upgrade falls back a level.
		/// </summary>
		void OnCancelStructure(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null || s.TargetSrl == 0)
			{
				SendError(session, IC.IC_CancelStructureResult, s == null ? ErrorCode.STRUCTURE_INVALID_SRL : ErrorCode.STRUCTURE_NOT_BUILDING_NOW);
				return;
			}
			int priceType = _structureType.Int(s.TypeID, "PRICE_TYPE");
			AddResource(player, priceType, _structure.Int(s.ID, "PRICE"));
			long builderSrl = s.TargetSrl;
			StructureState builder = FindStructure(player, builderSrl);
			if (builder != null)
				builder.TargetSrl = 0;
			bool isNew = s.Level <= 1;
			if (isNew)
				player.Structures.Remove(s);
			else
			{
				s.Level--;
				s.TargetSrl = 0;
				s.UpgradeEnd = DateTime.MinValue;
			}
			Log("session " + session.ID + ": cancel " + srl);

			OutPacket reply = Packets.Reply(IC.IC_CancelStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode1((byte)(isNew ? 1 : 0));
			reply.Encode4(priceType);
			reply.Encode8(GetResource(player, priceType));
			reply.Encode8(builderSrl);
			session.Send(reply);
		}

		//------------------------------
		// move, remove, sell
		//------------------------------

		/// <summary>
		/// i64 srl, i16 x, i16 y → u32 error, i64 srl, i16 x, i16 y.
		/// </summary>
		void OnMoveStructure(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			short x = (short)packet.Decode2();
			short y = (short)packet.Decode2();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null)
			{
				SendError(session, IC.IC_MoveStructureResult, ErrorCode.STRUCTURE_INVALID_SRL);
				return;
			}
			if (_structureType.Str(s.TypeID, "MOVABLE") != "T")
			{
				SendError(session, IC.IC_MoveStructureResult, ErrorCode.STRUCTURE_CANT_MOVE);
				return;
			}
			s.X = x;
			s.Y = y;
			Log("session " + session.ID + ": move " + srl + " to " + x + "," + y);

			OutPacket reply = Packets.Reply(IC.IC_MoveStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode2(x);
			reply.Encode2(y);
			session.Send(reply);
		}

		/// <summary>
		/// i64 srl → u32 error, i64 srl, u8 sold, u32 resource type, i64 new balance. Removing an
		/// obstacle (MOVABLE F) costs its REMOVE_PRICE; selling a decoration gains it (SellBuildingButton).
		/// </summary>
		void OnRemoveStructure(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null)
			{
				SendError(session, IC.IC_RemoveStructureResult, ErrorCode.STRUCTURE_INVALID_SRL);
				return;
			}
			if (s.TypeID == 28 || s.TypeID == BuilderType || s.TargetSrl != 0)
			{
				SendError(session, IC.IC_RemoveStructureResult, ErrorCode.STRUCTURE_CANT_REMOVE);
				return;
			}
			bool sell = _structureType.Str(s.TypeID, "MOVABLE") == "T";
			int type = _structureType.Int(s.TypeID, "REMOVE_PRICE_TYPE");
			int price = _structure.Int(s.ID, "REMOVE_PRICE");
			if (sell)
				AddResource(player, type, price);
			else
			{
				if (GetResource(player, type) < price)
				{
					SendError(session, IC.IC_RemoveStructureResult, NotEnough(type));
					return;
				}
				AddResource(player, type, -price);
			}
			player.Structures.Remove(s);
			Log("session " + session.ID + ": " + (sell ? "sell " : "remove ") + srl);

			OutPacket reply = Packets.Reply(IC.IC_RemoveStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode1((byte)(sell ? 1 : 0));
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
		}

		/// <summary>
		/// i64 srl → u32 error, i64 srl, u8 reward type (3 food), i64 amount, i64 the food amount.
		/// The box goes away.
		/// </summary>
		void OnTreasureOpen(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null || s.TypeID != TreasureType)
			{
				SendError(session, IC.IC_TreasureOpenResult, ErrorCode.STRUCTURE_NOT_TREASURE_BOX);
				return;
			}
			long amount = 100 * s.Level;
			player.Food += amount;
			player.Structures.Remove(s);
			Log("session " + session.ID + ": treasure " + srl + " gives " + amount + " food");

			OutPacket reply = Packets.Reply(IC.IC_TreasureOpenResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode1(3);				// TREASURE_REWARD_TYPE_FOOD
			reply.Encode8(amount);
			reply.Encode8(amount);				// the food it gives
			session.Send(reply);
		}

		//------------------------------
		// harvest, traps
		//------------------------------

		/// <summary>
		/// i64 srl → u32 error, i64 srl, date of the harvest, i64 seconds, u32 resource type, i64 new
		/// balance. A farm, gold mine or mana tree (PRODUCT_TYPE 1..3) makes PRODUCTION_RATE a minute
		/// since its last harvest (the structure's effect date), the minutes under a timer event of
		/// its PRODUCT_TYPE times the event's RATE, up to CAPACITY and up to what the storages still hold
		/// (HarvestButtonNGUI refuses a full one).
		/// </summary>
		void OnGatherResource(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null)
			{
				SendError(session, IC.IC_GatherResourceFromStructureResult, ErrorCode.STRUCTURE_INVALID_SRL);
				return;
			}
			int type = _structureType.Int(s.TypeID, "PRODUCT_TYPE");
			if (s.TypeID < 11 || s.TypeID > 13 || type == 0)
			{
				SendError(session, IC.IC_GatherResourceFromStructureResult, ErrorCode.STRUCTURE_NOT_HARVESTER);
				return;
			}
			long room = StorageMax(player, type) - GetResource(player, type);
			if (room <= 0)
			{
				SendError(session, IC.IC_GatherResourceFromStructureResult, ErrorCode.STRUCTURE_CANT_HARVEST_BECAUSE_STORAGE_IS_FULL);
				return;
			}
			DateTime now = DateTime.Now;
			double minutes = s.EffectEnd == DateTime.MinValue ? 0 : Math.Max(0, EventMinutes(type, s.EffectEnd, now));
			long amount = Math.Min((long)(minutes * _structure.Int(s.ID, "PRODUCTION_RATE")), _structure.Int(s.ID, "CAPACITY"));
			amount = Math.Min(amount, room);
			AddResource(player, type, amount);
			s.EffectEnd = now;
			Log("session " + session.ID + ": harvest " + srl + " gives " + amount);

			OutPacket reply = Packets.Reply(IC.IC_GatherResourceFromStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			Packets.EncodeDateTime(reply, now);
			reply.Encode8(0);
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
			CountDailyQuest(player, 1);
		}

		/// <summary>
		/// i64 srl → u32 error, i64 srl, u32 price type, i64 new balance. Reloading a trap (or
		/// charging the shield) adds a charge, up to the trap.csv MAX_COUNT, for its RECHARGE.
		/// </summary>
		void OnTrapRecharge(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			StructureState s = player == null ? null : FindStructure(player, srl);
			if (s == null)
			{
				SendError(session, IC.IC_TrapRechargeResult, ErrorCode.STRUCTURE_INVALID_SRL);
				return;
			}
			int row = _trap.Find("TRAP_ID", s.ID);
			if (row == 0 || s.ChargeCount >= _trap.Int(row, "MAX_COUNT"))
			{
				SendError(session, IC.IC_TrapRechargeResult, row == 0 ? ErrorCode.STRUCTURE_NOT_EXIST_DATA : ErrorCode.STRUCTURE_MAX_MAKING_SLOT);
				return;
			}
			int type = _structureType.Int(s.TypeID, "PRICE_TYPE");
			int price = _trap.Int(row, "RECHARGE");
			if (GetResource(player, type) < price)
			{
				SendError(session, IC.IC_TrapRechargeResult, NotEnough(type));
				return;
			}
			AddResource(player, type, -price);
			s.ChargeCount++;
			Log("session " + session.ID + ": recharge " + srl + " to " + s.ChargeCount);

			OutPacket reply = Packets.Reply(IC.IC_TrapRechargeResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode4(type);
			reply.Encode8(GetResource(player, type));
			session.Send(reply);
		}

		//------------------------------
		// visit
		//------------------------------

		/// <summary>
		/// i32 the target's CSN → u32 error, i32 CSN, the target's user info and structures.
		/// </summary>
		void OnGetTargetUserStructure(ClientSession session, InPacket packet)
		{
			uint csn = packet.Decode4();
			PlayerState target = Players.FindByCSN(csn);
			if (session.Player == null || target == null)
			{
				SendError(session, IC.IC_GetTargetUserStructureResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			Log("session " + session.ID + ": visit " + csn);
			DateTime now = DateTime.Now;
			OutPacket reply = Packets.Reply(IC.IC_GetTargetUserStructureResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(target.CSN);
			target.EncodeUserInfo(reply, now);
			target.EncodeStructures(reply, now);
			session.Send(reply);
		}
	}
}
