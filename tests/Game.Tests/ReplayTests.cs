extern alias server;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;

// A recorded match, watched from the history to its end and back to the territory.
public class ReplayTests
{
	// J42: the replay button of a match in the history fetches the recorded battle; the replay
	// scene plays its records (the sides, the start, a move, the end), shows the result and
	// returns to the territory, leaving no replay behind.
	[Fact]
	public void ReplayOfAMatchIsWatchedToItsEnd()
	{
		server::GameServer.PVPHistoryState match = new server::GameServer.PVPHistoryState();
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			match.Srl = me.NextSrl();
			match.AttackerCSN = me.CSN;
			match.AttackerName = me.Name;
			match.DefenderName = "Rival";
			match.AttackerWin = true;
			me.PVPMatchAttacks.Add(match);
		});
		// the offence list's row of that match (the list recycles rows of this prefab)
		DualOffenceHistoryListItem row = Object.Instantiate((DualOffenceHistoryListItem)Resources.Load("Prefabs/UI/DualOffenceHistoryListItem", typeof(DualOffenceHistoryListItem)));
		row.ImportData(0, GSingleton<UserManager>.UniqueInstance.BattlePVPMatchAttackHistoryManager.dictHistory[match.Srl]);
		row.ClickReplayBtn();
		TestGame.RunUntil(() => TestGame.Find<ReplaySceneManager>() != null && TestGame.Find<ReplaySceneManager>().replayStart, 60, "the replay");

		ReplaySceneManager replay = TestGame.Find<ReplaySceneManager>();
		BattlePacketSaveManager record = replay._saveManager;
		Assert.Equal("Rival", record._enemyName);
		Assert.True(record._isVictory);
		Assert.Equal(4, record._battlePackeList.Count);
		Assert.Equal("battlemap01", TestGame.Scene);
		// the recorded move runs the player's first hero (unit 1, from its start towards z 10) until the end stops it
		UnitController hero = replay.GetComponent<ReplayUnitControllerManager>()._controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY].GetController(1);
		TestGame.RunUntil(() => hero.transform.position.z > 0.1f, 5, "the recorded move");
		TestGame.RunUntil(() => TestGame.Find<BattleResult>() != null && TestGame.Find<BattleResult>().gameObject.activeInHierarchy, 30, "the replay's result");

		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the replay");
		Assert.Null(TestGame.Find<ReplaySceneManager>());
		Assert.Null(TestGame.Find<ReplayPacketSaveTransfer>());
		Assert.Null(TestGame.Find<ReplayUI>());
		Assert.False(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay);
	}

	// J42: the replay button of a siege in the territory history fetches the recorded siege; it
	// plays on the territory map: the attacker's heroes against the defender's buildings (here the
	// player's own), a strike on a building (its 7-byte target block read alike by the blob's
	// loader and the replay), the siege's end with what was stolen, then back to the territory.
	[Fact]
	public void ReplayOfASiegeIsWatchedOnTheTerritoryMap()
	{
		server::GameServer.PVPSiegeHistoryState siege = new server::GameServer.PVPSiegeHistoryState();
		int buildings = 0;
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			siege.Srl = me.NextSrl();
			siege.AttackerCSN = me.CSN + 1000;
			siege.AttackerName = "Raider";
			siege.DefenderCSN = me.CSN;
			siege.DefenderName = me.Name;
			siege.AttackerWin = true;
			siege.Stolen[1] = siege.Stealable[1] = 300;
			me.PVPSiegeDefenses.Add(siege);
			buildings = me.Structures.Count;
		});
		TerritoryDefenceHistoryListItem row = Object.Instantiate((TerritoryDefenceHistoryListItem)Resources.Load("Prefabs/UI/TerritoryDefenceHistoryListItem", typeof(TerritoryDefenceHistoryListItem)));
		row.ImportData(0, GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeDefenseHistoryManager.dictHistory[siege.Srl]);
		row.ClickReplayBtn();
		TestGame.RunUntil(() => TestGame.Find<ReplaySceneManager>() != null && TestGame.Find<ReplaySceneManager>().replayStart, 60, "the replay");

		ReplaySceneManager replay = TestGame.Find<ReplaySceneManager>();
		BattlePacketSaveManager record = replay._saveManager;
		Assert.Equal(Constant.BATTLE_TYPE.BT_SIEGE, record._battleType);
		Assert.Equal(5, record._battlePackeList.Count);
		Assert.Equal(300, record._food);
		Assert.True(record._isVictory);
		Assert.Equal("territory01", TestGame.Scene);
		Assert.Equal(buildings, replay.GetComponent<ReplayUnitControllerManager>()._buildingController.Length);
		TestGame.RunUntil(() => TestGame.Find<BattleResult>() != null && TestGame.Find<BattleResult>().gameObject.activeInHierarchy, 30, "the replay's result");

		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the replay");
		Assert.Null(TestGame.Find<ReplaySceneManager>());
		Assert.Null(TestGame.Find<ReplayPacketSaveTransfer>());
	}

	// J42: the replay button of a live match in the control history fetches it with its own
	// request; the player defended, so the replay shows the player's side (the defender's, ally
	// byte 1) as its own: the player's hero runs, the player's win is shown, and the live-match
	// flags are cleared on the way back to the territory.
	[Fact]
	public void ReplayOfALiveMatchShowsThePlayersSide()
	{
		server::GameServer.PVPHistoryState match = new server::GameServer.PVPHistoryState();
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			match.Srl = me.NextSrl();
			match.AttackerCSN = me.CSN + 1000;
			match.AttackerName = "Rival";
			match.DefenderCSN = me.CSN;
			match.DefenderName = me.Name;
			match.AttackerWin = false;
			me.PVPControlMatches.Add(match);
		});
		ControlMatchHistoryListItem row = Object.Instantiate((ControlMatchHistoryListItem)Resources.Load("Prefabs/UI/ControlMatchHistoryListItem", typeof(ControlMatchHistoryListItem)));
		row.ImportData(0, GSingleton<UserManager>.UniqueInstance.BattlePVPControlMatchHistoryManager.dictHistory[match.Srl]);
		row.ClickReplayBtn();
		TestGame.RunUntil(() => TestGame.Find<ReplaySceneManager>() != null && TestGame.Find<ReplaySceneManager>().replayStart, 60, "the replay");

		ReplaySceneManager replay = TestGame.Find<ReplaySceneManager>();
		Assert.True(GSingleton<UserManager>.UniqueInstance.bIsPVPControl);
		Assert.False(GSingleton<UserManager>.UniqueInstance.IsAttacker());
		Assert.True(replay._saveManager._isVictory);
		// the recorded move runs the defender's first hero (unit 101, from z 20 towards z 10): the player's own
		UnitController hero = replay.GetComponent<ReplayUnitControllerManager>()._controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY].GetController(101);
		TestGame.RunUntil(() => hero.transform.position.z < 19.9f, 5, "the recorded move");
		TestGame.RunUntil(() => TestGame.Find<BattleResult>() != null && TestGame.Find<BattleResult>().gameObject.activeInHierarchy, 30, "the replay's result");

		TestGame.RunUntil(() => TestGame.Find<BuildControl>() != null && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory after the replay");
		Assert.Null(TestGame.Find<ReplaySceneManager>());
		Assert.False(GSingleton<UserManager>.UniqueInstance.bIsPVPControl);
	}
}
