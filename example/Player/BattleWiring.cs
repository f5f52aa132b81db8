// What the battle scenes' assets hold besides their main scripts: the lists the inspector fills.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The quest panel of "BattleQuest" holds one choice button per quest the server can offer.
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
		Centered(dual, "_deckSelectList");
		Centered(dual, "_formationSelectList");
		BattleUIPrefab();
		BattleStagePrefab();
	}

	// a start window's deck or formation list centres its picked item (UICenterOnChild on the list)
	static void Centered(BattleInfoWindow window, string list)
	{
		Component c = (Component)window.GetType().GetField(list, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
		if (c.GetComponent<UICenterOnChild>() == null)
			c.gameObject.AddComponent<UICenterOnChild>();
	}

	// the battle-stage prefab's packet manager drives the unit manager of the same prefab; the units'
	// health bars are drawn by the health-bar effect's script
	static void BattleStagePrefab()
	{
		MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "healthBar").GetComponent<UnitHealthBar>();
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

// A battle map scene (DATA_battle_map SCENE) holds the main camera the battle looks through (and, as every scene, a UIManager).
public class BattleMapWiring : SceneWiring
{
	void Awake()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}
}
