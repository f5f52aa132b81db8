// What the PvP scenes' assets hold: the pre-battle windows of the PvP modes bound in the battle
// scene's info root, and the camera of the territory map a siege is fought on.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The battle scene's info root also binds the start windows of a siege, a revenge, a live match,
// a friend's live match and a friend battle (a match or a siege). The start windows' deck lists
// (these, the match's own, a quest stage's and a hero quest's) hold a row a deck (0 to 4) and their
// formation lists a row a formation of DATA_battle_formation (1 to its count), each centred by its
// tap, as the deck editor's.
public class PvPInfoWiring : SceneWiring
{
	const int Decks = 5;

	void Awake()
	{
		BattleMapPreLoader loader = FindObjectOfType<BattleMapPreLoader>();
		BattleInfoUIRoot root = Part<BattleInfoUIRoot>(loader, "_battleInfoUIRoot");
		Dictionary<UIWindow, BattleInfoWindow> table = (Dictionary<UIWindow, BattleInfoWindow>)typeof(BattleInfoUIRoot).GetField("_battleInfoWindowPrefabTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root);
		Bind<BattleInfoPvPTerritory>(table, UIWindow.BATTLE_INFO_PVP_TERRITORY);
		Bind<BattleRevengeDualWindow>(table, UIWindow.BATTLE_REVENGE_DUAL);
		Bind<BattleInfoPvPTerritory>(table, UIWindow.BATTLE_REVENGE_SIEGE, "BattleRevengeSiege");
		Bind<BattleInfoPvPDualControlMatchWindow>(table, UIWindow.BATTLE_PVP_DUAL_CONTROL_MATCH);
		Bind<BattleInfoPvPDualControlWindow>(table, UIWindow.BATTLE_PVP_DUAL_CONTROL);
		Bind<BattleFriendPvPDualWindow>(table, UIWindow.BATTLE_FRIEND_PVP_DUAL);
		Bind<BattleFriendPvPSiegeWindow>(table, UIWindow.BATTLE_FRIEND_PVP_SIEGE);
	}

	// a window class may stand on a prefab of another name (a revenge siege is the siege window)
	static void Bind<T>(Dictionary<UIWindow, BattleInfoWindow> table, UIWindow id, string prefabName = null) where T : BattleInfoWindow
	{
		T prefab = (T)Resources.Load("Prefabs/UI/" + (prefabName ?? typeof(T).Name), typeof(T));
		typeof(BattleInfoWindow).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(prefab, id);
		Parts(prefab);
		Rows(prefab);
		table[id] = prefab;
	}

	internal static void Rows(Component window)
	{
		foreach (UIGrid list in window.GetComponentsInChildren<UIGrid>(true))
		{
			bool decks = list is DeckSelectList;
			if (!decks && !(list is FormationSelectList) || list.transform.childCount > 0)
				continue;
			int count = decks ? Decks : ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation").Count;
			for (int i = 0; i < count; i++)
			{
				GameObject row = new GameObject((decks ? "Deck" : "Formation") + i);
				row.transform.parent = list.transform;
				if (decks)
					typeof(DeckSelectListItem).GetField("_deckIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row.AddComponent<DeckSelectListItem>(), i);
				else
					typeof(FormationSelectListItem).GetField("_formationIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row.AddComponent<FormationSelectListItem>(), i + 1);
				CentreOnTap.Add(row);
			}
		}
	}

	// what a start window's parts carry in the prefab: the deck and formation lists centre on a
	// child (UICenterOnChild), the start alert blinks with its TweenAlpha
	public static void Parts(Component window)
	{
		foreach (UIGrid list in window.GetComponentsInChildren<UIGrid>(true))
		{
			if ((list is DeckSelectList || list is FormationSelectList) && list.GetComponent<UICenterOnChild>() == null)
				list.gameObject.AddComponent<UICenterOnChild>();
		}
		foreach (TimeAlertLabel alert in window.GetComponentsInChildren<TimeAlertLabel>(true))
		{
			if (alert.GetComponent<TweenAlpha>() == null)
				typeof(TimeAlertLabel).GetField("_tweenAlpha", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(alert, alert.gameObject.AddComponent<TweenAlpha>());
		}
	}
}

// The lobby scene's window holds the same parts.
public class LobbyWiring : SceneWiring
{
	void Awake()
	{
		PvPInfoWiring.Parts(FindObjectOfType<BattleInfoPvPDualLobbyWindow>());
	}
}

// The territory map holds the main camera a siege and its replay look through and, as every scene,
// a UIManager (only for a battle or a replay: in the territory the map is loaded beside the
// territory scene, which holds them).
public class SiegeMapWiring : SceneWiring
{
	void Awake()
	{
		if (FindObjectOfType<BattleMapPreLoader>() == null && FindObjectOfType<ReplaySceneManager>() == null)
			return;
		if (FindObjectOfType<UIManager>() == null)
			gameObject.AddComponent<UIManager>();
		if (Camera.main != null)
			return;
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}
}
