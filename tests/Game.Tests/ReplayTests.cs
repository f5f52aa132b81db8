extern alias server;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;

// A battle fought, then watched again from the history to its end and back to the territory.
public class ReplayTests
{
	// the battle's reward closed, as a player does before going on (it hands the results over to the territory)
	static void CloseReward()
	{
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory with the battle's reward");
		TestGame.Find<BattleRewardWindow>().ClickCloseBtn();
	}

	// A match is fought; the replay button of its row in the history fetches the recorded
	// battle; the replay scene plays the packets the fight sent (the two sides, the start, the
	// move, the strike and the deaths) and the end (as fought), shows the result and returns to the
	// territory, leaving no replay behind.
	[Fact]
	public void ReplayOfAMatchIsWatchedToItsEnd()
	{
		PlayerState target;
		PlayerState me = BattleTests.ToMatchWindow(out target);
		TestGame.Find<BattleInfoPvPDualWindow>().ClickBattleStartBtn();
		string live = PvPTests.ShownSoldiers();
		CloseReward();
		server::GameServer.PVPHistoryState match = me.PVPMatchAttacks.Single();

		// as in a run with no battle before it: the health-bar asset without what the battle's wiring gave it
		Object.DestroyImmediate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "healthBar").GetComponent<UnitHealthBar>());
		// the offence list's row of that match
		DualOffenceHistoryListItem row = TestGame.HistoryRow<DualOffenceHistoryListItem>(w => w.ClickDualTabBtn(), w => w.ClickDualOffenceTabBtn());
		row.ClickReplayBtn();
		TestGame.RunUntil(() => TestGame.Find<ReplaySceneManager>() != null && TestGame.Find<ReplaySceneManager>().replayStart, 60, "the replay");

		ReplaySceneManager replay = TestGame.Find<ReplaySceneManager>();
		BattlePacketSaveManager record = replay._saveManager;
		Assert.Equal(target.Name, record._enemyName);
		Assert.True(record._isVictory);
		// its end as fought: the fight money won, the soldiers of the history's row as the live result counted them
		Assert.Equal(server::GameServer.Server.PvPWinFightMoney, record._fightMoney);
		Assert.Equal(live, record._afterSoldier + " / " + record._beforeSoldier);
		Assert.Equal(match.Record.Count + 1, record._battlePackeList.Count);
		Assert.Equal("battlemap01", TestGame.Scene);
		// the target's side as it was fought: its deck's heroes
		ReplayUnitControllerManager units = replay.GetComponent<ReplayUnitControllerManager>();
		UnitController enemy = units._controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY].GetController(101);
		Assert.NotNull(enemy);
		// the recorded move runs the player's first hero (unit 1, from its start towards z 19); the target's falls
		UnitController hero = units._controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY].GetController(1);
		TestGame.RunUntil(() => hero.transform.position.z > 0.1f, 5, "the recorded move");
		TestGame.RunUntil(() => enemy.attribute._hp == 0f, 10, "the recorded strike's damage");
		TestGame.RunUntil(() => enemy._unitState == BaseController.UnitState.Die, 10, "the recorded deaths");
		TestGame.RunUntil(() => TestGame.Find<BattleResult>() != null && TestGame.Find<BattleResult>().gameObject.activeInHierarchy, 30, "the replay's result");

		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the replay");
		Assert.Null(TestGame.Find<ReplaySceneManager>());
		Assert.Null(TestGame.Find<ReplayPacketSaveTransfer>());
		Assert.Null(TestGame.Find<ReplayUI>());
		Assert.False(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay);
	}

	// A siege is fought; the replay button of its row in the territory history fetches it;
	// it plays on the territory map: the player's heroes against the target's buildings as they
	// stood, the strike on a building (its 7-byte target block read alike by the blob's loader
	// and the replay), the robbing, the siege's end with what was stolen, then back to the territory.
	[Fact]
	public void ReplayOfASiegeIsWatchedOnTheTerritoryMap()
	{
		TestGame.EnsureServer();
		if (TestGame.Server.Players.Find("pvp-sieged") == null)
			TestGame.Server.Players.Create("pvp-sieged", "Sieged");
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Gold = 1000; });
		BattleTests.ToBattleTypeChoice().ClickTerritoryBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPTerritory>() != null, 60, "the siege window");
		PlayerState target = TestGame.Server.Players.FindByCSN(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.CSN);
		int buildings = target.Structures.Count;
		TestGame.Find<BattleInfoPvPTerritory>().ClickBattleStartBtn();
		CloseReward();
		server::GameServer.PVPSiegeHistoryState siege = me.PVPSiegeAttacks.Single();

		TerritoryOffenceHistoryListItem row = TestGame.HistoryRow<TerritoryOffenceHistoryListItem>(w => w.ClickTerritoryTabBtn(), w => w.ClickTerritoryOffenceTabBtn());
		row.ClickReplayBtn();
		TestGame.RunUntil(() => TestGame.Find<ReplaySceneManager>() != null && TestGame.Find<ReplaySceneManager>().replayStart, 60, "the replay");

		ReplaySceneManager replay = TestGame.Find<ReplaySceneManager>();
		BattlePacketSaveManager record = replay._saveManager;
		Assert.Equal(Constant.BATTLE_TYPE.BT_SIEGE, record._battleType);
		Assert.Equal(siege.Record.Count + 1, record._battlePackeList.Count);
		Assert.Equal(siege.Stolen[1], record._food);
		int soldiers = PvPTests.DeckSoldiers(me);	// the siege's own counts: its heroes' soldiers, none fallen
		Assert.Equal(soldiers + " / " + soldiers, record._afterSoldier + " / " + record._beforeSoldier);
		Assert.True(record._isVictory);
		Assert.Equal("territory01", TestGame.Scene);
		Assert.Equal(buildings, replay.GetComponent<ReplayUnitControllerManager>()._buildingController.Length);
		TestGame.RunUntil(() => TestGame.Find<BattleResult>() != null && TestGame.Find<BattleResult>().gameObject.activeInHierarchy, 30, "the replay's result");

		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the replay");
		Assert.Null(TestGame.Find<ReplaySceneManager>());
		Assert.Null(TestGame.Find<ReplayPacketSaveTransfer>());
	}

	// A live match is fought in the lobby; the replay button of its row in the control
	// history fetches it with its own request; the replay shows the player's side as the
	// attacker's, the recorded strike fells the opponent's first hero, the player's win is shown,
	// and the live-match flags are cleared on the way back to the territory.
	[Fact]
	public void ReplayOfALiveMatchShowsThePlayersSide()
	{
		TestGame.EnsureServer();
		PlayerState opponent = TestGame.Server.Players.Find("pvp-waiting") ?? TestGame.Server.Players.Create("pvp-waiting", "Waiting");
		PlayerState me = PvPTests.ToLiveMatchWindow(null, opponent);
		TestGame.Find<BattleInfoPvPDualControlMatchWindow>().ClickBattleStartBtn();
		string live = PvPTests.ShownSoldiers();
		CloseReward();
		server::GameServer.PVPHistoryState match = me.PVPControlMatches.Single();

		ControlMatchHistoryListItem row = TestGame.HistoryRow<ControlMatchHistoryListItem>(w => w.ClickRtsDualTabBtn());
		row.ClickReplayBtn();
		TestGame.RunUntil(() => TestGame.Find<ReplaySceneManager>() != null && TestGame.Find<ReplaySceneManager>().replayStart, 60, "the replay");

		ReplaySceneManager replay = TestGame.Find<ReplaySceneManager>();
		Assert.True(GSingleton<UserManager>.UniqueInstance.bIsPVPControl);
		Assert.True(GSingleton<UserManager>.UniqueInstance.IsAttacker());
		Assert.True(replay._saveManager._isVictory);
		Assert.Equal(live, replay._saveManager._afterSoldier + " / " + replay._saveManager._beforeSoldier);
		Assert.Equal(match.Record.Count + 1, replay._saveManager._battlePackeList.Count);
		UnitController enemy = replay.GetComponent<ReplayUnitControllerManager>()._controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY].GetController(101);
		TestGame.RunUntil(() => enemy._unitState == BaseController.UnitState.Die, 10, "the recorded strike");
		TestGame.RunUntil(() => TestGame.Find<BattleResult>() != null && TestGame.Find<BattleResult>().gameObject.activeInHierarchy, 30, "the replay's result");

		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the replay");
		Assert.Null(TestGame.Find<ReplaySceneManager>());
		Assert.False(GSingleton<UserManager>.UniqueInstance.bIsPVPControl);
	}
}
