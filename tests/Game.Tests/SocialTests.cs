extern alias server;
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using MailState = server::GameServer.MailState;
using FriendState = server::GameServer.FriendState;
using StructureState = server::GameServer.StructureState;
using StandInServer = server::GameServer.Server;

// The social jobs: mail, shop, purchases, ads, options, chat, achievements,
// daily rewards, friends and the Facebook sign-in, from the territory by the methods a tap calls.
public class SocialTests
{
	static UserInfo User { get { return GSingleton<UserManager>.UniqueInstance.UserInfo; } }

	// lets the game run the given number of frames
	static void Frames(int count)
	{
		int frames = 0;
		TestGame.RunUntil(() => ++frames > count, 10, count + " frames");
	}

	static UIManager UI { get { return LimitedSingleton<UIManager>.Instance; } }

	// The build button of the territory, then the shop tab of the building window (its product list).
	static BuildingWindow OpenShop()
	{
		TestGame.Find<TerritoryManageUIController>().OpenBuildingWindow();
		BuildingWindow window = UI.GetCurrentUIWindow() as BuildingWindow;
		Assert.NotNull(window);
		window.OpenVIPList();
		return window;
	}

	static T ShopButton<T>(int shopID) where T : BuyShopButton
	{
		return UnityEngine.Object.FindObjectsOfType<T>().First(b => b._ID == shopID && b.GetType() == typeof(T));
	}

	// a mail of 300 for each gift type, today's gift taken (no mail of its own)
	static void GiftMails(PlayerState p, params byte[] types)
	{
		p.DailyGiftDate = DateTime.Today;
		foreach (byte type in types)
		{
			MailState mail = new MailState();
			mail.Srl = p.NextSrl();
			mail.Message = "A gift from the king";
			mail.PresentType = type;
			mail.Amount = 300;
			p.Mails.Add(mail);
		}
	}

	// Mails with gifts come with the mail list on entering the territory; the mailbox
	// (battle history window) shows them, their gift checkers closed; taking one adds the gems,
	// names them and removes the mail, taking the exp raises the level past level.csv's USER_EXP
	// on both sides; the mail badge's number goes with the last.
	[Fact]
	public void MailGiftIsListedAndTaken()
	{
		PlayerState player = TestGame.ToFreshTerritory(p => GiftMails(p, StandInServer.MailEXP, StandInServer.MailGEM));
		CMailManager mails = GSingleton<UserManager>.UniqueInstance.MailManager;
		TestGame.RunUntil(() => mails.GetCount() == 2, 10, "the mail list");
		UILabel badge = LimitedSingleton<BasicUI>.Instance.labelMailReceivedCount;
		Assert.True(badge.text == "2" && badge.gameObject.activeInHierarchy);

		TestGame.Find<TerritoryManageUIController>().OnPVPBattleHistoryWindowClick();
		MailController box = TestGame.Find<MailController>();
		TestGame.RunUntil(() => box.labelGiftCount.text == "2", 10, "the mailbox page");
		Assert.True(box.pList[1].gameObject.activeSelf);
		Assert.False(box.pList[2].gameObject.activeSelf);
		Assert.Null(TestGame.Find<MailGiftCheckController>());	// a row's gift checker opens on its tap only

		long gem = User.Gem;
		box.pList[0].ClickReceive();
		TestGame.RunUntil(() => mails.GetCount() == 1 && User.Gem == gem + 300, 10, "the gift");
		Assert.Single(player.Mails);
		Assert.Equal(gem + 300, player.Gem);
		Assert.Equal("Gems +300", TestGame.Find<ResourceGetPopupWindow>().labelName.text);

		box.pList[0].ClickReceive();
		TestGame.RunUntil(() => mails.GetCount() == 0 && User.Exp == 300, 10, "the exp");
		Assert.Equal(2, player.Level);
		Assert.Equal(2, User.Level);
		Assert.False(badge.gameObject.activeInHierarchy);
	}

	// A row's gift checker shows the gold with its icon; once the gold is taken the same row holds
	// a random equipment gift (the newest mail is listed first): the question mark alone, the icon
	// gone; a random piece is named so
	[Fact]
	public void GiftCheckerShowsARandomGiftWithoutTheIconBefore()
	{
		TestGame.ToFreshTerritory(p => GiftMails(p, (byte)Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_PIECE, (byte)Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EQUIPITEM, StandInServer.MailGOLD));
		CMailManager mails = GSingleton<UserManager>.UniqueInstance.MailManager;
		TestGame.RunUntil(() => mails.GetCount() == 3, 10, "the mail list");
		TestGame.Find<TerritoryManageUIController>().OnPVPBattleHistoryWindowClick();
		MailController box = TestGame.Find<MailController>();
		TestGame.RunUntil(() => box.labelGiftCount.text == "3", 10, "the mailbox page");

		box.pList[0].OpenCheckGift();
		MailGiftCheckController checker = TestGame.Find<MailGiftCheckController>();
		Assert.True(checker.textureIcon.gameObject.activeSelf);
		checker.OnClickClose();
		box.pList[0].ClickReceive();
		TestGame.RunUntil(() => mails.GetCount() == 2, 10, "the gold");
		box.pList[0].OpenCheckGift();
		Assert.True(checker.labelQustionMark.gameObject.activeSelf);
		Assert.False(checker.textureIcon.gameObject.activeSelf);
		checker.OnClickClose();

		box.pList[1].OpenCheckGift();
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(438) + "Random Piece", TestGame.Find<MailGiftCheckController>().labelType.text);
	}

	// A shield bought with gems from the shop, through the payment confirmation; a second
	// builder's hut from the builders' shop.
	[Fact]
	public void ShieldIsBoughtWithGems()
	{
		PlayerState player = TestGame.ToFreshTerritory(null);
		OpenShop();
		ShopButton<BuyShopButton>(101).Buy();
		PaymentVerifyPopupWindow verify = TestGame.Find<PaymentVerifyPopupWindow>();
		Assert.NotNull(verify);
		verify.ClickYesBtn();

		TestGame.RunUntil(() => User.Gem == 490, 10, "the purchase");
		Assert.Equal(490, player.Gem);
		Assert.True(User.dtShieldTime > DateTime.Now.AddHours(23));
		Frames(2);
		Assert.NotEqual("", Part<UILabel>(TestGame.Find<BasicUI>(), "_ShieldTime").text);

		// the builders' shop: a second hut for the gems its button shows, none (PRICE x 2^-1, rounded down)
		UnityEngine.Object.FindObjectsOfType<OpenInstantShopButton>().First(b => b.type == ProductType.BUILDER).OpenShopWindow();
		BuildButtonNGUI hut = TestGame.Find<BuildButtonNGUI>();
		Assert.Equal("0", Part<UILabel>(hut, "_Cost").text);
		Frames(1);
		hut.OnClick();
		Frames(3);
		TestGame.Find<ConfirmButton>().SetBuild();
		TestGame.RunUntil(() => player.Structures.Count(s => s.TypeID == 9) == 2, 10, "the second hut");
		Frames(3);
		Assert.Equal(490, player.Gem);
		Assert.Equal(490, User.Gem);
	}

	// With fewer gems than the price the shop button refuses, and nothing is asked or sent.
	[Fact]
	public void ShopRefusesWithTooFewGems()
	{
		PlayerState player = TestGame.ToFreshTerritory(p => p.Gem = 5);
		OpenShop();
		ShopButton<BuyShopButton>(101).Buy();
		Assert.Null(TestGame.Find<PaymentVerifyPopupWindow>());
		Frames(30);
		Assert.Equal(5, User.Gem);
		Assert.Equal(5, player.Gem);
	}

	// The build menu's first entry, the inn, 50 gold short of its price, offers the missing
	// gold for gems; once bought, the entry's click goes on to place the inn.
	[Fact]
	public void MissingResourceIsBoughtWithGems()
	{
		PlayerState player = TestGame.ToFreshTerritory(p => p.Gold = 50);
		TestGame.Find<TerritoryManageUIController>().OpenBuildingWindow();
		BuildingWindow window = UI.GetCurrentUIWindow() as BuildingWindow;
		TestGame.RunUntil(() => window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().Length > 0, 5, "the category buttons");
		window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().First(b => b._categoryID == 4).OpenBuildingList();
		BuildButtonNGUI inn = window.GetComponentsInChildren<BuildButtonNGUI>()[0];
		Assert.Equal(1001, inn._ID);
		inn.OnClick();
		TestGame.Find<BuyResourcePopupWindow>().ClickYesBtn();

		TestGame.RunUntil(() => TestGame.Find<InstallBuildingWindow>() != null, 10, "the inn's placement");
		Assert.Equal(100, User.Gold);
		Assert.Equal(100, player.Gold);
		Assert.Equal(499, User.Gem);
		Assert.Equal(499, player.Gem);
	}

	// A gem pack for real money: the store stand-in answers unpaid, so the failure message
	// shows and nothing is granted or sent as a purchase.
	[Fact]
	public void InAppPurchaseUnpaidGrantsNothing()
	{
		// the store lists the products the shop data names (gem_pack_small for shop 102)
		PlayerState player = TestGame.ToFreshTerritory(null);
		TestGame.RunUntil(() => MonoSingleton<InAppPurchaseManager>.UniqueInstance.GetProduct("gem_pack_small") != null, 10, "the store's products");

		OpenShop();
		ShopButton<BuyCashProductButton>(102).Buy();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the purchase failure message");

		Frames(30);
		Assert.Equal(500, User.Gem);
		Assert.Equal(500, player.Gem);
		Assert.False(PlayerPrefs.HasKey("purchaseID"));
	}

	// An ad watched to the end gives a gem, up to ten a day; the tenth is the last. The gem
	// bar's shop button opens the instant shop with the ad the first time, the build menu's shop
	// the second.
	[Fact]
	public void AdIsWatchedForAGemUpToTheDailyCap()
	{
		PlayerState player = TestGame.ToFreshTerritory(p => p.ViewUnityAd = 9);
		UnityEngine.Object.FindObjectsOfType<OpenInstantShopButton>().First(b => b.type == ProductType.GEM).OpenShopWindow();
		ShopButton<AdButton>(103).Buy();
		TestGame.RunUntil(() => User.Gem == 501, 10, "the ad reward");
		Assert.Equal(10, User.ViewUnityAd);
		Assert.Equal(10, player.ViewUnityAd);

		BuildingWindow shop = OpenShop();
		ShopButton<AdButton>(103).Buy();
		Assert.Same(shop, UI.GetCurrentUIWindow());
		Frames(30);
		Assert.Equal(501, User.Gem);
		Assert.Equal(501, player.Gem);
	}

	// The ads watched count again from 0 each day: at the first login of a day, and while
	// playing when the day turns (the server's daily reset reaches the client).
	[Fact]
	public void AdViewsStartAgainEachDay()
	{
		PlayerState player = TestGame.ToFreshTerritory(p =>
		{
			p.ViewUnityAd = 10;
			p.DailyDate = DateTime.Today.AddDays(-1);
		});
		Assert.Equal(0, User.ViewUnityAd);
		OpenShop();
		ShopButton<AdButton>(103).Buy();
		TestGame.RunUntil(() => User.ViewUnityAd == 1, 10, "the ad reward");

		lock (TestGame.Server.Players.SyncRoot)
			player.DailyDate = DateTime.Today.AddDays(-1);
		TestGame.RunUntil(() => User.ViewUnityAd == 0, 20, "the daily reset");
		Assert.Equal(0, player.ViewUnityAd);
	}

	internal static T Part<T>(Component owner, string field) where T : Component
	{
		return owner.transform.Find(field).GetComponent<T>();
	}

	static OptionPopupWindow OpenOptions()
	{
		TestGame.Find<TerritoryManageUIController>().OnSettingClick();
		OptionPopupWindow options = TestGame.Find<OptionPopupWindow>();
		Assert.NotNull(options);
		return options;
	}

	// Sound, effects, model, UI size and the language picked from its list in the options popup
	// are saved in PlayerPrefs and read back at the next start; the open popup shows the picked
	// language at once; a wrong coupon right after the switch (its confirm closes the options) is
	// refused with its message.
	[Fact]
	public void OptionsAreSavedAndReadBack()
	{
		TestGame.ToFreshTerritory(null);
		OptionManager manager = Singleton<OptionManager>.Instance;
		StringTable.eLanguage language = manager._eLanguage;
		StringTable.eLanguage other = language == StringTable.eLanguage.KOR ? StringTable.eLanguage.ENG : StringTable.eLanguage.KOR;
		try
		{
			OptionPopupWindow options = OpenOptions();
			foreach (string toggle in new[] { "_bgmToggleBtn", "_effectSoundToggleBtn", "_showModelToggleBtn", "_uiSmallToggleBtn" })
				Part<UIToggle>(options, toggle).SendMessage("OnClick");
			Transform locale = options.transform.Find("_popupLocale");
			TerritoryTests.Tap(locale.gameObject);
			TerritoryTests.Tap(locale.Find("DropDown/" + (other == StringTable.eLanguage.KOR ? "한국어" : "English")).gameObject);
			Assert.Equal(other == StringTable.eLanguage.KOR ? "로그인" : "Log in", Part<UILabel>(options, "_facebookLabel").text);
			options.ClickCouponBtn();
			Part<UILabel>(options, "_couponPanel/_couponLabel").text = "NOSUCHCODE";
			options.ClickCouponConfirmBtn();
			TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the wrong coupon's message");
			TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
			Assert.Equal(0, PlayerPrefs.GetInt("BGMSound"));
			Assert.Equal((int)other, PlayerPrefs.GetInt("Locale"));

			TestGame.ToFreshTerritory(null);
			Assert.False(manager.IsBGMSound);
			Assert.False(manager.IsEffectSound);
			Assert.False(manager.IsShowModelObject);
			Assert.True(manager.IsUISmall);
			Assert.Equal(other, manager._eLanguage);
			options = OpenOptions();
			Assert.False(Part<UIToggle>(options, "_bgmToggleBtn").value);
			Assert.True(Part<UIToggle>(options, "_uiSmallToggleBtn").value);
		}
		finally
		{
			manager.SetBGM(true);
			manager.SetEffect(true);
			manager.SetShowModelObjectFlag(true);
			manager.SetUISmallFlag(false);
			manager.SetSelectedLocalize(language);
		}
	}

	// A coupon code typed in the options gives its gems once; the second time it is refused.
	[Fact]
	public void CouponGivesGemsOnce()
	{
		PlayerState player = TestGame.ToFreshTerritory(null);
		OptionPopupWindow options = OpenOptions();
		options.ClickCouponBtn();
		Part<UILabel>(options, "_couponPanel/_couponLabel").text = "WELCOME2016";
		options.ClickCouponConfirmBtn();
		TestGame.RunUntil(() => User.Gem == 600, 10, "the coupon's gems");
		Assert.Equal(600, player.Gem);

		options = OpenOptions();
		Part<UILabel>(options, "_couponPanel/_couponLabel").text = "WELCOME2016";
		options.ClickCouponConfirmBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal("You already used this coupon.", Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		Assert.Equal(600, User.Gem);
		Assert.Equal(600, player.Gem);
	}

	// Deleting the account (confirmed) removes it on the server and goes back to the start.
	[Fact]
	public void DeletedAccountGoesBackToTheStart()
	{
		// the player is also bound to another account id (as a device code moves one)
		PlayerState player = TestGame.ToFreshTerritory(p => TestGame.Server.Players.Bind("second-device", p));
		OptionPopupWindow options = OpenOptions();
		options.ClickSecede();
		Assert.Equal("Delete this account?", Part<UILabel>(TestGame.Find<MessageYesNoPopupWindow>(), "_textLabel").text);
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => TestGame.Scene == "1_Login", 20, "the start");
		Assert.Null(TestGame.Server.Players.Find(Util.GetUniqueID()));
		Assert.Null(TestGame.Server.Players.Find("second-device"));
		Assert.Null(TestGame.Server.Players.FindByCSN(player.CSN));
	}

	// A chat line sent from the chat panel comes back from the server to every player and
	// is shown in the panel's list.
	[Fact]
	public void ChatIsSentAndShown()
	{
		TestGame.ToFreshTerritory(null);
		ChattingWindowController chat = TestGame.Find<ChattingWindowController>();
		int before = GSingleton<UserManager>.UniqueInstance.listChat.Count;
		chat.inputChat.value = "Hello, kingdom";
		chat.labelChat.text = "Hello, kingdom";
		chat.OnClickEnter();
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.listChat.Count == before + 1, 10, "the chat line");
		ChatData line = GSingleton<UserManager>.UniqueInstance.listChat[before];
		Assert.Equal("Hello, kingdom", line.strChat);
		Assert.Equal("Returning", line.strName);
		Assert.Equal("", chat.inputChat.value);
		ChatListItem row = chat.listChat.GetComponentsInChildren<ChatListItem>()[0];
		Assert.Equal("Hello, kingdom", Part<UILabel>(row, "strChatLabel").text);
	}

	// The daily gift and the commuter pass day are taken on entering the territory (popups),
	// the day's quest (collect resources 5 times) is completed by its fifth harvest and opens the
	// daily quest popup, its exp the lord's (the exp bar's); the running food event doubles that
	// harvest and shows, its text on a tap of its icon.
	[Fact]
	public void DailyRewardsAndPushesArrive()
	{
		// a 7-day commuter pass bought before (its popup shows the shop row's icon): the shop's
		// COUPON product, whose day gives its PARAM1 gems, or a shop row that gives nothing; the
		// mails the day brings: the day's gift if it is a resource (TYPE 1-4), the pass's gems
		int mailed = 0;
		PlayerState player = TestGame.ToFreshTerritory(p =>
		{
			CSVData shop = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
			CSVData products = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");
			CSVData gifts = ClassSingleton<CSVDataManager>.Instance.GetData("daily_gift");
			int package = products.GetColumnInSameValueID("PRODUCT_TYPE", ((int)eProductType.COUPON).ToString()).FirstOrDefault();
			int giftType = gifts.ContainsID(1) ? gifts.GetIntValue(1, "TYPE") : 0;
			mailed = (giftType >= 1 && giftType <= 4 ? 1 : 0) + (package != 0 ? 1 : 0);
			p.CommuterShopID = package == 0 ? 101 : shop.GetColumnInSameValueID("PACKAGEID", package.ToString()).First();
			p.CommuterTotalDay = 7;
			p.CommuterRemainDay = 7;
			p.DailyQuestID = 1;
			p.DailyQuestCount = 4;
			p.Food = 100;
			p.Structures.First(s => s.TypeID == 11).EffectEnd = DateTime.Now.AddMinutes(-10);
		});
		TestGame.RunUntil(() => TestGame.Find<DailyGiftController>() != null, 10, "the daily gift");
		Assert.Equal(1, player.DailyGiftDay[0]);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.commuterManager.btRemainDay == 6, 10, "the commuter pass day");
		Assert.Equal(6, player.CommuterRemainDay);
		Assert.NotNull(TestGame.Find<ResourceGetPopupWindow>());
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.MailManager.GetCount() == mailed, 10, "the gifts in the mailbox");
		Assert.Equal(mailed, player.Mails.Count);
		// a gift's amount is what its mail shows (nPresentID), as the mail's check popup reads it
		Assert.Equal(player.Mails.Sum(m => m.Amount), GSingleton<UserManager>.UniqueInstance.MailManager.GetList().Sum(m => (long)m.nPresentID));

		// the food event (timer_event.csv row 1) starts: only the farm's minutes under it make double
		// food, its ten minutes before it food once
		TestGame.Server.StartTimerEvent(1, 60);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.timerEventManager.m_dictEvent.ContainsKey(1), 10, "the timer event");
		StructureState farm = player.Structures.First(s => s.TypeID == 11);
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance.FindBuildingObject(farm.Srl)._isShowen, 10, "the farm's harvest icon");
		TerritoryTests.Select(farm.Srl);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.DailyQuest.btCompleted == 1, 10, "the daily quest");
		TestGame.RunUntil(() => TestGame.Find<DailyQuestPopupWindow>() != null, 10, "the daily quest popup");
		Assert.Equal(player.Exp, User.Exp);
		Assert.Equal(player.Exp, ClassSingleton<LordManager>.Instance.Exp);
		Assert.InRange(player.Food, 200, 205);
		Assert.Equal(player.Food, User.Food);

		// a tap on its icon shows its text
		UserEventController events = TestGame.Find<BasicUI>().userEventController;
		events._pItem.ClickExplane();
		Assert.True(events._labelExplane.gameObject.activeInHierarchy);
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(ClassSingleton<CSVDataManager>.Instance.GetData("timer_event").GetIntValue(1, "TEXT_ID")), events._labelExplane.text);
		TestGame.Server.EndTimerEvent(1);

		// the day's quest stays done at the next login
		TestGame.ToTerritory();
		Assert.Equal(1, GSingleton<UserManager>.UniqueInstance.DailyQuest.btCompleted);
		Assert.Equal(player.DailyQuestID, GSingleton<UserManager>.UniqueInstance.DailyQuest.nID);
	}

	// The treasury's upgrade to level 2 finishing reaches the treasury achievement's goal
	// (achievement.csv 101 VALUE); its reward (EXP, GEM) is claimed from the achievement window and
	// the group moves to its next step, or is done after its last; the server holds it, so the next
	// login brings it back.
	[Fact]
	public void AchievementRewardIsClaimed()
	{
		PlayerState player = TestGame.ToFreshTerritory(p =>
		{
			StructureState treasury = p.Structures.First(s => s.TypeID == 14);
			StructureState builder = p.Structures.First(s => s.TypeID == 9);
			treasury.Level = 2;
			treasury.TargetSrl = builder.Srl;
			builder.TargetSrl = treasury.Srl;
			treasury.UpgradeEnd = DateTime.Now.AddSeconds(1);
		});
		CSVData table = ClassSingleton<CSVDataManager>.Instance.GetData("achievement");
		bool nextStep = table.ContainsID(102);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.AchievementManager.dictAchievement.ContainsKey(Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_GOLD_REPOSITORY_LEVEL), 10, "the achievement progress");

		Part<ChallengeButton>(TestGame.Find<BasicUI>(), "_achievementBtn").OnChallengeButtonClick();
		AchievementWindow window = UI.GetCurrentUIWindow() as AchievementWindow;
		Assert.NotNull(window);
		Frames(2);
		AchievementProcessingListItem row = window.transform.Find("_panelProcessingList/_achievementProcessingList").GetChild(0).GetComponent<AchievementProcessingListItem>();
		row.ClickRewardBtn();

		long gem = 500 + table.GetIntValue(101, "GEM");
		TestGame.RunUntil(() => User.Gem == gem, 10, "the reward");
		Assert.Equal(gem, player.Gem);
		Assert.Equal(player.Exp, User.Exp);

		Action claimed = () =>
		{
			CAchievement group = GSingleton<UserManager>.UniqueInstance.AchievementManager.dictAchievement[Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_GOLD_REPOSITORY_LEVEL];
			Assert.Equal(nextStep ? 102 : 101, group.nID);
			Assert.Equal(nextStep ? 0 : 1, group.btReceiveReward);
		};
		claimed();
		// the done tab shows the step claimed in its list, in place of the list in progress
		Part<UIButton>(window, "_doneTabLabel").SendMessage("OnClick");
		Frames(2);
		Assert.True(window.transform.Find("_achievementDoneList/AchievementDoneListItem0").gameObject.activeInHierarchy);
		Assert.False(row.gameObject.activeInHierarchy);
		TestGame.ToTerritory();
		claimed();
	}

	// The Facebook button links the signed-in Facebook user to the account; pressed again
	// (confirmed) it logs out and goes back to the start as a guest. A Facebook user linked to
	// another player asks to log in with it; no keeps the login type.
	[Fact]
	public void FacebookIsLinkedAndLoggedOut()
	{
		PlayerState player = TestGame.ToFreshTerritory(null);
		PlayerState other = TestGame.Server.Players.Create("facebook-other", "Other");
		try
		{
			other.FacebookID = Facebook.Unity.FBLocalUser.Id;
			OptionPopupWindow options = OpenOptions();
			options.ClickLoginoutBtn();
			TestGame.RunUntil(() => TestGame.Find<MessageYesNoPopupWindow>() != null, 10, "the question");
			Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(705), Part<UILabel>(TestGame.Find<MessageYesNoPopupWindow>(), "_textLabel").text);
			TestGame.Find<MessageYesNoPopupWindow>().ClickNoBtn();
			Assert.Equal("default", PlayerPrefs.GetString("logintype"));
			other.FacebookID = string.Empty;
			Facebook.Unity.FB.LogOut();

			options.ClickLoginoutBtn();
			TestGame.RunUntil(() => User.strFacebookID == Facebook.Unity.FBLocalUser.Id, 10, "the Facebook link");
			Assert.Equal(Facebook.Unity.FBLocalUser.Id, player.FacebookID);
			Assert.Equal("facebook", PlayerPrefs.GetString("logintype"));

			options.ClickLoginoutBtn();
			Assert.Equal("Log out of Facebook?", Part<UILabel>(TestGame.Find<MessageYesNoPopupWindow>(), "_textLabel").text);
			TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
			TestGame.RunUntil(() => TestGame.Scene == "1_Login", 20, "the start");
			Assert.Equal("default", PlayerPrefs.GetString("logintype"));
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
		}
		finally
		{
			TestGame.Server.Players.Remove("facebook-other");
			PlayerPrefs.SetString("logintype", "default");
			Facebook.Unity.FB.LogOut();
		}
	}

	// A user code of no account is refused with its message; the user code of another
	// account, typed in the options, moves this device to that account: after the confirmation
	// the game starts again in its territory.
	[Fact]
	public void DeviceCodeMovesToAnotherAccount()
	{
		TestGame.EnsureServer();
		PlayerState other = TestGame.Server.Players.Create("other-device", "Other");
		other.TutorialGrade = 12;
		TestGame.ToFreshTerritory(null);

		OptionPopupWindow options = OpenOptions();
		options.ClickUserCodeOpenBtn();
		Part<UIInput>(options, "_userCodeInputPanel/_userCodeInput").value = "U99999999";
		options.ConnectUserCode();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the unknown code's message");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(802602), Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		Frames(1);
		options.ClickUserCodeOpenBtn();
		Part<UIInput>(options, "_userCodeInputPanel/_userCodeInput").value = other.UserCode;
		options.ConnectUserCode();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the confirmation");
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		TestGame.RunUntil(() => TestGame.Scene == "GameStartScene" || TestGame.Scene == "Splash", 10, "the restart");

		TestGame.ToTerritory();
		Assert.Equal("Other", User.StrGameName);
		Assert.Same(other, TestGame.Server.Players.Find(Util.GetUniqueID()));
		// the device's own account again for the tests after this one
		TestGame.Server.Players.Remove(Util.GetUniqueID());
	}

	// With the Facebook login type saved, the touch signs in through Facebook and reaches the
	// territory of the player linked to that Facebook user, whatever the device; another Facebook
	// user on the device has no character yet and goes on to create one, and the first, its
	// Facebook friend (the stand-in's friends), becomes a friend; once the device has taken the first's account by its
	// device code, that Facebook user plays it.
	[Fact]
	public void FacebookLoginPlaysTheLinkedPlayer()
	{
		TestGame.ToLoginScreen();
		TestGame.Server.Players.Remove(Util.GetUniqueID());
		PlayerState player = TestGame.Server.Players.Create("facebook-linked", "Linked");
		player.TutorialGrade = 12;
		string first = Facebook.Unity.FBLocalUser.Id;
		player.FacebookID = first;
		PlayerPrefs.SetString("logintype", "facebook");
		try
		{
			TestGame.Find<Login>().ClickPressTouch();
			TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && TestGame.Find<LoadingSceneMain>() == null, 60, "the territory");
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			Assert.Equal("Linked", User.StrGameName);
			Assert.Equal(first, User.strFacebookID);

			Facebook.Unity.FB.LogOut();
			Facebook.Unity.FBLocalUser.Id = "100000000000002";
			TestGame.ToLoginScreen();
			Facebook.Unity.FBLocalUser.Friends = first;
			TestGame.Find<Login>().ClickPressTouch();
			TestGame.RunUntil(() => TestGame.Scene == "2_CreateCharacter" && TestGame.Find<CreateCharacter>() != null, 60, "the new character");
			TestGame.Find<CreateCharacter>().transform.Find("_nameInputLabel").GetComponent<UILabel>().text = "Second";
			TestGame.Find<CreateCharacter>().ClickCreateCharacterBtn();
			TestGame.RunUntil(() => TestGame.Scene == "Opening", 30, "the opening");
			Assert.Equal("Second", TestGame.Server.Players.FindByFacebookID("100000000000002").Name);
			Assert.Equal(first, player.FacebookID);
			CFriend friend;
			TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.FriendManager.GetFriend((int)player.CSN, out friend), 10, "the Facebook friend");

			TestGame.Server.Players.Bind("facebook:100000000000002", player);	// as CI_ConnectDeviceRequest binds it
			TestGame.ToLoginScreen();
			TestGame.Find<Login>().ClickPressTouch();
			TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && TestGame.Find<LoadingSceneMain>() == null, 60, "the account taken");
			Assert.Equal("Linked", User.StrGameName);

			// another player's client, the first its Facebook friend, sends its Facebook friends
			// while the first plays here: the first has the new friend at once
			PlayerState third = TestGame.Server.Players.Create("facebook-third", "Third");
			using var client = new System.Net.Sockets.TcpClient("127.0.0.1", 6251);
			uint seed;
			System.IO.Stream wire = PvPTests.Login(client, "facebook-third", out seed);
			var friends = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UpdateFriendListRequest);
			friends.Encode4(1);
			friends.EncodeStr(first);
			PvPTests.Send(wire, ref seed, friends);
			TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.FriendManager.GetFriend((int)third.CSN, out friend), 10, "the new friend online");
		}
		finally
		{
			MonoSingleton<FacebookController>.UniqueInstance.dictPhotoUrlPool.Remove(first);
			Facebook.Unity.FBLocalUser.Id = first;
			Facebook.Unity.FBLocalUser.Friends = "";
			TestGame.Server.Players.Delete(player);
			TestGame.Server.Players.Delete(TestGame.Server.Players.Find("facebook-third"));
			PlayerState second = TestGame.Server.Players.FindByFacebookID("100000000000002");
			if (second != null)
				TestGame.Server.Players.Delete(second);
			PlayerPrefs.SetString("logintype", "default");
			Facebook.Unity.FB.LogOut();
		}
	}

	// The friend window's search finds the player of the name typed, whose add button sends a
	// friend request (on the sent list, waiting at the other player), a second one refused for it; the
	// other player's answer adds the friend to the open window, on both sides.
	[Fact]
	public void FriendIsSearchedAskedAndAnswered()
	{
		TestGame.EnsureServer();
		PlayerState friend = TestGame.Server.Players.Create("friend-device", "Friendly");
		PlayerState me = TestGame.ToFreshTerritory(null);
		TestGame.Find<TerritoryManageUIController>().OnFriendClick();
		FriendWindow window = UI.GetCurrentUIWindow() as FriendWindow;
		Assert.NotNull(window);
		Assert.Empty(window.FriendList);

		Part<UIInput>(window, "_searchInput").value = "friendly";
		window.ClickSearchBtn();
		TestGame.RunUntil(() => window.SearchData != null, 10, "the search result");
		Assert.Equal((int)friend.CSN, window.SearchData.nCSN);
		window.ClickAddFriendBtn();
		TestGame.RunUntil(() => window.SendList.Count == 1, 10, "the request sent");
		Assert.Equal(me.CSN, Assert.Single(friend.FriendRequestsReceived).CSN);
		// asked again: refused for the request waiting (errorcode.csv's text)
		window.ClickAddFriendBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(801809), Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();

		TestGame.Server.PushFriendAnswer(friend, me, true);
		TestGame.RunUntil(() => window.FriendList.Count == 1, 10, "the friend list refresh");
		Assert.Equal("Friendly", window.FriendList[0].struserName);
		Assert.Empty(window.SendList);
		Assert.Equal(friend.CSN, Assert.Single(me.Friends).CSN);
		Assert.Equal(me.CSN, Assert.Single(friend.Friends).CSN);
		Assert.Empty(friend.FriendRequestsReceived);

		// a search that finds nobody hides the user found before and says so
		UILabel found = Part<UILabel>(window, "_searchResult/_searchNameLabel");
		Assert.Equal("Friendly", found.text);
		Part<UIInput>(window, "_searchInput").value = "nobody";
		window.ClickSearchBtn();
		TestGame.RunUntil(() => window.SearchData == null, 10, "the empty search result");
		Assert.False(found.gameObject.activeInHierarchy);
		UILabel empty = Part<UILabel>(window, "_searchEmpty");
		Assert.True(empty.gameObject.activeInHierarchy && empty.text.Length > 0);
	}

	// The friends and the requests received come with the user data at login; the friend
	// window's rows take a friend's gift, send one, remove a friend (no battle with him then) and
	// accept a request; the friend badge's number (gifts and requests waiting) goes once both are
	// answered.
	[Fact]
	public void FriendListComesWithTheLoginAndItsRowsAnswer()
	{
		TestGame.EnsureServer();
		PlayerState bram = TestGame.Server.Players.Create("friend-bram", "Bram");
		PlayerState aria = TestGame.Server.Players.Create("friend-aria", "Aria");
		PlayerState cara = TestGame.Server.Players.Create("friend-cara", "Cara");
		PlayerState me = TestGame.ToFreshTerritory(p =>
		{
			p.Friends.Add(new FriendState(bram));
			FriendState gift = new FriendState(aria);
			gift.ReceivedGift = 1;
			p.Friends.Add(gift);
			p.FriendRequestsReceived.Add(new FriendState(cara));
			bram.Level = 7;		// since the friendship formed: the list shows the level he has now
		});
		aria.Friends.Add(new FriendState(me));
		cara.FriendRequestsSent.Add(new FriendState(me));
		CFriend friend;
		Assert.True(GSingleton<UserManager>.UniqueInstance.FriendManager.GetFriend((int)bram.CSN, out friend));
		Assert.Equal("Bram", friend.struserName);
		Assert.Equal(7, friend.nLevel);
		UILabel badge = LimitedSingleton<BasicUI>.Instance.labelReceivedCount;
		TestGame.RunUntil(() => badge.text == "2" && badge.gameObject.activeInHierarchy, 5, "the friend badge");

		TestGame.Find<TerritoryManageUIController>().OnFriendClick();
		FriendWindow window = UI.GetCurrentUIWindow() as FriendWindow;
		Assert.NotNull(window);
		Assert.Equal(new[] { "Aria", "Bram" }, window.FriendList.Select(f => f.struserName));
		Assert.Equal("Aria", Assert.Single(window.FriendGiftList).struserName);
		Assert.Equal("Cara", Assert.Single(window.ReceivedList).struserName);

		// the gift waiting: its fight money
		long money = User.FightMoney;
		FriendGiftListItem giftRow = null;
		TestGame.RunUntil(() => (giftRow = TestGame.Find<FriendGiftListItem>()) != null, 5, "the gift's row");
		giftRow.ClickReceiveGiftBtn();
		TestGame.RunUntil(() => window.FriendGiftList.Count == 0, 10, "the gift taken");
		Assert.Equal(money + 10, User.FightMoney);
		Assert.Equal(me.FightMoney, User.FightMoney);

		// a gift to Aria (the first row), once a day: a second refused for it (errorcode.csv's text);
		// Bram (the second) removed
		FriendListItem[] rows = UnityEngine.Object.FindObjectsOfType<FriendListItem>();
		rows[0].ClickSendGiftBtn();
		TestGame.RunUntil(() => window.FriendList[0].btSendedGift == 1, 10, "the gift sent");
		Assert.Equal(1, Assert.Single(aria.Friends).ReceivedGift);
		rows[0].ClickSendGiftBtn();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(801805), Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		// the refusal closes the loading popup the send opened
		Assert.Null(GameObject.Find("LoadingPopup(Clone)"));
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		// Aria removes this player, her row left on screen: a gift and the row's removal refused as a
		// battle is below
		aria.Friends.Clear();
		me.Friends.RemoveAll(f => f.CSN == aria.CSN);
		foreach (System.Action tap in new System.Action[] { rows[0].ClickSendGiftBtn, rows[0].ClickDeleteBtn })
		{
			TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() == null, 5, "the refusal closed");
			tap();
			TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
			Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(801830), Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
			TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		}
		rows[1].ClickDeleteBtn();
		TestGame.RunUntil(() => window.FriendList.Count == 1, 10, "the friend removed");
		Assert.DoesNotContain(me.Friends, f => f.CSN == bram.CSN);
		// a battle with Bram, a friend no more (a row left from before): refused (errorcode.csv's text)
		window.ClickFriendBattleBtn(friend, Constant.BATTLE_TYPE.BT_MATCH);
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the battle refused");
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(801830), Part<UILabel>(TestGame.Find<MessagePopupWindow>(), "_textLabel").text);
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();

		// Cara's request accepted: a friend on both sides
		TestGame.Find<FriendReceivedListItem>().ClickAcceptBtn();
		TestGame.RunUntil(() => window.ReceivedList.Count == 0, 10, "the request answered");
		Assert.Equal(new[] { "Aria", "Cara" }, window.FriendList.Select(f => f.struserName));
		Assert.Contains(cara.Friends, f => f.CSN == me.CSN);
		Assert.Empty(cara.FriendRequestsSent);
		Assert.False(badge.gameObject.activeInHierarchy);
	}
}
