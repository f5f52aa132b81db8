// What the battle scenes' assets hold besides their main scripts: the lists the inspector fills.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The quest panel of "BattleQuest" holds one choice button per quest the server can offer, and its
// give-up popup its cost text and yes button.
public class BattleQuestWiring : SceneWiring
{
	const int QuestButtons = 4;

	void Awake()
	{
		BattleQuestWindow main = FindObjectOfType<BattleQuestWindow>();
		QuestInfoSubWindow quest = Part<QuestInfoSubWindow>(main, "_questInfoSubWindow");
		List<QuestChoiceBtn> buttons = new List<QuestChoiceBtn>();
		for (int i = 0; i < QuestButtons; i++)
		{
			QuestChoiceBtn prefab = (QuestChoiceBtn)Resources.Load("Prefabs/UI/QuestChoiceBtn", typeof(QuestChoiceBtn));
			buttons.Add(Instantiate(prefab, quest.transform));
		}
		typeof(QuestInfoSubWindow).GetField("_questChoiceBtnList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(quest, buttons);
		// the give-up popup's cost text and yes button sit in it
		((UILabel)TutorialWiring.Get(quest, "_questGiveUpCostLabel")).transform.parent = ((GameObject)TutorialWiring.Get(quest, "_questGiveUpPopupPanel")).transform;
		((UIButton)TutorialWiring.Get(quest, "_questGiveUpYesBtn")).transform.parent = ((GameObject)TutorialWiring.Get(quest, "_questGiveUpPopupPanel")).transform;

		// the board's rows of four battle slots, a slot's tap landing on the part it shows
		foreach (BattleHistoryListItem row in ListRows.Fill<BattleHistoryListItem>(Part<BattleHistoryList>(main, "_battleHistoryList"), 3, "_evenNumberRoad", 2, "_oddNumberRoad", 2, "_battleHistoryList", 4))
		{
			foreach (BattleHistory slot in (List<BattleHistory>)TutorialWiring.Get(row, "_battleHistoryList"))
			{
				BoardSlotTap tap = slot.gameObject.AddComponent<BoardSlotTap>();
				tap.board = main;
				tap.slot = slot;
				slot.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(tap, "Run"));
			}
		}
	}
}

// A board slot shows one of three parts, each its own button: a fought battle's shows that battle
// (ClickBattleHistoryBtn with the slot's BattleHistorySrl), the current battle's opens its quest,
// a locked one stays locked.
public class BoardSlotTap : MonoBehaviour
{
	public BattleQuestWindow board;
	public BattleHistory slot;

	void Run()
	{
		if (((GameObject)TutorialWiring.Get(slot, "_battleHistory")).activeSelf)
			board.ClickBattleHistoryBtn(slot.BattleHistorySrl);
		else if (((GameObject)TutorialWiring.Get(slot, "_currentBattle")).activeSelf)
			board.ClickCurrentBattleBtn();
		else
			board.ClickLockBattleBtn();
	}
}

// The hero quest map holds its quests in pages of four slots, a slot's tap selecting (then starting)
// its quest, and its ready button, found by name by the battle tutorial.
public class HeroQuestWiring : SceneWiring
{
	void Awake()
	{
		BattleHeroWindow main = FindObjectOfType<BattleHeroWindow>();
		TutorialWiring.Button("BattleReadyBtn", main.transform, main, "ClickBattleReadyBtn");
		foreach (HeroQuestHistoryListItem page in ListRows.Fill<HeroQuestHistoryListItem>(Part<HeroQuestHistoryList>(main, "_heroQuestHistoryList"), 2, "_evenNumberRoad", 2, "_oddNumberRoad", 2, "_heroQuestHistoryContainerList", 4))
		{
			foreach (HeroQuestHistoryContainer slot in page.HeroQuestHistoryContainerList)
				slot.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "ClickHeroQuestHistoryContainer"));
		}
	}
}

// The rows of a wrap list as its prefab holds them: each row carries the row's script, and the
// row's lists of parts (stars, roads, slots) hold as many parts as the script shows.
public static class ListRows
{
	public static List<T> Fill<T>(Component list, int count, params object[] parts) where T : Component
	{
		List<T> rows = new List<T>();
		if (list.transform.Find(typeof(T).Name + "0") != null)
			return rows;
		// a list of the scene (not of a prefab asset) holds parts of the scene
		bool scene = list.gameObject.activeInHierarchy;
		for (int i = 0; i < count; i++)
		{
			T row = Blank(list.gameObject, typeof(T).Name + i, scene).GetComponent<T>();
			for (int p = 0; p < parts.Length; p += 2)
			{
				FieldInfo f = typeof(T).GetField((string)parts[p], BindingFlags.Instance | BindingFlags.NonPublic);
				System.Collections.IList items = (System.Collections.IList)f.GetValue(row);
				System.Type type = f.FieldType.GetGenericArguments()[0];
				for (int n = 0; n < (int)parts[p + 1]; n++)
				{
					GameObject part = Blank(row.gameObject, f.Name + n, scene);
					items.Add(type == typeof(GameObject) ? (object)part : part.GetComponent(type));
				}
			}
			rows.Add(row);
		}
		return rows;
	}

	// a child with nothing drawn: it answers for any component asked of it
	static GameObject Blank(GameObject parent, string name, bool scene)
	{
		if (!scene)
			return TutorialWiring.PrefabPart(parent, name);
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/UI/" + name, typeof(GameObject)), parent.transform);
		go.name = name;
		return go;
	}
}

// The PvP history window's lists (siege and match, attacks and defences, live matches) hold their
// rows, each with its three stars, and sit in their tab's part; so do the ranking windows'.
public class PvPHistoryWiring : SceneWiring
{
	const int Rows = 5;

	void Awake()
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "PvPBattleHistoryWindow");
		PvPBattleHistoryWindow window = prefab.GetComponent<PvPBattleHistoryWindow>();
		ListRows.Fill<TerritoryDefenceHistoryListItem>((Component)TutorialWiring.Get(window, "_territoryDefenceHistoryList"), Rows);
		ListRows.Fill<TerritoryOffenceHistoryListItem>((Component)TutorialWiring.Get(window, "_territoryOffenceHistoryList"), Rows, "_starSpriteList", 3);
		ListRows.Fill<DualDefenceHistoryListItem>((Component)TutorialWiring.Get(window, "_dualDefenceHistoryList"), Rows);
		ListRows.Fill<DualOffenceHistoryListItem>((Component)TutorialWiring.Get(window, "_dualOffenceHistoryList"), Rows, "_starSpriteList", 3);
		ListRows.Fill<ControlMatchHistoryListItem>((Component)TutorialWiring.Get(window, "_controlDualHistoryList"), Rows, "_starSpriteList", 3);
		// each list sits in its background, the backgrounds in their tab's part, the mailbox in the
		// mail tab's part, so a tab shows its own list only
		for (int i = 0; i < Nesting.Length; i += 2)
			Transform(window, Nesting[i]).parent = Transform(window, Nesting[i + 1]);
		// the siege and match tabs' defence toggles and the attack ones beside them, in their tab's
		// part, each showing its own list
		int group = HistorySubTabs;
		foreach (string side in new[] { "Territory", "Dual" })
		{
			string field = "_" + side.ToLower();
			Transform(window, field + "DefenceToggleBtn").parent = Transform(window, field + "History");
			TutorialWiring.PrefabPart(Transform(window, field + "History").gameObject, field + "OffenceToggleBtn");
			WindowTab.Add(window, group, true, field + "DefenceToggleBtn", "Click" + side + "DefenceTabBtn", field + "DefenceHistoryListBg");
			WindowTab.Add(window, group++, false, field + "OffenceToggleBtn", "Click" + side + "OffenceTabBtn", field + "OffenceHistoryListBg");
		}

		// the ranking window's lists (fame, weekly, total; all, match, siege) likewise, in their backgrounds
		RankingWindow ranking = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "RankingWindow").GetComponent<RankingWindow>();
		foreach (string period in new[] { "_fame", "_weekly", "_total" })
		{
			foreach (string type in new[] { "All", "Dual", "Territory" })
			{
				string list = period + "Ranking" + type + "HistoryList";
				ListRows.Fill<RankingHistoryListItem>((Component)TutorialWiring.Get(ranking, list), Rows);
				Transform(ranking, list).parent = Transform(ranking, list + "Bg");
			}
		}
		// the live ranking's lists (fame, weekly, total) likewise
		RankingDualWindow dual = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "RankingDualWindow").GetComponent<RankingDualWindow>();
		foreach (string period in new[] { "_fame", "_weekly", "_total" })
		{
			ListRows.Fill<RankingHistoryListItem>((Component)TutorialWiring.Get(dual, period + "RankingAllHistoryList"), Rows);
			Transform(dual, period + "RankingAllHistoryList").parent = Transform(dual, period + "RankingAllHistoryListBg");
		}
		// the tabs of both (the fame emblem with its bonuses, the fame, weekly and total rankings)
		// show their own part only
		WindowTab.Add(ranking, RankingTabs, true, "_fameTabLabel", "ClickFameTabBtn", Emblem);
		WindowTab.Add(dual, RankingTabs, true, "_fameTabLabel", "ClickRankTabBtn", Emblem);
		int subTabs = RankingSubTabs;
		foreach (string period in new[] { "_fame", "_weekly", "_total" })
		{
			string tab = period + "RankingTabLabel";
			string name = char.ToUpper(period[1]) + period.Substring(2);
			WindowTab.Add(ranking, RankingTabs, false, tab, "Click" + name + "RankingTabBtn", period + "RankingAllHistoryListBg", period + "RankingDualHistoryListBg", period + "RankingTerritoryHistoryListBg");
			WindowTab.Add(dual, RankingTabs, false, tab, "Click" + (period == "_fame" ? "" : name) + "ControlRankingTabBtn", period + "RankingAllHistoryListBg");
			// its sub-tabs (all, match, siege: the all toggle and two beside it) in its part, each
			// showing its own list
			GameObject part = TutorialWiring.PrefabPart(ranking.gameObject, tab + "Part");
			Transform(ranking, period + "RankingAllToggleBtn").parent = part.transform;
			foreach (string type in new[] { "All", "Dual", "Territory" })
			{
				if (type != "All")
					TutorialWiring.PrefabPart(part, period + "Ranking" + type + "ToggleBtn");
				WindowTab.Add(ranking, subTabs, type == "All", period + "Ranking" + type + "ToggleBtn", "Click" + name + "Ranking" + type + "TabBtn", period + "Ranking" + type + "HistoryListBg");
			}
			subTabs++;
		}
	}

	const int RankingTabs = 2;	// the toggle group of a ranking window's tabs
	const int RankingSubTabs = 4;	// the first of the groups of its sub-tabs, one a tab
	const int HistorySubTabs = 8;	// the PvP history's groups of defence and attack toggles, one a tab
	static readonly string[] Emblem =
	{
		"_fameTexture", "_fameNameLabel", "_territoryFoodBonusLabel", "_territoryGoldBonusLabel", "_territoryManaStoneBonusLabel",
		"_dualFoodBonusLabel", "_dualGoldBonusLabel", "_dualManaStoneBonusLabel",
	};

	static readonly string[] Nesting =
	{
		"_territoryDefenceHistoryList", "_territoryDefenceHistoryListBg", "_territoryOffenceHistoryList", "_territoryOffenceHistoryListBg",
		"_territoryDefenceHistoryListBg", "_territoryHistory", "_territoryOffenceHistoryListBg", "_territoryHistory",
		"_dualDefenceHistoryList", "_dualDefenceHistoryListBg", "_dualOffenceHistoryList", "_dualOffenceHistoryListBg",
		"_dualDefenceHistoryListBg", "_dualHistory", "_dualOffenceHistoryListBg", "_dualHistory",
		"_controlDualHistoryList", "_controlDualHistory", "_mailController", "_mailObject",
	};

	static Transform Transform(Component window, string field)
	{
		object part = TutorialWiring.Get(window, field);
		return part is GameObject ? ((GameObject)part).transform : ((Component)part).transform;
	}
}

// The shield label of "BattleTypeChoice" counts the shield time down with its TimerText.
public class BattleTypeChoiceWiring : SceneWiring
{
	void Awake()
	{
		BattleTypeChoiceWindow main = FindObjectOfType<BattleTypeChoiceWindow>();
		UILabel shield = Part<UILabel>(main, "_shieldLabel");
		shield.gameObject.AddComponent<TimerText>()._timeLabel = shield;
	}
}

// The battle scene's info root also binds the start windows of a quest stage and of a pvp match.
public class BattleInfoWiring : SceneWiring
{
	void Awake()
	{
		BattleMapPreLoader loader = FindObjectOfType<BattleMapPreLoader>();
		BattleInfoUIRoot root = Part<BattleInfoUIRoot>(loader, "_battleInfoUIRoot");
		Dictionary<UIWindow, BattleInfoWindow> table = (Dictionary<UIWindow, BattleInfoWindow>)typeof(BattleInfoUIRoot).GetField("_battleInfoWindowPrefabTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root);
		BattleInfoAdvMeleeWindow melee = (BattleInfoAdvMeleeWindow)Resources.Load("Prefabs/UI/BattleInfoAdvMeleeWindow", typeof(BattleInfoAdvMeleeWindow));
		typeof(BattleInfoWindow).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(melee, UIWindow.BATTLE_INFO_ADV_MELEE);
		table[UIWindow.BATTLE_INFO_ADV_MELEE] = melee;
		BattleInfoPvPDualWindow dual = (BattleInfoPvPDualWindow)Resources.Load("Prefabs/UI/BattleInfoPvPDualWindow", typeof(BattleInfoPvPDualWindow));
		typeof(BattleInfoWindow).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dual, UIWindow.BATTLE_INFO_PVP_DUAL);
		table[UIWindow.BATTLE_INFO_PVP_DUAL] = dual;
		BattleHeroInfoDualWindow hero = (BattleHeroInfoDualWindow)Resources.Load("Prefabs/UI/BattleHeroInfoDualWindow", typeof(BattleHeroInfoDualWindow));
		typeof(BattleInfoWindow).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hero, UIWindow.BATTLE_HERO_INFO_DUAL);
		table[UIWindow.BATTLE_HERO_INFO_DUAL] = hero;
		Centered(melee, "_deckSelectList");
		Centered(hero, "_deckSelectList");
		Centered(hero, "_formationSelectList");
		PvPInfoWiring.Parts(dual);
		PvPInfoWiring.Rows(dual);
		PvPInfoWiring.Rows(melee);
		PvPInfoWiring.Rows(hero);
		ItemSlots(melee);
		BattleUIPrefab();
		BattleStagePrefab();
		// a consumable's unit model is clicked through its box collider
		foreach (string model in ClassSingleton<CSVDataManager>.Instance.GetData("consume_item").GetColumnValues("ITEM_PREFAB"))
		{
			GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Consume", model);
			if (prefab.GetComponent<BoxCollider>() == null)
				prefab.AddComponent<BoxCollider>();
		}
	}

	// a start window's deck or formation list centres its picked item (UICenterOnChild on the list)
	static void Centered(BattleInfoWindow window, string list)
	{
		Component c = (Component)window.GetType().GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
		if (c.GetComponent<UICenterOnChild>() == null)
			c.gameObject.AddComponent<UICenterOnChild>();
	}

	// a start window's two item slots (an empty slot's tap opens the item list, a filled one's
	// empties it) and its item list's rows (a row's tap takes the item into the slot)
	static void ItemSlots(BattleInfoWindow window)
	{
		if (window.transform.Find("ConsumeItemSlot1") != null)
			return;
		for (int i = 0; i < 2; i++)
		{
			ConsumeItemSlot slot = TutorialWiring.PrefabPart(window.gameObject, "ConsumeItemSlot" + (i + 1)).GetComponent<ConsumeItemSlot>();
			TutorialWiring.Set(slot, "_slotIndex", i);
			ClickWithArgument.Add(((GameObject)TutorialWiring.Get(slot, "_emptyItem")).AddComponent<UIButton>(), window, "ClickEmptyItemSlot", slot, null);
			ClickWithArgument.Add(((GameObject)TutorialWiring.Get(slot, "_selectItem")).AddComponent<UIButton>(), window, "ClickSelectItemSlot", slot, null);
		}
		foreach (BattleItemListItem row in ListRows.Fill<BattleItemListItem>((Component)TutorialWiring.Get(window, "_battleItemList"), 4))
			ClickWithArgument.Add(row.gameObject.AddComponent<UIButton>(), window, "ClickBattleItemListItem", row, "Item");
		// the list lies in its background, which a pick or the close button hides
		((Component)TutorialWiring.Get(window, "_battleItemList")).transform.parent = ((GameObject)typeof(BattleInfoWindow).GetField("_itemListBg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).transform;
	}

	// the battle-stage prefab's packet manager drives the unit manager of the same prefab
	static void BattleStagePrefab()
	{
		BattleStageManager stage = ((GameObject)Resources.Load("Prefabs/BattleStageManager", typeof(GameObject))).GetComponent<BattleStageManager>();
		// the battle UI and the talk UI are made by Init from their own prefabs, not held by this one
		if (stage._battleUI != null)
			DestroyImmediate(stage._battleUI.gameObject);
		if (stage._battleTalkUI != null)
			DestroyImmediate(stage._battleTalkUI.gameObject);
		stage._battleUI = null;
		stage._battleTalkUI = null;
		BattlePacketManager packets = stage._battlePacketManager;
		if (packets._unitControllerManager == stage._unitControllerManager)
			return;
		if (packets._unitControllerManager != null)
			DestroyImmediate(packets._unitControllerManager.gameObject);
		packets._unitControllerManager = stage._unitControllerManager;
		packets._battleStageManager = stage;
	}

	// the children BattleUI finds by path in its prefab, with the parts they carry
	static readonly object[] BattleUIParts =
	{
		"SkillPanel", null, "HUDObject", null,
		"HUDObject/TimeBackgroundSprite/TimeLabel", typeof(UILabel),
		"HUDObject/TimeBackgroundSprite/Star1OnSprite", typeof(UISprite),
		"HUDObject/TimeBackgroundSprite/Star2OnSprite", typeof(UISprite),
		"HUDObject/TimeBackgroundSprite/Star3OnSprite", typeof(UISprite),
		"HUDObject/RedHealthSprite", typeof(UIProgressBar),
		"HUDObject/BlueHealthSprite", typeof(UIProgressBar),
		"HUDObject/RedHealthSprite/NameLabel", typeof(UILabel),
		"HUDObject/BlueHealthSprite/NameLabel", typeof(UILabel),
		"HUDObject/MapTitleBackgroundSprite/MapTitleLabel", typeof(UILabel),
		"GiveUpButton", typeof(UIButton),
		"ReadyTexture", typeof(UITexture),
		"StartTexture", typeof(UITexture),
		"ResultSprite", typeof(BattleResult),
		"PopupSprite", typeof(BattlePopup),
		"DisconnectPopupSprite", typeof(BattlePopup),
		"WhiteEffectSprite", typeof(UISprite),
		"WhiteEffectSprite", typeof(TweenAlpha),
		"RightResourcePanel", typeof(RightReourcePanel),
		"LeftResourcePanel", typeof(LeftResourcePanel),
		// the resource panels of a siege or revenge: the bars and labels they find by path
		"RightResourcePanel/FoodProgressBar/MaxFoodLabel", null, "RightResourcePanel/FoodProgressBar/FoodLabel", null,
		"RightResourcePanel/GoldProgressBar/MaxGoldLabel", null, "RightResourcePanel/GoldProgressBar/GoldLabel", null,
		"RightResourcePanel/ManaProgressBar/MaxManaLabel", null, "RightResourcePanel/ManaProgressBar/ManaLabel", null,
		"RightResourcePanel/GemSprite/ManaLabel", null,
		"LeftResourcePanel/DefeatLabel", null, "LeftResourcePanel/FoodLabel", null, "LeftResourcePanel/GoldLabel", null,
		"LeftResourcePanel/ManaLabel", null, "LeftResourcePanel/HonorLabel", null,
		"BlueSkillFrameTexture", typeof(UISprite),
		"RedSkillFrameTexture", typeof(UISprite),
		"Label_ClickText", typeof(UILabel),
	};

	// the children BattleResult and BattlePopup find by path in their prefabs (blank parts answer any component)
	static readonly string[] BattleResultParts =
	{
		"RibbonTexture/VictoryTexture", "RibbonTexture/DefeatTexture", "Star1Sprite", "Star2Sprite", "Star3Sprite",
		"GoldIconSprite", "ManaIconSprite", "FoodIconSprite", "HonorIconSprite", "FightMoneyIconSprite", "LineSprite",
		"GoldLabel", "FoodLabel", "ManaLabel", "HonorLabel", "FightMoneyLabel", "TotalSoldierCountLabel", "SoldierCountLabel",
		"Sprite/TimeLabel", "SurvivalLabel", "DisableSprite", "ResultSprite", "Victory",
		"BonusTexture/FameTexture", "BonusTexture/RankTexture", "BonusTexture/FoodLabel", "BonusTexture/GoldLabel", "BonusTexture/ManaLabel",
	};

	internal static void BattleUIPrefab()
	{
		// the units' health bars (a battle's and a replay's) are drawn by the health-bar effect's script
		MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "healthBar").GetComponent<UnitHealthBar>();
		GameObject result = ((Component)Resources.Load("Prefabs/UI/BattleResult", typeof(BattleResult))).gameObject;
		if (result.transform.Find("Victory") == null)
		{
			foreach (string path in BattleResultParts)
				AddPart(result, path, null);
		}
		GameObject popup = ((Component)Resources.Load("Prefabs/UI/BattlePopup", typeof(BattlePopup))).gameObject;
		if (popup.transform.Find("MentLabel") == null)
			AddPart(popup, "MentLabel", null);
		// the hero quest's talk window holds the portraits, the name and the line
		GameObject talk = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "BattleTalkUI", false);
		if (talk.transform.Find("TalkBackground") == null)
		{
			foreach (string path in new[] { "TalkBackground/TalkLabel", "PortraitFrameTexture/PortraitTexture", "PortraitFrameTexture/NameRibbonTexture/NameLabel", "PortraitTexture" })
				AddPart(talk, path, null);
		}
		// the corps flags hold the flag that waves
		foreach (string flag in new[] { "CopsFlagBlue", "CopsLeaderFlag" })
		{
			GameObject flagPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", flag);
			if (flagPrefab.transform.Find("CopsFlag") == null)
				AddPart(flagPrefab, "CopsFlag", null);
		}
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "BattleUI", false);
		// the auto toggle and the item buttons report to the battle UI they sit in
		BattleUI ui = prefab.GetComponent<BattleUI>();
		ui._autoController._battleUI = ui;
		ui._itemButtonController._battleUI = ui;
		if (prefab.transform.Find("HUDObject") != null)
			return;
		for (int i = 0; i < BattleUIParts.Length; i += 2)
			AddPart(prefab, (string)BattleUIParts[i], (System.Type)BattleUIParts[i + 1]);
		// the hero portraits, each sliding in and out with its tween
		((Component)Resources.Load("Prefabs/UI/SkillPortraitButton", typeof(SkillPortraitButton))).gameObject.AddComponent<TweenPosition>().enabled = false;
		for (int i = 1; i <= 5; i++)
		{
			AddPart(prefab, "SkillPanel/SkillFrame" + i, typeof(SkillPortraitButton));
			AddPart(prefab, "ChangePortraitPanel/Panel_Portrait/OpenChange/ChangePortrait" + i, typeof(SkillPortraitButton));
		}
	}

	// a child at the path (made as needed, the ones on the way parts of the prefab, not of the scene); the last one comes from the part's prefab, filled as the asset fills it
	static void AddPart(GameObject root, string path, System.Type part)
	{
		string[] names = path.Split('/');
		Transform at = root.transform;
		for (int i = 0; i < names.Length; i++)
		{
			Transform child = at.Find(names[i]);
			if (child == null)
			{
				if (i == names.Length - 1 && part != null)
					child = Instantiate(((Component)Resources.Load("Prefabs/UI/" + part.Name, part)).gameObject, at).transform;
				else
					child = Resources.Load<GameObject>("Prefabs/UI/" + root.name + root.GetInstanceID() + "/" + string.Join("/", names, 0, i + 1)).transform;
				child.name = names[i];
				child.parent = at;
			}
			at = child;
		}
		if (part != null && at.GetComponent(part) == null)
			at.gameObject.AddComponent(part);
	}
}

// A battle map scene (DATA_battle_map SCENE) holds the main camera the battle looks through (the one
// the engine gives a scene), above the field and looking down on it (and, as every scene, a
// UIManager); the field's prefab is a flat box on the "Field" layer, its top the ground the units
// stand on, that a tap's ray lands on.
public class BattleMapWiring : SceneWiring
{
	void Awake()
	{
		Camera.main.transform.position = new Vector3(10f, 25f, -10f);
		Camera.main.transform.rotation = Quaternion.Euler(55f, 0f, 0f);
		GameObject field = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Common", "field", false);
		field.layer = LayerMask.NameToLayer("Field");
		BoxCollider ground = field.GetComponent<BoxCollider>();
		ground.size = new Vector3(200f, 1f, 200f);
		ground.center = new Vector3(0f, -0.5f, 0f);
	}
}

// The battle reward window's tabs, level-up and item reward: toggles of one group, the level-up tab
// on when the window opens; a tab's toggle calls the window's ClickTabBtn with its value and its tab.
// The level-up tab holds a hero container a deck place; both tabs name the window's one title.
public class RewardWiring : SceneWiring
{
	void Awake()
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "BattleRewardWindow");
		if (prefab.transform.Find("Tab" + RewardTabBtnState.LEVEL_UP) != null)
			return;
		foreach (RewardTabBtnState state in new[] { RewardTabBtnState.LEVEL_UP, RewardTabBtnState.ITEM_REWARD })
		{
			RewardTabBtn tab = Resources.Load<RewardTabBtn>("Prefabs/UI/" + prefab.name + prefab.GetInstanceID() + "/Tab" + state);
			tab.transform.parent = prefab.transform;
			TutorialWiring.Set(tab, "_state", state);
			UIToggle toggle = tab.gameObject.AddComponent<UIToggle>();
			toggle.group = 1;
			toggle.startsActive = state == RewardTabBtnState.LEVEL_UP;
			toggle.onChange.Add(new EventDelegate(tab.gameObject.AddComponent<RewardTabChange>(), "Run"));
		}
		// the level-up tab's containers, one a deck's hero, in its part; the tabs' one title, which
		// the open tab names
		object levelUp = TutorialWiring.Get(prefab.GetComponent<BattleRewardWindow>(), "_levelUpPanel");
		TutorialWiring.Set(TutorialWiring.Get(prefab.GetComponent<BattleRewardWindow>(), "_itemRewardPanel"), "_titleLabel", TutorialWiring.Get(levelUp, "_titleLabel"));
		List<LevelUpContainer> heroes = (List<LevelUpContainer>)TutorialWiring.Get(levelUp, "_levelUpContainerList");
		for (int i = heroes.Count; i < 10; i++)
		{
			heroes.Add(Resources.Load<LevelUpContainer>("Prefabs/UI/" + prefab.name + prefab.GetInstanceID() + "/LevelUp" + i));
			heroes[i].transform.parent = ((GameObject)TutorialWiring.Get(levelUp, "_levelUpPanel")).transform;
		}
	}
}

public class RewardTabChange : MonoBehaviour
{
	void Run()
	{
		transform.parent.GetComponent<BattleRewardWindow>().ClickTabBtn(GetComponent<UIToggle>().value, GetComponent<RewardTabBtn>());
	}
}
