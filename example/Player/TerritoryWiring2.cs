// What the territory's window prefabs hold besides their script: the lists of parts the inspector
// fills (one template per kind of building, one label per element). The parts live under a root
// kept across scenes, as a prefab's parts live with the prefab.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class TerritoryPrefabs
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
	const int Elements = 5;		// impact, holy, fire, ice, lightning

	static GameObject s_Parts;

	public static void Fill()
	{
		if (s_Parts == null)
		{
			s_Parts = new GameObject("TerritoryPrefabParts");
			s_Parts.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(s_Parts);
		}
		// 18 upgrade-state templates (BaseBuildingUpgradeWindow.BuildingInfo), 14 info templates
		// (BuildingInfoPopUpWindow.BuildingInfo, BaseBuildingInfoWindow.BuildingInfo)
		Window(Constants.PREFABS_UI_PATH, "BaseBuildingUpgradeWindow", "infoPrefabs", 18);
		Window(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "BuildingInfoPopUpWindow", "infoPrefabs", 14);
		Window(Constants.PREFABS_UI_PATH, "BaseBuildingInfoWindow", "infoPrefabs", 14);
	}

	// the window prefab as UIManager loads it
	static void Window(string folder, string name, string templates, int count)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(folder, name);
		Component window = prefab.GetComponent(typeof(BuildingWindow).Assembly.GetType(name));
		if (templates != null)
			Parts(window, templates, count);
		FieldInfo resist = window.GetType().GetField("_resistInfo", Fields);
		ResistInfo info = (ResistInfo)resist.GetValue(window);
		Parts(info, "_defenceElementalLabel", Elements);
		Parts(info, "_defenceElementalValueLabel", Elements);
	}

	// an array field gets that many parts (again if the earlier ones are gone)
	static void Parts(Component owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field, Fields);
		Array current = (Array)f.GetValue(owner);
		if (current != null && current.Length == count && (UnityEngine.Object)current.GetValue(0) != null)
			return;
		Type element = f.FieldType.GetElementType();
		Array parts = Array.CreateInstance(element, count);
		for (int i = 0; i < count; i++)
		{
			GameObject part = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/" + field + i, typeof(GameObject)), s_Parts.transform);
			parts.SetValue(part.GetComponent(element), i);
		}
		f.SetValue(owner, parts);
	}

	// the farm's and the mana tree's models hold the crop a harvest waits with, found by name
	public static void Models()
	{
		CSVData structure = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		foreach (string key in structure.GetColumnValues("ID"))
		{
			int id = Convert.ToInt32(key);
			int type = structure.GetIntValue(id, "TYPE_ID");
			string crop = type == 11 ? "farm_lv01_plant" : type == 13 ? "Manastones" : null;
			if (crop == null)
				continue;
			GameObject model = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", structure.GetStringValue(id, "MODELING_PREFAB"));
			if (model == null || model.transform.Find(crop) != null)
				continue;
			new GameObject(crop).transform.parent = model.transform;
		}
	}
}

// The battle scene's loader builds its battle from the battle-stage prefab the scene links.
public class BattleSceneWiring : SceneWiring
{
	void Awake()
	{
		BattleMapPreLoader loader = FindObjectOfType<BattleMapPreLoader>();
		if (loader._battleGameObject == null)
			loader._battleGameObject = (GameObject)Resources.Load("Prefabs/BattleStageManager", typeof(GameObject));

		// the info root's bound windows: the visit window
		BattleInfoUIRoot root = (BattleInfoUIRoot)Field(loader, "_battleInfoUIRoot").GetValue(loader);
		Dictionary<UIWindow, BattleInfoWindow> table = (Dictionary<UIWindow, BattleInfoWindow>)Field(root, "_battleInfoWindowPrefabTable").GetValue(root);
		VisitWindow visit = (VisitWindow)Resources.Load("Prefabs/UI/VisitWindow", typeof(VisitWindow));
		typeof(BattleInfoWindow).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(visit, UIWindow.VISIT);
		table[UIWindow.VISIT] = visit;
	}

	static FieldInfo Field(object owner, string name)
	{
		return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
