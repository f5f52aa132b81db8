// Stand-in for the game server: the hero requests (sell, equip, enchant, mix, training, inn shop,
// hire, pieces), answered as the client's handlers in PacketHandler.ItemsAndHeroes.cs/TrainingDecksAndBattleStart.cs read them.
using System;
using System.Collections.Generic;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	/// <summary>
	/// A hero in training at a building (CTraining.Decodefrom).
	/// </summary>
	public class TrainingState
	{
		public long HeroSrl;
		public long StructureSrl;
		public DateTime Start;

		public void Encode(OutPacket p, DateTime now)
		{
			p.Encode8(HeroSrl);
			p.Encode8(StructureSrl);
			p.Encode8((long)(now - Start).TotalSeconds);
			Packets.EncodeDateTime(p, Start);
		}
	}

	public partial class Server
	{
		const int RT_GOLD = 2;
		const int RT_GEM = 4;
		const int RT_FIGHT_MONEY = 5;
		const int IT_ITEM_PIECE = 86;
		const int IT_HERO_PIECE = 85;

		readonly Random _heroRandom = new Random();
		DataTable _hero;
		DataTable _heroReinforcePrice;
		DataTable _heroReinforceSuccess;
		DataTable _innShop;
		DataTable _piece;

		partial void RegisterHeroes()
		{
			_hero = DataTable.Load("hero");
			_innShop = DataTable.Load("inn_shop");
			_piece = DataTable.Load("piece");
			_heroReinforcePrice = DataTable.Load("hero_reinforce_price_percent");
			_heroReinforceSuccess = DataTable.Load("hero_reinforce_success_percent");

			Handlers[CI.CI_SellHero] = OnSellHero;
			Handlers[CI.CI_HeroEquipItem] = OnHeroEquipItem;
			Handlers[CI.CI_HeroReinforce] = OnHeroReinforce;
			Handlers[CI.CI_HeroCombine] = OnHeroCombine;
			Handlers[CI.CI_HeroTraining] = OnHeroTraining;
			Handlers[CI.CI_HeroTrainingEnd] = OnHeroTrainingEnd;
			Handlers[CI.CI_UseInnShop] = OnUseInnShop;
			Handlers[CI.CI_CreateHero] = OnCreateHero;
			Handlers[CI.CI_CreateHeroPlusRequest] = OnCreateHeroPlus;
			Handlers[CI.CI_CombinePiece] = OnCombinePiece;
		}

		static HeroState FindHero(PlayerState player, long srl)
		{
			return player == null ? null : player.Heroes.Find(h => h.Srl == srl);
		}

		static ItemState FindItem(PlayerState player, long srl)
		{
			return player == null ? null : player.Items.Find(i => i.Srl == srl);
		}

		static void RemoveHero(PlayerState player, HeroState hero)
		{
			player.Heroes.Remove(hero);
			foreach (long[] deck in player.Decks)
			{
				for (int i = 0; i < deck.Length; i++)
				{
					if (deck[i] == hero.Srl)
						deck[i] = 0;
				}
			}
		}

		/// <summary>
		/// A hero kind (or an item kind) seen for the first time goes into the pictorial book: the
		/// player's album and a push to the client.
		/// </summary>
		static void AlbumHero(ClientSession session, PlayerState player, int id)
		{
			if (player.HeroAlbum.Contains(id))
				return;
			player.HeroAlbum.Add(id);
			OutPacket push = Packets.Reply(IC.IC_InsertHeroAlbum);
			push.Encode4(id);
			session.Send(push);
		}

		static void AlbumItem(ClientSession session, PlayerState player, int id)
		{
			if (player.ItemAlbum.Contains(id))
				return;
			player.ItemAlbum.Add(id);
			OutPacket push = Packets.Reply(IC.IC_InsertItemAlbum);
			push.Encode4(id);
			session.Send(push);
		}

		/// <summary>
		/// A new hero of the hero table row id, with its skill and the first soldier of its type.
		/// </summary>
		HeroState NewHero(PlayerState player, int id)
		{
			int soldierType = _hero.Int(id, "SOLDIER_TYPE");
			return player.AddHero(id, _hero.Int(id, "SKILL_ID"), 200001 + soldierType * 100);
		}

		//------------------------------
		// sell, equip
		//------------------------------

		/// <summary>
		/// u64 hero → u32 error, u64 hero, u32 resource type, u64 gold after the sale. The last hero
		/// can't be sold.
		/// </summary>
		void OnSellHero(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = FindHero(player, srl);
			OutPacket reply = Packets.Reply(IC.IC_SellHeroResult);
			if (hero == null || player.Heroes.Count <= 1)
			{
				SendError(session, IC.IC_SellHeroResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			RemoveHero(player, hero);
			player.Gold += 100 * hero.Level;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode4(RT_GOLD);
			reply.Encode8(player.Gold);
			session.Send(reply);
		}

		/// <summary>
		/// u64 hero, u64 item → u32 error, u64 hero, u32 slot, u64 item, u64 other hero, u64 other
		/// item. An item worn by another hero is swapped: that hero gets this hero's item of the slot
		/// (0: its base item).
		/// </summary>
		void OnHeroEquipItem(ClientSession session, InPacket packet)
		{
			long heroSrl = (long)packet.Decode8();
			long itemSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = FindHero(player, heroSrl);
			ItemState item = FindItem(player, itemSrl);
			int slot = (item == null || !_item.Has(item.ID)) ? -1 : _item.Int(item.ID, "SLOT_TYPE");
			OutPacket reply = Packets.Reply(IC.IC_HeroEquipItemResult);
			if (hero == null || slot < 0 || slot >= hero.EquipItem.Length)
			{
				Log("session " + session.ID + ": can't equip item " + itemSrl + " on hero " + heroSrl);
				SendError(session, IC.IC_HeroEquipItemResult, ErrorCode.SOMETHING_WRONG);
				return;
			}

			HeroState other = player.Heroes.Find(h => h != hero && h.EquipItem[slot] == itemSrl);
			long otherItem = hero.EquipItem[slot];
			hero.EquipItem[slot] = itemSrl;
			if (other != null)
				other.EquipItem[slot] = otherItem;

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(heroSrl);
			reply.Encode4(slot);
			reply.Encode8(itemSrl);
			reply.Encode8(other != null ? other.Srl : 0);
			reply.Encode8(other != null ? otherItem : 0);
			session.Send(reply);
		}

		//------------------------------
		// enchant, mix
		//------------------------------

		/// <summary>
		/// u64 base, u64 material → u32 error, u8 success, the base hero, u64 material, u32 resource
		/// type, u64 gold. The price the enchant and transcend windows show (the base's rank value
		/// times hero_reinforce_price_percent of the next step) is paid and the material used up
		/// either way; success, with the chance they show, raises the base's enchant count.
		/// </summary>
		void OnHeroReinforce(ClientSession session, InPacket packet)
		{
			long baseSrl = (long)packet.Decode8();
			long materialSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = FindHero(player, baseSrl);
			HeroState material = FindHero(player, materialSrl);
			OutPacket reply = Packets.Reply(IC.IC_HeroReinforceResult);
			if (hero == null || material == null || hero == material)
			{
				SendError(session, IC.IC_HeroReinforceResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			int price = (int)(RankValue(_hero, hero.ID, hero.Stat) * (_heroReinforcePrice.Float(hero.ReinforceCount + 1, "PRICE_PERCENT") * 0.01f));
			if (player.Gold < price)
			{
				SendError(session, IC.IC_HeroReinforceResult, ErrorCode.NOT_ENOUGH_GOLD);
				return;
			}

			int chance = ReinforceChance(_heroReinforceSuccess, hero.ReinforceCount, hero.Grade, material.Grade, hero.ID == material.ID, Fails(session, baseSrl));
			bool success = RollReinforce(session, baseSrl, chance, _heroRandom);
			player.Gold -= price;
			if (success)
				hero.ReinforceCount++;
			RemoveHero(player, material);

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1((byte)(success ? 1 : 0));
			hero.Encode(reply);
			reply.Encode8(materialSrl);
			reply.Encode4(RT_GOLD);
			reply.Encode8(player.Gold);
			session.Send(reply);
		}

		/// <summary>
		/// u64 base, u64 material → u32 error, u64 base, u64 material, the new hero, u32 resource
		/// type, u64 mana stone held after paying the 1000 HeroMixWindow shows. Both heroes are used
		/// up; the new hero, one grade up, goes into the album.
		/// </summary>
		void OnHeroCombine(ClientSession session, InPacket packet)
		{
			long baseSrl = (long)packet.Decode8();
			long materialSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = FindHero(player, baseSrl);
			HeroState material = FindHero(player, materialSrl);
			OutPacket reply = Packets.Reply(IC.IC_HeroCombineResult);
			if (hero == null || material == null || hero == material)
			{
				SendError(session, IC.IC_HeroCombineResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			const int mana = 3;
			const int price = 1000;
			if (player.ManaStone < price)
			{
				SendError(session, IC.IC_HeroCombineResult, ErrorCode.NOT_ENOUGH_MANA);
				return;
			}

			player.ManaStone -= price;
			RemoveHero(player, hero);
			RemoveHero(player, material);
			// what HeroMixWindow expects: one grade up, of the base's class (of either one's when
			// the classes differ, the question mark); a hero of that class and RANK from the table
			// if there is one, else the chosen one's own kind a grade up
			HeroState kind = _heroRandom.Next(2) == 0 || _hero.Int(hero.ID, "CLASS") == _hero.Int(material.ID, "CLASS") ? hero : material;
			byte grade = (byte)Math.Min(7, hero.Grade + 1);
			List<int> rows = new List<int>();
			foreach (int id in _hero.Keys)
			{
				if (_hero.Int(id, "CLASS") == _hero.Int(kind.ID, "CLASS") && _hero.Int(id, "RANK") == grade)
					rows.Add(id);
			}
			HeroState mixed;
			if (rows.Count > 0)
				mixed = NewHero(player, rows[_heroRandom.Next(rows.Count)]);
			else
			{
				mixed = player.AddHero(kind.ID, kind.SkillID, kind.SoldierID);
				mixed.Grade = grade;
				Array.Copy(kind.Stat, mixed.Stat, mixed.Stat.Length);
			}

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(baseSrl);
			reply.Encode8(materialSrl);
			mixed.Encode(reply);
			reply.Encode4(mana);
			reply.Encode8(player.ManaStone);
			session.Send(reply);
			AlbumHero(session, player, mixed.ID);
		}

		//------------------------------
		// training
		//------------------------------

		/// <summary>
		/// u64 hero, u64 building → u32 error, the training (CTraining).
		/// </summary>
		void OnHeroTraining(ClientSession session, InPacket packet)
		{
			long heroSrl = (long)packet.Decode8();
			long structureSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_HeroTrainingResult);
			if (FindHero(player, heroSrl) == null
				|| player.Trainings.Exists(t => t.HeroSrl == heroSrl || t.StructureSrl == structureSrl))
			{
				SendError(session, IC.IC_HeroTrainingResult, ErrorCode.SOMETHING_WRONG);
				return;
			}

			TrainingState training = new TrainingState();
			training.HeroSrl = heroSrl;
			training.StructureSrl = structureSrl;
			training.Start = DateTime.Now;
			player.Trainings.Add(training);

			reply.Encode4((int)ErrorCode.SUCCESS);
			training.Encode(reply, DateTime.Now);
			session.Send(reply);
		}

		/// <summary>
		/// u64 hero, u64 building → u32 error, the hero, u64 building (the client drops the
		/// training of that hero and that building). The hero gains what TrainingHeroPanel
		/// foresees: the building's PRODUCTION_RATE of exp per whole minute, and the levels of
		/// level.csv HERO_EXP it passes (up to 80).
		/// </summary>
		void OnHeroTrainingEnd(ClientSession session, InPacket packet)
		{
			long heroSrl = (long)packet.Decode8();
			long structureSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			HeroState hero = FindHero(player, heroSrl);
			TrainingState training = player == null ? null : player.Trainings.Find(t => t.HeroSrl == heroSrl && t.StructureSrl == structureSrl);
			OutPacket reply = Packets.Reply(IC.IC_HeroTrainingEndResult);
			if (hero == null || training == null)
			{
				SendError(session, IC.IC_HeroTrainingEndResult, ErrorCode.SOMETHING_WRONG);
				return;
			}

			player.Trainings.Remove(training);
			StructureState building = FindStructure(player, structureSrl);
			int seconds = (int)(DateTime.Now - training.Start).TotalSeconds;
			hero.Exp += seconds / 60 * (building == null ? 0 : _structure.Int(building.ID, "PRODUCTION_RATE"));
			if (_level.Int(hero.Level, "HERO_EXP") < hero.Exp)
			{
				while (hero.Level < 80)
				{
					hero.Level++;
					if (hero.Exp < _level.Int(hero.Level, "HERO_EXP"))
						break;
				}
			}

			reply.Encode4((int)ErrorCode.SUCCESS);
			hero.Encode(reply);
			reply.Encode8(structureSrl);
			session.Send(reply);
		}

		//------------------------------
		// hiring
		//------------------------------

		/// <summary>
		/// u32 inn_shop id → u32 error, the hero, u32 resource type, u64 fight money after. The row's
		/// HERO_ID for its PRICE of fight money.
		/// </summary>
		void OnUseInnShop(ClientSession session, InPacket packet)
		{
			int shopID = (int)packet.Decode4();
			PlayerState player = session.Player;
			int heroID = _innShop.Int(shopID, "HERO_ID");
			int price = _innShop.Int(shopID, "PRICE");
			OutPacket reply = Packets.Reply(IC.IC_UseInnShopResult);
			if (player == null || !_innShop.Has(shopID))
			{
				SendError(session, IC.IC_UseInnShopResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			if (player.FightMoney < price)
			{
				SendError(session, IC.IC_UseInnShopResult, ErrorCode.NOT_ENOUGH_FIGHT_MONEY);
				return;
			}

			player.FightMoney -= price;
			HeroState hero = NewHero(player, heroID);

			reply.Encode4((int)ErrorCode.SUCCESS);
			hero.Encode(reply);
			reply.Encode4(RT_FIGHT_MONEY);
			reply.Encode8(player.FightMoney);
			session.Send(reply);
			AlbumHero(session, player, heroID);
		}

		/// <summary>
		/// u8 employ type (1 resource, 2 gem) → u32 error, the hero, u32 resource type, u64 amount
		/// after, u8 gem flag, u16 create plus count. One of the inn_shop heroes, at random.
		/// </summary>
		void OnCreateHero(ClientSession session, InPacket packet)
		{
			CreateHero(session, packet.Decode1(), IC.IC_CreateHeroResult);
		}

		/// <summary>
		/// The inn's gem summon plus (no body) → as a gem summon's IC_CreateHeroResult, then u8 0:
		/// no mail of a grade's item follows (OnCreateHeroPlusResult).
		/// </summary>
		void OnCreateHeroPlus(ClientSession session, InPacket packet)
		{
			CreateHero(session, 2, IC.IC_CreateHeroPlusResult);
		}

		void CreateHero(ClientSession session, byte employType, IC replyType)
		{
			PlayerState player = session.Player;
			bool gem = employType == 2;
			int cost = gem ? 100 : 1000;
			OutPacket reply = Packets.Reply(replyType);
			if (player == null || (gem ? player.Gem : player.FightMoney) < cost)
			{
				reply.Encode4((int)(gem ? ErrorCode.NOT_ENOUGH_GEM : ErrorCode.NOT_ENOUGH_FIGHT_MONEY));
				session.Send(reply);
				return;
			}

			if (gem)
				player.Gem -= cost;
			else
				player.FightMoney -= cost;
			int heroID = _innShop.Int(1 + _heroRandom.Next(6), "HERO_ID");
			HeroState hero = NewHero(player, heroID);
			if (gem)
				player.CreatePlusCount++;

			reply.Encode4((int)ErrorCode.SUCCESS);
			hero.Encode(reply);
			reply.Encode4(gem ? RT_GEM : RT_FIGHT_MONEY);
			reply.Encode8(gem ? player.Gem : player.FightMoney);
			reply.Encode1(employType);
			reply.Encode2(player.CreatePlusCount);
			if (replyType == IC.IC_CreateHeroPlusResult)
				reply.Encode1(0);
			session.Send(reply);
			AlbumHero(session, player, heroID);
		}

		//------------------------------
		// pieces
		//------------------------------

		/// <summary>
		/// u64 piece stack → u32 error, u64 stack, u32 pieces left, u32 piece type, then the new item
		/// (blueprint) or the new hero (hero soul). REQUIRE_NUMBER pieces make the COMPLETE_ID.
		/// </summary>
		void OnCombinePiece(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			ItemState piece = FindItem(player, srl);
			int need = piece == null ? 0 : _piece.Int(piece.ID, "REQUIRE_NUMBER");
			OutPacket reply = Packets.Reply(IC.IC_CombinePieceResult);
			if (piece == null || need <= 0 || piece.Count < need)
			{
				SendError(session, IC.IC_CombinePieceResult, ErrorCode.SOMETHING_WRONG);
				return;
			}

			int type = _piece.Int(piece.ID, "ITEM_TYPE");
			int completeID = _piece.Int(piece.ID, "COMPLETE_ID");
			piece.Count -= need;
			if (piece.Count <= 0)
				player.Items.Remove(piece);

			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(srl);
			reply.Encode4(piece.Count);
			reply.Encode4(type);
			if (type == IT_ITEM_PIECE)
				FinishItem(player, completeID).Encode(reply);	// with the stats and rank the blueprint's info shows
			else if (type == IT_HERO_PIECE)
				NewHero(player, completeID).Encode(reply);
			session.Send(reply);
			if (type == IT_ITEM_PIECE)
				AlbumItem(session, player, completeID);
			else if (type == IT_HERO_PIECE)
				AlbumHero(session, player, completeID);
		}
	}
}
