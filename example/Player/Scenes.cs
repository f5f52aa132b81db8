// The host's part: plays Unity for the game. Unity builds a scene from its saved asset; the scenes
// are not in this project, so each scene name is registered here with the main scripts it holds.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	// scene name -> the game scripts that scene holds, by class name
	static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
	{
		{ "GameStartScene",    new[] { "GameStartSceneMain" } },
		{ "Splash",            new[] { "SplashMain", "SplashWiring" } },
		{ "1_Login",           new[] { "UIManager", "Login", "LoginWiring", "NoticeWiring", "NetworkCheckerWiring" } },
		{ "2_CreateCharacter", new[] { "UIManager", "CreateCharacter", "CreateCharacterWiring" } },
		{ "Opening",           new[] { "OpeningMain", "OpeningWiring" } },
		{ "LoadingScene",      new[] { "LoadingSceneMain" } },
		{ "TerritoryManage01", new[] { "UIManager", "BuildControl", "BasicUI", "TerritoryManageUIController", "TerritoryLoadScene", "VillageController", "TerritoryTutorial", "TerritoryWiring", "ChattingWindowController", "SocialWiring", "HeroWiring", "ItemWiring", "TutorialWiring", "PvPHistoryWiring", "OptionWiring", "RewardWiring" } },
		{ "territory01",       new[] { "SiegeMapWiring" } },
		{ "BattleScene",       new[] { "UIManager", "BattleMapPreLoader", "BattleSceneWiring", "BattleInfoWiring", "PvPInfoWiring", "BattleTutorial", "BattleTutorialWiring" } },
		{ "BattleTypeChoice",  new[] { "UIManager", "BattleTypeChoiceWindow", "BattleTypeChoiceWiring", "BattleTutorial", "BattleTutorialWiring" } },
		{ "BattleQuest",       new[] { "UIManager", "BattleQuestWindow", "BattleQuestWiring" } },
		{ "BattleHero",        new[] { "UIManager", "BattleHeroWindow", "HeroQuestWiring", "BattleTutorial", "BattleTutorialWiring" } },
		{ "BattleLobby",       new[] { "UIManager", "BattleInfoPvPDualLobbyWindow", "LobbyWiring" } },
		{ "battlemap01",       new[] { "UIManager", "BattleMapWiring" } },
		{ "ReplayScene",       new[] { "UIManager", "ReplaySceneManager", "ReplayWiring" } },
	};

	// Registers every scene with the scripts the build holds; a script not yet built is reported.
	public static void RegisterAll()
	{
		var game = typeof(ClassSingleton<>).Assembly;
		var host = typeof(SceneWiring).Assembly;
		foreach (var scene in Table)
		{
			var types = new List<Type>();
			foreach (string name in scene.Value)
			{
				Type t = game.GetType(name) ?? host.GetType(name);
				if (t == null)
					Console.Error.WriteLine("[Player] scene " + scene.Key + ": script " + name + " is not in the build");
				else
					types.Add(t);
			}
			EngineHost.RegisterScene(scene.Key, types.ToArray());
		}
	}
}
