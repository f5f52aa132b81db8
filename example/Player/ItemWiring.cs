// What the territory's item, soldier and deck windows' prefabs hold for the item jobs.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Constant;
using UnityEngine;

// What the inspector gave these prefabs: the workshops' windows a slot per place in the building's
// making line (three) and a page of rows for what it makes, sells and holds; the soldier
// preferment's two soldier infos and the squad info's one five defence types and four stats; the
// dwarf village's windows a base and a material slot and an item picker; the item info its
// defence types, stats and four cubic slots; the cubic list its grid in a scroll view and a row
// of two cubics; the magic tower's rune window three rune slots and a page of runes; the academy's soldier research
// trees a step per level, its consumable research list a page of rows and its type list a tab
// per research type; the deck editor's deck list
// one item per deck (0 to 4), each with its deck index. A row's tap calls its window with what
// the row shows.
public class ItemWiring : SceneWiring
{
	const int MakingSlots = 3;
	const int Decks = 5;
	const int ResearchLevels = 5;
	const int Stats = 4;			// HP, ATK, DEF, DEX
	const int Elements = 5;			// impact, holy, fire, ice, lightning
	const int CubicSlots = 4;
	internal const int ListRows = 4;
	const int EquipmentTypeRows = 10;
	const int SoldierTypes = 10;
	const int TabWidth = 100;
	static readonly ITEM_TYPE[] Consumables = { ITEM_TYPE.IT_POTION, ITEM_TYPE.IT_SCROLL, ITEM_TYPE.IT_SIEGEWEAPON };
	static int s_Parts;
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	void Awake()
	{
		MakingLine("EquipItemProduceWindow", "_producingEquipItemPanel", "_producingEquipItemList", "ClickProducingItem");
		MakingLine("ConsumeItemProduceWindow", "_producingConsumeItemPanel", "_producingConsumeItemList", "ClickProducingItem");
		MakingLine("TrainingSoldierWindow", "_producingSoldierPanel", "_producingSoldierList", "ClickProducingSoldier");
		ProduceWindows();

		// the soldier preferment's (its own window, and the one inside the hero inventory)
		GameObject preferment = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "SoldierPrefermentWindow");
		GameObject inventory = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "HeroInventoryWindow");
		foreach (SoldierPrefermentWindow window in new[] { preferment.GetComponent<SoldierPrefermentWindow>(), (SoldierPrefermentWindow)Get(inventory.GetComponent<HeroInventoryWindow>(), "_objectSoldierPrefermentWindow") })
		{
			foreach (string info in new[] { "_currentSoldierInfo", "_nextSoldierInfo" })
			{
				object soldierInfo = Get(window, info);
				Row(window.gameObject, soldierInfo, "_defenceElementalLabel", Elements);
				Row(window.gameObject, soldierInfo, "_defenceElementalValueLabel", Elements);
				Row(window.gameObject, soldierInfo, "_statusLabelList", Stats);
			}
		}
		// the same rows in the squad info's soldier info (where the cap is raised), and in the hero
		// inventory's squad info's
		GameObject squad = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "SquadInfoWindow");
		foreach (GameObject holder in new[] { squad, inventory })
		{
			foreach (SoldierInfoSubWindow soldierInfo in holder.GetComponentsInChildren<SoldierInfoSubWindow>(true))
			{
				Row(soldierInfo.gameObject, soldierInfo, "_defenceElementalLabel", Elements);
				Row(soldierInfo.gameObject, soldierInfo, "_defenceElementalValueLabel", Elements);
				Row(soldierInfo.gameObject, soldierInfo, "_statusLabelList", Stats);
			}
		}
		// its cap popup lies deeper than the placeholders reach: its labels
		foreach (IncreaseSoldierMaxCountPopupWindow increase in squad.GetComponentsInChildren<IncreaseSoldierMaxCountPopupWindow>(true))
		{
			foreach (FieldInfo f in typeof(IncreaseSoldierMaxCountPopupWindow).GetFields(Fields))
			{
				if (f.FieldType == typeof(UILabel) && f.GetValue(increase) == null)
				{
					UILabel label = new GameObject(f.Name).AddComponent<UILabel>();
					label.transform.parent = increase.transform;
					f.SetValue(increase, label);
				}
			}
		}

		// the dwarf village's windows: a base and a material slot, each listing the item's four
		// stats; the white screen calls the window back as the hero windows' does
		foreach (string[] w in new[] { new[] { "EquipmentEnchantWindow", "_equipmentEnchantPanel" }, new[] { "EquipmentMixWindow", "_equipmentMixPanel" }, new[] { "EquipmentTranscendWindow", "_equipmentTranscendPanel" } })
		{
			GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, w[0]);
			object panel = Get(prefab.GetComponent(w[0]), w[1]);
			string part = w[0] == "EquipmentMixWindow" ? "_equipmentMixPanel" : "_equipmentEnchantPanel";
			Parts((GameObject)Get(panel, part), panel, "_equipmentContainerList", 2);
			foreach (EquipmentContainer container in (IList)Get(panel, "_equipmentContainerList"))
			{
				Row((GameObject)Get(container, "_equipmentInfo"), container, "_statusLabelList", Stats);
				Under(container, "_equipmentInfo", "_nameLabel", "_enchantCountLabel");
			}
			// the cost lies on its button, the chance (the mix's expected grade and class) in its part
			if (w[0] == "EquipmentMixWindow")
			{
				Under(panel, "_mixBtn", "_costManaStoneLabel");
				Under(panel, "_mixExpect", "_expectRankSprite", "_classLabel");
				Under(panel, part, "_manaStoneLabel", "_mixBtn", "_mixExpect", "_equipmentListSubWindow");
			}
			else
			{
				Under(panel, "_enchantBtn", "_costGoldLabel");
				Under(panel, "_enchantChance", "_enchantChanceLabel");
				Under(panel, part, "_goldLabel", "_enchantBtn", "_enchantChance", "_failBonusChance", "_enchantCountLabel", "_equipmentListSubWindow");
			}
			// the success panel's labels lie in the part it shows and hides
			object success = Get(prefab.GetComponent(w[0]), w[1].Replace("Panel", "SuccessPanel"));
			Labels(success, part.Replace("Panel", "SuccessPanel"));
			HeroWiring.WhiteOut(w[0]);
			EquipmentPicker(prefab, (MonoBehaviour)prefab.GetComponent(w[0]), (EquipmentListSubWindow)Get(Get(prefab.GetComponent(w[0]), w[1]), "_equipmentListSubWindow"));
		}

		ItemInfo();

		// the cubic list: one grid in one scroll view
		GameObject cubics = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "CubicListPopupWindow");
		CubicListPopupWindow cubicList = cubics.GetComponent<CubicListPopupWindow>();
		if (((UIPanel[])Get(cubicList, "_scrollview")).Length == 0)
		{
			UIPanel scroll = new GameObject("_scrollview0").AddComponent<UIPanel>();
			scroll.transform.parent = cubics.transform;
			scroll.gameObject.AddComponent<UIScrollView>();
			UIWrapContent grid = new GameObject("_gird0").AddComponent<UIWrapContent>();
			grid.transform.parent = scroll.transform;
			typeof(CubicListPopupWindow).GetField("_scrollview", Fields).SetValue(cubicList, new UIPanel[] { scroll });
			typeof(CubicListPopupWindow).GetField("_gird", Fields).SetValue(cubicList, new UIWrapContent[] { grid });
			// its row of two cubics (a prefab of its own), each put into the item when tapped
			CubicButtonContainer pair = Resources.Load<CubicButtonContainer>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH + "/CubicButtonContainer");
			Row(pair.gameObject, pair, "_button", 2);
			foreach (CubicInfoButton button in (CubicInfoButton[])Get(pair, "_button"))
				Tap(button.gameObject, button, "EquipCubic", null);
			Set(cubicList, "_CubicButtonContainer", pair.gameObject);
		}

		// the magic tower's three rune slots, each with its index: a tap on the empty slot's
		// selectable mark picks a rune for it, on its rune takes the rune out; the rune picker's
		// rows of two runes, a tap on one puts it in
		GameObject runes = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "EquipRuneWindow");
		EquipRuneWindow runeMain = runes.GetComponent<EquipRuneWindow>();
		object runePanel = Get(runeMain, "_equipRunePanel");
		int runeSlots = ((IList)Get(runePanel, "_runeInfoContainerList")).Count;
		Parts((GameObject)Get(runePanel, "_equipRunePanel"), runePanel, "_runeInfoContainerList", 3);
		// each panel's parts lie in it (the picker and the slots show by turns), a slot's
		// selectable mark in its empty part
		Under(runePanel, "_equipRunePanel", "_titleLabel");
		Under(Get(runeMain, "_selectRunePanel"), "_selectRunePanel", "_titleLabel", "_runeList");
		for (int i = runeSlots; i < 3; i++)
		{
			RuneInfoContainer slot = (RuneInfoContainer)((IList)Get(runePanel, "_runeInfoContainerList"))[i];
			Set(slot, "_index", i);
			Under(slot, "_emptyRune", "_selectableEffect");
			Tap((GameObject)Get(slot, "_selectableEffect"), runeMain, "ClickRuneSelectableEffect", slot, "Index");
			Tap((GameObject)Get(slot, "_runeSlot"), runeMain, "ClickExceptRune", slot, "Index");
		}
		Component runeList = (Component)Get(Get(runeMain, "_selectRunePanel"), "_runeList");
		if (runeList.transform.childCount == 0)
		{
			foreach (RuneListItem row in Rows<RuneListItem>(runeList, ListRows))
			{
				foreach (string cell in new[] { "_rune1", "_rune2" })
					Tap(((Rune)Get(row, cell)).gameObject, runeMain, "ClickRune", (Rune)Get(row, cell), "Data", "ErrorCode");
			}
		}

		// the academy's soldier research trees: a step per research level, each in its tree
		GameObject academy = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "AcademyWindow");
		foreach (SoldierDevelopContainer tree in academy.GetComponentsInChildren<SoldierDevelopContainer>(true))
		{
			Parts(tree.gameObject, tree, "_soldierDevelopmentList", ResearchLevels);
			// a step's name lies on its background, which a step not yet open hides
			foreach (SoldierDevelopment step in (List<SoldierDevelopment>)Get(tree, "_soldierDevelopmentList"))
				Under(Get(step, "_development"), "_bg", "_nameLabel");
			// the next research's cost and time lie in its develop box
			Under(tree, "_developCtrlContainer", "_costLabel", "_timeLabel");
		}
		// each panel's parts lie in it (the research list and the running research show by turns)
		Under(Get(academy.GetComponent<AcademyWindow>(), "_developPanel"), "_developPanel", "_nameLabel", "_soldier3DevelopContainer", "_soldier4DevelopContainer", "_consumeItemDevelopContainer", "_developSoldierInfoPanel", "_developItemInfoPanel");
		Under(Get(academy.GetComponent<AcademyWindow>(), "_developingPanel"), "_developingPanel", "_developLevelLabel", "_timeLabel", "_gemLabel", "_makeBoostBtn");
		// its consumable research list: a page of rows, each knowing its container, its cost and
		// time in its develop box
		ConsumeItemDevelopContainer consumables = (ConsumeItemDevelopContainer)Get(Get(academy.GetComponent<AcademyWindow>(), "_developPanel"), "_consumeItemDevelopContainer");
		// its soldier and item info panels wait hidden until they are opened
		foreach (string info in new[] { "_developSoldierInfoPanel", "_developItemInfoPanel" })
			((Component)Get(Get(academy.GetComponent<AcademyWindow>(), "_developPanel"), info)).gameObject.SetActive(false);
		foreach (ConsumeItemDevelopmentListItem row in Rows<ConsumeItemDevelopmentListItem>((Component)Get(consumables, "_consumeItemDevelopmentList"), ListRows))
		{
			Set(row, "_ParentContainer", consumables);
			Under(row, "_developCtrlContainer", "_costLabel", "_timeLabel");
		}
		// its list of research types centres on a child: a tab per soldier type, then the potion,
		// scroll and siege weapon
		foreach (DevelopmentTypeList types in academy.GetComponentsInChildren<DevelopmentTypeList>(true))
		{
			if (types.GetComponent<UICenterOnChild>() != null)
				continue;
			types.gameObject.AddComponent<UICenterOnChild>();
			for (int i = 0; i < SoldierTypes + Consumables.Length; i++)
			{
				DevelopmentType type = new DevelopmentType();
				if (i < SoldierTypes)
					Set(type, "_soldierType", (SOLDIER_TYPE)i);
				else
				{
					Set(type, "_developType", DevelopType.CONSUME_ITEM);
					Set(type, "_itemType", Consumables[i - SoldierTypes]);
				}
				Set(Tab<DevelopmentTypeListItem>(types, i), "_developmentType", type);
			}
		}

		GameObject deckEdit = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "DeckEditWindow");
		// its hero list: a page of eight heroes, each sliding in with its tween
		HeroList heroList = (HeroList)Get(deckEdit.GetComponent<DeckEditWindow>(), "_heroList");
		Parts(deckEdit, heroList, "listHeroObject", 8);
		foreach (HeroListItem item in heroList.listHeroObject)
		{
			if (item.GetComponent<TweenPosition>() == null)
				item.gameObject.AddComponent<TweenPosition>();
			// each slides in after the one before (at rest till the list plays it): its end starts the next, the last the arrows
			TweenPosition slide = item.GetComponent<TweenPosition>();
			slide.enabled = false;
			if (slide.onFinished.Count == 0)
				slide.onFinished.Add(new EventDelegate(heroList, "EndOneAnimation"));
			// its place in the deck lies on its flag
			Under(item, "_flagSprite", "_flagNumberLabel");
		}
		// its arrows turn its pages (the heroes past the eighth)
		if (heroList.buttonRightArrow.onClick.Count == 0)
		{
			Tap(heroList.buttonLeftArrow.gameObject, heroList, "LeftSetData", null);
			Tap(heroList.buttonRightArrow.gameObject, heroList, "RightSetData", null);
			heroList.buttonLeftArrow.transform.parent = heroList.buttonRightArrow.transform.parent = heroList.transform;
		}
		DeckSelectList decks = (DeckSelectList)Get(deckEdit.GetComponent<DeckEditWindow>(), "_deckSelectList");
		if (decks.GetComponentInChildren<DeckSelectListItem>(true) != null)
			return;
		if (decks.GetComponent<UICenterOnChild>() == null)
			decks.gameObject.AddComponent<UICenterOnChild>();
		for (int i = 0; i < Decks; i++)
		{
			GameObject deck = new GameObject("Deck" + i);
			deck.transform.parent = decks.transform;
			DeckSelectListItem item = deck.AddComponent<DeckSelectListItem>();
			typeof(DeckSelectListItem).GetField("_deckIndex", Fields).SetValue(item, i);
			CentreOnTap.Add(deck);
		}
	}

	// the temple's, wizard tower's and carpenter's window; the weapon forge's, armour forge's and
	// goods store's window: each building's window lists what it makes, its making rows and its
	// own items, a tap on a row makes it (or, in the forge, picks the category or sells the item)
	void ProduceWindows()
	{
		GameObject consume = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "ConsumeItemProduceWindow");
		ConsumeItemProduceWindow consumeMain = consume.GetComponent<ConsumeItemProduceWindow>();
		object panel = Get(consumeMain, "_produceConsumeItemPanel");
		if (((Component)Get(panel, "_produceConsumeItemList")).transform.childCount > 0)
			return;
		consume.AddComponent<ProduceWindowKind>();
		Set(panel, "_producibleItemType", ITEM_TYPE.IT_POTION);
		foreach (ProduceConsumeItemListItem row in Rows<ProduceConsumeItemListItem>((Component)Get(panel, "_produceConsumeItemList"), ListRows))
			Tap(row.gameObject, consumeMain, "ClickProduceConsumeItem", row, "ItemID", "ErrorCode", "RequireCost");
		Rows<ConsumeItemListItem>((Component)Get(panel, "_consumeItemList"), ListRows);

		// the barrack lists the heroes whose soldiers it trains, a row's tap training them
		GameObject barrack = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "TrainingSoldierWindow");
		TrainingSoldierWindow barrackMain = barrack.GetComponent<TrainingSoldierWindow>();
		foreach (ProduceSoldierListItem row in Rows<ProduceSoldierListItem>((Component)Get(Get(barrackMain, "_produceSoldierPanel"), "_produceSoldierList"), ListRows))
			Tap(row.gameObject, barrackMain, "ClickProduceSoldier", row, "HeroSrl", "ErrorCode", "RequireCost");

		GameObject equip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "EquipItemProduceWindow");
		equip.AddComponent<ProduceWindowKind>();
		EquipItemProduceWindow equipMain = equip.GetComponent<EquipItemProduceWindow>();
		panel = Get(equipMain, "_produceEquipItemPanel");
		Categories((Component)Get(panel, "_produceEquipItemCategoryList"), equipMain, "ClickProduceCategoryItem");
		// each list lies in the background a tab shows or hides
		foreach (string list in new[] { "_produceEquipItemCategoryList", "_produceEquipItemList", "_sellEquipItemList" })
			Under(panel, list + "Bg", list);
		foreach (ProduceEquipItemListItem row in Rows<ProduceEquipItemListItem>((Component)Get(panel, "_produceEquipItemList"), ListRows))
		{
			foreach (string cell in new[] { "_produceEquipItem1", "_produceEquipItem2" })
			{
				ProduceEquipItem item = (ProduceEquipItem)Get(row, cell);
				Row(item.gameObject, item, "_statusLabelList", Stats);
				Tap(item.gameObject, equipMain, "ClickProduceEquipItem", item, "ItemID", "ErrorCode", "RequireCost");
			}
		}
		foreach (SellEquipItemListItem row in Rows<SellEquipItemListItem>((Component)Get(panel, "_sellEquipItemList"), ListRows))
		{
			foreach (string cell in new[] { "_sellEquipItem1", "_sellEquipItem2" })
			{
				SellEquipItem item = (SellEquipItem)Get(row, cell);
				Row(item.gameObject, item, "_statusLabelList", Stats);
				Tap(item.gameObject, equipMain, "ClickSellEquipItem", item, "ItemSrl");
			}
		}
	}

	// a list of item categories, two a row; a tap on one opens it in the window
	internal static void Categories(Component list, MonoBehaviour window, string method)
	{
		if (list.transform.childCount > 0)
			return;
		foreach (ProduceEquipItemCategoryListItem row in Rows<ProduceEquipItemCategoryListItem>(list, ListRows))
		{
			foreach (string cell in new[] { "_produceEquipItemCategory1", "_produceEquipItemCategory2" })
			{
				ProduceEquipItemCategory category = (ProduceEquipItemCategory)Get(row, cell);
				Tap(category.gameObject, window, method, category, "ItemType");
			}
		}
	}

	// the dwarf windows' item picker: the equipment types two a row (1 to 19), a tap lists the
	// type's items, a tap on an item puts it into the window's free slot
	static void EquipmentPicker(GameObject prefab, MonoBehaviour window, EquipmentListSubWindow picker)
	{
		Component categories = (Component)Get(picker, "_equipmentCategoryList");
		if (categories.transform.childCount > 0)
			return;
		Under(picker, "_equipmentCategoryListBg", "_equipmentCategoryList");
		Under(picker, "_equipmentListBg", "_equipmentList");
		foreach (EquipmentCategoryListItem row in Rows<EquipmentCategoryListItem>(categories, EquipmentTypeRows))
		{
			foreach (string cell in new[] { "_category1", "_category2" })
			{
				EquipmentCategory category = (EquipmentCategory)Get(row, cell);
				Set(category, "_equipmentCategory", category.gameObject);	// the part a row's empty half hides
				Tap(category.gameObject, picker, "ClickEquipmentCategory", category, "ItemType");
			}
		}
		foreach (EquipmentListItem row in Rows<EquipmentListItem>((Component)Get(picker, "_equipmentList"), ListRows))
		{
			foreach (string cell in new[] { "_equipmentItem1", "_equipmentItem2" })
			{
				EquipmentItem item = (EquipmentItem)Get(row, cell);
				Set(item, "_equipmentItem", item.gameObject);			// the part a row's empty half hides
				Row(item.gameObject, item, "_statusLabelList", Stats);
				Tap(item.gameObject, window, "ClickEquipment", item, "Item");
			}
		}
	}

	// the item info popup: the five defence types of the main info, the stats of each kind's
	// panel, and the equipment's four cubic slots, each opening the cubic list
	static void ItemInfo()
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "ItemInfoPopupWindow");
		ItemInfoPopupWindow main = prefab.GetComponent<ItemInfoPopupWindow>();
		object info = Get(main, "_mainInfo");
		Row(prefab, info, "_defenceElementalLabel", Elements);
		Row(prefab, info, "_defenceElementalValueLabel", Elements);
		foreach (string sub in new[] { "_equipItemInfoSubContainer", "_siegeWeaponInfoSubContainer", "_scrollInfoSubContainer", "_potionInfoSubContainer" })
		{
			object container = Get(main, sub);
			foreach (string stats in new[] { "_statusSpriteList", "_statusLabelList", "_statusValueLabelList" })
			{
				if (container.GetType().GetField(stats, Fields) != null)
					Row(prefab, container, stats, Stats);
			}
			// its parts lie in its own part (shown for its kind of item only)
			AllUnder(container, ((GameObject)Get(container, sub)).transform);
			OnIcons(container);
		}
		object equip = Get(main, "_equipItemInfoSubContainer");
		if (((IList)Get(equip, "_cubicButtonList")).Count > 0)
			return;
		Row((GameObject)Get(equip, "_equipItemInfoSubContainer"), equip, "_cubicButtonList", CubicSlots);
		// (a slot's opener and its icon: blank parts of the slot)
		foreach (UIButton slot in (IList)Get(equip, "_cubicButtonList"))
			slot.onClick.Add(new EventDelegate(slot.GetComponent<OpenCubicListButton>(), "OpenCubicList"));
	}

	// every part the owner names (its rows too) lies under the given part (hidden with it)
	internal static void AllUnder(object owner, Transform parent)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(Fields))
		{
			object v = f.GetValue(owner);
			foreach (object o in v is IList ? (IList)v : new object[] { v })
			{
				Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
				if (t != null && !parent.IsChildOf(t))
					t.parent = parent;
			}
		}
	}

	// a stat's name and value lie on its icon (hidden with it)
	internal static void OnIcons(object owner)
	{
		if (owner.GetType().GetField("_statusSpriteList", Fields) == null)
			return;
		IList icons = (IList)Get(owner, "_statusSpriteList");
		foreach (string list in new[] { "_statusLabelList", "_statusValueLabelList" })
		{
			for (int i = 0; owner.GetType().GetField(list, Fields) != null && i < icons.Count; i++)
				((Component)((IList)Get(owner, list))[i]).transform.parent = ((Component)icons[i]).transform;
		}
	}

	// every label of the owner lies in its part
	internal static void Labels(object owner, string part)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(Fields))
			if (f.FieldType == typeof(UILabel))
				Under(owner, part, f.Name);
	}

	// parts the prefab holds under another part of the owner (hidden with it)
	internal static void Under(object owner, string part, params string[] fields)
	{
		object holder = Get(owner, part);
		Transform parent = holder is GameObject ? ((GameObject)holder).transform : ((Component)holder).transform;
		foreach (string field in fields)
		{
			object o = Get(owner, field);
			(o is GameObject ? ((GameObject)o).transform : ((Component)o).transform).parent = parent;
		}
	}

	internal static object Get(object owner, string field)
	{
		return owner.GetType().GetField(field, Fields).GetValue(owner);
	}

	internal static void Set(object owner, string field, object value)
	{
		owner.GetType().GetField(field, Fields).SetValue(owner, value);
	}

	// a list's rows (children of the list), each from its prefab with its cells blank parts
	internal static List<T> Rows<T>(Component list, int count) where T : Component
	{
		List<T> rows = new List<T>(list.GetComponentsInChildren<T>(true));
		for (int i = rows.Count; i < count; i++)
		{
			T row = Resources.Load<T>(Constants.PREFABS_UI_PATH + "/" + list.name + list.GetInstanceID() + "/Row" + i);
			row.transform.parent = list.transform;
			rows.Add(row);
		}
		return rows;
	}

	// a tab of a list that centres on a child, side by side with the ones before it
	internal static T Tab<T>(Component list, int index) where T : Component
	{
		T tab = Resources.Load<T>(Constants.PREFABS_UI_PATH + "/" + list.name + list.GetInstanceID() + "/Tab" + index);
		tab.transform.parent = list.transform;
		tab.transform.localPosition = new Vector3(index * TabWidth, 0, 0);
		CentreOnTap.Add(tab.gameObject);
		return tab;
	}

	// a tap on the object calls the window's method, with what the source shows (see TapWith)
	internal static void Tap(GameObject go, MonoBehaviour target, string method, Component source, params string[] properties)
	{
		if (go.GetComponent<UISprite>() == null)
			go.AddComponent<UISprite>();
		UIButton button = go.GetComponent<UIButton>();
		if (button == null)
			button = go.AddComponent<UIButton>();
		if (source == null)
		{
			button.onClick.Add(new EventDelegate(target, method));
			return;
		}
		TapWith tap = go.AddComponent<TapWith>();
		tap.target = target;
		tap.method = method;
		tap.source = source;
		tap.properties = properties;
		button.onClick.Add(new EventDelegate(tap, "Run"));
	}

	// a row of parts the inspector filled (an array or a list of a widget or script), children of
	// the prefab
	internal static void Row(GameObject prefab, object owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field, Fields);
		IList row = (IList)f.GetValue(owner);
		if (row != null && row.Count >= count)
			return;
		System.Type part = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
		row = f.FieldType.IsArray ? System.Array.CreateInstance(part, count) : (IList)System.Activator.CreateInstance(f.FieldType);
		for (int i = 0; i < count; i++)
		{
			Component c = (Component)Resources.Load(Constants.PREFABS_UI_PATH + "/" + prefab.name + "/Part" + s_Parts++, part);
			c.name = field + i;
			c.transform.parent = prefab.transform;
			if (f.FieldType.IsArray)
				row[i] = c;
			else
				row.Add(c);
		}
		f.SetValue(owner, row);
	}

	// a making slot: a tap cancels what it makes, its boost button finishes it for gems (the
	// window's methods, given the slot's srl)
	static void MakingLine(string window, string panelField, string listField, string cancel)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		MonoBehaviour main = (MonoBehaviour)prefab.GetComponent(window);
		object panel = Get(main, panelField);
		int had = Get(panel, listField) == null ? 0 : ((IList)Get(panel, listField)).Count;
		Parts(prefab, panel, listField, MakingSlots);
		IList slots = (IList)Get(panel, listField);
		for (int i = had; i < slots.Count; i++)
		{
			Component slot = (Component)slots[i];
			Tap(slot.gameObject, main, cancel, slot, "ItemSrl");
			Tap(((UIButton)Get(slot, "_makeBoostBtn")).gameObject, main, "ClickMakeBoostBtn", slot, "ItemSrl");
			// its labels (count, time, gems) lie in the box of what it makes
			Labels(slot, "_itemBg");
			// only the first slot's making ticks on a progress bar; a waiting one shows its whole time
			if (i > 0)
				Set(slot, "_timeProgress", null);
		}
	}

	// a list of parts the inspector filled, each a child of the prefab from its own prefab
	static void Parts(GameObject prefab, object panel, string listField, int count)
	{
		FieldInfo f = panel.GetType().GetField(listField, Fields);
		IList list = (IList)f.GetValue(panel);
		if (list == null)
		{
			list = (IList)System.Activator.CreateInstance(f.FieldType);
			f.SetValue(panel, list);
		}
		System.Type part = f.FieldType.GetGenericArguments()[0];
		for (int i = list.Count; i < count; i++)
		{
			Component c = (Component)Resources.Load(Constants.PREFABS_UI_PATH + "/" + prefab.name + "/" + part.Name + i, part);
			c.transform.parent = prefab.transform;
			list.Add(c);
		}
	}
}

// The produce windows' prefab serves several buildings (UIManager loads one prefab per window
// class): once the window is given its building's id, it lists what that building makes.
public class ProduceWindowKind : MonoBehaviour
{
	static readonly Dictionary<UIWindow, ITEM_TYPE> Consumables = new Dictionary<UIWindow, ITEM_TYPE>
	{
		{ UIWindow.TEMPLE, ITEM_TYPE.IT_POTION }, { UIWindow.WIZARD_TOWER, ITEM_TYPE.IT_SCROLL }, { UIWindow.CARPENTER, ITEM_TYPE.IT_SIEGEWEAPON },
	};
	static readonly Dictionary<UIWindow, ITEM_TYPE[]> Equipment = new Dictionary<UIWindow, ITEM_TYPE[]>
	{
		{ UIWindow.WEAPON_FORGE, new[] { ITEM_TYPE.IT_SWORD, ITEM_TYPE.IT_LANCE, ITEM_TYPE.IT_AXE, ITEM_TYPE.IT_BOW, ITEM_TYPE.IT_STAFF, ITEM_TYPE.IT_SCEPTRE } },
		{ UIWindow.ARMOR_FORGE, new[] { ITEM_TYPE.IT_FENCERARMOR, ITEM_TYPE.IT_KNIGHTARMOR, ITEM_TYPE.IT_DWARFARMOR, ITEM_TYPE.IT_ROBE, ITEM_TYPE.IT_SOUTANE, ITEM_TYPE.IT_BOWERARMOR, ITEM_TYPE.IT_SHIELD, ITEM_TYPE.IT_HORSE } },
		{ UIWindow.GOODS_STORE, new[] { ITEM_TYPE.IT_BRACELET, ITEM_TYPE.IT_ARROWHEAD, ITEM_TYPE.IT_MAGIC_BOOK, ITEM_TYPE.IT_GLOVES, ITEM_TYPE.IT_RING } },
	};

	void Start()
	{
		UIWindowBase window = GetComponent<UIWindowBase>();
		ConsumeItemProduceWindow consume = window as ConsumeItemProduceWindow;
		if (consume != null)
		{
			object panel = ItemWiring.Get(consume, "_produceConsumeItemPanel");
			ItemWiring.Set(panel, "_producibleItemType", Consumables[window.ID]);
			panel.GetType().GetMethod("Init").Invoke(panel, null);
			return;
		}
		EquipItemProduceWindow equip = (EquipItemProduceWindow)window;
		ItemWiring.Set(ItemWiring.Get(equip, "_produceEquipItemPanel"), "_producibleItemTypeList", new List<ITEM_TYPE>(Equipment[window.ID]));
		if (equip.GetTabType() == TabType.Sell)
			equip.ClickSellTabBtn();
		else
			equip.ClickProduceTabBtn();
	}
}

// A tab (or item) of a list that centres on a child: a tap centres the list on it, as the
// prefab's UICenterOnClick does (a swipe onto it does the same).
public class CentreOnTap : MonoBehaviour
{
	internal static void Add(GameObject go)
	{
		UIButton button = go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(go.AddComponent<CentreOnTap>(), "Run"));
	}

	void Run()
	{
		transform.parent.GetComponent<UICenterOnChild>().CenterOn(transform);
	}
}

// A button's click that calls the window's method with the values the tapped row shows, as the
// inspector's click parameters give them: the named properties of the source, or the source
// itself when none is named.
public class TapWith : MonoBehaviour
{
	public MonoBehaviour target;
	public string method;
	public Component source;
	public string[] properties;

	void Run()
	{
		object[] arguments = { source };
		if (properties.Length > 0)
			arguments = new object[properties.Length];
		for (int i = 0; i < properties.Length; i++)
			arguments[i] = source.GetType().GetProperty(properties[i]).GetValue(source, null);
		try
		{
			target.GetType().GetMethod(method).Invoke(target, arguments);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
