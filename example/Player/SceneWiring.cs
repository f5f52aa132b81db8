// What a scene asset holds besides its main scripts: the tween callbacks and the references that
// NGUI's inspector links to the scripts. Each wired scene gets one of these after its main scripts.
using System.Reflection;
using UnityEngine;

public abstract class SceneWiring : MonoBehaviour
{
	// a part of the scene that the inspector links to a script's field, found by the field's name
	protected static T Part<T>(Component main, string field) where T : Component
	{
		return main.transform.Find(field).GetComponent<T>();
	}

	// a tween that waits in the scene until a script enables it, then calls the script back
	protected static void Then(UITweener tween, MonoBehaviour target, string method, bool playing)
	{
		tween.enabled = playing;
		tween.onFinished.Add(new EventDelegate(target, method));
	}

	// a copy of a prefab (its script and blank parts) under the parent
	protected static T FromPrefab<T>(string prefab, Transform parent) where T : Component
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/" + prefab, typeof(GameObject)), parent);
		return go.GetComponent<T>();
	}

	protected static T NewTween<T>(Component parent) where T : UITweener
	{
		T tween = new GameObject(typeof(T).Name).AddComponent<T>();
		tween.transform.parent = parent.transform;
		return tween;
	}
}

// The background fades in, then the logo scales in, then SplashMain fills the second logo.
public class SplashWiring : SceneWiring
{
	void Awake()
	{
		SplashMain main = FindObjectOfType<SplashMain>();
		Then(main.GetComponentInChildren<TweenScale>(true), main, "SplashAmatiFinish", false);
		Then(NewTween<TweenAlpha>(main), main, "SplashBackgroundFinish", true);
	}
}

// The title: background, logo, sword 1, sword 2, then the logo moves up and the loading starts.
public class LoginWiring : SceneWiring
{
	void Awake()
	{
		Login main = FindObjectOfType<Login>();
		GameObject logo = main.transform.Find("_logoTex").gameObject;
		logo.SetActive(false);
		Then(logo.AddComponent<TweenScale>(), main, "LogoBeginFinish", true);
		Then(Part<TweenPosition>(main, "_twSword1"), main, "Sword1BeginFinish", false);
		Then(Part<TweenPosition>(main, "_twSword2"), main, "Sword2BeginFinish", false);
		Then(Part<TweenPosition>(main, "_twLogoTexPos"), main, "LogoMoveFinish", false);
		Part<TweenAlpha>(main, "_loginWidget").gameObject.SetActive(false);
		// the ID field's label lies in the ID input part, which Start hides
		Part<UILabel>(main, "_idInputLabel").transform.parent = main.transform.Find("_objectInput");
		Then(NewTween<TweenAlpha>(main), main, "BgTexFinish", true);
	}
}

// The territory's loader starts the BuildControl of the same scene, which the scene names
// "BuildController"; the build menu's panel holds a button per category (1..6).
public class TerritoryWiring : SceneWiring
{
	const int Categories = 6;
	const int NoticeLines = 3;
	const int GridTiles = 54;
	// the build menu's tab objects by category (structure_type CATEGORY), named as the tutorial finds them
	static readonly string[] CategoryTabs = { null, "Category2", "Category4", "Category5", "Category3", "Category6", "Category7" };

	void Awake()
	{
		TerritoryLoadScene loader = FindObjectOfType<TerritoryLoadScene>();
		Destroy(loader._BuildController);
		loader._BuildController = FindObjectOfType<BuildControl>().gameObject;
		loader._BuildController.name = "BuildController";
		// nothing is picked when the scene starts; the land is a grid of 54 x 54 tiles from
		// (-26.5, -26.5), as BuildingManger.ConstructBuilding places a building on it
		BuildControl control = loader._BuildController.GetComponent<BuildControl>();
		control.IndicatorObject = null;
		// the indicator's tile is a trigger box (a unit cube it scales to the building's tiles); its
		// prefab waits out of the scene
		control._IndicatorPrefab.SetActive(false);
		control._IndicatorPrefab.AddComponent<BoxCollider>().isTrigger = true;
		control._gridsizeX = control._gridsizeZ = GridTiles;
		control.startPoint = new Vector3(-26.5f, 0f, -26.5f);

		// BasicUI's templates (copied per building) and its building panels, as the scene holds them
		BasicUI basic = FindObjectOfType<BasicUI>();
		GameObject templates = new GameObject("Templates");
		templates.SetActive(false);
		templates.transform.parent = basic.transform;
		basic._OperationBar = Template<UISprite>("OperationBar", templates.transform, typeof(OperationBar), typeof(UIProgressBar));
		basic._HarvestIcon = Template<UISprite>("HarvestIcon", templates.transform, typeof(HarvestIconNGUI), typeof(UIButton));
		basic._MakingIcon = Template<UISprite>("MakingIcon", templates.transform, typeof(MakingIconNGUI));
		basic._NoticeIcon = Template<UISprite>("NoticeIcon", templates.transform, typeof(NoticeIcon), typeof(FollowIcon));
		SetField(basic, "_riseText", Template<RiseText>("RiseText", templates.transform));
		SetField(basic._ExpBar, "_addExp", Notice(basic._ExpBar.transform));
		NoticeTextBox notices = (NoticeTextBox)typeof(BasicUI).GetField("_noticeTextBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(basic);
		UILabel[] noticeLabels = new UILabel[NoticeLines];
		for (int i = 0; i < NoticeLines; i++)
			noticeLabels[i] = Notice(notices.transform);
		SetField(notices, "NoticeLables", noticeLabels);
		basic._BuildingInfoPanel = FromPrefab<UIWidget>("BuildingInfoPanelNGUI", basic.transform);
		basic._BuildingFeaturePanel = FromPrefab<UIWidget>("BuildingFeatureEventsNGUI", basic.transform);
		BuildingFeatureEventsNGUI features = basic._BuildingFeaturePanel.GetComponent<BuildingFeatureEventsNGUI>();
		features._buttons = new GameObject[FeatureButtons.Length];
		for (int i = 0; i < FeatureButtons.Length; i++)
			features._buttons[i] = FromPrefab<Transform>(FeatureButtons[i], templates.transform).gameObject;
		TerritoryPrefabs.Fill();
		TerritoryPrefabs.Models();
		BuildMenu();

		// the tutorial's dialogue box and panel sit on the tutorial's object
		TerritoryTutorial tutorial = FindObjectOfType<TerritoryTutorial>();
		if (tutorial != null)
		{
			tutorial.gameObject.AddComponent<UIPanel>();
			TutorialDialog dialog = tutorial.gameObject.AddComponent<TutorialDialog>();
			SetField(dialog, "_defaultMaid", FromPrefab<UITexture>("_defaultMaid", tutorial.transform));
			SetField(dialog, "_secondMaid", FromPrefab<UITexture>("_secondMaid", tutorial.transform));
			SetField(dialog, "_dialogueSprite", FromPrefab<UISprite>("_dialogueSprite", tutorial.transform));
			SetField(dialog, "_skipButton", FromPrefab<UILabel>("_skipButton", tutorial.transform));
			SetField(dialog, "_dialogueText", FromPrefab<UILabel>("_dialogueText", tutorial.transform));
		}
	}

	// the feature panel's button prefabs, in the order of FeatureButton
	static readonly string[] FeatureButtons =
	{
		"InfoButtonNGUI", "UpgradeButtonNGUI", "HarvestButtonNGUI", "RemoveButtonNGUI", "DeckEditButtonNGUI",
		"RecruitButtonNGUI", "RecruitSoldierButtonNGUI", "PostionCraftButtonNGUI", "WeaponForgeButtonNGUI",
		"ArmorForgeButtonNGUI", "GoodsStoreButtonNGUI", "CraftSiegeButtonNGUI", "CraftScrollButtonNGUI",
		"BoostBuildButtonNGUI", "BoostItemMakeButton", "BuildingCancelButtonNGUI", "OpenResearchWindowButton",
		"TrainigHeroButton", "ReinforceHeroButton", "CompositeHeroButton", "TranscendHeroButton",
		"ReinforceEquipButton", "CompositeEquipButton", "TranscendEquipButton", "RuneEquipButton",
		"BlueprintAssembleButton", "SellBuildingButton", "OpenBoxButton", "ReloadTrapButton",
		"ReloadAllTrapButton", "ChargeShieldButton",
	};

	// a floating notice's label, shown for its display time (seconds, as RiseText's) and then faded out
	static UILabel Notice(Transform parent)
	{
		UILabel label = FromPrefab<UILabel>("FadeAwayText", parent);
		label.GetComponent<FadeAwayText>()._Time = 3f;
		return label;
	}

	// a template the scene holds: an object with these scripts only, their parts blank children
	static T Template<T>(string name, Transform parent, params System.Type[] scripts) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		T main = go.AddComponent<T>();
		foreach (System.Type script in scripts)
			go.AddComponent(script);
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform || c.GetType().Assembly != typeof(BasicUI).Assembly)
				continue;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
				if (!serialized || f.GetValue(c) != null)
					continue;
				if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
					f.SetValue(c, FromPrefab<Transform>(f.Name, go.transform).GetComponent(f.FieldType));
				else if (f.FieldType == typeof(GameObject))
					f.SetValue(c, FromPrefab<Transform>(f.Name, go.transform).gameObject);
			}
		}
		return main;
	}

	// a build menu opened from its prefab gets its category buttons
	void Update()
	{
		BuildingWindow window = FindObjectOfType<BuildingWindow>();
		if (window == null)
			return;
		Transform panel = window.transform.Find("_CategroyPanel");
		if (panel == null || panel.GetComponentInChildren<BuildingCategoryButtonNGUI>(true) != null)
			return;
		for (int i = 1; i <= Categories; i++)
		{
			GameObject button = new GameObject(CategoryTabs[i]);
			button.SetActive(false);
			button.transform.parent = panel;
			BuildingCategoryButtonNGUI category = button.AddComponent<BuildingCategoryButtonNGUI>();
			button.AddComponent<UISprite>();
			button.AddComponent<UIButtonOffset>();
			category._categoryID = i;
			SetField(category, "_parentUI", window);
			// its badge, the count of buildings it has newly to build, on the tab
			UILabel badge = new GameObject("newBuildingCount").AddComponent<UILabel>();
			badge.transform.parent = button.transform;
			SetField(category, "newBuildingCount", badge);
			button.SetActive(true);
		}
	}

	// The build menu's list sits in its list panel (a build button finds the window three levels
	// up); the build menu and the instant shop copy a build button that shows its price with one of
	// four sprites (food, gold, mana stone, gem), a prefab of its own outside the window.
	static void BuildMenu()
	{
		AssetController assets = MonoSingleton<AssetController>.UniqueInstance;
		BuildingWindow menu = assets.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "BuildingWindow").GetComponent<BuildingWindow>();
		Transform list = Part<UIRect>(menu, "_BuildingListPanel").transform;
		if (list.Find("_grid") != null)
			return;
		Part<UIGrid>(menu, "_grid").transform.parent = list;
		BuildButtonNGUI template = (BuildButtonNGUI)Resources.Load("Prefabs/UI/BuildButtonNGUI", typeof(BuildButtonNGUI));
		template._PriceType = new UISprite[4];
		for (int i = 0; i < template._PriceType.Length; i++)
		{
			template._PriceType[i] = (UISprite)Resources.Load("Prefabs/UI/BuildButtonNGUI/_PriceType" + i, typeof(UISprite));
			template._PriceType[i].transform.parent = template.transform;
		}
		SetField(menu, "_BuildButton", template.gameObject);
		SetField(assets.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "InstantShopWindow").GetComponent<InstantShopWindow>(), "_BuildButton", template.gameObject);
	}

	static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
