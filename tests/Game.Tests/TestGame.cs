extern alias server;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using StandInServer = server::GameServer.Server;
using StandInWeb = server::GameServer.WebServer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game for the whole test run, as on a device: the stand-in server runs beside it, the Player's
// scene table builds the scenes, and a test goes back to the start the way the game itself does.
public static class TestGame
{
	public const string Notice = "2~First notice.~Second notice.";
	public static StandInServer Server;
	public static StandInWeb Web;
	static bool s_Started;

	public static string Scene { get { return SceneManager.GetActiveScene().name; } }

	public static void EnsureServer()
	{
		if (Server != null)
			return;
		EngineHost.DataRoot = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Server = new StandInServer(6251, 0);
		Server.Start();
		Web = new StandInWeb(80, Notice);
		Web.Start();
		OptionManager.LogServerUrl = "http://127.0.0.1";
		Scenes.RegisterAll();
	}

	// Runs frames until the condition holds; fails the test with the scene it stopped in. The time
	// allowed is both game time and wall-clock time, as the server's replies come in real time.
	public static void RunUntil(Func<bool> done, float seconds, string what)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		float played = 0f;
		while (!EngineHost.RunUntil(done, 1f))
		{
			played += 1f;
			if (played >= seconds && clock.Elapsed.TotalSeconds >= seconds)
				Assert.Fail("timed out waiting for " + what + " (scene " + Scene + ")");
		}
	}

	// From the first scene (or back to it, as after a disconnect) to the touch-to-play screen.
	public static void ToLoginScreen()
	{
		EnsureServer();
		if (!s_Started)
		{
			s_Started = true;
			SceneManager.LoadScene("GameStartScene");
		}
		else
		{
			// a battle's results are taken by the territory (BuildControl.initWorks, 2.2 s in) before
			// another player logs in; a battle's reward left open is closed first, as a player does (it
			// hands the battle's results over to the territory)
			BattleResultReceiver results = ClassSingleton<BattleResultReceiver>.Instance;
			if (results.IsBattleEnd || results.UpdateHeroTable.Count > 0)
				RunUntil(() => ClassSingleton<BattleResultReceiver>.Instance != results || Find<BattleRewardWindow>() != null, 60, "the territory taking the battle's results");
			BattleRewardWindow reward = Find<BattleRewardWindow>();
			if (reward != null)
				reward.ClickCloseBtn();
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
		}
		RunUntil(() => Scene == "1_Login" && MonoSingleton<AssetController>.UniqueInstance.IsAllAssetDownOK(), 60, "the login screen");
	}

	// A returning player (tutorial done) touches to start and waits in the territory until it is built.
	public static void ToTerritory()
	{
		ToLoginScreen();
		string id = Util.GetUniqueID();
		if (Server.Players.Find(id) == null)
			Server.Players.Create(id, "Returning").TutorialGrade = 12;
		Find<Login>().ClickPressTouch();
		RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && Find<LoadingSceneMain>() == null, 60, "the territory");
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// A fresh returning player (the starting state, tutorial done, changed by setup) touches to
	// start and waits in the territory: the state the heroes tests start from.
	public static server::GameServer.PlayerState ToFreshTerritory(Action<server::GameServer.PlayerState> setup)
	{
		ToLoginScreen();
		server::GameServer.PlayerState player = Server.Players.Create(Util.GetUniqueID(), "Returning");
		player.TutorialGrade = 12;
		if (setup != null)
			setup(player);
		Find<Login>().ClickPressTouch();
		RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && Find<LoadingSceneMain>() == null, 60, "the territory");
		// the territory's entry requests (mail, commuter pass, daily gift) are answered before the test goes on
		RunUntil(() => player.DailyGiftDate == DateTime.Today, 20, "the territory's entry requests");
		EngineHost.RunUntil(() => false, 0.5f);
		return player;
	}

	// The newest battle's row in the PvP history window's list that the tabs show.
	public static T HistoryRow<T>(params System.Action<PvPBattleHistoryWindow>[] tabs) where T : Component
	{
		Find<TerritoryManageUIController>().OnPVPBattleHistoryWindowClick();
		foreach (System.Action<PvPBattleHistoryWindow> tab in tabs)
			tab(Find<PvPBattleHistoryWindow>());
		T row = null;
		RunUntil(() => (row = Find<T>()) != null, 5, "the battle's row");
		return row;
	}
}
