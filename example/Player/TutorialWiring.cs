// What the territory scene holds for its tutorial: the tutorial's own parts (the darkening panel,
// the character, the arrow with its bobbing tween, and the dialogue box it shares with its
// TutorialDialog, a tap on which brings the next line), and the base UI's buttons the tutorial
// finds by name and points at (build, deck edit, battle), each a sprite with a button whose click
// runs the territory's handler; the placing window's confirm button prefab, whose button places the
// building; the inn's recruit button and the hire and got-hero windows' buttons; the parts of the
// deck, hero inventory and squad info windows the deck step taps, and the reviewing stands' hero
// and soldier places (a stand opens a deck place).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class TutorialWiring : SceneWiring
{
	void Awake()
	{
		TerritoryTutorial tutorial = FindObjectOfType<TerritoryTutorial>();
		if (tutorial != null)
		{
			TutorialDialog dialog = tutorial.GetComponent<TutorialDialog>();
			Set(tutorial, "_disablePanel", Blank<UISprite>("_disablePanel", tutorial.transform));
			Set(tutorial, "_characterTexure", Blank<UITexture>("_characterTexure", tutorial.transform));
			Set(tutorial, "_arrowSprite", Blank<UISprite>("_arrowSprite", tutorial.transform));
			Set(tutorial, "_dialogueSprite", Get(dialog, "_dialogueSprite"));
			Set(tutorial, "_dialogueText", Get(dialog, "_dialogueText"));
			// a tap on the dialogue box brings its next line
			tutorial.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(tutorial, "SetNextText"));
		}

		// the placing window's confirm button is the ConfirmButton prefab, found by its copy's name
		InstallBuildingWindow install = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "InstallBuildingWindow").GetComponent<InstallBuildingWindow>();
		install._Confirm = (GameObject)Resources.Load("Prefabs/UI/ConfirmButton", typeof(GameObject));
		// its button places the building
		UIButton confirm = install._Confirm.GetComponent<UIButton>();
		if (confirm.onClick.Count == 0)
			confirm.onClick.Add(new EventDelegate(install._Confirm.GetComponent<ConfirmButton>(), "SetBuild"));

		BasicUI basic = FindObjectOfType<BasicUI>();
		// the panel over the screen that blocks input while the tutorial (or the first setup) waits
		GameObject block = Blank<Transform>("_tutorialPanel", basic.transform).gameObject;
		block.SetActive(false);
		Set(basic, "_tutorialPanel", block);
		// the inn's recruit button prefab, found by its copy's name; the inn window's hire button and
		// the got-hero window's confirm button, found by name
		basic._BuildingFeaturePanel.GetComponent<BuildingFeatureEventsNGUI>()._buttons[(int)FeatureButton._RecruitButton].name = "RecruitButton";
		Part("HeroEmployWindow", "EmployDefaultHeroContainer", "ClickEmployDefaultHero");
		Part("GetHeroWindow", "ConfirmBtn", "ClickConfirmBtn");

		TerritoryManageUIController controller = FindObjectOfType<TerritoryManageUIController>();
		Button("BuildButton", basic._BaseUI.transform, controller, "OpenBuildingWindow");
		Button("DeckEditButton", basic._BaseUI.transform, controller, "OnDeckEditClick");
		Button("BattleButton", basic._BaseUI.transform, controller, "OnBattleWindowClick");
		DeckStep();
		ReviewingStands();
	}

	// The reviewing stand's model holds the stand of its hero and a layer of ten soldier places;
	// the soldiers' (and their horses') models carry a "Shadow" child the stand shows, a tomb one it
	// hides as a soldier takes its place.
	static void ReviewingStands()
	{
		const string Models = "ArtAsset/building/territory01/prefab";
		CSVData structures = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		foreach (int id in structures.GetRowWithGroup("TYPE_ID", (int)Constant.STRUCTURE_TYPE.BUILDING_DISPLAY_STAND).Keys)
		{
			string model = structures.GetStringValue(id, "MODELING_PREFAB");
			foreach (string name in new[] { model, model + "_0" })
			{
				GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Models, name, false);
				if (prefab == null || prefab.transform.Find("position_hero") != null)
					continue;
				PrefabPart(prefab, "position_hero");
				GameObject layer = PrefabPart(prefab, "PosLayer" + SoldierPlaces);
				for (int i = 1; i <= SoldierPlaces; i++)
					PrefabPart(layer, "position_solder" + i.ToString("D2"));
			}
		}
		CSVData soldiers = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		foreach (string model in soldiers.GetColumnValues("MODEL_PREFAB"))
			Shadow("Prefabs/Character/Soldier", model);
		foreach (string horse in soldiers.GetColumnValues("HORSE_PREFAB"))
			if (!string.IsNullOrEmpty(horse))
				Shadow("Prefabs/Character/Horse", horse);
		Shadow("Prefabs/Effect/Battle", "tomb");
	}

	const int SoldierPlaces = 10;

	static void Shadow(string path, string model)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(path, model, false);
		if (prefab != null && prefab.transform.Find("Shadow") == null)
			PrefabPart(prefab, "Shadow");
	}

	// What the deck step taps, as the window prefabs hold it: the deck window's five hero slots
	// ("HeroSlot 1" to "5", each a button with its hero info button) and back button; the hero
	// inventory's class cells (three rows of two) and hero cards (four rows of two), which take the
	// tap themselves; the squad info's item slot buttons ("ItemSlotBtn 1" to "4"), the rows of its
	// item list ("EquipItemSlot 1" and "2" in each of two), as in the hero inventory's squad info,
	// and its back button.
	static void DeckStep()
	{
		GameObject deck = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "DeckEditWindow");
		if (deck.transform.Find("BackBtn") != null)
			return;
		DeckEditWindow deckMain = deck.GetComponent<DeckEditWindow>();
		List<HeroSlot> slots = (List<HeroSlot>)Get(deckMain, "_heroSlotList");
		for (int i = 1; i <= HeroSlots; i++)
		{
			GameObject go = PrefabPart(deck, "HeroSlot " + i);
			HeroSlot slot = go.GetComponent<HeroSlot>();
			UIButton button = TapTarget(go);
			button.onClick.Add(new EventDelegate(slot, "ClickSlot"));
			Set(slot, "_heroSlotBtn", button);
			GameObject info = (GameObject)Get(slot, "_heroInfoBtn");
			info.name = "HeroInfoBtn";
			TapTarget(info).onClick.Add(new EventDelegate(slot, "ClickHeroInfoBtn"));
			// the hero's name and level lie in its hero info, its troop's count in its soldier info
			ItemWiring.Under(slot, "_heroInfo", "_heroNameLabel", "_heroLevelLabel");
			ItemWiring.Under(slot, "_soldierInfo", "_soldierCountLabel");
			slots.Add(slot);
		}
		TapTarget(PrefabPart(deck, "BackBtn")).onClick.Add(new EventDelegate(deckMain, "ClickBackBtn"));

		GameObject inventory = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "HeroInventoryWindow");
		HeroInventoryWindow inventoryMain = inventory.GetComponent<HeroInventoryWindow>();
		Rows<HeroInventoryCategoryListItem>((Component)Get(inventoryMain, "_heroCategoryList"), 3, "_category1", "_category2");
		Rows<HeroDrawingListItem>((Component)Get(inventoryMain, "_heroDrawingList"), 4, "_heroDrawing1", "_heroDrawing2");

		GameObject squad = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "SquadInfoWindow");
		SquadInfoWindow squadMain = squad.GetComponent<SquadInfoWindow>();
		SquadInfo(squadMain);
		SquadInfo((SquadInfoWindow)Get(inventoryMain, "_objectHeroInfo"));
		TapTarget(PrefabPart(squad, "BackBtn")).onClick.Add(new EventDelegate(squadMain, "ClickBackBtn"));
	}

	// a squad info's item slot buttons and the rows of its item list
	static void SquadInfo(SquadInfoWindow squadMain)
	{
		List<ItemSlotBtn> itemSlots = (List<ItemSlotBtn>)Get(Get(squadMain, "_heroInfoRightTopPanel"), "_itemSlotBtnList");
		for (int i = 0; i < itemSlots.Count; i++)
		{
			itemSlots[i].name = "ItemSlotBtn " + (i + 1);
			ClickWithArgument.Add(TapTarget(itemSlots[i].gameObject), squadMain, "ClickItemSlotBtn", itemSlots[i], "ItemSlotIndex");
		}
		EquipItemSubWindow equip = (EquipItemSubWindow)Get(Get(squadMain, "_basicInfoControl"), "_equipItemSubWindow");
		foreach (HaveEquipmentListItem row in Rows<HaveEquipmentListItem>((Component)Get(equip, "_haveEquipmentList"), 2, "_equipItemSlot1", "_equipItemSlot2"))
		{
			for (int i = 1; i <= 2; i++)
			{
				EquipItemSlot item = (EquipItemSlot)Get(row, "_equipItemSlot" + i);
				item.name = "EquipItemSlot " + i;
				ClickWithArgument.Add(TapTarget(item.gameObject), equip, "ClickHaveEquipment", item, "ItemSrl");
				// the level of the hero wearing it lies in that hero's part
				ItemWiring.Under(item, "_equipHero", "_levelLabel", "_portraitTexture");
				List<UILabel> stats = (List<UILabel>)Get(item, "_statLabelList");
				for (int j = stats.Count; j < ItemStats; j++)
					stats.Add(PrefabPart(item.gameObject, "_statLabelList" + j).GetComponent<UILabel>());
			}
		}
	}

	const int HeroSlots = 5;
	const int ItemStats = 4;

	// a list's rows (children of the list), each with its two cells drawn and tappable
	static List<T> Rows<T>(Component list, int count, string cell1, string cell2) where T : Component
	{
		List<T> rows = new List<T>();
		for (int i = 0; i < count; i++)
		{
			T row = PrefabPart(list.gameObject, "Row" + i).GetComponent<T>();
			TapTarget(((Component)Get(row, cell1)).gameObject);
			TapTarget(((Component)Get(row, cell2)).gameObject);
			rows.Add(row);
		}
		return rows;
	}

	// a child of a prefab with nothing drawn: it answers for any component asked of it
	internal static GameObject PrefabPart(GameObject prefab, string name)
	{
		GameObject go = Resources.Load<GameObject>("Prefabs/UI/" + prefab.name + prefab.GetInstanceID() + "/" + name);
		go.name = name;
		go.transform.parent = prefab.transform;
		return go;
	}

	// a drawn button (the tutorial raises its widget and listens to its clicks)
	static UIButton TapTarget(GameObject go)
	{
		if (go.GetComponent<UISprite>() == null)
			go.AddComponent<UISprite>();
		UIButton button = go.GetComponent<UIButton>();
		return button != null ? button : go.AddComponent<UIButton>();
	}

	internal static void Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
	}

	// a named child of a window prefab with nothing drawn (a button: its click runs the window's method)
	static void Part(string window, string name, string method)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		if (prefab.transform.Find(name) == null)
			TapTarget(PrefabPart(prefab, name)).onClick.Add(new EventDelegate((MonoBehaviour)prefab.GetComponent(window), method));
	}

	// a part of the scene with nothing drawn: it answers for any component asked of it
	static T Blank<T>(string name, Transform parent) where T : Component
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/" + name, typeof(GameObject)), parent);
		go.name = name;
		return go.GetComponent<T>();
	}

	internal static object Get(object owner, string field)
	{
		return owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}

	internal static void Set(object owner, string field, object value)
	{
		owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
	}
}

// The battle tutorial of the battle choice, of the hero quest map and of the battle scene, and the
// one the battle UI's prefab holds: each with its own dialogue box, darkening panel (a button),
// character and arrow. The battle choice's hero quest button and the hero quest start window's
// start button, found by name, run their window's handler.
public class BattleTutorialWiring : SceneWiring
{
	static readonly string[] TutorialParts = { "_disablePanel", "_characterTexure", "_arrowSprite" };
	static readonly string[] DialogParts = { "_defaultMaid", "_secondMaid", "_dialogueSprite", "_skipButton", "_dialogueText" };

	void Awake()
	{
		BattleTutorial tutorial = FindObjectOfType<BattleTutorial>();
		if (tutorial != null)
			Fit(tutorial, false);
		BattleTypeChoiceWindow choice = FindObjectOfType<BattleTypeChoiceWindow>();
		BattleMapPreLoader loader = FindObjectOfType<BattleMapPreLoader>();
		if (choice != null)
			TutorialWiring.Button("HeroQuestBtn", choice.transform, choice, "ClickHeroQuestBtn");
		else if (loader != null)
			StartButton(loader, tutorial);

		GameObject battleUI = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "BattleUI", false);
		if (battleUI.transform.Find("BattleTutorial") != null)
			return;
		GameObject part = Resources.Load<GameObject>("Prefabs/UI/BattleUI/BattleTutorial");
		part.transform.parent = battleUI.transform;
		Fit(part.GetComponent<BattleTutorial>(), true);
	}

	// The battle scene's tutorial sits under the loader (kept over the map's load with the start
	// windows); the hero quest's start window holds its titled start button.
	static void StartButton(BattleMapPreLoader loader, BattleTutorial tutorial)
	{
		if (tutorial != null)
			tutorial.transform.parent = loader.transform;
		BattleHeroInfoDualWindow window = (BattleHeroInfoDualWindow)Resources.Load("Prefabs/UI/BattleHeroInfoDualWindow", typeof(BattleHeroInfoDualWindow));
		if (window.transform.Find("BattleStartBtn") != null)
			return;
		GameObject button = TutorialWiring.PrefabPart(window.gameObject, "BattleStartBtn");
		button.GetComponent<UISprite>();
		button.GetComponent<UIButton>().onClick.Add(new EventDelegate(window, "ClickBattleStartBtn"));
		TutorialWiring.PrefabPart(button, "BtnTitleLabel").GetComponent<UILabel>();
	}

	static void Fit(BattleTutorial tutorial, bool asset)
	{
		TutorialDialog dialog = tutorial.GetComponent<TutorialDialog>();
		if (dialog == null)
			dialog = tutorial.gameObject.AddComponent<TutorialDialog>();
		Parts(tutorial, tutorial, TutorialParts, asset);
		Parts(dialog, tutorial, DialogParts, asset);
		TutorialWiring.Set(tutorial, "_dialogueText", TutorialWiring.Get(dialog, "_dialogueText"));
	}

	// parts with nothing drawn (they answer for any component asked of them), children of the tutorial
	static void Parts(Component owner, Component tutorial, string[] fields, bool asset)
	{
		foreach (string name in fields)
		{
			FieldInfo f = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
			GameObject go;
			if (asset)
			{
				go = Resources.Load<GameObject>("Prefabs/UI/BattleUI/BattleTutorial/" + name);
				go.transform.parent = tutorial.transform;
			}
			else
				go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/" + name, typeof(GameObject)), tutorial.transform);
			go.name = name;
			f.SetValue(owner, go.GetComponent(f.FieldType));
		}
	}
}

// A button's click with an argument the inspector binds to a property of the button's own script
// (the squad info's ClickItemSlotBtn(ItemSlotBtn.ItemSlotIndex), the item list's
// ClickHaveEquipment(EquipItemSlot.ItemSrl)) or to the script itself (a start window's
// ClickEmptyItemSlot(ConsumeItemSlot)), as NGUI's delegate parameters do.
public class ClickWithArgument : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;
	public Component source;
	public string property;

	internal static void Add(UIButton button, MonoBehaviour target, string method, Component source, string property)
	{
		ClickWithArgument click = button.gameObject.AddComponent<ClickWithArgument>();
		click.target = target;
		click.method = method;
		click.source = source;
		click.property = property;
		button.onClick.Add(new EventDelegate(click, "Run"));
	}

	void Run()
	{
		object argument = property == null ? source : source.GetType().GetProperty(property).GetValue(source, null);
		try
		{
			target.GetType().GetMethod(method).Invoke(target, new object[] { argument });
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
