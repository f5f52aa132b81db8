extern alias server;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using PVPHistoryState = server::GameServer.PVPHistoryState;

// PvP, as a tap or a server push starts it: a siege of a random target's territory, a revenge on
// an attacker (of a match or a siege), a friend's live-match invitation, the live-match lobby,
// watching one's own defence; each fought by the server's packets to its end.
public class PvPTests
{
	// From the territory's battle button to the battle-type window.
	static BattleTypeChoiceWindow ToBattleTypeChoice()
	{
		TestGame.Find<TerritoryManageUIController>().OnBattleWindowClick();
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<LoadingSceneMain>() == null && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle type choice");
		return TestGame.Find<BattleTypeChoiceWindow>();
	}

	// The territory button pays gold for a random target, loads its territory and shows the
	// siege window; the start button gets the battle room of the two decks, and the siege is won:
	// the resources stolen move from the target to the player, the siege goes into both players'
	// histories, back in the territory.
	[Fact]
	public void SiegeOfATargetsTerritoryIsFoughtToItsEnd()
	{
		TestGame.EnsureServer();
		if (TestGame.Server.Players.Find("pvp-sieged") == null)
			TestGame.Server.Players.Create("pvp-sieged", "Sieged");
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Gold = 1000; });
		ToBattleTypeChoice().ClickTerritoryBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPTerritory>() != null, 60, "the siege window");

		// the server's pick (another player at random) is shown with its buildings
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		PlayerState target = TestGame.Server.Players.FindByCSN(pvp.PVPUserInfo.CSN);
		Assert.NotEqual(me, target);
		Assert.Equal(target.Name, pvp.PVPUserInfo.StrGameName);
		Assert.Equal(target.Structures.Count, pvp.PVPStructureManager.dictStructure.Count);
		Assert.Equal(980, me.Gold);				// 20 gold a lord level

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		long stolenGold = target.Gold / 10;		// the stealable tenth the window showed
		long targetFood = target.Food;
		target.Fame = 5;
		TestGame.Find<BattleInfoPvPTerritory>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the siege's battle room");
		Assert.Equal(target.CSN, room.nBattleInfoSrl);
		Assert.Equal(me.Decks[me.CurrentDeck].Count(srl => srl != 0), room.dictUnit[0].Count);

		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory with the battle reward");
		server::GameServer.PVPSiegeHistoryState siege = me.PVPSiegeAttacks.Single();
		Assert.Contains(siege, target.PVPSiegeDefenses);
		Assert.Equal(980 + stolenGold, me.Gold);
		Assert.Equal(targetFood - targetFood / 10, target.Food);
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		Assert.Equal(me.Gold, user.UserInfo.Gold);
		Assert.Equal(me.Food, user.UserInfo.Food);
		CBattlePVPSiegeHistoryInfo shown = user.BattlePVPSiegeAttackHistoryManager.dictHistory[siege.Srl];
		Assert.Equal(stolenGold, shown.nStealResourceAmount[(int)Constant.RESOURCE_TYPE.RT_GOLD]);
		Assert.Equal(3, shown.btStarCount);
		Assert.Equal(me.Fame, shown.nAttackerFame);		// each side's fame as the siege left it
		Assert.Equal(-5, shown.nDefenderAddFame);			// the target's 5, to 0
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);
	}

	// The check: without the gold for a siege the button offers to buy it and asks the
	// server for nothing.
	[Fact]
	public void SiegeWithoutTheGoldOffersToBuyIt()
	{
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Gold = 0; });
		ToBattleTypeChoice().ClickTerritoryBtn();

		Assert.NotNull(TestGame.Find<BuyResourcePopupWindow>());
		EngineHost.RunUntil(() => false, 2);	// time for a reply, were a request sent
		Assert.Equal("BattleTypeChoice", ClassSingleton<SceneLoader>.Instance.TargetSceneName);
		Assert.Null(TestGame.Find<BattleInfoPvPTerritory>());
		Assert.Equal(0, me.Gold);
	}

	// The retreat: the siege window's back button, over the target's territory map, gives the
	// target back and returns to the battle-type window.
	[Fact]
	public void SiegeTargetIsGivenUpFromItsMap()
	{
		TestGame.EnsureServer();
		if (TestGame.Server.Players.Find("pvp-sieged") == null)
			TestGame.Server.Players.Create("pvp-sieged", "Sieged");
		TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Gold = 1000; });
		ToBattleTypeChoice().ClickTerritoryBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPTerritory>() != null && TestGame.Scene == "territory01", 60, "the siege window on the target's map");

		TestGame.Find<BattleInfoPvPTerritory>().ClickBackBtn();
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle-type window");
	}

	// Revenge: the revenge button of a lost defence fetches the attacker's deck (its deck's
	// heroes only) into the revenge window; with the seventh formation picked, its start button gets
	// the battle room against the attacker's heroes, each side where the window shows it, and the
	// fight is won: the match goes into both players' histories, the fame moves, back in the territory;
	// a second revenge of it is refused as one already taken.
	[Fact]
	public void RevengeOnTheAttackerIsFoughtToItsEnd()
	{
		TestGame.EnsureServer();
		PlayerState attacker = TestGame.Server.Players.Find("pvp-avenger") ?? TestGame.Server.Players.Create("pvp-avenger", "Avenger");
		PVPHistoryState lost = new PVPHistoryState();
		PlayerState avenger = TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			lost.Srl = me.NextSrl();
			lost.AttackerCSN = attacker.CSN;
			lost.AttackerName = attacker.Name;
			lost.DefenderCSN = me.CSN;
			lost.DefenderName = me.Name;
			lost.AttackerWin = true;
			me.PVPMatchDefenses.Add(lost);
		});
		// the defence list's row of that match
		CBattlePVPMatchHistoryInfo shown = GSingleton<UserManager>.UniqueInstance.BattlePVPMatchDefenseHistoryManager.dictHistory[lost.Srl];
		TestGame.HistoryRow<DualDefenceHistoryListItem>(w => w.ClickDualTabBtn(), w => w.ClickDualDefenceTabBtn()).ClickRevengeBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleRevengeDualWindow>() != null, 60, "the revenge window");

		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		Assert.Equal("Avenger", pvp.PVPUserInfo.StrGameName);
		Assert.Single(pvp.PVPHeroManager.dictHero);			// its deck's hero, not its album's two
		Assert.Equal(1, shown.btRevenge);
		Assert.Equal(1, lost.Revenge);

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		long fame = attacker.Fame;
		TerritoryTests.Tap(TestGame.Find<BattleRevengeDualWindow>().GetComponentsInChildren<FormationSelectListItem>().Single(f => f.FormationIndex == 7).gameObject);
		TestGame.RunUntil(() => Object.FindObjectsOfType<BattleInfoHeroPosition>().Any(h => h.Coord == new Vector3(4, 0, 2)), 10, "the seventh formation");
		TestGame.Find<BattleRevengeDualWindow>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the revenge's battle room");
		Assert.Equal(attacker.CSN, room.nBattleInfoSrl);
		Assert.Single(room.dictUnit[1]);
		Assert.Equal(new Vector3(4, 0, 2), room.dictUnit[0][1].vecPos);		// formation 7's first: DATA_battle_position 8
		Assert.Equal(new Vector3(0, 0, 12), room.dictUnit[1][101].vecPos);	// 11, the window's enemy first (formation 1)

		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory with the battle reward");
		PVPHistoryState revenge = avenger.PVPMatchAttacks.Single();
		Assert.Contains(revenge, attacker.PVPMatchDefenses);
		Assert.True(GSingleton<UserManager>.UniqueInstance.BattlePVPMatchAttackHistoryManager.dictHistory[revenge.Srl].btIsAttacketWin == 1);
		Assert.Equal(System.Math.Max(0, fame - 10), attacker.Fame);
		Assert.Equal(avenger.Fame, ClassSingleton<LordManager>.Instance.Fame);
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);

		// the same defence's revenge button again: refused, for its own reason
		TestGame.Find<BattleRewardWindow>().ClickCloseBtn();
		TestGame.HistoryRow<DualDefenceHistoryListItem>(w => w.ClickDualTabBtn(), w => w.ClickDualDefenceTabBtn()).ClickRevengeBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(800619), SocialTests.Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
	}

	// Revenge of a siege: the revenge button of a lost siege defence fetches the attacker's
	// territory into the revenge siege window; its start button gets the room against the
	// attacker's buildings, and the siege of the attacker is won.
	[Fact]
	public void RevengeOfASiegeIsFoughtToItsEnd()
	{
		TestGame.EnsureServer();
		PlayerState attacker = TestGame.Server.Players.Find("pvp-sieger") ?? TestGame.Server.Players.Create("pvp-sieger", "Sieger");
		server::GameServer.PVPSiegeHistoryState lost = new server::GameServer.PVPSiegeHistoryState();
		PlayerState avenger = TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			lost.Srl = me.NextSrl();
			lost.AttackerCSN = attacker.CSN;
			lost.AttackerName = attacker.Name;
			lost.DefenderCSN = me.CSN;
			lost.DefenderName = me.Name;
			lost.AttackerWin = true;
			me.PVPSiegeDefenses.Add(lost);
		});
		CBattlePVPSiegeHistoryInfo shown = GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeDefenseHistoryManager.dictHistory[lost.Srl];
		TestGame.HistoryRow<TerritoryDefenceHistoryListItem>(w => w.ClickTerritoryTabBtn(), w => w.ClickTerritoryDefenceTabBtn()).ClickRevengeBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPTerritory>() != null, 60, "the revenge siege window");

		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		Assert.Equal("Sieger", pvp.PVPUserInfo.StrGameName);
		Assert.Equal(attacker.Structures.Count, pvp.PVPStructureManager.dictStructure.Count);
		Assert.Equal(1, shown.btRevenge);
		Assert.Equal(1, lost.Revenge);

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		TestGame.Find<BattleInfoPvPTerritory>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the revenge siege's battle room");
		Assert.Equal(attacker.CSN, room.nBattleInfoSrl);
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the revenge");
		Assert.Contains(attacker.PVPSiegeDefenses, h => h.AttackerCSN == avenger.CSN && h.AttackerWin);
	}

	// The live match: the player's invitation to the friend, offline, is refused for it; a
	// friend's invitation pushed by the server asks the player (and no one else); Yes sends the acceptance back, the player moves to the battle server for the friend's
	// match and plays it to its end.
	[Fact]
	public void FriendLiveMatchIsAcceptedAndFoughtToItsEnd()
	{
		TestGame.EnsureServer();
		PlayerState friend = TestGame.Server.Players.Find("pvp-friend") ?? TestGame.Server.Players.Create("pvp-friend", "Pal");
		PlayerState me = TestGame.ToFreshTerritory(p => p.Friends.Add(new server::GameServer.FriendState(friend)));
		lock (TestGame.Server.FriendMatchAnswers)
			TestGame.Server.FriendMatchAnswers.Remove(friend.CSN);
		TestGame.Find<TerritoryManageUIController>().OnFriendClick();
		TestGame.RunUntil(() => TestGame.Find<FriendListItem>() != null, 5, "the friend's row");
		TestGame.Find<FriendListItem>().ClickLiveMatchBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(801817), SocialTests.Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();

		// the invitation of a player not among the friends does not come
		TestGame.Server.PushFriendMatchInvitation(friend);
		EngineHost.RunUntil(() => false, 2);	// time for the push, were it sent
		Assert.Null(TestGame.Find<MessageYesNoPopupWindow>());

		friend.Friends.RemoveAll(f => f.CSN == me.CSN);
		friend.Friends.Add(new server::GameServer.FriendState(me));
		TestGame.Server.PushFriendMatchInvitation(friend);
		TestGame.RunUntil(() => TestGame.Find<MessageYesNoPopupWindow>() != null, 10, "the invitation");
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => { lock (TestGame.Server.FriendMatchAnswers) return TestGame.Server.FriendMatchAnswers.ContainsKey(friend.CSN); }, 10, "the answer");

		Assert.True(TestGame.Server.FriendMatchAnswers[friend.CSN]);

		// the friend's match: its lobby, the move to the battle server and the friend-match window
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPDualControlWindow>() != null, 60, "the friend match window");
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		server::GameServer.LiveMatchState match = TestGame.Server.LiveMatches.Last();
		Assert.Equal(friend, match.Attacker);
		Assert.Equal(match.LobbySrl, user.nLobbySrl);
		Assert.Equal((int)friend.CSN, user.nPVPControlAttackerCSN);
		Assert.False(match.Moving);
		Assert.True(user.pvpUserData.bIsFriendcontrol);
		Assert.Equal(Constant.BATTLE_TYPE.BT_NONE, user.BattleType);

		// ready: the friend is ready too, the server's packets fight the match (the friend attacks
		// and wins) and the result leads back to the territory
		TestGame.Find<BattleInfoPvPDualControlWindow>().ClickBattleStartBtn();
		// the result: the soldiers of the player's first hero, struck down, fell, of all its deck's
		Assert.Equal(DeckSoldiers(me) - me.Heroes.Single(h => h.Srl == me.Decks[me.CurrentDeck][0]).SoldierCount + " / " + DeckSoldiers(me), ShownSoldiers());
		TestGame.RunUntil(() => match.Ended && ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01" && TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory after the match");
		Assert.False(user.bIsPVPControl);
		Assert.Null(TestGame.Find<BattleUI>());
	}

	internal static int DeckSoldiers(PlayerState me)
	{
		return me.Heroes.Where(h => me.Decks[me.CurrentDeck].Contains(h.Srl)).Sum(h => h.SoldierCount);
	}

	// the fight's result panel, once shown: its survivors and its whole
	internal static string ShownSoldiers()
	{
		TestGame.RunUntil(() => TestGame.Find<BattleStageManager>() != null && TestGame.Find<BattleStageManager>()._battleUI != null, 30, "the fight");
		BattleResult shown = (BattleResult)typeof(BattleUI).GetField("_reusltPanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Find<BattleStageManager>()._battleUI);
		TestGame.RunUntil(() => shown.gameObject.activeInHierarchy, 60, "the fight's result");
		return shown.transform.Find("SoldierCountLabel").GetComponent<UILabel>().text + " " + shown.transform.Find("TotalSoldierCountLabel").GetComponent<UILabel>().text;
	}

	// The real-time button of a fresh player (setup as ToFreshTerritory's) with these players waiting
	// in the lobby, to the live match window with the opponent's data.
	internal static PlayerState ToLiveMatchWindow(System.Action<PlayerState> setup, params PlayerState[] waiting)
	{
		lock (TestGame.Server.PVPLobby)
		{
			TestGame.Server.PVPLobby.Clear();
			TestGame.Server.PVPLobby.AddRange(waiting);
		}
		PlayerState me = TestGame.ToFreshTerritory(setup);
		ToBattleTypeChoice().ClickRealTimePvpBtn();
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPDualControlMatchWindow>() != null && pvp.PVPUserInfo.CSN != 0, 60, "the live match window with the opponent's data");
		return me;
	}

	static PlayerState Waiting(string id, string name)
	{
		TestGame.EnsureServer();
		return TestGame.Server.Players.Find(id) ?? TestGame.Server.Players.Create(id, name);
	}

	// The real-time button enters the lobby; with a player waiting there the match is made,
	// the battle scene opens the live match window and it gets the opponent's data; the deck and
	// formation rows tapped, the heroes' places swapped, ready and the fight of that deck, placed
	// by the formation, to its end.
	[Fact]
	public void LiveMatchWithAWaitingPlayerIsFoughtToItsEnd()
	{
		PlayerState opponent = Waiting("pvp-waiting", "Waiting");
		PlayerState me = ToLiveMatchWindow(p => { p.Decks[1][0] = p.Heroes[1].Srl; p.Decks[1][1] = p.Heroes[0].Srl; }, opponent);
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;

		Assert.Equal("Waiting", pvp.PVPUserInfo.StrGameName);
		Assert.Equal(opponent.Heroes.Count, pvp.PVPHeroManager.dictHero.Count);
		Assert.Equal(BattleStartType.DUALCONTROL, ClassSingleton<BattleInfoManager>.Instance.BattleStartType);
		Assert.Empty(TestGame.Server.PVPLobby);

		// the player takes its second deck (two heroes) and the eighth formation, swaps its heroes'
		// places and is ready; the other player is ready too, the room of that deck comes with each
		// side where the formation places it, the server's packets fight it to the player's win and
		// the result leads to the territory's reward
		server::GameServer.LiveMatchState match = TestGame.Server.LiveMatches.Last();
		BattleInfoPvPDualControlMatchWindow window = TestGame.Find<BattleInfoPvPDualControlMatchWindow>();
		TerritoryTests.Tap(window.GetComponentsInChildren<DeckSelectListItem>().Single(d => d.DeckIndex == 1).gameObject);
		TestGame.RunUntil(() => match.AttackerDeck != null && match.AttackerDeck[1] != 0, 10, "the deck picked");
		TerritoryTests.Tap(window.GetComponentsInChildren<FormationSelectListItem>().Single(f => f.FormationIndex == 8).gameObject);
		foreach (BattleInfoHeroPosition hero in Object.FindObjectsOfType<BattleInfoHeroPosition>().Take(2))
			hero.ClickBattleInfoHeroPosition();
		TestGame.RunUntil(() => match.AttackerPositions != null && match.Formation == 8, 10, "the formation");
		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		window.ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the match's room");
		Assert.Equal(me.Heroes[1].ID, room.dictUnit[0][1].nDataID);
		Assert.Equal(new Vector3(8, 0, 2), room.dictUnit[0][2].vecPos);		// formation 8's second: DATA_battle_position 10
		Assert.Equal(new Vector3(0, 0, 12), room.dictUnit[1][101].vecPos);	// 11, the other side's first of its formation 1
		// the result counts the deck's soldiers, none fallen, and the reward's level-up tab its heroes
		string soldiers = (me.Heroes[0].SoldierCount + me.Heroes[1].SoldierCount).ToString();
		Assert.Equal(soldiers + " / " + soldiers, ShownSoldiers());
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory with the match's reward");
		Assert.Equal(2, TestGame.Find<BattleRewardWindow>().GetComponentsInChildren<LevelUpContainer>().Length);

		UserManager user = GSingleton<UserManager>.UniqueInstance;
		Assert.Equal(me, match.Attacker);
		Assert.Equal(opponent, match.Defender);
		Assert.Equal(8, match.Formation);
		Assert.Equal(1, pvp.btReadyOK);
		Assert.True(match.Ended);
		Assert.True(user.BattlePVPControlMatchHistoryManager.dictHistory.ContainsKey(match.History.Srl));
		Assert.True(BattleResultReceiver.Instance.IsBattleWin);
		Assert.Equal(me.RankPoint, ClassSingleton<LordManager>.Instance.Rank);
		Assert.Equal(me.FightMoney, user.UserInfo.FightMoney);
		Assert.False(user.bIsPVPControl);
		Assert.Equal(0u, pvp.PVPUserInfo.CSN);
	}

	// Search again and give up: the live match window's search again ends the match and the
	// lobby matches the player with the other waiting player (the food the window shows paid on
	// both sides); its back button gives the match up and leads back to the battle-type window.
	[Fact]
	public void LiveMatchIsSearchedAgainAndGivenUp()
	{
		PlayerState one = Waiting("pvp-waiting", "Waiting");
		PlayerState two = Waiting("pvp-waiting2", "Waiting2");
		PlayerState me = ToLiveMatchWindow(p => p.Food = p.Level * 20, one, two);	// the cost, to the last
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		server::GameServer.LiveMatchState first = TestGame.Server.LiveMatches.Last();
		Assert.Equal(pvp.PVPUserInfo.CSN, first.Defender.CSN);
		long food = me.Food;

		TestGame.Find<BattleInfoPvPDualControlMatchWindow>().ClickResearchBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 20, "the search again's popup");
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPDualControlMatchWindow>() != null && pvp.PVPUserInfo.CSN != 0 && pvp.PVPUserInfo.CSN != first.Defender.CSN, 60, "the other waiting player");
		server::GameServer.LiveMatchState second = TestGame.Server.LiveMatches.Last();
		Assert.True(first.Ended);
		Assert.Equal(pvp.PVPUserInfo.CSN, second.Defender.CSN);
		Assert.Contains(first.Defender, TestGame.Server.PVPLobby);
		Assert.Equal(food - me.Level * 20, me.Food);
		Assert.Equal(me.Food, GSingleton<UserManager>.UniqueInstance.UserInfo.Food);

		TestGame.Find<BattleInfoPvPDualControlMatchWindow>().ClickBackBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 20, "the give-up's popup");
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle-type window");
		Assert.True(second.Ended);
		Assert.Empty(me.PVPControlMatches);
		Assert.False(GSingleton<UserManager>.UniqueInstance.bIsPVPControl);
	}

	// A friend battle: a friend's battle button in the friend window fetches the friend's deck
	// into the friend match window; its start button gets the room against the friend's heroes,
	// the fight is won and its end leads back to the territory with nothing won or lost.
	[Fact]
	public void FriendMatchIsFoughtToItsEnd()
	{
		PlayerState friend;
		PlayerState me = AskFriendBattle(Constant.BATTLE_TYPE.BT_MATCH, out friend);
		TestGame.RunUntil(() => TestGame.Find<BattleFriendPvPDualWindow>() != null, 60, "the friend match window");

		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		Assert.Equal("Buddy", pvp.PVPUserInfo.StrGameName);
		Assert.Equal(friend.Decks[friend.CurrentDeck].Count(srl => srl != 0), pvp.PVPHeroManager.dictHero.Count);

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		long fame = friend.Fame;
		TestGame.Find<BattleFriendPvPDualWindow>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the friend match's room");
		Assert.Equal(friend.CSN, room.nBattleInfoSrl);
		Assert.Equal(friend.Decks[friend.CurrentDeck].Count(srl => srl != 0), room.dictUnit[1].Count);

		// the territory drops the result at once (no reward for a friend battle): keep it to look at
		BattleResultReceiver result = BattleResultReceiver.Instance;
		TestGame.RunUntil(() => ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01" && TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory after the friend match");
		Assert.True(result.IsBattleWin);
		Assert.Equal(Constant.BATTLE_TYPE.BT_MATCH, result.BattleType);
		Assert.Null(TestGame.Find<BattleRewardWindow>());
		Assert.Empty(me.PVPMatchAttacks);
		Assert.Equal(fame, friend.Fame);
	}

	// A friend's siege: the same button for a siege fetches the friend's territory into the
	// friend siege window, whose start gets the room against the friend's buildings, won to its end.
	[Fact]
	public void FriendSiegeIsFoughtToItsEnd()
	{
		PlayerState friend;
		PlayerState me = AskFriendBattle(Constant.BATTLE_TYPE.BT_SIEGE, out friend);
		TestGame.RunUntil(() => TestGame.Find<BattleFriendPvPSiegeWindow>() != null, 60, "the friend siege window");
		Assert.Equal(friend.Structures.Count, GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager.dictStructure.Count);

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		long gold = friend.Gold;
		TestGame.Find<BattleFriendPvPSiegeWindow>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the friend siege's room");
		Assert.Equal(friend.CSN, room.nBattleInfoSrl);
		// the result: none of the player's soldiers fell, of all its deck's
		Assert.Equal(DeckSoldiers(me) + " / " + DeckSoldiers(me), ShownSoldiers());
		BattleResultReceiver result = BattleResultReceiver.Instance;
		TestGame.RunUntil(() => ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01" && TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory after the friend siege");
		Assert.True(result.IsBattleWin);
		Assert.Equal(Constant.BATTLE_TYPE.BT_SIEGE, result.BattleType);
		Assert.Empty(me.PVPSiegeAttacks);
		Assert.Equal(gold, friend.Gold);
	}

	// A friend in the login's friend list; the battle button (match or siege) of that friend's row
	// in the friend window.
	static PlayerState AskFriendBattle(Constant.BATTLE_TYPE type, out PlayerState friend)
	{
		TestGame.EnsureServer();
		PlayerState buddy = TestGame.Server.Players.Find("pvp-buddy") ?? TestGame.Server.Players.Create("pvp-buddy", "Buddy");
		PlayerState me = TestGame.ToFreshTerritory(p => p.Friends.Add(new server::GameServer.FriendState(buddy)));
		TestGame.Find<TerritoryManageUIController>().OnFriendClick();
		FriendListItem row = null;
		TestGame.RunUntil(() => (row = TestGame.Find<FriendListItem>()) != null, 5, "the friend's row");
		if (type == Constant.BATTLE_TYPE.BT_SIEGE)
			row.ClickSiegeBtn();
		else
			row.ClickMatchBtn();
		Assert.Single(Object.FindObjectsOfType<FriendWindow>());		// the row's own window asked
		friend = buddy;
		return me;
	}

	// On an online target: a siege of the player's territory starts; the popup's button
	// watches it on the player's own map, the siege is fought for the view, and its end takes from
	// what the player's screen shows the tenth stolen; back in the territory, the player is let go.
	[Fact]
	public void OwnTerritorySiegedIsWatchedAndShowsWhatWasTaken()
	{
		TestGame.EnsureServer();
		PlayerState attacker = TestGame.Server.Players.Find("pvp-raider") ?? TestGame.Server.Players.Create("pvp-raider", "Raider");
		PlayerState me = TestGame.ToFreshTerritory(p => p.Fame = 5);
		long gold = me.Gold;
		TestGame.Server.PushDefendingStart(me, attacker, true);
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the defence popup");
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		TestGame.RunUntil(() => user.bIsDefendingView && TestGame.Scene == "territory01", 30, "the view on the player's map");
		Assert.Equal(Constant.BATTLE_TYPE.BT_SIEGE, user.BattleType);

		TestGame.RunUntil(() => ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01" && TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null && !user.bIsDefendingView, 90, "the territory after the watched siege");
		Assert.Equal(gold - gold / 10, me.Gold);
		Assert.Equal(me.Gold, user.UserInfo.Gold);
		Assert.Equal(me.Fame, user.UserInfo.Fame);		// the 5 lost, to 0
		Assert.True(me.PVPSiegeDefenses.Single().DefenderChecked);
		Assert.False(user.bIsDefending);
	}

	// Another player's client attacks the player and fights the match (an earlier strike's
	// release lets go of that strike only); the popup's button, tapped after that, asks to watch it, the attacker's deck comes for the defender's view of
	// the battle, and the attack is watched as fought to its end.
	[Fact]
	public void OwnDefenceIsWatchedLiveToItsEnd()
	{
		TestGame.EnsureServer();
		PlayerState attacker = TestGame.Server.Players.Find("pvp-raider") ?? TestGame.Server.Players.Create("pvp-raider", "Raider");
		PlayerState me = TestGame.ToFreshTerritory(p => p.Fame = 5);
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		// the attacker struck once before: that strike's release comes at its clock's end (below)
		var earlier = TestGame.Server.PushDefendingStart(me, attacker);
		// the attacker's client, on a connection of its own: it logs in, starts the match on the
		// player (the server's pick of its target set to the player) and fights it to its end
		using var attack = new System.Net.Sockets.TcpClient("127.0.0.1", 6251);
		uint seed;
		System.IO.Stream wire = Login(attack, "pvp-raider", out seed);
		var sessions = (System.Collections.Generic.List<server::GameServer.ClientSession>)typeof(server::GameServer.Server).GetField("_sessions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Server);
		server::GameServer.ClientSession attacking = null;
		TestGame.RunUntil(() => (attacking = sessions.ToArray().LastOrDefault(c => c.Player == attacker)) != null, 10, "the attacker's login");
		var targets = (System.Collections.Generic.Dictionary<server::GameServer.ClientSession, PlayerState>)typeof(server::GameServer.Server).GetField("_pvpTargets", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Server);
		lock (targets)
			targets[attacking] = me;
		var start = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PVPMatchStartBattle);
		start.Encode4(1);						// formation 1
		Send(wire, ref seed, start);
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the defence popup");
		var loaded = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ResourceLoadComplete);
		loaded.Encode4(0);
		Send(wire, ref seed, loaded);
		TestGame.RunUntil(() => me.PVPMatchDefenses.Count == 1, 10, "the attacker's fight");
		TestGame.Server.ReleaseDefender(earlier);
		// the popup, answered after the attacker's fight, watches it as fought
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		TestGame.RunUntil(() => user.bIsDefendingView, 20, "the defender's view");

		Assert.Equal("Raider", user.pvpUserData.PVPUserInfo.StrGameName);
		Assert.Equal(attacker.Decks[attacker.CurrentDeck].Count(srl => srl != 0), user.pvpUserData.PVPHeroManager.dictHero.Count);
		Assert.Equal(BattleStartType.DUAL, ClassSingleton<BattleInfoManager>.Instance.BattleStartType);
		Assert.Equal("BattleScene", ClassSingleton<SceneLoader>.Instance.TargetSceneName);

		// the view loads; the attack's room and packets are relayed to it, the attacker wins, the
		// result leads back to the territory and the server lets the defender go
		TestGame.RunUntil(() => ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01" && TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null && !user.bIsDefendingView, 90, "the territory after the watched defence");
		PVPHistoryState lost = me.PVPMatchDefenses.Single();
		Assert.Equal(attacker.CSN, lost.AttackerCSN);
		Assert.Equal(1, user.BattlePVPMatchDefenseHistoryManager.dictHistory[lost.Srl].btIsAttacketWin);
		Assert.True(lost.DefenderChecked);		// watched: seen, no alarm at the next entry
		Assert.Equal(-5, user.BattlePVPMatchDefenseHistoryManager.dictHistory[lost.Srl].nDefenderAddFame);	// the fame lost, to 0
		Assert.Equal(0L, me.Fame);
		Assert.Equal(me.Fame, user.UserInfo.Fame);
		Assert.Equal((byte)eBLBattleHistoryCheck.blHISTORY_CHECK, user.BattlePVPMatchDefenseHistoryManager.dictHistory[lost.Srl].btIsDefenderCheck);
		Assert.False(user.bIsDefending);
		UILabel told = (UILabel)typeof(MessagePopupWindow).GetField("_textLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Find<MessagePopupWindow>());
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(662, false), told.text);
	}

	// another client's connection, logged in to the account as a guest (CI_AccountLogin): its
	// stream, and the send seed the server's first packet gives
	internal static System.IO.Stream Login(System.Net.Sockets.TcpClient client, string account, out uint seed)
	{
		System.IO.Stream wire = client.GetStream();
		byte[] seq = new byte[12];
		for (int got = 0; got < 12; )
			got += wire.Read(seq, got, 12 - got);
		seed = System.BitConverter.ToUInt32(seq, 4);
		var login = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_AccountLogin);
		login.Encode1(0);
		foreach (string s in new[] { account, "", "", "", "", "", "" })
			login.EncodeStr(s);
		Send(wire, ref seed, login);
		return wire;
	}

	// a packet as the game's client sends it (BlockingSocket.SendPacket): packed with the send
	// seed, which then steps on
	internal static void Send(System.IO.Stream wire, ref uint seed, NetworkModule.OutPacket packet)
	{
		var chunks = new System.Collections.Generic.List<byte[]>();
		packet.Pack(chunks, 3, seed);
		NetworkModule.EncDec.CrtRand(ref seed);
		foreach (byte[] chunk in chunks)
			wire.Write(chunk, 0, chunk.Length);
	}
}
