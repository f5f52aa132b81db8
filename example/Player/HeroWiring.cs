// What the territory's village and the hero windows' prefabs hold for the hero jobs.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The village of the territory holds the stands the hero windows put models on: two in the elf
// village (base, material), ten for the deck and two for the soldier preferment (now, next).
// The hero windows' prefabs: their white-out tweens call the window back when the screen is
// covered and when it clears again; their lists (heroes, the inn's shop and souls, blueprints,
// the pictorial books' tabs and entries) hold rows a tap on which calls the window.
public class HeroWiring : SceneWiring
{
	void Awake()
	{
		VillageController village = FindObjectOfType<VillageController>();
		Stands(village, "_heroPositionList", 2);
		Stands(village, "_deckHeroPositionList", 10);
		Stands(village, "_soldierPositionList", 2);
		Shadows(1, "Prefabs/Character/HeroArmor");
		Shadows(3, "Prefabs/Character/Horse");
		TrainingGround();

		WhiteOut("HeroEnchantWindow");
		WhiteOut("HeroTranscendWindow");
		WhiteOut("HeroMixWindow");
		Slots("HeroEnchantWindow", "_heroEnchantPanel");
		Slots("HeroTranscendWindow", "_heroEnchantPanel");
		Slots("HeroMixWindow", "_heroMixPanel");
		// the panel's labels, hero list, button (the cost on it) and expected result's part, which
		// go with a slot emptied, lie in the panel; a result's labels in its panel: their Close hides them
		Panels("HeroEnchantWindow", "_heroEnchantPanel", "_heroEnchantHeroList", "_enchantBtn", "_costGoldLabel", "_enchantChance", "_enchantChanceLabel", "_heroEnchantSuccessPanel");
		Panels("HeroTranscendWindow", "_heroEnchantPanel", "_heroEnchantHeroList", "_enchantBtn", "_costGoldLabel", "_enchantChance", "_enchantChanceLabel", "_heroEnchantSuccessPanel");
		Panels("HeroMixWindow", "_heroMixPanel", "_heroMixHeroList", "_mixBtn", "_costManaStoneLabel", "_mixExpect", "_classLabel", "_heroMixSuccessPanel");
		// the training window's panels: each one's hero and labels lie in it, which its Close hides
		MonoBehaviour training = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "TrainingHeroWindow").GetComponent<TrainingHeroWindow>();
		foreach (string panel in new[] { "_selectHeroPanel", "_trainingHeroPanel", "_trainingEndPanel" })
		{
			ItemWiring.Labels(Get<object>(training, panel), panel);
			ItemWiring.Under(Get<object>(training, panel), panel, "_selectHero");
		}

		// the hero inventory's grade filter: All, then E to SS
		GameObject inventory = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "HeroInventoryWindow");
		HeroInventoryWindow inventoryMain = inventory.GetComponent<HeroInventoryWindow>();
		// lies in its grade buttons' part (hidden at the class level), in the list panel
		Transform gradeButtons = Get<GameObject>(inventoryMain, "_gradeButtons").transform;
		gradeButtons.parent = Get<GameObject>(inventoryMain, "_objectListPanel").transform;
		Row<UIToggle>(inventoryMain, "_toggleGrade", 8, gradeButtons);
		Row<UILabel>(inventoryMain, "_labelGrade", 8, gradeButtons);
		// a grade's toggle, tapped, runs its filter and turns the others off
		UIToggle[] grades = Get<UIToggle[]>(inventoryMain, "_toggleGrade");
		string[] filters = { "OnClickAll", "OnClickE", "OnClickD", "OnClickC", "OnClickB", "OnClickA", "OnClickS", "OnClickSS" };
		for (int i = 0; i < grades.Length && grades[i].group == 0; i++)
		{
			grades[i].group = 2;
			ItemWiring.Tap(grades[i].gameObject, inventoryMain, filters[i], null);
		}
		// the window it works for is found when it opens (pDeckWindow, ...): the prefab holds none
		foreach (string host in new[] { "pDeckWindow", "pHeroEnchantWindow", "pHeroTrainingWindow" })
		{
			Component blank = (Component)typeof(HeroInventoryWindow).GetField(host).GetValue(inventoryMain);
			if (blank != null)
				DestroyImmediate(blank.gameObject);
			typeof(HeroInventoryWindow).GetField(host).SetValue(inventoryMain, null);
		}

		// the squad info (its own window, and the one inside the hero inventory): five defence
		// types and four item slots
		GameObject squad = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "SquadInfoWindow");
		SquadInfo(squad.GetComponent<SquadInfoWindow>());
		// its item sub window lies deeper than the placeholders reach: whole
		Whole<EquipItemSubWindow>(squad.GetComponent<SquadInfoWindow>(), Get<object>(squad.GetComponent<SquadInfoWindow>(), "_basicInfoControl"), "_equipItemSubWindow");
		SquadInfoWindow inner = Get<SquadInfoWindow>(inventoryMain, "_objectHeroInfo");
		SquadInfo(inner);
		// it lies in the inventory's hero info panel; that panel and the soldier preferment (its
		// back button back to the info) wait hidden till a hero is tapped
		GameObject infoPanel = Get<GameObject>(inventoryMain, "_objectHeroInfoPanel");
		inner.transform.parent = infoPanel.transform;
		infoPanel.SetActive(false);
		// the title lies in the basic panel, the class and hero lists in the list panel: the info
		// hides both
		Get<UILabel>(inventoryMain, "_labelTitle").transform.parent = Get<GameObject>(inventoryMain, "_objectBasicPanel").transform;
		foreach (string list in new[] { "_heroCategoryList", "_heroDrawingList" })
			Get<Component>(inventoryMain, list).transform.parent = Get<GameObject>(inventoryMain, "_objectListPanel").transform;
		SoldierPrefermentWindow preferment = Get<SoldierPrefermentWindow>(inventoryMain, "_objectSoldierPrefermentWindow");
		preferment.gameObject.SetActive(false);
		if (preferment.transform.Find("BackBtn") == null)
			TutorialWiring.Button("BackBtn", preferment.transform, inventoryMain, "ClickSoldierPrefermentBackButton");
		// the inventory's squad info holds its own item and soldier sub windows, whole
		object control = Get<object>(inner, "_basicInfoControl");
		Whole<EquipItemSubWindow>(inner, control, "_equipItemSubWindow");
		Whole<SoldierInfoSubWindow>(inner, control, "_soldierInfoSubWindow");
		foreach (SquadInfoWindow s in new[] { inner, squad.GetComponent<SquadInfoWindow>() })
		{
			// the item shown in the equip sub window (the one worn: "Equipped") lists up to four stats
			EquipItemSlot slot = Get<EquipItemSlot>(Get<EquipItemSubWindow>(Get<object>(s, "_basicInfoControl"), "_equipItemSubWindow"), "_currentEquipItemSlot");
			Parts(slot, slot, "_statLabelList", 4);
			ItemWiring.Under(slot, "_equipHero", "_levelLabel", "_portraitTexture");
			ItemWiring.Set(slot, "_isCurrentEquip", true);
			// its soldier sub window and the cap popup in it wait hidden until they are opened
			SoldierInfoSubWindow soldiers = Get<SoldierInfoSubWindow>(Get<object>(s, "_basicInfoControl"), "_soldierInfoSubWindow");
			soldiers.gameObject.SetActive(false);
			Get<Component>(soldiers, "_increaseSoldierMaxCountPopupWindow").gameObject.SetActive(false);
		}

		// the mix and transcend windows' hero lists: a page of heroes, a tap picks one
		Heroes("HeroMixWindow", "_heroMixPanel", "_heroMixHeroList", "ClickHeroMixListItem");
		Heroes("HeroTranscendWindow", "_heroEnchantPanel", "_heroEnchantHeroList", "ClickHeroEnchantHeroListItem");
		// the inn's shop and its hero souls, two a row: a tap buys the hero or assembles the soul
		Shelf<BuyingHeroListItem>("BuyingHeroWindow", "_buyingHeroList", "_buyinghero", "_buyingHeroContainer", "ClickBuyingHeroContainer");
		Shelf<HeroSoulListItem>("CompleteHeroSoulWindow", "_heroSoulList", "_heroSoul", "_heroSoulContainer", "ClickHeroSoulContainer");
		// the blueprints: a tap on a category lists its pieces, a tap on a piece assembles it
		GameObject blueprints = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "CompleteItemDrawingWindow");
		CompleteItemDrawingWindow blueprintMain = blueprints.GetComponent<CompleteItemDrawingWindow>();
		ItemWiring.Categories(Get<Component>(blueprintMain, "_produceEquipItemCategoryList"), blueprintMain, "OnClickCategory");
		Shelf<ItemDrawingListItem>("CompleteItemDrawingWindow", "_itemDrawingList", "_itemDrawing", null, "ClickItemDrawing");
		PictorialBooks();

		// the two-line message popup: a label and a fade for each line
		MessageLinePopupWindow line = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "MessageLinePopupWindow").GetComponent<MessageLinePopupWindow>();
		Parts(line, line, "_textLabelList", 2);
		Parts(line, line, "_textTweenList", 2);
	}

	const int HeroRows = 8;
	const int Elements = 5;			// impact, holy, fire, ice, lightning
	const int Stats = 4;			// HP, ATK, DEF, DEX

	static void Heroes(string window, string panel, string list, string method)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		MonoBehaviour main = (MonoBehaviour)prefab.GetComponent(window);
		Component heroes = Get<Component>(Get<object>(main, panel), list);
		if (heroes.transform.childCount > 0)
			return;
		foreach (HeroMixEnchantHeroListItem row in ItemWiring.Rows<HeroMixEnchantHeroListItem>(heroes, HeroRows))
			ItemWiring.Tap(row.gameObject, main, method, row);
	}

	// a list of two cells a row; a tap on a cell (or on its container) runs the cell's method
	static void Shelf<T>(string window, string list, string cell, string container, string method) where T : Component
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		Component listPart = Get<Component>(prefab.GetComponent(window), list);
		if (listPart.transform.childCount > 0)
			return;
		foreach (T row in ItemWiring.Rows<T>(listPart, ItemWiring.ListRows))
		{
			for (int i = 1; i <= 2; i++)
			{
				MonoBehaviour part = Get<MonoBehaviour>(row, cell + i);
				GameObject target = container == null ? part.gameObject : Get<GameObject>(part, container);
				ItemWiring.Tap(target, part, method, null);
			}
		}
	}

	// The pictorial books: the hero book's class tabs (warrior first) and the book's defence
	// types; the item book's type tabs (sword first) and its info's defence types and stats; an
	// entry of either grid opens its page when tapped.
	static void PictorialBooks()
	{
		GameObject heroBook = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "HeroPictorialBookWindow");
		object panel = Get<object>(heroBook.GetComponent<HeroPictorialBookWindow>(), "_pictorialBookPanel");
		Component classes = Get<Component>(panel, "_heroPictorialBookCategoryList");
		if (classes.GetComponent<UICenterOnChild>() != null)
			return;
		classes.gameObject.AddComponent<UICenterOnChild>();
		for (int i = 0; i < (int)Constant.JOB_CLASS.JC_MAX; i++)
			ItemWiring.Set(ItemWiring.Tab<HeroPictorialBookCategoryListItem>(classes, i), "_heroClass", (Constant.JOB_CLASS)i);
		object heroInfo = Get<object>(heroBook.GetComponent<HeroPictorialBookWindow>(), "_heroInfoPanel");
		object left = Get<object>(heroInfo, "_heroInfoLeftPanel");
		ItemWiring.Row(heroBook, left, "_defenceTypeList", Elements);
		ItemWiring.Row(heroBook, left, "_defenceTypeValueList", Elements);
		// its soldier panel lies deeper than the placeholders reach: whole, with its defence types
		// and stats, hidden till its button opens it
		object basic = Get<object>(heroInfo, "_basicInfoControl");
		Whole<HeroPictorialBookSoldierInfoPanel>(heroBook.GetComponent<HeroPictorialBookWindow>(), basic, "_soldierInfoSubWindow");
		HeroPictorialBookSoldierInfoPanel soldiers = Get<HeroPictorialBookSoldierInfoPanel>(basic, "_soldierInfoSubWindow");
		foreach (string labels in new[] { "_defenceElementalLabel", "_defenceElementalValueLabel" })
			ItemWiring.Row(soldiers.gameObject, soldiers, labels, Elements);
		ItemWiring.Row(soldiers.gameObject, soldiers, "_statusLabelList", Stats);
		soldiers.gameObject.SetActive(false);
		// the hero info's parts lie in its panel (hidden with it)
		foreach (string part in new[] { "_basicInfoControl", "_heroInfoLeftPanel", "_heroInfoRightTopPanel", "_heroInfoRightBottomPanel" })
			ItemWiring.AllUnder(Get<object>(heroInfo, part), Get<GameObject>(heroInfo, "_heroInfoPanel").transform);
		// the class tabs and grid lie in the book's panel (hidden beside a hero's page); the page's
		// profile toggle as the squad info's
		ItemWiring.Under(panel, "_pictorialBookPanel", "_classNameLabel", "_heroPictorialBookCategoryList", "_heroPictorialBookGridScrollView", "_heroPictorialBookGrid");
		ProfileToggle(left, heroBook.GetComponent<HeroPictorialBookWindow>());
		HeroPictorialBookGridItem heroEntry = Resources.Load<HeroPictorialBookGridItem>(Constants.PREFABS_UI_PATH + "/HeroPictorialBookGridItem");
		ItemWiring.Tap(heroEntry.gameObject, heroEntry, "ClickItem", null);
		ItemWiring.Set(panel, "_heroPictorialBookGridItemPrefab", heroEntry.gameObject);

		GameObject itemBook = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "ItemPictorialBookWindow");
		ItemPictorialBookWindow itemMain = itemBook.GetComponent<ItemPictorialBookWindow>();
		Component types = Get<Component>(itemMain, "_itemPictorialBookCategoryList");
		types.gameObject.AddComponent<UICenterOnChild>();
		for (int i = (int)Constant.ITEM_TYPE.IT_SWORD; i < (int)Constant.ITEM_TYPE.IT_MAX; i++)
			ItemWiring.Set(ItemWiring.Tab<ItemPictorialBookCategoryListItem>(types, i - 1), "_itemType", (Constant.ITEM_TYPE)i);
		object info = Get<object>(itemMain, "_itemInfoPanel");
		// its item info's parts lie in the info panel (hidden with it), the defence rows in their part
		ItemWiring.Row(Get<GameObject>(info, "_defenceElemental"), info, "_defenceElementalLabel", Elements);
		ItemWiring.Row(Get<GameObject>(info, "_defenceElemental"), info, "_defenceElementalValueLabel", Elements);
		foreach (string stats in new[] { "_statusSpriteList", "_statusLabelList", "_statusValueLabelList" })
			ItemWiring.Row(Get<GameObject>(info, "_itemInfoPanel"), info, stats, Stats);
		ItemWiring.OnIcons(info);
		ItemWiring.Under(info, "_attackElemental", "_attackElementalLabel");
		ItemWiring.Under(info, "_itemInfoPanel", "_attackElemental", "_defenceElemental", "_nameLabel", "_takeWaysLabel", "_profileLabel");
		ItemPictorialBookGridItem itemEntry = Resources.Load<ItemPictorialBookGridItem>(Constants.PREFABS_UI_PATH + "/ItemPictorialBookGridItem");
		ItemWiring.Tap(itemEntry.gameObject, itemEntry, "ClickItem", null);
		ItemWiring.Set(itemMain, "_itemPictorialBookGridItemPrefab", itemEntry.gameObject);
	}

	static void Whole<T>(Component window, object owner, string field) where T : Component
	{
		T current = Get<T>(owner, field);
		if (current != null && current.name == field + " (whole)")
			return;
		// the blank part it stands for goes (left, it stood open beside the whole one)
		if (current != null)
			DestroyImmediate(current.gameObject);
		T part = Resources.Load<T>(Constants.PREFABS_UI_PATH + "/" + window.GetType().Name + window.GetInstanceID() + "/" + field);
		part.name = field + " (whole)";
		part.transform.parent = window.transform;
		owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, part);
	}

	static void SquadInfo(SquadInfoWindow squad)
	{
		Parts(squad, Get<object>(squad, "_heroInfoLeftPanel"), "_defenceTypeList", Elements);
		Parts(squad, Get<object>(squad, "_heroInfoLeftPanel"), "_defenceTypeValueList", Elements);
		Parts(squad, Get<object>(squad, "_heroInfoRightTopPanel"), "_itemSlotBtnList", 4);
		ProfileToggle(Get<object>(squad, "_heroInfoLeftPanel"), squad);
	}

	// a hero info's left panel: its profile toggle shows the profile or the status and troop, each
	// in its container; the tap's button (the owner's ClickProfileBtn) reads the toggle before the
	// toggle flips
	static void ProfileToggle(object left, MonoBehaviour owner)
	{
		Transform status = Get<GameObject>(left, "_statusSoldierContainer").transform;
		ItemWiring.Labels(left, "_statusSoldierContainer");
		foreach (string list in new[] { "_defenceTypeList", "_defenceTypeValueList" })
			foreach (Component c in Get<System.Collections.IList>(left, list))
				c.transform.parent = status;
		ItemWiring.Under(left, "_profileContainer", "_profileLabel", "_heroPortrait");
		UIToggle profile = Get<UIToggle>(left, "_profileBtn");
		if (profile.GetComponent<UIButton>() != null)
			return;
		GameObject toggle = profile.gameObject;
		DestroyImmediate(profile);
		ItemWiring.Tap(toggle, owner, "ClickProfileBtn", null);
		ItemWiring.Set(left, "_profileBtn", toggle.AddComponent<UIToggle>());
	}

	static T Get<T>(object owner, string field) where T : class
	{
		return owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner) as T;
	}

	// a list of UI parts the inspector filled: count children of the window, each from its prefab
	static void Parts(Component window, object owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		System.Collections.IList list = (System.Collections.IList)f.GetValue(owner);
		if (list == null)
		{
			list = (System.Collections.IList)System.Activator.CreateInstance(f.FieldType);
			f.SetValue(owner, list);
		}
		System.Type part = f.FieldType.GetGenericArguments()[0];
		for (int i = list.Count; i < count; i++)
		{
			Component c = (Component)Resources.Load(Constants.PREFABS_UI_PATH + "/" + window.GetType().Name + window.GetInstanceID() + "/" + field + i, part);
			c.transform.parent = window.transform;
			list.Add(c);
		}
	}

	static void Row<T>(MonoBehaviour main, string field, int count, Transform parent) where T : Component
	{
		FieldInfo f = main.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		T[] row = (T[])f.GetValue(main);
		if (row != null && row.Length >= count)
			return;
		row = new T[count];
		for (int i = 0; i < count; i++)
		{
			row[i] = Resources.Load<T>(Constants.PREFABS_UI_PATH + "/" + main.GetType().Name + "/" + field + i);
			row[i].transform.parent = parent;
		}
		f.SetValue(main, row);
	}

	// The input panel shows a hero info and a name tag for each slot (base, material).
	static void Slots(string window, string panelField)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		MonoBehaviour main = (MonoBehaviour)prefab.GetComponent(window);
		object panel = main.GetType().GetField(panelField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(main);
		foreach (FieldInfo f in panel.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
		{
			if (!f.FieldType.IsGenericType || f.FieldType.GetGenericTypeDefinition() != typeof(List<>))
				continue;
			System.Type part = f.FieldType.GetGenericArguments()[0];
			if (!typeof(Component).IsAssignableFrom(part))
				continue;
			System.Collections.IList list = (System.Collections.IList)f.GetValue(panel);
			if (list == null)
			{
				list = (System.Collections.IList)System.Activator.CreateInstance(f.FieldType);
				f.SetValue(panel, list);
			}
			for (int i = list.Count; i < 2; i++)
			{
				Component c = (Component)Resources.Load(Constants.PREFABS_UI_PATH + "/" + window + "/" + part.Name + i, part);
				c.transform.parent = Get<GameObject>(panel, panelField).transform;		// which its Close hides
				list.Add(c);
			}
		}
	}

	static void Panels(string window, string panelField, string list, string button, string cost, string expect, string label, string successField)
	{
		MonoBehaviour main = (MonoBehaviour)MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window).GetComponent(window);
		object panel = Get<object>(main, panelField);
		ItemWiring.Labels(panel, panelField);
		ItemWiring.Under(panel, button, cost);
		ItemWiring.Under(panel, expect, label);
		ItemWiring.Under(panel, panelField, list, button);
		Get<GameObject>(panel, expect).transform.parent = Get<GameObject>(panel, panelField).transform;
		object success = Get<object>(main, successField);
		ItemWiring.Labels(success, successField);
		if (success.GetType().GetField("_heroInfo", BindingFlags.Instance | BindingFlags.NonPublic) != null)
			ItemWiring.Under(success, successField, "_heroInfo");
	}

	internal static void WhiteOut(string window)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		MonoBehaviour main = (MonoBehaviour)prefab.GetComponent(window);
		TweenAlpha fadeIn = Get<TweenAlpha>(main, "_whiteOutFadeInEffect");
		if (fadeIn.onFinished.Count > 0)
			return;
		Then(fadeIn, main, "OnFinishWhiteOutFadeInEffect", false);
		Then(Get<TweenAlpha>(main, "_whiteOutFadeOutEffect"), main, "OnFinishWhiteOutFadeOutEffect", false);
	}

	// A hero's body (armour) and horse models carry a "Shadow" child the squad info hides.
	static void Shadows(int slotType, string path)
	{
		CSVData items = ClassSingleton<CSVDataManager>.Instance.GetData("item");
		foreach (int id in items.GetRowWithGroup("SLOT_TYPE", slotType).Keys)
		{
			GameObject model = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(path, items.GetStringValue(id, "ITEM_PREFAB"), false);
			if (model == null || model.transform.Find("Shadow") != null)
				continue;
			Child(model, path + "/" + model.name, "Shadow");
		}
	}

	// The training center's model holds the stands of the master and of the hero in training.
	static void TrainingGround()
	{
		CSVData structures = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		foreach (int id in structures.GetRowWithGroup("TYPE_ID", (int)Constant.STRUCTURE_TYPE.TRAINING_CENTER).Keys)
		{
			string model = structures.GetStringValue(id, "MODELING_PREFAB");
			foreach (string name in new[] { model, model + "_0" })
			{
				GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", name, false);
				if (prefab == null || prefab.transform.Find("position_hero") != null)
					continue;
				Child(prefab, "ArtAsset/building/territory01/prefab/" + name, "position_hero");
				Child(prefab, "ArtAsset/building/territory01/prefab/" + name, "position_solder10");
			}
		}
	}

	// a named child object of a model asset
	static void Child(GameObject model, string path, string name)
	{
		GameObject child = Resources.Load<GameObject>(path + "/" + name);
		child.name = name;
		child.transform.parent = model.transform;
	}

	static void Stands(VillageController village, string field, int count)
	{
		List<GameObject> stands = Get<List<GameObject>>(village, field);
		for (int i = stands.Count; i < count; i++)
		{
			GameObject stand = new GameObject(field + i);
			stand.transform.parent = village.transform;
			stands.Add(stand);
		}
	}

}
