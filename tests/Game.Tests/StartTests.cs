using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The start, from GameStartScene through the splash and the login to the territory.
public class StartTests
{
	// back at the start, Return is pressed as soon as the title is up (during its intro): the login
	// waits until the tables are loaded again
	[Fact]
	public void ReturningPlayerTouchesToStartAndReachesTheTerritory()
	{
		TestGame.ToLoginScreen();
		string id = Util.GetUniqueID();
		if (TestGame.Server.Players.Find(id) == null)
			TestGame.Server.Players.Create(id, "Returning").TutorialGrade = 12;

		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
		TestGame.RunUntil(() => TestGame.Find<Login>() != null, 30, "the title");
		TestGame.Find<Login>().ClickPressTouch();
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory");

		// the buildings are the server's structures: a castle, a builder, a farm...
		Assert.Equal(1, ClassSingleton<BuildingManger>.Instance.GetTypeCount((int)Constant.STRUCTURE_TYPE.CASTLE));
		Assert.Equal(1, ClassSingleton<BuildingManger>.Instance.GetTypeCount((int)Constant.STRUCTURE_TYPE.TYPE_FARM));
		Assert.Equal("Returning", GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName);
	}
}

// A new account gets "user does not exist", names its character, sees the opening, and reaches the territory.
public class NewPlayerStartTests
{
	// the device gets an account id the server has never seen (the keychain holds the game's id)
	static string UseFreshAccount()
	{
		string id = "new-" + Guid.NewGuid().ToString("N");
		KeyChainBinding.SetKeyChainData("kingdomslayerkey", id);
		return id;
	}

	static void RestoreAccount(string id)
	{
		KeyChainBinding.SetKeyChainData("kingdomslayerkey", id);
	}

	static UILabel NameInput()
	{
		return TestGame.Find<CreateCharacter>().transform.Find("_nameInputLabel").GetComponent<UILabel>();
	}

	static void ToCreateCharacter()
	{
		TestGame.Find<Login>().ClickPressTouch();
		TestGame.RunUntil(() => TestGame.Scene == "2_CreateCharacter" && TestGame.Find<CreateCharacter>() != null, 30, "the create character scene");
	}

	[Fact]
	public void NewPlayerNamesACharacterWatchesTheOpeningAndReachesTheTerritory()
	{
		TestGame.ToLoginScreen();
		string oldID = Util.GetUniqueID();
		string id = UseFreshAccount();
		try
		{
			ToCreateCharacter();
			NameInput().text = "Newcomer";
			TestGame.Find<CreateCharacter>().ClickCreateCharacterBtn();

			TestGame.RunUntil(() => TestGame.Scene == "Opening" && TestGame.Find<OpeningMain>() != null, 30, "the opening");
			Assert.Equal("Newcomer", TestGame.Server.Players.Find(id).Name);
			// a tap moves on to the second caption; the other captions play out, then the territory loads
			TestGame.Find<OpeningMain>().ClickScreen();
			TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory");

			Assert.Equal("Newcomer", GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName);
			Assert.Equal(1, ClassSingleton<BuildingManger>.Instance.GetTypeCount((int)Constant.STRUCTURE_TYPE.CASTLE));
		}
		finally
		{
			RestoreAccount(oldID);
		}
	}

	// a name with a space, then one holding the table's last prohibited word
	[Fact]
	public void ANameWithASpaceOrAProhibitedWordIsRefused()
	{
		TestGame.ToLoginScreen();
		string oldID = Util.GetUniqueID();
		string id = UseFreshAccount();
		try
		{
			ToCreateCharacter();
			NameInput().text = "New comer";
			TestGame.Find<CreateCharacter>().ClickCreateCharacterBtn();
			TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 5, "the message popup");

			MessagePopupWindow popup = TestGame.Find<MessagePopupWindow>();
			Assert.Equal(ServiceText.GetSerivceText(ServiceText.eTextID.DO_NOT_EMPTY_STRING), popup.transform.Find("_textLabel").GetComponent<UILabel>().text);
			Assert.Equal(string.Empty, NameInput().text);
			popup.ClickConfirmBtn();
			EngineHost.Frame(1f / 30f);
			NameInput().text = "sparetime";
			TestGame.Find<CreateCharacter>().ClickCreateCharacterBtn();
			TestGame.RunUntil(() => (popup = TestGame.Find<MessagePopupWindow>()) != null, 5, "the second message popup");
			Assert.Equal(ServiceText.GetSerivceText(ServiceText.eTextID.DO_ONT_BAN_WORD_STRING), popup.transform.Find("_textLabel").GetComponent<UILabel>().text);
			EngineHost.RunUntil(() => false, 1);
			Assert.Null(TestGame.Server.Players.Find(id));
			Assert.Equal("2_CreateCharacter", TestGame.Scene);
		}
		finally
		{
			RestoreAccount(oldID);
		}
	}
}

// The notices on the notice server are shown in the title's notice window before the touch to start.
public class NoticeStartTests
{
	[Fact]
	public void TheTitleShowsTheServersNoticesThenTheTouchToStart()
	{
		TestGame.EnsureServer();
		string served = TestGame.Web.Notice;
		// the window shows a list of more than two notices, once per notice version
		TestGame.Web.Notice = "3~First notice.~Second notice.~Third notice.";
		PlayerPrefs.DeleteKey("notice_ver");
		try
		{
			TestGame.ToLoginScreen();
			Login login = TestGame.Find<Login>();
			NoticeWindow window = login.transform.Find("_noticeWindow").GetComponent<NoticeWindow>();
			TestGame.RunUntil(() => PlayerPrefs.GetString("notice_ver") == "3", 10, "the notice window");

			Assert.True(window.gameObject.activeSelf);
			List<string> shown = new List<string>();
			foreach (NoticeListItem row in window.GetComponentsInChildren<NoticeListItem>(true))
			{
				if (row.gameObject.activeSelf)
					shown.Add(row._labelNotice.text);
			}
			Assert.Equal(new[] { "First notice.", "Second notice.", "Third notice." }, shown);

			GameObject touch = login.transform.Find("_loginWidget").gameObject;
			Assert.False(touch.activeSelf);
			window.ClickClosed();
			Assert.True(touch.activeSelf);
		}
		finally
		{
			TestGame.Web.Notice = served;
		}
	}
}

// The connection upkeep in the territory, and the way back to the start when the server goes away.
public class UpkeepStartTests
{
	[Fact]
	public void PingsAndNetworkChecksAreAnswered()
	{
		TestGame.ToTerritory();
		int pings = TestGame.Server.PingCount;
		int checks = TestGame.Server.NetworkCheckResponseCount;

		TestGame.Server.CheckAll();
		// twelve seconds: a ping every five, each answered at once
		EngineHost.RunUntil(() => false, 12);

		Assert.True(TestGame.Server.PingCount >= pings + 2, "pings sent: " + (TestGame.Server.PingCount - pings));
		Assert.Equal(checks + 1, TestGame.Server.NetworkCheckResponseCount);
		// the slow-connection warning stays hidden
		Assert.False(MonoSingleton<NetworkChecker>.UniqueInstance._objOnOff.gameObject.activeSelf);
	}

	[Fact]
	public void WhenTheServerGoesAwayThePopupTakesTheGameBackToTheStart()
	{
		TestGame.ToTerritory();
		string lost = GSingleton<StringTable>.UniqueInstance.GetString(1004, false);

		TestGame.Server.DropAll();
		MessagePopupWindow popup = null;
		TestGame.RunUntil(() => (popup = PopupSaying(lost)) != null, 10, "the disconnect popup");

		popup.ClickConfirmBtn();
		TestGame.RunUntil(() => TestGame.Scene == "GameStartScene", 5, "the start scene");
	}

	// a connect nothing answers (the server away), twice: each time the game's connect-fail popup,
	// the loading popup closed
	[Fact]
	public void AFailedConnectShowsTheGamesPopupAndClosesTheLoadingPopup()
	{
		TestGame.ToLoginScreen();
		UIManager ui = LimitedSingleton<UIManager>.Instance;
		DRAMERIXNetworkManager network = MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance;
		for (int i = 0; i < 2; i++)
		{
			ui.OpenLoadingPopup();
			GameObject loading = GameObject.Find("LoadingPopup(Clone)");
			network.Connect("login.gameserver.example", 6250);

			MessagePopupWindow popup = null;
			TestGame.RunUntil(() => (popup = PopupSaying(GSingleton<StringTable>.UniqueInstance.GetString(1005, false))) != null, 10, "the connect-fail popup");
			Assert.True(network.IsReConnectable());
			Assert.Single(UnityEngine.Object.FindObjectsOfType<MessagePopupWindow>());
			Assert.False(loading.activeSelf);
			popup.ClickConfirmBtn();
			EngineHost.Frame(1f / 30f);
		}
	}

	// the back key after returns to the start: a window left open in the territory takes no press
	// of the next territory, whose first press asks to quit
	[Fact]
	public void AfterAReturnToTheStartTheBackKeyAsksToQuit()
	{
		TestGame.ToTerritory();
		TestGame.Find<TerritoryManageUIController>().OnFriendClick();
		TestGame.ToTerritory();

		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunUntil(() => TestGame.Find<MessageYesNoPopupWindow>() != null, 5, "the quit question");
		TestGame.Find<MessageYesNoPopupWindow>().ClickNoBtn();
	}

	static MessagePopupWindow PopupSaying(string text)
	{
		foreach (MessagePopupWindow popup in UnityEngine.Object.FindObjectsOfType<MessagePopupWindow>())
		{
			if (popup.transform.Find("_textLabel").GetComponent<UILabel>().text == text)
				return popup;
		}
		return null;
	}
}
