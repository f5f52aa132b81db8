// Stand-in for the game server's battle part: quests and their fights, hero quests, battle history,
// rankings and battle keys.
using System;
using System.Collections.Generic;
using NetworkModule;
using Constant;
using CI = PacketProtocol.ECLIENTINTER;
using IC = PacketProtocol.EINTERCLIENT;

namespace GameServer
{
	/// <summary>
	/// One PvE battle the player fought: DecodePreData in the login, DecodeFrom on request.
	/// </summary>
	public class BattleHistoryState
	{
		public long Srl;
		public int BattleType = 3;			// BT_ADVENTURE_MELEE
		public int TitleID = 1;
		public byte StageIndex;
		public byte MaxStage = 1;
		public byte StarCount = 3;
		public DateTime ClearTime = DateTime.Now;
		public int RewardType = 2;			// BRT_GOLD
		public long RewardAmount = 100;

		// CBattleHistory.DecodePreData
		public void EncodePreData(OutPacket p)
		{
			p.Encode8(Srl);
			p.Encode4(BattleType);
		}

		// CBattleHistory.DecodeFrom
		public void Encode(OutPacket p)
		{
			p.Encode8(Srl);
			p.Encode4(TitleID);
			p.Encode4(0);					// title params
			p.Encode4(0);
			p.Encode4(1);					// npc name
			p.Encode4(1);					// npc rank
			p.Encode4(1);					// field type
			p.Encode4(1);					// field name
			p.Encode4(100001);				// hero
			p.Encode4(200201);				// soldier
			p.Encode1(StageIndex);
			p.Encode1(MaxStage);
			p.Encode1(1);				// difficulty
			p.Encode1(StarCount);
			p.Encode4(BattleType);
			p.Encode8(0);
			Packets.EncodeDateTime(p, ClearTime);
			p.Encode4(RewardType);
			p.Encode8(RewardAmount);
			p.Encode4(0);
			p.Encode8(0);
			for (int i = 1; i < Server.ResourceTypeCount; i++)
				p.Encode8(0);			// stolen food, gold, mana stone
		}
	}

	/// <summary>
	/// A player's quest or hero quest fight: started (the start reply sent), then fought once the
	/// client has loaded it, until the enemy hero is down, the clock runs out or the player gives up.
	/// </summary>
	public class QuestFightState
	{
		public long StartedQuest;			// the quest of the battle being started (0: none)
		public int StartedHeroQuest;		// the hero quest of the battle being started (0: none)
		public bool Fighting;				// a quest stage's fight is on
		public ItemState[] Items = new ItemState[2];	// the items taken into it
		public long[] Used = new long[2];				// the srls of those used up in it, by slot (0: none)
		public int EnemyHP;
		public System.Threading.Timer Clock;
	}

	/// <summary>
	/// One PvP match record (CBattlePVPMatchHistoryInfo.DecodeFrom).
	/// </summary>
	public class PVPHistoryState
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
		public bool DefenderChecked = true;	// false: the defender has not seen it yet (the alarm at entry)
		public short AttackerLevel = 1;
		public short DefenderLevel = 1;
		public long AttackerFame;			// the fames after the fight
		public long DefenderFame;
		public short DefenderFameAdd = -10;	// the defender's fame as the fight moved it (to 0 at most)
		public byte AttackerDead;			// soldiers fallen and fought, of each side
		public byte DefenderDead;
		public byte AttackerTotal;
		public byte DefenderTotal;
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
			p.Encode2((short)(AttackerWin ? 10 : -10));
			p.Encode2((short)(AttackerWin ? DefenderFameAdd : 10));
			p.Encode1((byte)(AttackerWin ? 1 : 0));
			p.Encode1(Stars);
			p.Encode8(0);
			Packets.EncodeDateTime(p, ClearTime);
			p.Encode1((byte)(DefenderChecked ? 1 : 0));
			p.Encode1(Revenge);
			p.Encode1(AttackerDead);
			p.Encode1(DefenderDead);
			p.Encode1(AttackerTotal);
			p.Encode1(DefenderTotal);
			p.Encode4(RemainTime);
		}

		// what the fight of attacker and defender, begun at start, came to: their levels and
		// fames, the soldiers each fought with and lost, the time left on its clock (BattleUI's 150 s)
		public void Fought(PlayerState attacker, PlayerState defender, int attackers, int defenders, int defendersDead, DateTime start)
		{
			AttackerLevel = attacker.Level;
			DefenderLevel = defender.Level;
			AttackerFame = attacker.Fame;
			DefenderFame = defender.Fame;
			AttackerTotal = (byte)attackers;
			DefenderTotal = (byte)defenders;
			DefenderDead = (byte)defendersDead;
			RemainTime = TimeLeft(start, ClearTime);
		}

		// the seconds left on the battle's clock (BattleUI's 150 s) of a fight from start to end
		public static int TimeLeft(DateTime start, DateTime end)
		{
			return Math.Max(0, 150 - (int)(end - start).TotalSeconds);
		}
	}

	public partial class Server
	{
		// wire sizes from the client's enums (RESOURCE_TYPE.COUNT, BATTLE_DIALOG_PARAM.MAX)
		public const int ResourceTypeCount = 4;
		const int DialogParamCount = 2;
		// shop.csv row of a battle key (BattleTypeChoiceWindow.ClickBuyBattleKeyBtn); key.csv PRICE by purchase number
		const int BattleKeyShopID = 6;
		const int MaxBattleKeys = 5;
		static readonly int[] s_keyPrice = { 0, 10, 20, 30, 40, 50 };

		partial void RegisterBattle()
		{
			Handlers[CI.CI_GetBattleInfo] = OnGetBattleInfo;
			Handlers[CI.CI_GetBattleHistory] = OnGetBattleHistory;
			Handlers[CI.CI_StartBattle] = OnStartBattle;
			Handlers[CI.CI_GetBattleReplay] = OnGetBattleReplay;
			Handlers[CI.CI_GetControlBattleReplay] = OnGetControlBattleReplay;
			Handlers[CI.CI_GetRandomPVPMatchTarget] = OnGetRandomPVPMatchTarget;
			Handlers[CI.CI_PVPSiegeTargetRemove] = OnPVPTargetRemove;
			Handlers[CI.CI_ResourceLoadComplete] = OnResourceLoadComplete;
			Handlers[CI.CI_BattleAutoRequest] = OnBattleAutoRequest;
			Handlers[CI.CI_BattleGiveUp] = OnBattleGiveUp;
			Handlers[CI.CI_StartSearchBattle] = OnStartSearchBattle;
			Handlers[CI.CI_BattleUseSkill] = OnBattleUseSkill;
			Handlers[CI.CI_BattleActorStart] = OnBattleActorStart;
			Handlers[CI.CI_BattleUseItem] = OnBattleUseItem;
			Handlers[CI.CI_BattleRenewal] = OnBattleRenewal;
			Handlers[CI.CI_BattleSavedFormationIDRequest] = OnBattleSavedFormationID;
			Handlers[CI.CI_BattleSavedItemSlotRequest] = OnBattleSavedItemSlot;
			Handlers[CI.CI_GetRanking] = delegate(ClientSession s, InPacket p) { OnGetRanking(s, p, IC.IC_GetRankingResult); };
			Handlers[CI.CI_GetControlRanking] = delegate(ClientSession s, InPacket p) { OnGetRanking(s, p, IC.IC_GetControlRankingResult); };
			RequestHandler shop;
			if (Handlers.TryGetValue(CI.CI_UseShop, out shop))
				_otherShop = shop;
			Handlers[CI.CI_UseShop] = OnUseShopBattleKey;
		}

		RequestHandler _otherShop;

		//------------------------------
		// quests
		//------------------------------

		/// <summary>
		/// → u32 error, u32 count, BattleInfo (header, then its stages). One quest of one melee stage
		/// against one enemy hero.
		/// </summary>
		void OnGetBattleInfo(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_GetBattleInfoResult);
			if (player == null)
			{
				SendError(session, IC.IC_GetBattleInfoResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(1);
			EncodeQuest(reply, player);
			session.Send(reply);
		}

		/// <summary>
		/// u64 quest srl: the player gives the quest up for a new one at 500 gold a lord level
		/// (QuestInfoSubWindow) → u32 error, u64 the gold left, BattleInfo: the quest from its first stage.
		/// </summary>
		void OnBattleRenewal(ClientSession session, InPacket packet)
		{
			long questSrl = (long)packet.Decode8();
			PlayerState player = session.Player;
			if (player == null || questSrl != QuestSrl)
			{
				SendError(session, IC.IC_BattleRenewalResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			long cost = player.Level * 500;
			if (player.Gold < cost)
			{
				SendError(session, IC.IC_BattleRenewalResult, ErrorCode.NOT_ENOUGH_GOLD);
				return;
			}
			player.Gold -= cost;
			OutPacket reply = Packets.Reply(IC.IC_BattleRenewalResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(player.Gold);
			EncodeQuest(reply, player);
			session.Send(reply);
		}

		/// <summary>
		/// u32 formation: the match window's formation is kept → u32 error, u32 formation.
		/// </summary>
		void OnBattleSavedFormationID(ClientSession session, InPacket packet)
		{
			int formation = (int)packet.Decode4();
			PlayerState player = session.Player;
			if (player == null)
			{
				SendError(session, IC.IC_BattleSavedFormationIDResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			player.SavedFormation = formation;
			OutPacket reply = Packets.Reply(IC.IC_BattleSavedFormationIDResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(formation);
			session.Send(reply);
		}

		/// <summary>
		/// u8 slot, u64 item srl (0: empty): the match window's item pick is kept → u32 error, u8
		/// slot, u64 srl. An item the player does not hold is refused.
		/// </summary>
		void OnBattleSavedItemSlot(ClientSession session, InPacket packet)
		{
			byte slot = packet.Decode1();
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			if (player == null || slot >= player.SavedItemSlots.Length || (srl != 0 && !player.Items.Exists(delegate(ItemState i) { return i.Srl == srl; })))
			{
				SendError(session, IC.IC_BattleSavedItemSlotResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			player.SavedItemSlots[slot] = srl;
			OutPacket reply = Packets.Reply(IC.IC_BattleSavedItemSlotResult);
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode1(slot);
			reply.Encode8(srl);
			session.Send(reply);
		}

		public const long QuestSrl = 7001;
		public const long StageGold = 100, QuestGold = 500;		// the rewards of its one stage and of the quest
		public const long EnemyHeroSrl = 7101;

		static void EncodeQuest(OutPacket p, PlayerState player)
		{
			// BattleInfo.Decodefrom
			p.Encode8(QuestSrl);
			p.Encode4(1);					// race
			p.Encode4(2);					// reward: gold
			p.Encode8(QuestGold);
			p.Encode4(1);					// title (DATA_battle_title)
			p.Encode4(0);
			p.Encode4(0);
			p.Encode4(1);					// npc name, rank, field type, field name
			p.Encode4(1);
			p.Encode4(1);
			p.Encode4(1);
			p.Encode4(100001);				// hero, soldier
			p.Encode4(200201);
			p.Encode4(0);					// current stage index
			p.Encode4(1);					// stages

			// BattleStageInfo.Decodefrom
			p.Encode4(0);					// index
			p.Encode4(3);					// BT_ADVENTURE_MELEE
			p.Encode4(1);					// BD_VERY_EASY
			p.Encode4(1);					// battle map (DATA_battle_map)
			for (int i = 0; i < 3; i++)
			{
				// CDialogManager.DecodeFrom
				p.Encode4(i);
				p.Encode4(1);				// dialogue (DATA_battle_dialogue)
				for (int j = 0; j < DialogParamCount; j++)
					p.Encode4(0);
				for (int j = 0; j < 6; j++)
					p.Encode4(1);
			}
			p.Encode4(2);					// stage reward: gold
			p.Encode8(StageGold);
			p.Encode4(1);					// formation
			p.Encode4(1);					// enemy heroes
			EnemyHero().Encode(p);
			p.Encode4(1);					// enemy hero formation slots
			p.Encode8(EnemyHeroSrl);
			p.Encode4(0);
			p.Encode1(1);				// enemy hero positions
			p.Encode8(EnemyHeroSrl);
			p.EncodeFloat(10.0f);
			p.EncodeFloat(20.0f);
			p.Encode1(0);				// enemy structures
			p.Encode2(0);			// structure slot
			p.Encode2(1);			// castle level
			for (int i = 1; i < ResourceTypeCount; i++)
				p.Encode8(100);
		}

		static HeroState EnemyHero()
		{
			HeroState h = new HeroState();
			h.Srl = EnemyHeroSrl;
			h.ID = 100002;
			h.SkillID = 1020;
			h.SoldierID = 200501;
			return h;
		}

		//------------------------------
		// a quest battle
		//------------------------------

		const long RoomSrl = 8001;
		// a quest stage's clock (BattleUI: 150 s for all but a siege) and what a skill takes off the enemy hero
		const int QuestFightSeconds = 150;
		const int SkillDamage = 30;

		/// <summary>
		/// u64 quest srl, u32 formation, 12 u16 positions, 2 u64 item srls → u32 error, CCombatRoom:
		/// the heroes of the player's current deck against the quest's enemy hero. No key left:
		/// BATTLE_SEARCH_KEY_IS_EMPTY.
		/// </summary>
		void OnStartBattle(ClientSession session, InPacket packet)
		{
			long questSrl = (long)packet.Decode8();
			int formation = (int)packet.Decode4();
			for (int i = 0; i < 12; i++)
				packet.Decode2();
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_StartBattleResult);
			if (player == null || questSrl != QuestSrl)
			{
				SendError(session, IC.IC_StartBattleResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			if (player.EntryTicketCount <= 0)
			{
				SendError(session, IC.IC_StartBattleResult, ErrorCode.BATTLE_SEARCH_KEY_IS_EMPTY);
				return;
			}
			ItemState[] items = player.QuestFight.Items;
			for (int i = 0; i < items.Length; i++)
			{
				long itemSrl = (long)packet.Decode8();
				items[i] = itemSrl == 0 ? null : player.Items.Find(delegate(ItemState item) { return item.Srl == itemSrl; });
				player.QuestFight.Used[i] = 0;
			}
			player.QuestFight.StartedQuest = questSrl;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(RoomSrl);
			reply.Encode8(questSrl);
			reply.Encode4(0);						// stage index

			List<HeroState> deck = DeckHeroes(player);
			reply.Encode4(deck.Count);
			for (int g = 0; g < deck.Count; g++)
				EncodeCombatUnit(reply, player.CSN, deck[g].Srl, (short)(g + 1), deck[g].ID, (byte)g, 0, deck[g].SkillID, (short)(g * 20), 0);
			HeroState enemy = EnemyHero();
			reply.Encode4(1);
			EncodeCombatUnit(reply, 0, enemy.Srl, 101, enemy.ID, 0, 1, enemy.SkillID, 100, 200);
			foreach (ItemState item in items)
			{
				reply.Encode1((byte)(item == null ? 0 : 1));	// the items taken along
				if (item != null)
					item.Encode(reply);
			}
			reply.Encode1(0);				// no remote corps' items
			reply.Encode1(0);
			for (int i = 1; i < ResourceTypeCount; i++)
				reply.Encode8(0);
			session.Send(reply);
		}

		// CCombatUnit.Decodefrom: a hero unit (positions in tenths)
		static void EncodeCombatUnit(OutPacket p, uint csn, long originSrl, short unitSrl, int dataID, byte group, byte ally, int skillID, short x, short z)
		{
			EncodeCombatUnit(p, csn, originSrl, unitSrl, dataID, group, ally, skillID, x, z, 1);
		}

		// a hero unit, or (hero 0) the unit an item summons
		static void EncodeCombatUnit(OutPacket p, uint csn, long originSrl, short unitSrl, int dataID, byte group, byte ally, int skillID, short x, short z, byte hero)
		{
			p.Encode4(csn);
			p.Encode8(originSrl);
			p.Encode2(unitSrl);
			p.Encode1(0);					// not a structure
			p.Encode1(hero);					// a hero or not
			p.Encode1(ally);
			p.Encode1(0);					// not a siege unit
			p.Encode4(dataID);
			p.Encode1(group);
			p.Encode2(0);				// group index: the hero leads its group
			p.Encode1(1);					// level
			p.Encode1(0);					// rank
			p.Encode4(skillID);
			p.Encode1(0);					// soldiers
			p.Encode1(0);
			p.Encode2(x);
			p.Encode2(z);
			p.Encode1(0);					// siege direction
			int[] stat = { 100, 10, 5, 5, 10 };	// STAT_TYPE: HP, ATK, DEF, DEX, MOVE_SPEED
			for (int i = 0; i < stat.Length; i++)
				p.Encode4(stat[i]);
			for (int i = 0; i < 4; i++)
				p.Encode4(0);					// equipment (EQUIP_PART.MAX)
			p.Encode1(0);					// pvp resource
			p.Encode4(0);
		}

		/// <summary>
		/// The opening of a quest stage's fight, in the packets BattlePacketManager reads: the enemy
		/// group comes onto the field, the player's first hero runs at it and strikes it (HP 100 → 40).
		/// </summary>
		static void SendQuestFightOpening(ClientSession session)
		{
			OutPacket spawn = Packets.Reply(IC.IC_BattleSpawnGroup);
			spawn.Encode1(1);					// the enemy side
			spawn.Encode1(0);					// its group 0
			spawn.Encode1(0);					// no extra units
			session.Send(spawn);

			OutPacket move = Packets.Reply(IC.IC_BattleActorMove);
			move.Encode1(1);
			move.Encode1(0);					// the player's side
			move.Encode2(1);					// its first hero
			move.Encode1(2);					// CAMM_MOVE_ATTACK
			move.Encode2(0);					// from (tenths)
			move.Encode2(0);
			move.Encode2(90);				// to the enemy
			move.Encode2(190);
			session.Send(move);

			SendStrike(session, 40);
		}

		// the player's first hero strikes the enemy hero, which is left with hp (the strike kept in
		// record, if any)
		static void SendStrike(ClientSession session, int hp, List<OutPacket> record = null)
		{
			OutPacket attack = Packets.Reply(IC.IC_BattleUnitCombat);
			attack.Encode1(1);
			attack.Encode1(0);				// UCM_ATTACK
			attack.Encode1(0);				// attack type
			attack.Encode1(0);				// the attacker: the player's first hero
			attack.Encode2(1);
			attack.Encode2(90);
			attack.Encode2(190);
			attack.Encode1(1);				// the target: the enemy hero
			attack.Encode2(101);
			attack.Encode2(100);
			attack.Encode2(200);
			SendRecorded(session, attack, record);

			OutPacket damage = Packets.Reply(IC.IC_BattleUnitStateUpdate);
			damage.Encode1(1);
			damage.Encode1(0);				// COMBAT_UNIT_STATE_UPDATE_DAMAGE
			damage.Encode1(1);				// the enemy hero
			damage.Encode2(101);
			damage.Encode4(0);						// by no skill
			damage.Encode1(0);				// attack type
			damage.Encode4(hp);						// hp left
			damage.Encode1(0);				// no damage motion
			damage.Encode2(100);
			damage.Encode2(200);
			damage.Encode2(1);				// the attacker
			SendRecorded(session, damage, record);
		}

		/// <summary>
		/// u32 attacker csn: the client has loaded the battle. IC_DoCombatPlaying (room srl) starts it
		/// and the fight opens; it goes on until the enemy hero is down (by skills or the auto
		/// battle), the clock runs out or the player gives up.
		/// </summary>
		void OnResourceLoadComplete(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			if (player != null && FightPvP(session, player))
				return;
			if (player != null && player.QuestFight.StartedHeroQuest != 0)
			{
				FightHeroQuest(session, player);
				return;
			}
			if (player == null)
				return;
			QuestFightState fight = player.QuestFight;
			lock (fight)
			{
				if (fight.StartedQuest == 0)
					return;
				EndQuestFight(player);				// a fight left unfinished (and its clock) is over
				fight.StartedQuest = 0;
				fight.Fighting = true;
				fight.EnemyHP = 40;
				OutPacket playing = Packets.Reply(IC.IC_DoCombatPlaying);
				playing.Encode8(RoomSrl);
				session.Send(playing);
				SendQuestFightOpening(session);
				// the clock out: the enemy still stands, the fight is lost
				fight.Clock = new System.Threading.Timer(delegate(object o)
				{
					if (EndQuestFight(player))
						session.Send(QuestEnd(player, 1, 0));	// CES_LOSE, no stars
				}, null, QuestFightSeconds * 1000, System.Threading.Timeout.Infinite);
			}
		}

		// the quest stage's fight is over (false: it was not on)
		static bool EndQuestFight(PlayerState player)
		{
			QuestFightState fight = player.QuestFight;
			lock (fight)
			{
				if (!fight.Fighting)
					return false;
				fight.Fighting = false;
				if (fight.Clock != null)
					fight.Clock.Dispose();
				fight.Clock = null;
				return true;
			}
		}

		/// <summary>
		/// u32 unit srl, u32 csn: the player sets the group of its hero going (its first skill tap) →
		/// IC_BattleGroupStart: u8 count, per group u8 side, u8 group (the hero of unit srl 1 + g, or
		/// a live match's defender's 101 + g, leads group g).
		/// </summary>
		void OnBattleActorStart(ClientSession session, InPacket packet)
		{
			int unit = (int)packet.Decode4();
			OutPacket start = Packets.Reply(IC.IC_BattleGroupStart);
			start.Encode1(1);
			start.Encode1((byte)(unit > 100 ? 1 : 0));
			start.Encode1((byte)((unit - 1) % 100));
			session.Send(start);
		}

		/// <summary>
		/// u32 unit srl, float x, z, u8 auto, u32 csn: a hero of the player's deck uses its skill in a
		/// quest stage's fight. IC_BattleUseSkill (the player's side, the unit, success, the skill's
		/// cool time in ms, the skill id, the spot, a unit skill) and the skill strikes the enemy
		/// hero (30 of its HP); struck down, the fight is won.
		/// </summary>
		void OnBattleUseSkill(ClientSession session, InPacket packet)
		{
			int unit = (int)packet.Decode4();
			float x = packet.DecodeFloat();
			float z = packet.DecodeFloat();
			PlayerState player = session.Player;
			List<HeroState> deck = player == null ? new List<HeroState>() : DeckHeroes(player);
			if (player == null || !player.QuestFight.Fighting || unit < 1 || unit > deck.Count)
				return;
			int skill = deck[unit - 1].SkillID;
			int hp;
			lock (player.QuestFight)
				hp = player.QuestFight.EnemyHP = Math.Max(0, player.QuestFight.EnemyHP - SkillDamage);
			OutPacket use = Packets.Reply(IC.IC_BattleUseSkill);
			use.Encode1(0);					// the player's side
			use.Encode2((short)unit);
			use.Encode4((int)ErrorCode.SUCCESS);
			use.Encode4(20000);						// cool time (skill.csv COOL_TIME 20 s)
			use.Encode4(skill);
			use.Encode2((short)(x * 10));
			use.Encode2((short)(z * 10));
			use.Encode1(0);					// a unit's skill
			use.Encode1(0);
			session.Send(use);

			OutPacket damage = Packets.Reply(IC.IC_BattleUnitStateUpdate);
			damage.Encode1(1);
			damage.Encode1(0);				// COMBAT_UNIT_STATE_UPDATE_DAMAGE
			damage.Encode1(1);				// the enemy hero
			damage.Encode2(101);
			damage.Encode4(skill);					// by the skill
			damage.Encode1(0);				// attack type
			damage.Encode4(hp);						// hp left
			damage.Encode1(1);				// damage motion
			damage.Encode2(100);
			damage.Encode2(200);
			damage.Encode2((short)unit);			// the attacker
			session.Send(damage);
			if (hp == 0 && EndQuestFight(player))
			{
				SendDeaths(session, 1, 101, 100);	// the enemy hero
				SendQuestWin(session, player);
			}
		}

		/// <summary>
		/// u8 slot, float x, z, u32 csn: the item taken along in that slot is used in a quest stage's
		/// fight: one of it is spent; a summoning item (consume_item ITEM_TYPE 82) brings its unit
		/// onto the field at the spot (IC_BattleSpawnUnit, CCombatUnit: the player's side, unit srl
		/// 51 + slot), any other casts its skill there (IC_BattleUseSkill: an item's skill, the slot).
		/// </summary>
		void OnBattleUseItem(ClientSession session, InPacket packet)
		{
			int slot = packet.Decode1();
			float x = packet.DecodeFloat();
			float z = packet.DecodeFloat();
			PlayerState player = session.Player;
			ItemState[] items = player == null ? null : player.QuestFight.Items;
			if (items == null || !player.QuestFight.Fighting || slot >= items.Length || items[slot] == null)
				return;
			ItemState item = items[slot];
			items[slot] = null;
			player.QuestFight.Used[slot] = item.Srl;
			if (--item.Count <= 0)
				player.Items.Remove(item);
			if (_consumeItem.Int(item.ID, "ITEM_TYPE") == 82)
			{
				OutPacket spawn = Packets.Reply(IC.IC_BattleSpawnUnit);
				EncodeCombatUnit(spawn, player.CSN, item.Srl, (short)(51 + slot), item.ID, 0, 0, 0, (short)(x * 10), (short)(z * 10), 0);
				session.Send(spawn);
				return;
			}
			OutPacket use = Packets.Reply(IC.IC_BattleUseSkill);
			use.Encode1(0);					// the player's side
			use.Encode2(0);
			use.Encode4((int)ErrorCode.SUCCESS);
			use.Encode4(0);							// no cool time
			use.Encode4(_consumeItem.Int(item.ID, "SKILL"));
			use.Encode2((short)(x * 10));
			use.Encode2((short)(z * 10));
			use.Encode1(1);					// an item's skill
			use.Encode1((byte)slot);
			session.Send(use);
		}

		/// <summary>
		/// u8 on: IC_BattleAutoResult (the player's side, on). Switched on in a quest stage's fight,
		/// the auto battle finishes it: the enemy hero is struck down and the fight is won.
		/// </summary>
		void OnBattleAutoRequest(ClientSession session, InPacket packet)
		{
			byte on = packet.Decode1();
			PlayerState player = session.Player;
			if (player == null)
				return;
			OutPacket auto = Packets.Reply(IC.IC_BattleAutoResult);
			auto.Encode1(0);					// the player's side
			auto.Encode1(on);
			session.Send(auto);
			if (on != 1 || !EndQuestFight(player))
				return;
			SendStrike(session, 0);
			SendDeaths(session, 1, 101, 100);		// the enemy hero
			SendQuestWin(session, player);
		}

		/// <summary>
		/// The quest stage's fight is won: IC_BattleEnd reports the win: its one stage, the last, done,
		/// the quest's reward (as the quest board shows it), the gold of the stage and the quest and a
		/// battle history record; the battle key it spent follows (IC_UpdateEntryKeyCount). It counts
		/// for the daily quest.
		/// </summary>
		void SendQuestWin(ClientSession session, PlayerState player)
		{
			player.EntryTicketCount--;
			long reward = StageGold + QuestGold;
			player.Gold += reward;
			BattleHistoryState history = new BattleHistoryState();
			history.Srl = player.NextSrl();
			history.RewardAmount = reward;
			player.BattleHistories.Add(history);

			OutPacket end = QuestEnd(player, 0, 3);			// CES_WIN, three stars
			end.Encode8(QuestSrl);
			end.Encode4(1);							// the quest's next stage
			end.Encode1(1);					// the quest's reward: BRT_GOLD, its amount
			end.Encode1(2);
			end.Encode8(QuestGold);
			end.Encode8(0);					// gained food, gold, mana stone
			end.Encode8(reward);
			end.Encode8(0);
			history.Encode(end);
			end.Encode8(player.Food);				// totals
			end.Encode8(player.Gold);
			end.Encode8(player.ManaStone);
			session.Send(end);
			SendKeyCount(session, player);
			CountDailyQuest(player, 2);
		}

		// IC_UpdateEntryKeyCount: u32 keys held, u64 timer, date
		static void SendKeyCount(ClientSession session, PlayerState player)
		{
			OutPacket keys = Packets.Reply(IC.IC_UpdateEntryKeyCount);
			keys.Encode4(player.EntryTicketCount);
			keys.Encode8(0);
			Packets.EncodeDateTime(keys, DateTime.Now);
			session.Send(keys);
		}

		// IC_BattleEnd's head: u32 error, u8 COMBAT_END_STATE, u8 stars, the key timer's date, nothing
		// opened, the items used up in the fight (one each, by slot), each deck hero's soldiers fallen, the
		// deck's heroes as they came out (the reward's level-up tab lists them; a win's part follows)
		static OutPacket QuestEnd(PlayerState player, byte state, byte stars)
		{
			OutPacket end = Packets.Reply(IC.IC_BattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode1(state);
			end.Encode1(stars);
			Packets.EncodeDateTime(end, DateTime.Now);
			end.Encode1(0);
			end.Encode8(0);
			end.Encode8(player.QuestFight.Used[0]);
			end.Encode8(player.QuestFight.Used[1]);
			List<HeroState> deck = DeckHeroes(player);
			end.Encode1((byte)deck.Count);
			foreach (HeroState h in deck)
			{
				end.Encode8(h.Srl);
				end.Encode1(0);	// fallen (OnGameEnd shows the rest as left): the stand-in's fight takes none
			}
			EncodeFightHeroes(end, player, true);
			return end;
		}

		/// <summary>
		/// The player gives a quest stage's fight up: IC_BattleEnd reports the loss (no stage done,
		/// no reward, no key spent).
		/// </summary>
		void OnBattleGiveUp(ClientSession session, InPacket packet)
		{
			if (session.Player == null || !EndQuestFight(session.Player))
				return;
			session.Send(QuestEnd(session.Player, 1, 0));	// CES_LOSE, no stars
		}

		//------------------------------
		// a hero quest battle
		//------------------------------

		/// <summary>
		/// u32 hero quest (herostage ID), u32 formation, 12 u16 positions, item srls → u32 error,
		/// the battle keys (u32 count, u64 timer, date, u32 used), CCombatRoom: the deck's heroes,
		/// placed by the formation sent, against the quest's enemy hero where the start window shows
		/// it (formation 1; Server.Live.cs), facing each other (a duel). A quest above the unlocked
		/// one is refused, as is a start with no key left (BATTLE_SEARCH_KEY_IS_EMPTY).
		/// </summary>
		void OnStartSearchBattle(ClientSession session, InPacket packet)
		{
			int quest = (int)packet.Decode4();
			int formation = (int)packet.Decode4();
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_StartSearchBattleResult);
			if (player == null || quest < 1 || quest > player.UnlockStageNum)
			{
				SendError(session, IC.IC_StartSearchBattleResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			if (player.EntryTicketCount <= 0)
			{
				SendError(session, IC.IC_StartSearchBattleResult, ErrorCode.BATTLE_SEARCH_KEY_IS_EMPTY);
				return;
			}
			player.QuestFight.StartedHeroQuest = quest;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(player.EntryTicketCount);
			reply.Encode8(0);
			Packets.EncodeDateTime(reply, DateTime.Now);
			reply.Encode4(0);

			reply.Encode8(RoomSrl);
			reply.Encode8(quest);
			reply.Encode4(0);						// stage index
			EncodeSide(reply, player, DeckHeroes(player), formation, null, true);
			EncodeSide(reply, new PlayerState(null, 0, null), new List<HeroState> { EnemyHero() }, 1, null, false);	// the quest's: no player's (csn 0)
			for (int i = 0; i < 4; i++)
				reply.Encode1(0);				// no usable items
			for (int i = 1; i < ResourceTypeCount; i++)
				reply.Encode8(0);
			session.Send(reply);
		}

		/// <summary>
		/// The hero quest's fight, once the client has loaded it: IC_DoCombatPlaying, the first hero
		/// strikes the enemy hero down, and IC_SearchBattleEnd reports the win: the deck's heroes
		/// (the result counts their soldiers), a battle key spent, the next hero quest unlocked.
		/// </summary>
		void FightHeroQuest(ClientSession session, PlayerState player)
		{
			int quest = player.QuestFight.StartedHeroQuest;
			player.QuestFight.StartedHeroQuest = 0;
			OutPacket playing = Packets.Reply(IC.IC_DoCombatPlaying);
			playing.Encode8(RoomSrl);
			session.Send(playing);
			SendStrike(session, 0);
			SendDeaths(session, 1, 101, 100);		// the enemy hero

			player.EntryTicketCount--;
			if (quest == player.UnlockStageNum)
				player.UnlockStageNum++;
			OutPacket end = Packets.Reply(IC.IC_SearchBattleEnd);
			end.Encode4((int)ErrorCode.SUCCESS);
			end.Encode1(0);					// CES_WIN
			end.Encode1(3);					// three stars
			end.Encode2(player.Level);
			end.Encode8(player.Exp);
			end.Encode4(player.UnlockStageNum);
			end.Encode4(0);							// no item won
			end.Encode8(0);					// no item used up
			end.Encode8(0);
			EncodeFightHeroes(end, player, true);	// the deck's heroes as they came out (none fell)
			end.Encode4(player.EntryTicketCount);
			end.Encode8(0);
			Packets.EncodeDateTime(end, DateTime.Now);
			session.Send(end);
			CountDailyQuest(player, 2);
		}

		//------------------------------
		// history
		//------------------------------

		/// <summary>
		/// u64 history srl → u32 error, CBattleHistory.
		/// </summary>
		void OnGetBattleHistory(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			BattleHistoryState found = null;
			if (player != null)
			{
				foreach (BattleHistoryState h in player.BattleHistories)
				{
					if (h.Srl == srl)
						found = h;
				}
			}
			OutPacket reply = Packets.Reply(IC.IC_GetBattleHistoryResult);
			if (found == null)
			{
				reply.Encode4((int)ErrorCode.SOMETHING_WRONG);
			}
			else
			{
				reply.Encode4((int)ErrorCode.SUCCESS);
				found.Encode(reply);
			}
			session.Send(reply);
		}

		//------------------------------
		// pvp match
		//------------------------------

		/// <summary>
		/// → u32 error, u64 food paid (20 a lord level), the target (UserInfo.DecodeFromForPVP, its
		/// deck, heroes and items, u16 castle level, u32 battle map), u16 target rank, u16 own rank,
		/// u16 rank points for a win and a loss. The target is another player with heroes in its deck, picked at
		/// random (another than the one shown before, where there is another), kept for the match's start.
		/// </summary>
		void OnGetRandomPVPMatchTarget(ClientSession session, InPacket packet)
		{
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_GetRandomPVPMatchTargetResult);
			PlayerState target = player == null ? null : RandomOther(session, player, delegate(PlayerState p) { return DeckHeroes(p).Count > 0; });
			long cost = player == null ? 0 : SearchCost(player);
			if (target == null || player.Food < cost)
			{
				SendError(session, IC.IC_GetRandomPVPMatchTargetResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			player.Food -= cost;
			lock (_pvpTargets)
				_pvpTargets[session] = target;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(cost);
			reply.Encode4(target.CSN);
			reply.EncodeStr(target.Name);
			reply.Encode2(target.Level);
			reply.Encode8(target.Fame);
			reply.Encode8(target.Food);
			reply.Encode8(target.Gold);
			reply.Encode8(target.ManaStone);
			reply.Encode8(0);					// no shield
			EncodePvPDeck(reply, target);
			reply.Encode2(1);				// castle level
			reply.Encode4(1);						// battle map (DATA_battle_map)
			reply.Encode2(1);				// ranks
			reply.Encode2(2);
			reply.Encode2(10);				// rank points for a win, a loss
			reply.Encode2(-10);
			session.Send(reply);
		}

		/// <summary>
		/// The attacker retreats from the target before the fight: → u32 error.
		/// </summary>
		void OnPVPTargetRemove(ClientSession session, InPacket packet)
		{
			OutPacket reply = Packets.Reply(IC.IC_PVPSiegeTargetRemoveResult);
			reply.Encode4((int)(session.Player == null ? ErrorCode.SOMETHING_WRONG : ErrorCode.SUCCESS));
			session.Send(reply);
		}

		//------------------------------
		// replays
		//------------------------------

		/// <summary>
		/// u64 history srl, u8 kind (1: a siege), u8 side (1: the player's attack) → u32 error, the
		/// recorded battle as ReplayPacketSaveTransfer.DataLoading reads it: u64 time, u8 siege, u8
		/// range, u32 record count, u32 target csn, u32 user csn, both names, u32 map, u32 server
		/// and packet versions, then records of u16 delay (x100 ms), u16 IC type, body: the packets
		/// the fight sent, in order (its start with the two sides, then the fight), and the end in
		/// the replay's form (ReplayPacketPVPMatchEnd, ReplayPacketPVPSiegeEnd).
		/// </summary>
		void OnGetBattleReplay(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			bool siege = packet.Decode1() == 1;
			packet.Decode1();
			PlayerState player = session.Player;
			PVPHistoryState match = null;
			PVPSiegeHistoryState siegeRecord = null;
			if (player != null && !siege)
				match = FindReplayRecord(srl, player.PVPMatchAttacks, player.PVPMatchDefenses);
			if (player != null && siege)
				siegeRecord = player.PVPSiegeAttacks.Find(h => h.Srl == srl) ?? player.PVPSiegeDefenses.Find(h => h.Srl == srl);
			OutPacket reply = Packets.Reply(IC.IC_GetBattleReplayResult);
			if (match == null && siegeRecord == null)
			{
				SendError(session, IC.IC_GetBattleReplayResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			reply.Encode4((int)ErrorCode.SUCCESS);
			if (siege)
			{
				reply.Encode8(siegeRecord.ClearTime.Ticks);
				reply.Encode1(1);					// a siege
				reply.Encode1(0);
				reply.Encode4(siegeRecord.Record.Count + 1);
				EncodeReplayHead(reply, siegeRecord.DefenderCSN, siegeRecord.AttackerCSN, siegeRecord.AttackerName, siegeRecord.DefenderName, SiegeMap);
				reply = EncodeReplayRecords(reply, siegeRecord.Record);
				reply.Encode2(0);				// and the end
				reply.Encode2((ushort)IC.IC_PVPSiegeBattleEnd);
				reply.Encode4(siegeRecord.AttackerWin ? siegeRecord.DefenderCSN : siegeRecord.AttackerCSN);
				reply.Encode4(siegeRecord.AttackerWin ? 0 : 1);
				EncodeReplayFames(reply, siegeRecord.AttackerWin);
				reply.Encode1((byte)(siegeRecord.AttackerWin ? 0 : 1));	// COMBAT_END_STATE
				reply.Encode1(siegeRecord.Stars);
				reply.Encode2((short)(siegeRecord.AttackerWin ? PvPWinFightMoney : 0));
				reply.Encode1(0);					// dead (none fall in the stand-in's siege) and total counts of the attacker
				reply.Encode1(siegeRecord.AttackerTotal);
				reply.Encode2((short)siegeRecord.RemainTime);
				for (int i = 1; i < ResourceTypeCount; i++)
					reply.Encode4((int)siegeRecord.Stolen[i]);
				for (int i = 1; i < ResourceTypeCount; i++)
					reply.Encode4(0);					// bonus
				session.Send(reply);
				return;
			}
			reply.Encode8(match.ClearTime.Ticks);
			reply.Encode1(0);					// a match, not a siege
			reply.Encode1(0);
			reply.Encode4(match.Record.Count + 1);
			EncodeReplayHead(reply, match.DefenderCSN, match.AttackerCSN, match.AttackerName, match.DefenderName, 1);
			reply = EncodeReplayRecords(reply, match.Record);
			reply.Encode2(0);				// and the end
			reply.Encode2((ushort)IC.IC_PVPMatchBattleEnd);
			reply.Encode4(match.AttackerWin ? match.DefenderCSN : match.AttackerCSN);
			reply.Encode4(match.AttackerWin ? 0 : 1);
			EncodeReplayMatchEnd(reply, match, match.AttackerWin, PvPWinFightMoney);
			session.Send(reply);
		}

		/// <summary>
		/// u64 srl of a live match in the history → u32 error, the recorded match as
		/// ReplayPacketSaveTransfer.DataLoading reads a control replay: u64 time, u32 league point
		/// (0: none), u32 the attacker's csn (the replay's attacker), u32 the defender's, both names,
		/// u32 map, u32 server and packet versions, then records: the packets the match sent (its
		/// start: u32 error, u32 the attacker's csn, CCombatRoom; then the fight) and the end
		/// (ReplayPacketPVPControlMatchEnd).
		/// </summary>
		void OnGetControlBattleReplay(ClientSession session, InPacket packet)
		{
			long srl = (long)packet.Decode8();
			PlayerState player = session.Player;
			PVPHistoryState match = player == null ? null : FindReplayRecord(srl, player.PVPControlMatches, null);
			OutPacket reply = Packets.Reply(IC.IC_GetControlBattleReplayResult);
			if (match == null)
			{
				SendError(session, IC.IC_GetControlBattleReplayResult, ErrorCode.SOMETHING_WRONG);
				return;
			}
			bool attacked = match.AttackerCSN == player.CSN;
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode8(match.ClearTime.Ticks);
			reply.Encode4(1);						// league point
			EncodeReplayHead(reply, match.AttackerCSN, match.DefenderCSN, match.AttackerName, match.DefenderName, 1);
			reply = EncodeReplayRecords(reply, match.Record);
			reply.Encode2(0);				// and the end
			reply.Encode2((ushort)IC.IC_PVPControlMatchEnd);
			reply.Encode4(match.AttackerWin ? match.DefenderCSN : match.AttackerCSN);
			reply.Encode4(match.AttackerWin ? match.AttackerCSN : match.DefenderCSN);
			reply.Encode4(match.AttackerCSN);
			EncodeReplayMatchEnd(reply, match, match.AttackerWin == attacked, LiveWinFightMoney);
			session.Send(reply);
		}

		// the record of srl in either list (others may be null)
		static PVPHistoryState FindReplayRecord(long srl, List<PVPHistoryState> list, List<PVPHistoryState> others)
		{
			foreach (PVPHistoryState h in list)
			{
				if (h.Srl == srl)
					return h;
			}
			return others == null ? null : FindReplayRecord(srl, others, null);
		}

		// a replay's target and user csns, names, battle map (DATA_battle_map) and versions
		const int SiegeMap = 2;				// DATA_battle_map's row of the territory map a siege is fought on
		static void EncodeReplayHead(OutPacket p, uint targetCSN, uint userCSN, string userName, string enemyName, int map)
		{
			p.Encode4(targetCSN);
			p.Encode4(userCSN);
			p.EncodeStr(userName);
			p.EncodeStr(enemyName);
			p.Encode4(map);
			p.Encode4(1);
			p.Encode4(1);
		}

		// the packets a fight sent, as replay records: each a tenth of a second after the one before
		// (the client takes one a frame), its type and body
		static OutPacket EncodeReplayRecords(OutPacket p, List<OutPacket> sent)
		{
			for (int i = 0; i < sent.Count; i++)
			{
				p.Encode2((short)i);
				p = p + sent[i];
			}
			return p;
		}

		// a replay end's fame and rank points of both sides, and the fame each gained
		static void EncodeReplayFames(OutPacket p, bool attackerWin)
		{
			p.Encode8(0);
			p.Encode8(0);
			p.Encode8(0);
			p.Encode8(0);
			p.Encode2((short)(attackerWin ? 10 : -10));
			p.Encode2((short)(attackerWin ? -10 : 10));
		}

		// the rest of a match's or live match's end record: fames, the end state (won: the
		// replay's side won), stars, the winner's fight money, the history's counts and time, bonus
		static void EncodeReplayMatchEnd(OutPacket p, PVPHistoryState match, bool won, int fightMoney)
		{
			EncodeReplayFames(p, match.AttackerWin);
			p.Encode1((byte)(won ? 0 : 1));			// COMBAT_END_STATE
			p.Encode1(match.Stars);
			p.Encode2((short)fightMoney);
			p.Encode1(match.AttackerDead);			// dead and total counts
			p.Encode1(match.DefenderDead);
			p.Encode1(match.AttackerTotal);
			p.Encode1(match.DefenderTotal);
			p.Encode2((short)match.RemainTime);
			for (int i = 1; i < ResourceTypeCount; i++)
				p.Encode4(0);						// bonus
		}

		//------------------------------
		// rankings
		//------------------------------

		/// <summary>
		/// u32 battle type (0 all, 1 match, 2 siege), u32 ranking type (0 fame, 1 this week, 2 all
		/// time) → u32 error, both back, u32 count, CPVPRanking rows. Each list is its own: the
		/// normal lists count the player's matches and sieges of the battle type, the live lists
		/// (replyType IC_GetControlRankingResult) its live matches. The fame list holds every player
		/// by fame (live: rank points); the others the players with battles in them, by the points
		/// those battles moved. Each row counts the battles of the list won and lost.
		/// </summary>
		void OnGetRanking(ClientSession session, InPacket packet, IC replyType)
		{
			int battleType = (int)packet.Decode4();
			int rankingType = (int)packet.Decode4();
			OutPacket reply = Packets.Reply(replyType);
			bool control = replyType == IC.IC_GetControlRankingResult;
			if (battleType < 0 || battleType > 2 || rankingType < 0 || rankingType > 2 || (control && battleType != 0))
			{
				reply.Encode4((int)ErrorCode.SOMETHING_WRONG);
				session.Send(reply);
				return;
			}
			DateTime since = rankingType == 1 ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
			List<PlayerState> players = new List<PlayerState>();
			Dictionary<PlayerState, int[]> rows = new Dictionary<PlayerState, int[]>();
			foreach (PlayerState p in Players.All())
			{
				int[] tally = new int[3];		// wins, losses, score
				List<PVPHistoryState> matches = new List<PVPHistoryState>();
				List<PVPSiegeHistoryState> sieges = new List<PVPSiegeHistoryState>();
				if (control)
					matches.AddRange(p.PVPControlMatches);
				if (!control && battleType != BattleTypeSiege)
				{
					matches.AddRange(p.PVPMatchAttacks);
					matches.AddRange(p.PVPMatchDefenses);
				}
				if (!control && battleType != BattleTypeMatch)
				{
					sieges.AddRange(p.PVPSiegeAttacks);
					sieges.AddRange(p.PVPSiegeDefenses);
				}
				foreach (PVPHistoryState h in matches)
				{
					if (h.ClearTime >= since)
						tally[(h.AttackerCSN == p.CSN) == h.AttackerWin ? 0 : 1]++;
				}
				foreach (PVPSiegeHistoryState h in sieges)
				{
					if (h.ClearTime >= since)
						tally[(h.AttackerCSN == p.CSN) == h.AttackerWin ? 0 : 1]++;
				}
				tally[2] = (tally[0] - tally[1]) * PvPWinFame;
				if (rankingType != 0 && tally[0] + tally[1] == 0)
					continue;
				players.Add(p);
				rows[p] = tally;
			}
			players.Sort(delegate(PlayerState a, PlayerState b)
			{
				long va = rankingType != 0 ? rows[a][2] : control ? a.RankPoint : a.Fame;
				long vb = rankingType != 0 ? rows[b][2] : control ? b.RankPoint : b.Fame;
				if (va != vb)
					return vb.CompareTo(va);
				return a.CSN.CompareTo(b.CSN);
			});
			reply.Encode4((int)ErrorCode.SUCCESS);
			reply.Encode4(battleType);
			reply.Encode4(rankingType);
			reply.Encode4(players.Count);
			for (int i = 0; i < players.Count; i++)
			{
				PlayerState p = players[i];
				int[] tally = rows[p];
				reply.Encode2((short)(i + 1));
				reply.Encode4(p.CSN);
				reply.EncodeStr(p.Name);
				reply.Encode2(p.Level);
				reply.Encode8(rankingType != 0 ? tally[2] : control ? p.RankPoint : p.Fame);
				reply.Encode8(p.Fame);
				reply.Encode8(p.RankPoint);
				reply.Encode4(tally[0]);
				reply.Encode4(tally[1]);
				reply.Encode4(battleType);
			}
			session.Send(reply);
		}

		//------------------------------
		// battle keys
		//------------------------------

		/// <summary>
		/// u32 shop id, str, str. A battle key costs the key.csv PRICE of the day's next purchase
		/// in gems, at most 5 a day and 5 held: IC_UseShopResult with the new gems, then
		/// IC_UpdateEntryKeyCount. Other products go to the shop's own handler.
		/// </summary>
		void OnUseShopBattleKey(ClientSession session, InPacket packet)
		{
			int start = packet.Position;
			int shopID = (int)packet.Decode4();
			if (shopID != BattleKeyShopID)
			{
				// the shop's handler reads the request from its start
				packet.Position = start;
				if (_otherShop != null)
					_otherShop(session, packet);
				return;
			}
			PlayerState player = session.Player;
			OutPacket reply = Packets.Reply(IC.IC_UseShopResult);
			ErrorCode err = ErrorCode.SUCCESS;
			int price = 0;
			if (player == null)
				err = ErrorCode.SOMETHING_WRONG;
			else if (player.TicketBuyingCount >= MaxBattleKeys || player.EntryTicketCount >= MaxBattleKeys)
				err = ErrorCode.SOMETHING_WRONG;
			else
			{
				price = s_keyPrice[player.TicketBuyingCount + 1];
				if (player.Gem < price)
					err = ErrorCode.NOT_ENOUGH_GEM;
			}
			reply.Encode4((int)err);
			if (err != ErrorCode.SUCCESS)
			{
				session.Send(reply);
				return;
			}
			player.Gem -= price;
			player.TicketBuyingCount++;
			player.EntryTicketCount++;
			DateTime now = DateTime.Now;
			reply.Encode4(shopID);
			reply.Encode8(price);
			reply.Encode8(0);			// shield time: none
			Packets.EncodeDateTime(reply, now);
			reply.Encode8(player.Food);
			reply.Encode8(player.Gold);
			reply.Encode8(player.ManaStone);
			reply.Encode8(player.Gem);
			reply.Encode1(1);			// keys bought
			reply.Encode1(0);			// items updated
			reply.Encode1(0);			// items added
			reply.Encode1(0);			// refill coupon
			reply.Encode4(player.VIPLevel);
			session.Send(reply);
			SendKeyCount(session, player);
		}
	}
}
