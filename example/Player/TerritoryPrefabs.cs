// What the territory's window prefabs hold besides their script: the lists of parts the inspector
// fills (one template per kind of building, one label or mark per element) and the icon prefabs the
// templates copy. The parts live under a root kept across scenes, as a prefab's parts live with the
// prefab.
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
		Component upgrade = Window(Constants.PREFABS_UI_PATH, "BaseBuildingUpgradeWindow", "infoPrefabs", 18);
		Component popup = Window(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "BuildingInfoPopUpWindow", "infoPrefabs", 14);
		Component info = Window(Constants.PREFABS_UI_PATH, "BaseBuildingInfoWindow", "infoPrefabs", 14);

		// the upgrade states that list what the next level brings copy an icon prefab (making shop,
		// castle, academy, inn, magic tower); the towers' states show their attack element with one
		// of six marks (none, impact, holy, fire, ice, lightning)
		Icon(State(upgrade, 2, typeof(ProduceBuildingUpgradeStateInfo)), typeof(ProductIcon));
		Icon(State(upgrade, 5, typeof(CastleUpgradeStateInfo)), typeof(NewBuildingIcon));
		Icon(State(upgrade, 7, typeof(AcademyUpgradeStateInfo)), typeof(ProductIcon));
		Icon(State(upgrade, 10, typeof(InnUpgradeStateInfo)), typeof(ProductIcon));
		Icon(State(upgrade, 11, typeof(MagicTowerUpgradeStateInfo)), typeof(ProductIcon));
		Parts(State(upgrade, 6, typeof(DefenceTowerUpgradeStateInfo)), "AttacAttriPrefabs", Elements + 1);
		Parts(State(popup, 4, typeof(DefenceBuildingStateInfo)), "AttacAttriPrefabs", Elements + 1);
		Parts(State(info, 4, typeof(DefenceBuildingStateInfo)), "AttacAttriPrefabs", Elements + 1);
	}

	// the window prefab as UIManager loads it
	static Component Window(string folder, string name, string templates, int count)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(folder, name);
		Component window = prefab.GetComponent(typeof(BuildingWindow).Assembly.GetType(name));
		if (templates != null)
			Parts(window, templates, count);
		FieldInfo resist = window.GetType().GetField("_resistInfo", Fields);
		ResistInfo info = (ResistInfo)resist.GetValue(window);
		Parts(info, "_defenceElementalLabel", Elements);
		Parts(info, "_defenceElementalValueLabel", Elements);
		return window;
	}

	// the state script of a window's template (infoPrefabs, by the window's BuildingInfo order)
	static Component State(Component window, int index, Type script)
	{
		Array templates = (Array)window.GetType().GetField("infoPrefabs", Fields).GetValue(window);
		return ((Component)templates.GetValue(index)).GetComponent(script);
	}

	// a state's icon prefab carries the icon's script (its parts blank)
	static void Icon(Component state, Type icon)
	{
		FieldInfo f = state.GetType().GetField("_ProductIconPrefab", Fields);
		if (((Component)f.GetValue(state)).GetComponent(icon) == null)
			f.SetValue(state, Resources.Load("Prefabs/UI/" + icon.Name, typeof(UISprite)));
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

	// the farm's and the mana tree's models hold the crop a harvest waits with, found by name; a
	// fence's four pieces and the 3x3 and 4x4 construction overlays (both stages) hold a box of 0.8
	// of their tiles, as the game sizes a model's (BuildingObject.UpgradeEnd)
	public static void Models()
	{
		for (int tiles = 3; tiles <= 4; tiles++)
		{
			Box(string.Format("constructiong_{0}x{0}_01", tiles), tiles);
			Box(string.Format("constructiong_{0}x{0}_02", tiles), tiles);
		}
		CSVData structure = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		foreach (string key in structure.GetColumnValues("ID"))
		{
			int id = Convert.ToInt32(key);
			int type = structure.GetIntValue(id, "TYPE_ID");
			for (int i = 0; type == 3 && i < 4; i++)
				Box(structure.GetStringValue(id, "MODELING_PREFAB") + "_" + i, 1);
			string crop = type == 11 ? "farm_lv01_plant" : type == 13 ? "Manastones" : null;
			if (crop == null)
				continue;
			GameObject model = Model(structure.GetStringValue(id, "MODELING_PREFAB"));
			if (model == null || model.transform.Find(crop) != null)
				continue;
			new GameObject(crop).transform.parent = model.transform;
		}
	}

	static GameObject Model(string name)
	{
		return MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", name);
	}

	static void Box(string model, int tiles)
	{
		Model(model).GetComponent<BoxCollider>().size = new Vector3(tiles * 0.8f, 0.9f, tiles * 0.8f);
	}
}

// The battle scene's loader builds its battle from the battle-stage prefab the scene links; its
// tips lie on its loading picture, which it hides once the map is ready.
public class BattleSceneWiring : SceneWiring
{
	void Awake()
	{
		BattleMapPreLoader loader = FindObjectOfType<BattleMapPreLoader>();
		if (loader._battleGameObject == null)
			loader._battleGameObject = (GameObject)Resources.Load("Prefabs/BattleStageManager", typeof(GameObject));
		Transform picture = ((UITexture)Field(loader, "_loadingTexture").GetValue(loader)).transform;
		((UILabel)Field(loader, "_rightTip").GetValue(loader)).transform.parent = picture;
		((UILabel)Field(loader, "_leftTip").GetValue(loader)).transform.parent = picture;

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
