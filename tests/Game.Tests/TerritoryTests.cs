extern alias server;
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using StructureState = server::GameServer.StructureState;

// Territory jobs, each from the territory, by the click methods a tap would call.
public class TerritoryTests
{
	const int Inn = 1001;

	// the territory of a fresh returning player, with the castle, the builder, the producers,
	// their storages and the land's obstacles and treasure box only (the other areas' buildings
	// left out), changed by setup; once its base UI takes touches (its input block,
	// BasicUI.BlockInput, is up for 3 s on entering)
	static PlayerState Enter(Action<PlayerState> setup = null)
	{
		PlayerState player = TestGame.ToFreshTerritory(p =>
		{
			int[] basic = { 28, 9, 11, 12, 13, 14, 15, 32, 33, 34, 35 };
			p.Structures.RemoveAll(s => !basic.Contains(s.TypeID));
			if (setup != null)
				setup(p);
		});
		GameObject block = (GameObject)typeof(BasicUI).GetField("_tutorialPanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Find<BasicUI>());
		TestGame.RunUntil(() => !block.activeSelf, 5, "the base UI taking touches");
		return player;
	}

	static StructureState ServerStructure(PlayerState player, int typeID)
	{
		lock (TestGame.Server.Players.SyncRoot)
		{
			return player.Structures.First(s => s.TypeID == typeID);
		}
	}

	static BuildingObject Building(long srl)
	{
		return ClassSingleton<BuildingManger>.Instance.FindBuildingObject(srl);
	}

	static T Window<T>() where T : Component
	{
		return TestGame.Find<T>();
	}

	// the build menu, its category tab, the listed building's button (short of its price, the buy
	// popup's yes), a drag at the console if given, then the confirm button; where it was offered
	internal static Vector3 PlaceFromBuildMenu(int category, int id, string drag = null)
	{
		TestGame.Find<TerritoryManageUIController>().OpenBuildingWindow();
		BuildingWindow window = Window<BuildingWindow>();
		Assert.NotNull(window);
		TestGame.RunUntil(() => window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().Length > 0, 5, "the category buttons");
		window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().First(b => b._categoryID == category).OpenBuildingList();
		EngineHost.Frame(1f / 30f);
		BuildButtonNGUI button = window.GetComponentsInChildren<BuildButtonNGUI>().First(b => b._ID == id);
		button.OnClick();
		EngineHost.RunUntil(() => false, 0.1f);
		if (Window<BuyResourcePopupWindow>() != null)
		{
			Window<BuyResourcePopupWindow>().ClickYesBtn();
			EngineHost.RunUntil(() => false, 0.1f);
		}
		Vector3 offered = TestGame.Find<BuildControl>().IndicatorObject.transform.position;
		if (drag != null)
			AtConsole(drag);
		Window<ConfirmButton>().SetBuild();
		return offered;
	}

	// the count of that type placed, then all built
	internal static void Built(int typeID, int count)
	{
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance.GetTypeCount(typeID) == count, 5, "type " + typeID + " placed");
		TestGame.Server.FinishDueStructures(DateTime.Now.AddHours(1));
		TestGame.RunUntil(() => ClassSingleton<StructureManger>.Instance.GetUpGradingList().Count == 0, 5, "the building built");
	}

	// The build menu places an inn; the server builds it with the free builder and takes its
	// price; the next building goes to tiles of its own, beside the inn under construction too (its
	// confirm finds the builder busy); a fence goes beside a fence; short of gold, the buy popup's
	// yes offers the next one, dragged a tile before its confirm
	[Fact]
	public void PlaceABuildingFromTheBuildMenu()
	{
		PlayerState player = Enter(p => p.Gold = 400);
		long gold = player.Gold;

		PlaceFromBuildMenu(4, Inn);
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance.GetTypeCount(10) == 1, 5, "the inn under construction");

		StructureState inn = ServerStructure(player, 10);
		Assert.Equal(gold - 100, player.Gold);
		Assert.Equal(ServerStructure(player, 9).Srl, inn.TargetSrl);
		Assert.Equal(gold - 100, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
		Assert.True(ClassSingleton<StructureManger>.Instance.GetStruct(inn.Srl).IsUpgrading);

		// the next building placed (3 x 3 tiles, as the inn) looks for free tiles beside the castle:
		// none of the inn's, under construction (the builder busy: the boost popup) or built
		Vector3 offered = PlaceFromBuildMenu(4, 1801) - Building(inn.Srl).transform.position;
		Assert.True(Math.Abs(offered.x) >= 3 || Math.Abs(offered.z) >= 3, "the store offered " + offered + " off the inn");
		Window<BuildBoostPopupWindow>().ClickNoBtn();
		Built(10, 1);
		// the finished inn keeps the end date the server sent with it, not the one it was begun with
		Assert.True(GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(inn.Srl).dtUpgradeRemainTime <= DateTime.Now);
		PlaceFromBuildMenu(4, 1801);
		Built(18, 1);
		StructureState store = ServerStructure(player, 18);
		Assert.True(Math.Abs(store.X - inn.X) >= 3 || Math.Abs(store.Y - inn.Y) >= 3, "the store at " + store.X + "," + store.Y + ", the inn at " + inn.X + "," + inn.Y);

		PlaceFromBuildMenu(3, 301);
		Built(3, 1);
		PlaceFromBuildMenu(3, 301);
		Built(3, 2);
		StructureState[] fences = player.Structures.Where(s => s.TypeID == 3).ToArray();
		Assert.Equal(1, Math.Abs(fences[0].X - fences[1].X) + Math.Abs(fences[0].Y - fences[1].Y));
		// the buy's reply offers the fence in its frame, with no exception
		string error = null;
		Application.LogCallback caught = delegate(string text, string stack, LogType type) { if (type == LogType.Exception) error = text; };
		Application.logMessageReceived += caught;
		offered = PlaceFromBuildMenu(3, 301, "drag Fence 3 -1 0");
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance.GetTypeCount(3) == 3, 5, "the third fence placed");
		Application.logMessageReceived -= caught;
		Assert.Null(error);
		Assert.Equal(offered + Vector3.right, Building(player.Structures.Last(s => s.TypeID == 3).Srl).transform.position);
	}

	// The mistake: with the only builder busy, confirming opens the build-boost popup and sends nothing
	[Fact]
	public void PlacingWithNoFreeBuilderOpensTheBoostPopup()
	{
		PlayerState player = Enter(p => Busy(p, 11));

		PlaceFromBuildMenu(4, Inn);
		EngineHost.Frame(1f / 30f);

		Assert.NotNull(Window<BuildBoostPopupWindow>());
		Assert.Equal(0, ClassSingleton<BuildingManger>.Instance.GetTypeCount(10));
		Assert.DoesNotContain(player.Structures, s => s.TypeID == 10);
	}

	// the builder works on the structure of that type (level 2, due in a minute)
	static void Busy(PlayerState p, int typeID)
	{
		StructureState s = p.Structures.First(x => x.TypeID == typeID);
		StructureState builder = p.Structures.First(x => x.TypeID == 9);
		s.Level = 2;
		s.UpgradeEnd = DateTime.Now.AddMinutes(1);
		s.TargetSrl = builder.Srl;
		builder.TargetSrl = s.Srl;
	}

	// a tap on the building selects it and shows its feature buttons
	internal static BuildingObject Select(long srl)
	{
		BuildingObject building = Building(srl);
		building.Select();
		EngineHost.Frame(1f / 30f);
		return building;
	}

	// The upgrade button, the upgrade window's confirm; the server's finish push then ends the
	// upgrade with its notice, and the exp it brings raises the player's level with the level-up popup
	[Fact]
	public void UpgradeABuildingAndItsFinishRaisesTheLevel()
	{
		PlayerState player = Enter(p => { p.Exp = 95; p.Structures.First(s => s.TypeID == 28).Level = 2; });
		StructureState farm = ServerStructure(player, 11);

		BuildingObject building = Select(farm.Srl);
		building.UpgardeButton.OnButtonClick();
		EngineHost.Frame(1f / 30f);
		Window<UpgradeConfirmButton>().OnClick();
		TestGame.RunUntil(() => ClassSingleton<StructureManger>.Instance.GetStruct(farm.Srl).IsUpgrading, 5, "the farm upgrading");
		Assert.Equal(2, farm.Level);
		Assert.NotEqual(0, farm.TargetSrl);

		TestGame.Server.FinishDueStructures(DateTime.Now.AddHours(1));
		TestGame.RunUntil(() => !ClassSingleton<StructureManger>.Instance.GetStruct(farm.Srl).IsUpgrading, 5, "the upgrade's end");
		Assert.Equal(1102, building._fixedData.Id);
		Assert.Equal(2, GSingleton<UserManager>.UniqueInstance.UserInfo.Level);
		TestGame.RunUntil(() => Window<LevelUpPopupWindow>() != null, 5, "the level-up popup");
		// the floating notice of the finish stays for its time
		EngineHost.RunUntil(() => false, 1f);
		Assert.Contains(Window<NoticeTextBox>().GetComponentsInChildren<UILabel>(), l => l.text == "Farm: construction complete");
	}

	// A farm, a gold mine and a mana tree an hour after their last harvest show the harvest
	// icon; a tap on each gathers its capacity, or what the storage has room for
	[Fact]
	public void HarvestAFarmAGoldMineAndAManaTree()
	{
		PlayerState player = Enter(p =>
		{
			p.AddStructure(16, 60, 60);
			p.Food = p.ManaStone = 100;
			p.Gold = 900;			// the gold storage holds 1000
			foreach (StructureState s in p.Structures.Where(s => s.TypeID >= 11 && s.TypeID <= 13))
				s.EffectEnd = DateTime.Now.AddHours(-1);
		});
		UserInfo info = GSingleton<UserManager>.UniqueInstance.UserInfo;

		foreach (int type in new[] { 11, 12, 13 })
		{
			BuildingObject building = Building(ServerStructure(player, type).Srl);
			TestGame.RunUntil(() => building._isShowen, 5, "the harvest icon of type " + type);
			Select(building._fixedData.Srl);
		}
		TestGame.RunUntil(() => info.Food == 400 && info.Gold == 1000 && info.ManaStone == 400, 5, "the harvests");
		Assert.Equal(400, player.Food);
		Assert.Equal(1000, player.Gold);
		Assert.Equal(400, player.ManaStone);
	}

	// The harvest button of a selected farm whose icon comes: one gather; a second farm tapped
	// at once, both replies handled in one frame: the client's food is the server's
	[Fact]
	public void TheHarvestButtonGathersOnceAndTwoRepliesInOneFrameCreditTheServersFood()
	{
		StructureState late = null;
		PlayerState player = Enter(p =>
		{
			p.Food = 100;
			p.Structures.First(s => s.TypeID == 11).EffectEnd = DateTime.Now.AddHours(-1);
			late = p.AddStructure(11, 20, 40);
			late.EffectEnd = DateTime.Now.AddSeconds(-45);
		});
		int gathers = 0;
		server::PacketProtocol.ECLIENTINTER gather = server::PacketProtocol.ECLIENTINTER.CI_GatherResourceFromStructure;
		server::GameServer.RequestHandler handler = TestGame.Server.Handlers[gather];
		TestGame.Server.Handlers[gather] = (session, packet) => { gathers++; handler(session, packet); };
		try
		{
			BuildingObject farm = Select(late.Srl);
			TestGame.RunUntil(() => farm._isShowen, 20, "the second farm's harvest icon");
			Window<HarvestButtonNGUI>().OnClick();
			Building(ServerStructure(player, 11).Srl).Select();
			System.Threading.Thread.Sleep(300);
			EngineHost.Frame(0.1f);
			EngineHost.RunUntil(() => false, 1);
		}
		finally
		{
			TestGame.Server.Handlers[gather] = handler;
		}
		Assert.Equal(2, gathers);
		Assert.True(player.Food > 400);
		Assert.Equal(player.Food, GSingleton<UserManager>.UniqueInstance.UserInfo.Food);
	}

	// A building dragged at the console onto the castle can't stand there and stays held;
	// dragged on to a free spot, the next tap settles it there: the server moves it
	[Fact]
	public void MoveABuilding()
	{
		PlayerState player = Enter();
		StructureState farm = ServerStructure(player, 11);

		AtConsole("drag Farm -6 6");
		Assert.NotNull(TestGame.Find<BuildControl>().IndicatorObject);
		AtConsole("drag Farm 16 4");
		TestGame.RunUntil(() => farm.X == 42 && farm.Y == 30, 5, "the farm moved on the server");
		TestGame.RunUntil(() => ClassSingleton<StructureManger>.Instance.GetStruct(farm.Srl)._gridPos == new Vector2(42, 30), 5, "the farm moved in the game");
	}

	// The cancel button of an upgrading farm asks yes/no; yes makes the server take the
	// upgrade back, free the builder and refund its price
	[Fact]
	public void CancelAnUpgradeAfterYesRefundsItsPrice()
	{
		PlayerState player = Enter(p => Busy(p, 11));
		StructureState farm = ServerStructure(player, 11);
		long gold = player.Gold;

		Select(farm.Srl);
		TestGame.Find<BuildingCancelButtonNGUI>().OnButtonClick();
		Window<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => !ClassSingleton<StructureManger>.Instance.GetStruct(farm.Srl).IsUpgrading, 5, "the cancelled upgrade");

		Assert.Equal(1, farm.Level);
		Assert.Equal(0, ServerStructure(player, 9).TargetSrl);
		Assert.Equal(gold + 400, player.Gold);
		Assert.Equal(gold + 400, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
		Assert.Equal(1101, Building(farm.Srl)._fixedData.Id);
	}

	// The boost button pays a gem per minute left and the server finishes the upgrade at once
	[Fact]
	public void BoostAnUpgradeWithGems()
	{
		PlayerState player = Enter(p => Busy(p, 11));
		StructureState farm = ServerStructure(player, 11);
		long gem = player.Gem;

		Select(farm.Srl);
		TestGame.Find<BoostBuildButtonNGUI>().OnButtonClick();
		TestGame.RunUntil(() => !ClassSingleton<StructureManger>.Instance.GetStruct(farm.Srl).IsUpgrading, 5, "the boosted upgrade");

		Assert.Equal(0, farm.TargetSrl);
		Assert.Equal(gem - 1, player.Gem);
		Assert.Equal(gem - 1, GSingleton<UserManager>.UniqueInstance.UserInfo.Gem);
		Assert.Equal(1102, Building(farm.Srl)._fixedData.Id);
	}

	// The arrow tower's info button opens the info window with its attack element, the farm's
	// with its production state on screen (its HP); the upgrade windows of the castle and the magic
	// tower list what the next level brings; the arrow tower's and the shield's build-menu entries open the info popup
	[Fact]
	public void OpenTheBuildingInfoWindowAndTheBuildMenuInfoPopup()
	{
		PlayerState player = Enter(p => { p.AddStructure(4, 20, 30); p.AddStructure(8, 26, 30); });

		Select(ServerStructure(player, 4).Srl);
		TestGame.Find<InfoButtonNGUI>().OnButtonClick();
		Assert.Single(Window<BaseBuildingInfoWindow>().GetComponentsInChildren<DefenceBuildingStateInfo>());
		LimitedSingleton<UIManager>.Instance.CloseWindow();
		Select(ServerStructure(player, 11).Srl);
		TestGame.Find<InfoButtonNGUI>().OnButtonClick();
		Assert.Contains(Window<BaseBuildingInfoWindow>().GetComponentsInChildren<UILabel>(), l => l.text == "600 / 600" && l.gameObject.activeInHierarchy);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
		Select(ServerStructure(player, 28).Srl).UpgardeButton.OnButtonClick();
		Assert.NotEmpty(Window<BaseBuildingUpgradeWindow>().GetComponentsInChildren<NewBuildingIcon>());
		LimitedSingleton<UIManager>.Instance.CloseWindow();
		Select(ServerStructure(player, 8).Srl).UpgardeButton.OnButtonClick();
		Assert.NotEmpty(Window<BaseBuildingUpgradeWindow>().GetComponentsInChildren<ProductIcon>());
		LimitedSingleton<UIManager>.Instance.CloseWindow();

		TestGame.Find<TerritoryManageUIController>().OpenBuildingWindow();
		BuildingWindow window = Window<BuildingWindow>();
		TestGame.RunUntil(() => window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().Length > 0, 5, "the category buttons");
		window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().First(b => b._categoryID == 3).OpenBuildingList();
		window.GetComponentsInChildren<BuildButtonNGUI>().First(b => b._ID == 401).OpenBuildingInfo();
		Assert.Single(Window<BuildingInfoPopUpWindow>().GetComponentsInChildren<DefenceBuildingStateInfo>());
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();
		TestGame.RunUntil(() => Window<BuildingInfoPopUpWindow>() == null, 5, "the tower's popup closed");
		// the anti-magic shield's entry: its skill line from its trap row's skill
		window.GetComponentsInChildren<BuildButtonNGUI>().First(b => b._ID == 7001).OpenBuildingInfo();
		Assert.Contains(Window<BuildingInfoPopUpWindow>().GetComponentsInChildren<UILabel>(), l => l.text == "Magic ward, power 100%");
	}

	// The land's rock: its remove button pays its removal; a decoration's sell button gains
	// its price; the land's treasure box: its open button opens it and its popup credits its food
	// once; each goes from the territory
	[Fact]
	public void RemoveAnObstacleSellADecorationAndOpenATreasureBox()
	{
		PlayerState player = Enter(p => p.AddStructure(36, 24, 24));
		long gold = player.Gold;
		long rock = ServerStructure(player, 32).Srl, flowers = ServerStructure(player, 36).Srl, box = ServerStructure(player, 35).Srl;

		Select(rock);
		TestGame.Find<RemoveButtonNGUI>().OnClick();
		TestGame.RunUntil(() => Building(rock) == null, 5, "the rock removed");
		Assert.Equal(gold - 200, player.Gold);

		Select(flowers);
		TestGame.Find<SellBuildingButton>().OnClick();
		TestGame.RunUntil(() => Building(flowers) == null, 5, "the flowers sold");
		Assert.Equal(gold - 150, player.Gold);
		Assert.Equal(gold - 150, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);

		Select(box);
		TestGame.Find<OpenBoxButton>().OnClick();
		TestGame.RunUntil(() => Building(box) == null, 5, "the box opened");
		// the reward popup shows the box's food, credited once
		TestGame.RunUntil(() => Window<TreasureReceivePopupWindow>() != null, 5, "the treasure popup");
		EngineHost.RunUntil(() => false, 2);
		Assert.Equal(player.Food, GSingleton<UserManager>.UniqueInstance.UserInfo.Food);
		Assert.DoesNotContain(player.Structures, s => s.TypeID == 32 || s.TypeID == 35 || s.TypeID == 36);
	}

	// A trap's reload button and the shield's charge button each buy a charge
	[Fact]
	public void ReloadATrapAndChargeTheShield()
	{
		PlayerState player = Enter(p =>
		{
			p.AddStructure(29, 20, 30);
			p.AddStructure(70, 24, 30);
		});
		long gold = player.Gold, mana = player.ManaStone;
		StructureState trap = ServerStructure(player, 29), shield = ServerStructure(player, 70);
		CStructureManager structures = GSingleton<UserManager>.UniqueInstance.StructureManager;

		Select(trap.Srl);
		TestGame.Find<ReloadTrapButton>().OnButtonClick();
		TestGame.RunUntil(() => structures.GetStructure(trap.Srl).ChargeCount == 1, 5, "the trap reloaded");
		Assert.Equal(1, trap.ChargeCount);
		Assert.Equal(gold - 50, player.Gold);

		Select(shield.Srl);
		TestGame.Find<ChargeShieldButton>().OnButtonClick();
		TestGame.RunUntil(() => structures.GetStructure(shield.Srl).ChargeCount == 1, 5, "the shield charged");
		Assert.Equal(mana - 100, player.ManaStone);
		Assert.Equal(mana - 100, GSingleton<UserManager>.UniqueInstance.UserInfo.ManaStone);
	}

	// The castle's reload-all button: short of gold for both traps, it offers the gold
	// missing; bought with a gem, both traps are reloaded
	[Fact]
	public void ReloadAllTrapsOffersTheMissingGoldThenReloadsBoth()
	{
		PlayerState player = Enter(p =>
		{
			p.AddStructure(29, 20, 30);
			p.AddStructure(29, 22, 30);
			p.Gold = 60;
			p.Gem = 10;
		});

		Select(ServerStructure(player, 28).Srl);
		Window<ReloadAllTrapButton>().OnButtonClick();
		BuyResourcePopupWindow popup = Window<BuyResourcePopupWindow>();
		Assert.NotNull(popup);
		Assert.Equal(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.CONFIRM_BUY_MESSAGE), ServiceText.GetSerivceText(ServiceText.eTextID.GOLD_STRING), 40),
			popup.transform.Find("_explainLabel").GetComponent<UILabel>().text);

		popup.ClickYesBtn();
		TestGame.RunUntil(() => player.Structures.Where(s => s.TypeID == 29).All(s => s.ChargeCount == 1), 10, "both traps reloaded");
		Assert.Equal(0, player.Gold);
	}

	// One trap still charged: the castle's reload-all shows as spent and reloads none
	[Fact]
	public void ATrapStillChargedBlocksReloadingAll()
	{
		PlayerState player = Enter(p =>
		{
			p.AddStructure(29, 20, 30).ChargeCount = 1;
			p.AddStructure(29, 22, 30);
			p.Gold = 1000;
		});

		Select(ServerStructure(player, 28).Srl);
		Assert.Equal(0.5f, Window<ReloadAllTrapButton>().GetComponent<UIButton>().defaultColor.a);
		Window<ReloadAllTrapButton>().OnButtonClick();
		EngineHost.RunUntil(() => false, 0.5f);
		Assert.Equal(1, player.Structures.Where(s => s.TypeID == 29).Sum(s => (int)s.ChargeCount));
		Assert.Equal(1000, player.Gold);
	}

	// The fame ranking's row of another player: its visit button loads that territory for a
	// visit; back returns
	[Fact]
	public void VisitAnotherPlayersTerritoryAndComeBack()
	{
		Enter();
		PlayerState neighbour = TestGame.Server.Players.Create("neighbour-" + Guid.NewGuid().ToString("N"), "Neighbour");
		neighbour.Fame = 999999;
		GSingleton<UserManager>.UniqueInstance.RankingManager.RemoveType(Constant.BATTLE_TYPE.BT_NONE);
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.RANKING);
		TestGame.Find<RankingWindow>().transform.Find("_fameRankingTabLabel").SendMessage("OnClick");
		RankingHistoryListItem row = null;
		TestGame.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<RankingHistoryListItem>().FirstOrDefault(r => r.GetComponentsInChildren<UILabel>().Any(l => l.text.StartsWith("Neighbour\n")))) != null, 20, "the neighbour's ranking row");

		row.ClickVisitBtn();
		TestGame.RunUntil(() => TestGame.Find<VisitWindow>() != null, 20, "the visit window");
		Assert.Equal("Neighbour", GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.StrGameName);

		TestGame.Find<VisitWindow>().ClickBackBtn();
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && TestGame.Find<BasicUI>() != null && TestGame.Find<VisitWindow>() == null, 20, "the own territory");

		// leave no battle UI behind for the next test (kept across scenes, a battle's end removes it)
		BattleUI battleUI = TestGame.Find<BattleUI>();
		if (battleUI != null)
			UnityEngine.Object.Destroy(battleUI.gameObject);
	}

	// A player in the middle of the tutorial gets the territory tutorial three seconds in;
	// skipping it (yes) saves it done on the server and in the game
	[Fact]
	public void TheTerritoryTutorialRunsAndSkippingSavesItDone()
	{
		PlayerState player = Enter(p => p.TutorialGrade = 1);
		TerritoryTutorial tutorial = TestGame.Find<TerritoryTutorial>();
		Assert.NotNull(tutorial);
		TestGame.RunUntil(() => tutorial._ActiveTutorial, 5, "the tutorial");
		EngineHost.Frame(1f / 30f);

		tutorial.SkipTutorial();
		Window<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade == 12, 5, "the saved tutorial");
		Assert.Equal(12, player.TutorialGrade);
		Assert.Null(TestGame.Find<TerritoryTutorial>());
	}

	// A new player walks the territory tutorial: each step's lines tapped through, the
	// highlighted buttons tapped (a drag of the building being placed and a tap on the build
	// window's close dropped), the constructions
	// finished by the server, which saves each grade it is sent, up to 12 (done); the battle
	// tutorial saves grade 9 in the hero quest's battle.
	[Fact]
	public void ANewPlayerWalksTheTerritoryTutorial()
	{
		// a new character (grade 0, the server's new territory: none of the tutorial's buildings)
		// skips the opening into the territory
		TestGame.ToLoginScreen();
		PlayerState player = TestGame.Server.Players.Create(Util.GetUniqueID(), "Newcomer");
		player.SetTutorialState();
		long armour = player.Items.Last().Srl;
		int heroes = player.Heroes.Count;
		TestGame.Find<Login>().ClickPressTouch();
		TestGame.RunUntil(() => TestGame.Find<OpeningMain>() != null, 30, "the opening");
		TestGame.Find<OpeningMain>().ClickSkip();
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance._IsInit && player.DailyGiftDate == DateTime.Today, 60, "the territory");
		TerritoryTutorial tutorial = TestGame.Find<TerritoryTutorial>();
		TestGame.RunUntil(() => tutorial._ActiveTutorial, 5, "the tutorial");

		// the gold mine built, its line then one more
		Assert.Equal(2, BuildInTutorial(tutorial, player, "Category2", 1201, 1, true));
		// the treasury's line waits for a tap: a second with none, it stays and the build button is not raised
		EngineHost.RunUntil(() => false, 1f);
		Assert.Equal(GSingleton<StringTable>.UniqueInstance.GetString(196301), Line(tutorial));
		Assert.NotSame(tutorial.transform, GameObject.Find("BuildButton").transform.parent);
		BuildInTutorial(tutorial, player, "Category2", 1401, 2, false);
		BuildInTutorial(tutorial, player, "Category2", 1101, 3, false);
		BuildInTutorial(tutorial, player, "Category2", 1501, 4, false);
		BuildInTutorial(tutorial, player, "Category3", Inn, 5, false);

		// the inn: its recruit button, the hire button, the got-hero window's confirm
		Highlighted(tutorial, "RecruitButton(Clone)").GetComponent<RecruitButtonNGUI>().OnButtonClick();
		EngineHost.Frame(1f / 30f);
		Tap(Highlighted(tutorial, "EmployDefaultHeroContainer"));
		// the tutorial brings the got-hero window forward once it listens to its confirm
		TestGame.RunUntil(() => TestGame.Find<GetHeroWindow>() != null && TestGame.Find<GetHeroWindow>().GetComponent<UIPanel>().depth == 8, 10, "the got-hero window");
		Tap(GameObject.Find("ConfirmBtn"));
		TestGame.RunUntil(() => player.TutorialGrade == 6 && GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade == 6, 5, "grade 6 saved");
		Assert.Equal(heroes + 1, player.Heroes.Count);

		BuildInTutorial(tutorial, player, "Category4", 2601, 7, false);

		// the deck: the deck edit button, the empty slot of the one reviewing stand, the knight
		// class, a knight for it; its hero info, its armour slot, the armour the player owns; back twice
		Tap(Highlighted(tutorial, "DeckEditButton"));
		Tap(Highlighted(tutorial, "HeroSlot 1"));
		Tap(Raised<HeroInventoryCategory>(tutorial));
		HeroDrawing knight = Raised<HeroDrawing>(tutorial).GetComponent<HeroDrawing>();
		TestGame.RunUntil(() => knight.Data != null, 5, "the knight's card");
		Tap(knight.gameObject);
		Assert.Contains("knight", NextLine(tutorial));
		Tap(Highlighted(tutorial, "HeroSlot 1"));
		Tap(Highlighted(tutorial, "HeroInfoBtn", false));
		Assert.Contains("strength", NextLine(tutorial));
		Tap(Highlighted(tutorial, "ItemSlotBtn 2"));
		Tap(Highlighted(tutorial, "EquipItemSlot 1", false));
		Assert.Contains("armour", NextLine(tutorial));
		Tap(Highlighted(tutorial, "BackBtn"));
		Tap(Highlighted(tutorial, "BackBtn", false));
		TestGame.RunUntil(() => player.TutorialGrade == 8, 5, "grade 8 saved");
		Assert.Equal(armour, player.Heroes.First(h => h.Srl == player.Decks[0][0]).EquipItem[1]);
		Assert.Equal(1, player.Decks[0].Count(srl => srl != 0));

		// the battle button, the battle choice's hero quest button (its key purchase, not raised,
		// lands on the battle tutorial's dark panel), the map's ready button (a quest's slot the same),
		// the first quest's duel: the battle saves grade 9; back in the territory the reward's close goes on
		Tap(Highlighted(tutorial, "BattleButton"));
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<BattleTutorial>() != null, 60, "the battle choice");
		GameObject heroQuest = Highlighted(TestGame.Find<BattleTutorial>(), "HeroQuestBtn");
		AtConsole("tap BattleTypeChoiceWindow 1 ClickBuyBattleKeyBtn");
		Assert.Null(TestGame.Find<MessagePopupWindow>());
		Tap(heroQuest);
		TestGame.RunUntil(() => TestGame.Scene == "BattleHero" && TestGame.Find<LoadingSceneMain>() == null, 60, "the hero quest map");
		GameObject ready = Highlighted(TestGame.Find<BattleTutorial>(), "BattleReadyBtn");
		AtConsole("tap HeroQuestHistoryContainer 1");
		Assert.Null(ClassSingleton<HeroQuestClickManager>.Instance.HeroQuestHistoryContainerData);
		Tap(ready);
		TestGame.RunUntil(() => TestGame.Find<BattleHeroInfoDualWindow>() != null, 60, "the hero quest's start window");
		Assert.Equal(1, ClassSingleton<BattleInfoManager>.Instance.BattleStageID);
		Tap(Highlighted(TestGame.Find<BattleTutorial>(), "BattleStartBtn"));
		TestGame.RunUntil(() => player.TutorialGrade == 9, 30, "grade 9 saved in the battle");
		TestGame.RunUntil(() => TestGame.Find<BattleRewardWindow>() != null && TestGame.Find<LoadingSceneMain>() == null, 90, "the territory after the battle");
		TestGame.Find<BattleRewardWindow>().ClickCloseBtn();
		tutorial = TestGame.Find<TerritoryTutorial>();

		// the barrack and the arrow tower end the tutorial
		BuildInTutorial(tutorial, player, "Category4", 2701, 11, true);
		BuildInTutorial(tutorial, player, "Category5", 401, 12, true);
		TestGame.RunUntil(() => TestGame.Find<TerritoryTutorial>() == null, 5, "the tutorial's end");
		Assert.Equal(12, GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade);
		foreach (int type in new[] { 12, 14, 11, 15, 10, 26, 27, 4 })
			Assert.Equal(1, ClassSingleton<BuildingManger>.Instance.GetTypeCount(type));
	}

	// a console line the Player runs between the frames
	internal static void AtConsole(string line)
	{
		Assert.True(PlayerConsole.Queue(line));
		for (int i = 0; i < 4; i++)
		{
			EngineHost.Frame(1f / 30f);
			PlayerConsole.RunQueued();
		}
	}

	// a tap: NGUI's click message to the object's listeners and button
	internal static void Tap(GameObject go)
	{
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame(1f / 30f);
	}

	// the object of that name once the tutorial has raised it to point at it; the lines before are
	// tapped through
	static GameObject Highlighted(Component tutorial, string name, bool tapLines = true)
	{
		GameObject go = null;
		TestGame.RunUntil(() =>
		{
			go = GameObject.Find(name);
			if (go != null && go.transform.parent == tutorial.transform)
				return true;
			if (tapLines)
				tutorial.SendMessage("SetNextText");
			return false;
		}, 5, name + " highlighted");
		return go;
	}

	// the tutorial's line on screen
	static string Line(Component tutorial)
	{
		return string.Join(" ", tutorial.GetComponentsInChildren<UILabel>().Where(l => l.enabled).Select(l => l.text)).Trim();
	}

	// the line the tutorial shows next
	static string NextLine(Component tutorial)
	{
		string line = null;
		TestGame.RunUntil(() => (line = Line(tutorial)).Length > 0, 5, "a line");
		return line;
	}

	// the object with that script once the tutorial has raised it to point at it
	static GameObject Raised<T>(Component tutorial) where T : Component
	{
		T raised = null;
		TestGame.RunUntil(() => (raised = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(t => t.transform.parent == tutorial.transform)) != null, 5, typeof(T).Name + " highlighted");
		return raised.gameObject;
	}

	// a building step: the build button, the tab, the building, the confirm button; the server
	// finishes the construction, the lines after it are tapped through (returns how many differ up to
	// the step's end), and the step is saved
	static int BuildInTutorial(TerritoryTutorial tutorial, PlayerState player, string tab, int id, int grade, bool linesAfter)
	{
		Tap(Highlighted(tutorial, "BuildButton"));
		// a tap on the window's close button, not raised, lands on the tutorial's dark panel
		AtConsole("tap BuildingWindow 1 CloseWindow");
		Assert.NotNull(Window<BuildingWindow>());
		Highlighted(tutorial, tab, false).GetComponent<BuildingCategoryButtonNGUI>().OpenBuildingList();
		EngineHost.Frame(1f / 30f);
		BuildButtonNGUI entry = null;
		TestGame.RunUntil(() => (entry = UnityEngine.Object.FindObjectsOfType<BuildButtonNGUI>().FirstOrDefault(b => b._ID == id)) != null && entry.transform.parent == tutorial.transform, 5, id + " highlighted");
		entry.OnClick();
		EngineHost.Frame(1f / 30f);
		GameObject confirm = Highlighted(tutorial, "ConfirmButton(Clone)", false);
		// a drag is a touch on the tutorial's dark panel: dropped, the building stays where offered
		GameObject placed = TestGame.Find<BuildControl>().IndicatorObject;
		Vector3 offered = placed.transform.position;
		AtConsole("drag " + placed.GetComponent<BuildingObject>().GetType().Name + " 2 2");
		Assert.Equal(offered, placed.transform.position);
		Tap(confirm);
		TestGame.RunUntil(() => ClassSingleton<StructureManger>.Instance.GetCertainTypeList(id / 100).Any(s => s.IsUpgrading), 5, id + " under construction");
		EngineHost.Frame(1f / 30f);
		TestGame.Server.FinishDueStructures(DateTime.Now.AddHours(1));
		var lines = new System.Collections.Generic.List<string>();
		TestGame.RunUntil(() =>
		{
			if (linesAfter && tutorial != null)
			{
				string line = Line(tutorial);
				if (line.Length > 0 || lines.Count > 0)
					lines.Add(line);
				// once the lines are through (the dialogue hidden) no more taps: the next step's first line is left to the test
				if (!lines.Contains(""))
					tutorial.SetNextText();
			}
			return player.TutorialGrade == grade && GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade == grade;
		}, 5, "grade " + grade + " saved");
		return lines.TakeWhile(l => l.Length > 0).Distinct().Count();
	}
}
