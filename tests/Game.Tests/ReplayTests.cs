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
}
