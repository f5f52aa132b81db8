extern alias server;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using BattleHistoryState = server::GameServer.BattleHistoryState;
using ItemState = server::GameServer.ItemState;

// Battles, as a tap starts them: battle and PvP history, rankings, battle keys, a quest stage fought
// to its end, a hero quest, a PvP match's target and retreat, a PvP match fought to its end, the
// offline defence alarm.
public class BattleTests
{
	// From the territory's battle button to the battle-type window.
	internal static BattleTypeChoiceWindow ToBattleTypeChoice()
	{
		TestGame.Find<TerritoryManageUIController>().OnBattleWindowClick();
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<LoadingSceneMain>() == null && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle type choice");
		return TestGame.Find<BattleTypeChoiceWindow>();
	}

	// The suppression button asks for the quests and opens the quest board.
	static BattleQuestWindow ToBattleQuest()
	{
		ToBattleTypeChoice().ClickSuppressionBtn();
		TestGame.RunUntil(() => TestGame.Scene == "BattleQuest" && TestGame.Find<BattleQuestWindow>() != null && TestGame.Find<QuestInfoSubWindow>() != null, 60, "the quest board");
		return TestGame.Find<BattleQuestWindow>();
	}

	// A history slot of the quest board asks the server for that battle and shows it.
	[Fact]
	public void BattleHistorySlotShowsTheRecordFromTheServer()
	{
		BattleHistoryState h = new BattleHistoryState();
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			h.Srl = me.NextSrl();
			h.StageIndex = 1;
			h.MaxStage = 3;
			me.BattleHistories.Add(h);
		});
		CBattleHistoryManager histories = GSingleton<UserManager>.UniqueInstance.BattleHistoryManager;
		Assert.False(histories.IsReceived(h.Srl));

		BattleQuestWindow board = ToBattleQuest();
		board.ClickBattleHistoryBtn(h.Srl);
		TestGame.RunUntil(() => histories.IsReceived(h.Srl), 20, "the battle history");

		Assert.Equal(3, histories.dictBattleHistory[h.Srl].btMaxStage);
		Assert.True(TestGame.Find<BattleHistoryInfoSubWindow>().gameObject.activeSelf);
	}

	// The territory's ranking buttons; the fame ranking tab asks the server for the list and
	// shows the players by fame; the dual, territory and live lists are each their own, with the
	// battles of each won and lost; a tab shows its own lists only, the live ranking its rows.
	[Fact]
	public void FameRankingListsThePlayersByFame()
	{
		TestGame.EnsureServer();
		PlayerState rival = TestGame.Server.Players.Find("battle-rival") ?? TestGame.Server.Players.Create("battle-rival", "Rival");
		rival.Fame = 1000000;
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			server::GameServer.PVPHistoryState won = new server::GameServer.PVPHistoryState();
			won.Srl = p.NextSrl();
			won.AttackerCSN = p.CSN;
			won.DefenderCSN = rival.CSN;
			won.AttackerWin = true;
			p.PVPMatchAttacks.Add(won);
			server::GameServer.PVPHistoryState lost = new server::GameServer.PVPHistoryState();
			lost.Srl = p.NextSrl();
			lost.AttackerCSN = rival.CSN;
			lost.DefenderCSN = p.CSN;
			lost.AttackerWin = true;
			p.PVPControlMatches.Add(lost);			// a live match: only in the live lists
		});
		CPVPRankingManager rankings = GSingleton<UserManager>.UniqueInstance.RankingManager;
		rankings.RemoveType(Constant.BATTLE_TYPE.BT_NONE);
		rankings.RemoveType(Constant.BATTLE_TYPE.BT_MATCH);
		rankings.RemoveType(Constant.BATTLE_TYPE.BT_SIEGE);
		TerritoryManageUIController territory = TestGame.Find<TerritoryManageUIController>();

		territory.OnRankingClick();
		RankingWindow window = TestGame.Find<RankingWindow>();
		window.transform.Find("_fameRankingTabLabel").SendMessage("OnClick");
		TestGame.RunUntil(() => !rankings.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE), 20, "the ranking");
		System.Func<string, GameObject> part = name => window.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
		Assert.True(part("_fameRankingAllHistoryListBg").activeInHierarchy);
		window.transform.Find("_totalRankingTabLabel").SendMessage("OnClick");
		Assert.False(part("_fameRankingAllHistoryListBg").activeInHierarchy);

		Assert.Equal("Rival", rankings.dictRankingGrade[0][1].szName);
		Assert.Contains(rankings.dictRankingGrade[0].Values, r => r.szName == "Returning");

		// the total tab's match and siege sub-tabs, tapped: each shows its own list, the match list
		// this player's row
		part("_totalRankingDualToggleBtn").SendMessage("OnClick");
		TestGame.RunUntil(() => part("_totalRankingDualHistoryListBg").activeInHierarchy && part("_totalRankingDualHistoryListBg").GetComponentsInChildren<UILabel>().Any(l => l.text.StartsWith("Returning\n")), 20, "the dual ranking");
		Assert.False(part("_totalRankingAllHistoryListBg").activeInHierarchy);
		part("_totalRankingTerritoryToggleBtn").SendMessage("OnClick");
		TestGame.RunUntil(() => !rankings.IsRequestSendAble(Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL), 20, "the territory ranking");
		Assert.True(part("_totalRankingTerritoryHistoryListBg").activeInHierarchy);
		Assert.False(part("_totalRankingDualHistoryListBg").activeInHierarchy);
		CPVPRanking mine = rankings.dictRankingTotal[1].Values.Single(r => r.nCSN == (int)me.CSN);
		Assert.Equal(1, mine.nWinCount);
		Assert.Equal(0, mine.nLoseCount);
		Assert.Equal(10, mine.nFame);
		Assert.DoesNotContain(rankings.dictRankingTotal[2].Values, r => r.nCSN == (int)me.CSN);

		CPVPRankingManager live = GSingleton<UserManager>.UniqueInstance.ControlRankingManager;
		live.RemoveType(Constant.BATTLE_TYPE.BT_NONE);
		window.ClickCloseBtn();
		territory.OnDualRankingClick();
		RankingDualWindow dual = TestGame.Find<RankingDualWindow>();
		dual.transform.Find("_totalRankingTabLabel").SendMessage("OnClick");
		TestGame.RunUntil(() => dual.GetComponentsInChildren<RankingHistoryListItem>().Any(r => r.GetComponentsInChildren<UILabel>().Any(l => l.text.StartsWith("Returning\n"))), 20, "the live ranking's row");
		CPVPRanking mineLive = live.dictRankingTotal[0].Values.Single(r => r.nCSN == (int)me.CSN);
		Assert.Equal(0, mineLive.nWinCount);
		Assert.Equal(1, mineLive.nLoseCount);
	}

	// The battle-type window shows the keys held; a key bought with gems adds one.
	[Fact]
	public void BattleKeyIsShownAndBoughtWithGems()
	{
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			p.EntryTicketCount = 2;
			p.Gem = 500;
		});
		BattleTypeChoiceWindow window = ToBattleTypeChoice();
		UILabel keys = (UILabel)typeof(BattleTypeChoiceWindow).GetField("_battlekeyLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
		TestGame.RunUntil(() => keys.text != "", 10, "the key count");
		Assert.Equal("2 / 5", keys.text);

		window.ClickBuyBattleKeyBtn();
		PaymentVerifyPopupWindow verify = TestGame.Find<PaymentVerifyPopupWindow>();
		Assert.NotNull(verify);
		verify.ClickYesBtn();
		UserInfo info = GSingleton<UserManager>.UniqueInstance.UserInfo;
		TestGame.RunUntil(() => info.EntryTicketCount == 3, 20, "the bought key");

		Assert.Equal(490, info.Gem);			// key.csv PRICE of the first purchase
		Assert.Equal(3, me.EntryTicketCount);
		Assert.Equal(490, me.Gem);
	}

	// The check: with five keys held the window refuses to sell another.
	[Fact]
	public void BattleKeyIsNotSoldAboveFiveHeld()
	{
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.EntryTicketCount = 5; });
		ToBattleTypeChoice().ClickBuyBattleKeyBtn();

		Assert.Null(TestGame.Find<PaymentVerifyPopupWindow>());
		Assert.NotNull(TestGame.Find<MessagePopupWindow>());
		Assert.Equal(5, me.EntryTicketCount);
	}

	// PvP: the territory's history button lists the matches the login brought, newest first.
	[Fact]
	public void PvPHistoryListsTheMatchesOfTheLogin()
	{
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			server::GameServer.PVPHistoryState match = new server::GameServer.PVPHistoryState();
			match.Srl = me.NextSrl();
			match.AttackerCSN = me.CSN;
			match.AttackerName = me.Name;
			match.DefenderName = "Rival";
			match.AttackerWin = true;
			match.Stars = 2;
			me.PVPMatchAttacks.Add(match);
		});
		DualOffenceHistoryListItem row = TestGame.HistoryRow<DualOffenceHistoryListItem>(w => w.ClickDualTabBtn(), w => w.ClickDualOffenceTabBtn());

		CBattlePVPMatchHistoryInfo shown = GSingleton<UserManager>.UniqueInstance.BattlePVPMatchAttackHistoryManager.dictHistory.Values.Single();
		Assert.Equal("Rival", shown.szDefenderName);
		Assert.Equal(2, shown.btStarCount);
		GameObject empty = (GameObject)typeof(PvPBattleHistoryWindow).GetField("_noAttackRecordText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Find<PvPBattleHistoryWindow>());
		Assert.False(empty.activeSelf);
		// the match's row shows its two stars
		List<GameObject> stars = (List<GameObject>)typeof(DualOffenceHistoryListItem).GetField("_starSpriteList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(row);
		Assert.Equal(2, stars.Count(star => star.activeSelf));
	}

	// The quest board's ready button, the stage's start window with the item of srl taken along in
	// its first slot, its start button, to the battle room.
	static CCombatRoom ToQuestFight(long itemSrl)
	{
		ToBattleQuest();
		TestGame.Find<QuestInfoSubWindow>().ClickBattleReadyBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoAdvMeleeWindow>() != null, 60, "the stage's start window");
		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		BattleInfoAdvMeleeWindow start = TestGame.Find<BattleInfoAdvMeleeWindow>();
		TerritoryTests.Tap(start.transform.Find("ConsumeItemSlot1/_emptyItem").gameObject);
		start.ClickBattleItemListItem(ClassSingleton<ConsumeItemManager>.Instance.GetItem(itemSrl));
		start.ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the battle room");
		return room;
	}

	// The quest's start window sends the deck and an item, and the server's room (the deck's
	// heroes against the quest's enemy) is decoded for the battle; the server's packets, a skill, the
	// item and the auto battle fight it to a win, and the territory shows the reward (the deck's
	// heroes on its level-up tab) and the key spent; the win of its last stage pays the quest's
	// reward too, as the quest board shows it.
	[Fact]
	public void QuestStageIsFoughtToItsEnd()
	{
		ItemState golem = new ItemState();
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			golem.Srl = p.NextSrl();
			golem.ID = 10082001;				// consume_item ITEM_TYPE 82: summons a unit
			p.Items.Add(golem);
			p.Heroes.ForEach(h => h.SoldierMaxCount = 11);	// past the reviewing stand's ten places
		});
		int keys = me.EntryTicketCount;
		long gold = me.Gold;
		PlayerPrefs.DeleteKey("BattleAuto");
		CCombatRoom room = ToQuestFight(golem.Srl);
		Assert.Equal(10082001, room.UsableItem[0].ID);
		Assert.Equal(server::GameServer.Server.QuestSrl, room.nBattleInfoSrl);
		Assert.Equal(me.Decks[me.CurrentDeck].Count(srl => srl != 0), room.dictUnit[0].Count);
		Assert.Equal(100002, room.dictUnitByGroup[1, 0][0].nDataID);
		Assert.Equal(10.0f, room.dictUnitByGroup[1, 0][0].vecPos.x);

		// the fight: the enemy group comes on and is struck; the first hero's skill strikes it; the
		// item summons its unit; the player hands the fight to the auto battle, which strikes the
		// enemy down; the win leads back to the territory
		UnitController enemy = null;
		TestGame.RunUntil(() => (enemy = EnemyUnit(101)) != null && enemy.attribute._hp == 40f, 30, "the enemy on the field, struck");
		// the first hero's skill button: a first tap sets its group going, a tap once the skill is
		// ready uses it
		BattleStageManager stage = TestGame.Find<BattleStageManager>();
		TestGame.RunUntil(() => stage.battleStageGameStart, 30, "the battle's start");
		stage._battleUI.ClickSkill1();
		SkillPortraitButton skill = stage._battleUI._skillButton[0];
		TestGame.RunUntil(() => skill.IsEnable(), 60, "the skill ready");
		stage._battleUI.ClickSkill1();
		TestGame.RunUntil(() => enemy.attribute._hp == 10f, 20, "the skill's strike");

		// the item button summons the item's unit where the player taps
		stage._battleUI._itemButtonController.ClickItem1();
		TestGame.RunUntil(() => Object.FindObjectsOfType<UnitController>().Any(u => u.attribute._srl == 51), 20, "the item's unit");
		Assert.DoesNotContain(me.Items, i => i.Srl == golem.Srl);

		BattleUI_AutoController auto = stage._battleUI._autoController;
		auto.ClickAuto();
		TestGame.RunUntil(() => auto._objectEffect.activeSelf, 10, "the auto battle on");
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory with the battle reward");
		PlayerPrefs.DeleteKey("BattleAuto");
		System.Reflection.FieldInfo tab = typeof(BattleRewardWindow).GetField("_rewardTabBtnState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		TestGame.RunUntil(() => RewardTabBtnState.LEVEL_UP.Equals(tab.GetValue(TestGame.Find<BattleRewardWindow>())), 5, "the reward window on its level-up tab");
		Assert.Equal(room.dictUnit[0].Count, TestGame.Find<BattleRewardWindow>().GetComponentsInChildren<LevelUpContainer>().Length);	// the deck's heroes
		Assert.Equal(0f, enemy.attribute._hp);
		Assert.Equal(BaseController.UnitState.Die, enemy._unitState);
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);
		Assert.Equal(gold + server::GameServer.Server.StageGold + server::GameServer.Server.QuestGold, me.Gold);
		Assert.Equal(me.Gold, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
		Assert.Equal(keys - 1, me.EntryTicketCount);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount == keys - 1, 10, "the key count");
		Assert.NotNull(TestGame.Find<ReviewingStandV2>().Hero);
	}

	// The fight's end: without the auto battle, an item that summons nothing casts its skill
	// where the player taps (no unit comes), one of three used up on both sides; the first hero's
	// skill, used twice, strikes the enemy hero down and the fight ends in the win.
	[Fact]
	public void QuestStageEndsWhenTheEnemyIsDown()
	{
		ItemState potion = new ItemState();
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			potion.Srl = p.NextSrl();
			potion.ID = 10080001;				// consume_item ITEM_TYPE 80
			potion.Count = 3;
			p.Items.Add(potion);
		});
		int keys = me.EntryTicketCount;
		PlayerPrefs.DeleteKey("BattleAuto");
		ToQuestFight(potion.Srl);
		UnitController enemy = null;
		TestGame.RunUntil(() => (enemy = EnemyUnit(101)) != null && enemy.attribute._hp == 40f, 30, "the enemy on the field, struck");
		BattleStageManager stage = TestGame.Find<BattleStageManager>();
		TestGame.RunUntil(() => stage.battleStageGameStart, 30, "the battle's start");

		// the first hero's skill button: the first tap sets its group going, the server's answer
		// takes its ready mark off
		SkillPortraitButton skill = stage._battleUI._skillButton[0];
		stage._battleUI.ClickSkill1();
		TestGame.RunUntil(() => !skill._readyObject.activeSelf, 10, "the group's start");

		// the item button waits for a touch on the field, which sends the spot
		stage._battleUI._itemButtonController.ClickItem1();
		TerritoryTests.AtConsole("touch 5 10");
		TestGame.RunUntil(() => potion.Count == 2, 20, "the item used");
		EngineHost.RunUntil(() => false, 1);
		Assert.DoesNotContain(Object.FindObjectsOfType<UnitController>(), u => u.attribute._srl == 51);

		TestGame.RunUntil(() => skill.IsEnable(), 60, "the skill ready");
		stage._battleUI.ClickSkill1();
		TestGame.RunUntil(() => enemy.attribute._hp == 10f, 20, "the skill's strike");
		TestGame.RunUntil(() => skill.IsEnable(), 60, "the skill ready again");
		stage._battleUI.ClickSkill1();
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory with the battle reward");

		Assert.Equal(BaseController.UnitState.Die, enemy._unitState);
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);
		Assert.Equal(keys - 1, me.EntryTicketCount);
		Assert.Single(me.BattleHistories);
		Assert.Equal(2, ClassSingleton<ConsumeItemManager>.Instance.GetItem(potion.Srl).LiquidData.Count);
	}

	// Giving up: a start with no key left is refused for it; the give-up button's popup,
	// confirmed, asks the server to end the fight; it is lost: the result counts the deck's soldiers,
	// no reward, no key spent, no history, back in the territory.
	[Fact]
	public void QuestStageGivenUpIsLost()
	{
		PlayerState me = TestGame.ToFreshTerritory(null);
		long gold = me.Gold;
		int keys = me.EntryTicketCount;
		ToBattleQuest();
		TestGame.Find<QuestInfoSubWindow>().ClickBattleReadyBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoAdvMeleeWindow>() != null, 60, "the stage's start window");
		RefusedForNoKey(me, TestGame.Find<BattleInfoAdvMeleeWindow>().ClickBattleStartBtn);
		TestGame.Find<BattleInfoAdvMeleeWindow>().ClickBattleStartBtn();
		BattleStageManager stage = null;
		TestGame.RunUntil(() => (stage = TestGame.Find<BattleStageManager>()) != null && stage.battleStageGameStart, 60, "the battle's start");

		stage._battleUI.ClickGiveUp();
		((BattlePopup)typeof(BattleUI).GetField("_battlePopup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(stage._battleUI)).ConfirmButton();
		string soldiers = me.Heroes.Where(h => me.Decks[me.CurrentDeck].Contains(h.Srl)).Sum(h => h.SoldierCount).ToString();
		Assert.Equal(soldiers + " / " + soldiers, PvPTests.ShownSoldiers());	// the deck's soldiers, none fallen
		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the lost battle");

		Assert.Equal(gold, me.Gold);
		Assert.Equal(keys, me.EntryTicketCount);
		Assert.Empty(me.BattleHistories);
	}

	// a start window's start with the player's keys spent meanwhile: refused for it (errorcode.csv's
	// text), the keys given back
	static void RefusedForNoKey(PlayerState me, System.Action start)
	{
		int keys = me.EntryTicketCount;
		me.EntryTicketCount = 0;
		start();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal for the key");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(800625), SocialTests.Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		me.EntryTicketCount = keys;
	}

	// A new quest: the quest board's give-up button, its popup showing the cost, confirmed, pays
	// 500 gold a lord level for the quest anew; the gold agrees on both sides and the popup and the
	// loading popup close.
	[Fact]
	public void QuestIsRenewedForGold()
	{
		PlayerState me = TestGame.ToFreshTerritory(null);
		long gold = me.Gold;
		ToBattleQuest();
		QuestInfoSubWindow quest = TestGame.Find<QuestInfoSubWindow>();
		quest.ClickQuestGiveUpBtn();
		UILabel cost = (UILabel)typeof(QuestInfoSubWindow).GetField("_questGiveUpCostLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(quest);
		Assert.True(cost.gameObject.activeInHierarchy);
		quest.ClickQuestGiveUpPopupPanelYesBtn();
		GameObject loading = (GameObject)typeof(UIManager).GetField("_loadingPopup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(LimitedSingleton<UIManager>.Instance);
		TestGame.RunUntil(() => !loading.activeSelf, 20, "the renewal's answer");

		Assert.Equal(gold - 500, me.Gold);
		Assert.Equal(me.Gold, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
		Assert.Equal(0, GSingleton<UserManager>.UniqueInstance.BattleInfoManager.m_mapBattleInfo[server::GameServer.Server.QuestSrl].m_nCurrentIndex);
		Assert.False(cost.gameObject.activeInHierarchy);		// the popup's text went with it
	}

	// The hero quest button opens the quest map (the back key leads back); an attack on the
	// player there (no territory to watch it from) starts and ends, letting the player go; a second
	// click on the open quest starts its duel (with no key left: refused for it), the start window
	// sends the deck and the second formation, the room places both sides where the window draws
	// them, the opening talk plays, the server's packets strike the enemy hero down, the result
	// counts the deck's soldiers, the closing talk plays, the win unlocks the next quest and the
	// reward shows the heroes.
	[Fact]
	public void HeroQuestIsFoughtToItsEnd()
	{
		TestGame.EnsureServer();
		PlayerState raider = TestGame.Server.Players.Find("pvp-raider") ?? TestGame.Server.Players.Create("pvp-raider", "Raider");
		PlayerState me = TestGame.ToFreshTerritory(null);
		int keys = me.EntryTicketCount;
		ToBattleTypeChoice().ClickHeroQuestBtn();
		TestGame.RunUntil(() => TestGame.Scene == "BattleHero" && TestGame.Find<LoadingSceneMain>() == null, 60, "the hero quest map");
		// the back key leads back to the battle type choice, its button to the map again
		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<LoadingSceneMain>() == null && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle type choice");
		TestGame.Find<BattleTypeChoiceWindow>().ClickHeroQuestBtn();
		TestGame.RunUntil(() => TestGame.Scene == "BattleHero" && TestGame.Find<LoadingSceneMain>() == null, 60, "the hero quest map again");
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		var attack = TestGame.Server.PushDefendingStart(me, raider);
		TestGame.RunUntil(() => user.bIsDefending, 10, "the attack's start");
		TestGame.Server.ReleaseDefender(attack);
		TestGame.RunUntil(() => !user.bIsDefending, 10, "the attack's end");

		// the map's slot of the first quest: the first tap selects it, the second starts it
		HeroQuestHistoryContainer slot = null;
		TestGame.RunUntil(() => (slot = Object.FindObjectsOfType<HeroQuestHistoryContainer>().FirstOrDefault(s => s.Data != null && s.Data.QuestIndex == 1)) != null, 10, "the first quest's slot");
		TerritoryTests.Tap(slot.gameObject);
		TerritoryTests.Tap(slot.gameObject);
		TestGame.RunUntil(() => TestGame.Find<BattleHeroInfoDualWindow>() != null, 60, "the hero quest's start window");

		BattleHeroInfoDualWindow window = TestGame.Find<BattleHeroInfoDualWindow>();
		RefusedForNoKey(me, window.ClickBattleStartBtn);
		TerritoryTests.Tap(window.GetComponentsInChildren<FormationSelectListItem>().Single(f => f.FormationIndex == 2).gameObject);
		TestGame.RunUntil(() => Object.FindObjectsOfType<BattleInfoHeroPosition>().Any(h => h.Coord == new Vector3(0, 0, 2)), 10, "the second formation");
		Assert.Equal(new Vector3(0, 0, 12), Object.FindObjectOfType<BattleInfoEnemyPosition>().Coord);
		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		window.ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the duel's room");
		Assert.Equal(new Vector3(0, 0, 2), room.dictUnit[0][1].vecPos);		// formation 2's first: DATA_battle_position 6
		Assert.Equal(new Vector3(0, 0, 12), room.dictUnit[1][101].vecPos);	// 11, the window's enemy (formation 1)
		TestGame.RunUntil(() => TestGame.Find<BattleTalkUI>() != null, 30, "the opening talk");
		UnitController enemy = null;
		TestGame.RunUntil(() => (enemy = EnemyUnit(101)) != null, 30, "the enemy hero on the field");
		// the result counts the deck's soldiers, none fallen
		string soldiers = me.Heroes.Where(h => me.Decks[me.CurrentDeck].Contains(h.Srl)).Sum(h => h.SoldierCount).ToString();
		Assert.Equal(soldiers + " / " + soldiers, PvPTests.ShownSoldiers());
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory after the closing talk");

		Assert.Equal(BaseController.UnitState.Die, enemy._unitState);
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);
		Assert.Equal(2, ClassSingleton<LordManager>.Instance.CurrentHeroQuestIndex);
		Assert.Equal(2, me.UnlockStageNum);
		Assert.Equal(keys - 1, me.EntryTicketCount);
		// the reward's level-up tab shows the deck's heroes
		Assert.Equal(me.Decks[me.CurrentDeck].Count(srl => srl != 0), TestGame.Find<BattleRewardWindow>().GetComponentsInChildren<LevelUpContainer>().Length);
	}

	static UnitController EnemyUnit(int srl)
	{
		UnitControllerManager units = TestGame.Find<UnitControllerManager>();
		if (units == null || units._controllerData[1] == null)
			return null;
		return units._controllerData[1].GetController(srl);
	}

	// The match button of a player with 1000 food, with a rival among the others, to the match
	// window; the target the server picked.
	internal static PlayerState ToMatchWindow(out PlayerState target)
	{
		TestGame.EnsureServer();
		if (TestGame.Server.Players.Find("battle-rival") == null)
			TestGame.Server.Players.Create("battle-rival", "Rival");
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Food = 1000; });
		ToBattleTypeChoice().ClickDualBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPDualWindow>() != null, 60, "the match window");
		target = TestGame.Server.Players.FindByCSN(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.CSN);
		return me;
	}

	// The match button pays food for a random target and shows it in the match window; the
	// search again pays again and shows another of the other players; the player retreats to the
	// battle-type window.
	[Fact]
	public void PvPMatchFindsATargetAndRetreats()
	{
		TestGame.EnsureServer();
		if (TestGame.Server.Players.Find("battle-other") == null)
			TestGame.Server.Players.Create("battle-other", "Other");
		PlayerState first;
		PlayerState me = ToMatchWindow(out first);
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;

		Assert.NotEqual(me, first);
		Assert.Equal(first.Name, pvp.PVPUserInfo.StrGameName);
		Assert.Equal(first.Decks[first.CurrentDeck].Count(srl => srl != 0), pvp.PVPHeroManager.dictHero.Count);	// its deck's heroes
		Assert.Equal(980, me.Food);				// 20 food a lord level

		TestGame.Find<BattleInfoPvPDualWindow>().ClickResearchBtn();
		TestGame.RunUntil(() => pvp.PVPUserInfo.CSN != first.CSN && TestGame.Find<BattleInfoPvPDualWindow>() != null, 30, "another target");
		PlayerState second = TestGame.Server.Players.FindByCSN(pvp.PVPUserInfo.CSN);
		Assert.NotEqual(me, second);
		Assert.Equal(second.Name, pvp.PVPUserInfo.StrGameName);
		Assert.Equal(960, me.Food);

		TestGame.Find<BattleInfoPvPDualWindow>().ClickBackBtn();
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle-type window");
	}

	// The match against the random target is fought to its end: the server's packets strike
	// the target's heroes down; the win goes into both players' match histories with its fame,
	// fight money and gold (no rank points: the end carries none), and the territory shows the reward.
	[Fact]
	public void PvPMatchIsFoughtToItsEnd()
	{
		PlayerState rival;
		PlayerState me = ToMatchWindow(out rival);
		long fame = rival.Fame;
		TestGame.Find<BattleInfoPvPDualWindow>().ClickBattleStartBtn();
		UnitController enemy = null;
		TestGame.RunUntil(() => (enemy = EnemyUnit(101)) != null, 30, "the target's hero on the field");
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory with the battle reward");

		Assert.Equal(BaseController.UnitState.Die, enemy._unitState);
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);
		server::GameServer.PVPHistoryState match = me.PVPMatchAttacks.Single();
		Assert.Contains(match, rival.PVPMatchDefenses);
		Assert.True(match.AttackerWin);
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		// the history row's values are the fight's: the fame after it, the soldiers fought and felled
		CBattlePVPMatchHistoryInfo shown = user.BattlePVPMatchAttackHistoryManager.dictHistory[match.Srl];
		Assert.Equal((int)rival.CSN, shown.nDefenderCSN);
		Assert.Equal(me.Fame, shown.nAttackerFame);
		Assert.Equal(PvPTests.DeckSoldiers(me), shown.btAttackerTotalCount);
		Assert.Equal(PvPTests.DeckSoldiers(rival), shown.btDefenderDeadCount);
		Assert.InRange(shown.nRemainTime, 1, 150);
		Assert.Equal(System.Math.Max(0, fame - server::GameServer.Server.PvPWinFame), rival.Fame);
		Assert.Equal(server::GameServer.Server.PvPWinFame, me.Fame);
		Assert.Equal(me.Fame, user.UserInfo.Fame);
		Assert.Equal(me.RankPoint, user.UserInfo.RankPoint);
		Assert.Equal(me.FightMoney, user.UserInfo.FightMoney);
		Assert.Equal(me.Gold, user.UserInfo.Gold);
	}

	// The alarm: a match lost while offline, not yet seen, is shown on entering the territory
	// and is seen from then on, on both sides.
	[Fact]
	public void OfflineDefenceIsAlarmedAtEntry()
	{
		server::GameServer.PVPHistoryState match = new server::GameServer.PVPHistoryState();
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			match.Srl = me.NextSrl();
			match.AttackerName = "Rival";
			match.DefenderCSN = me.CSN;
			match.DefenderName = me.Name;
			match.AttackerWin = true;
			match.DefenderChecked = false;
			me.PVPMatchDefenses.Add(match);
		});
		TestGame.RunUntil(() => TestGame.Find<OfflineDefenceAlarmPopupWindow>() != null, 10, "the offline defence alarm");

		CBattlePVPMatchHistoryInfo seen = GSingleton<UserManager>.UniqueInstance.BattlePVPMatchDefenseHistoryManager.dictHistory.Values.Single();
		Assert.Equal((byte)eBLBattleHistoryCheck.blHISTORY_CHECK, seen.btIsDefenderCheck);
		Assert.True(match.DefenderChecked);
	}
}
