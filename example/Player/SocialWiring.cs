// What the territory scene and the social windows' prefabs hold besides their scripts: the chat
// panel's name and rows, the instant shop's buttons, the tab buttons and rows of the mailbox window,
// the friend window's rows.
using UnityEngine;

// The territory's chat panel with its rows, the instant shop's buttons, the badges' numbers, the
// shield timer and the timer event's text; the battle history window's tab buttons and its mail
// tab's page of MailItem rows (MailController.pList); the rows of the achievement window's lists
// and its tabs; the rows of the friend window's lists (friends, gifts waiting, requests received)
// and its search's result.
public class SocialWiring : SceneWiring
{
	const int FriendRows = 5;
	const int MailRowsPerPage = 5;
	const int AchievementRows = 4;
	const int ChatRows = 5;
	const int AchievementTabs = 3;	// the toggle group of the achievement window's tabs

	void Awake()
	{
		// the chat panel of the territory, found by name when a chat line arrives (UserManager.InsertChatData);
		// its list shows the lines in its rows
		ChattingWindowController chat = FindObjectOfType<ChattingWindowController>();
		chat.name = "Panel_Chatting";
		for (int i = 0; i < ChatRows; i++)
			FromPrefab<ChatListItem>("ChatListItem", chat.listChat.transform);
		// the chat line's input shows what is typed in the panel's label
		chat.inputChat.label = chat.labelChat;
		// the shop buttons beside the gem bar, the shield, the builders and the battle keys open the instant shop
		BasicUI basic = FindObjectOfType<BasicUI>();
		foreach (ProductType type in new[] { ProductType.GEM, ProductType.SHIELD, ProductType.BUILDER, ProductType.BATTLEKEY })
		{
			GameObject go = new GameObject("OpenInstantShopButton" + type);
			go.transform.parent = basic.transform;
			OpenInstantShopButton opener = go.AddComponent<OpenInstantShopButton>();
			opener.type = type;
			go.AddComponent<UISprite>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(opener, "OpenShopWindow"));
		}
		// the mail and friend badges' numbers sit on their badges, hidden with them
		basic.labelMailReceivedCount.transform.parent = basic.objMailReceivedCount.transform;
		basic.labelReceivedCount.transform.parent = basic.objReceivedCount.transform;
		// the shield's time left counts down on its label (BasicUI.SetShiledTime)
		UILabel shield = Part<UILabel>(basic, "_ShieldTime");
		shield.gameObject.AddComponent<TimerText>()._timeLabel = shield;
		// the timer event's icon asks its controller for the event's text, which waits closed
		// and closes when its fade (three seconds) ends
		UserEventController events = basic.userEventController;
		events._pItem._controller = events;
		events._labelExplane.transform.parent = events._objectExplane.transform;
		events._objectExplane.SetActive(false);
		events._alphaExplane.duration = 3f;
		Then(events._alphaExplane, events, "FinishExplaneAnimation", false);

		GameObject achievements = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "AchievementWindow");
		AchievementWindow achievementWindow = achievements.GetComponent<AchievementWindow>();
		GameObject processing = ((Component)TutorialWiring.Get(achievementWindow, "_achievementProcessingList")).gameObject;
		if (processing.transform.childCount == 0)
		{
			for (int i = 0; i < AchievementRows; i++)
				Part<AchievementProcessingListItem>(processing, "AchievementProcessingListItem" + i);
		}
		ListRows.Fill<AchievementDoneListItem>((Component)TutorialWiring.Get(achievementWindow, "_achievementDoneList"), AchievementRows);
		// the in-progress list scrolls in its panel; the tabs (in progress, done) show their own list
		processing.transform.parent = ((UIPanel)TutorialWiring.Get(achievementWindow, "_panelProcessingList")).transform;
		WindowTab.Add(achievementWindow, AchievementTabs, true, "_processingToggleBtn", "ClickProcessingTabBtn", "_panelProcessingList");
		WindowTab.Add(achievementWindow, AchievementTabs, false, "_doneTabLabel", "ClickDoneTabBtn", "_achievementDoneList");

		FriendWindow friends = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "FriendWindow").GetComponent<FriendWindow>();
		ListRows.Fill<FriendListItem>((Component)TutorialWiring.Get(friends, "_friendListView"), FriendRows);
		ListRows.Fill<FriendGiftListItem>((Component)TutorialWiring.Get(friends, "_friendGiftListView"), FriendRows);
		ListRows.Fill<FriendReceivedListItem>((Component)TutorialWiring.Get(friends, "_receivedListView"), FriendRows);
		// the search's result shows the user found (name, level), the empty result its text
		GameObject result = (GameObject)TutorialWiring.Get(friends, "_searchResult");
		((UILabel)TutorialWiring.Get(friends, "_searchNameLabel")).transform.parent = result.transform;
		((UILabel)TutorialWiring.Get(friends, "_searchLevelLabel")).transform.parent = result.transform;
		((GameObject)TutorialWiring.Get(friends, "_searchEmpty")).GetComponent<UILabel>().text = "No player of that name.";

		GameObject window = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "PvPBattleHistoryWindow");
		PvPBattleHistoryWindow history = window.GetComponent<PvPBattleHistoryWindow>();
		MailController mail = (MailController)TutorialWiring.Get(history, "_mailController");
		if (mail.pList.Count > 0)
			return;
		// the four tab buttons (mail, territory, duel, controlled duel): a panel and a highlight each
		history._panelTabButton = new UIPanel[4];
		history._spriteTabButton = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			history._panelTabButton[i] = Part<UIPanel>(window, "_panelTabButton" + i);
			history._spriteTabButton[i] = Part<UISprite>(history._panelTabButton[i].gameObject, "_spriteTabButton" + i);
		}
		for (int i = 0; i < MailRowsPerPage; i++)
		{
			mail.pList.Add(Part<MailItem>(mail.gameObject, "MailItem" + i));
			// a row's gift checker waits closed until the row opens it (OpenCheckGift)
			((Component)TutorialWiring.Get(mail.pList[i], "pGiftChecker")).gameObject.SetActive(false);
		}
	}

	// a part of a prefab: a child object carrying the component, as the prefab asset holds it
	static T Part<T>(GameObject prefab, string name) where T : Component
	{
		T part = Resources.Load<T>(Constants.PREFABS_UI_PATH + "/" + prefab.name + "/" + name);
		part.transform.parent = prefab.transform;
		return part;
	}
}

// A tab of a window's prefab: a toggle of the window's tab group whose tap calls the window's tab
// method and shows the tab's own part while it is on (NGUI's UIToggledObjects); one tab of the
// group stays on, as NGUI's toggles of a group keep one.
public class WindowTab : MonoBehaviour
{
	public GameObject part;

	// the tab on the object of its label (or toggle); its part the object of one field, or a part of
	// the prefab holding those of several
	public static void Add(MonoBehaviour window, int group, bool on, string tab, string method, params string[] fields)
	{
		GameObject go = Field(window, tab).gameObject;
		if (go.GetComponent("WindowTab") != null)
			return;
		GameObject part = fields.Length == 1 ? Field(window, fields[0]).gameObject : TutorialWiring.PrefabPart(window.gameObject, tab + "Part");
		for (int i = 0; i < fields.Length && fields.Length > 1; i++)
			Field(window, fields[i]).parent = part.transform;
		part.SetActive(on);
		UIToggle toggle = go.GetComponent<UIToggle>() ?? go.AddComponent<UIToggle>();
		toggle.group = group;
		toggle.value = on;
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, method));
		WindowTab shows = go.AddComponent<WindowTab>();
		shows.part = part;
		toggle.onChange.Add(new EventDelegate(shows, "Show"));
	}

	void Show()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (!toggle.value && System.Array.TrueForAll(FindObjectsOfType<UIToggle>(), t => t.group != toggle.group || !t.value))
			toggle.value = true;
		else
			part.SetActive(toggle.value);
	}

	static Transform Field(Component window, string field)
	{
		// a tab with no field (one the wiring adds): the window's object of that name
		if (window.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) == null)
			return System.Array.Find(window.GetComponentsInChildren<Transform>(true), t => t.name == field);
		object part = TutorialWiring.Get(window, field);
		return part is GameObject ? ((GameObject)part).transform : ((Component)part).transform;
	}
}
