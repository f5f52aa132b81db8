extern alias server;
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using StructureState = server::GameServer.StructureState;

// Territory jobs (J7-J17), each from the territory, by the click methods a tap would call.
public class TerritoryTests
{
	const int Inn = 1001;

	// the territory of a fresh returning player, with the castle, the builder, the producers and
	// their storages only (the other areas' buildings left out), changed by setup
	static PlayerState Enter(Action<PlayerState> setup = null)
	{
		return TestGame.ToFreshTerritory(p =>
		{
			int[] basic = { 28, 9, 11, 12, 13, 14, 15 };
			p.Structures.RemoveAll(s => !basic.Contains(s.TypeID));
			if (setup != null)
				setup(p);
		});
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

	// the build menu, its category tab, the listed building's button, then the confirm button
	static void PlaceFromBuildMenu(int category, int id)
	{
		TestGame.Find<TerritoryManageUIController>().OpenBuildingWindow();
		BuildingWindow window = Window<BuildingWindow>();
		Assert.NotNull(window);
		TestGame.RunUntil(() => window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().Length > 0, 5, "the category buttons");
		window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().First(b => b._categoryID == category).OpenBuildingList();
		EngineHost.Frame(1f / 30f);
		BuildButtonNGUI button = window.GetComponentsInChildren<BuildButtonNGUI>().First(b => b._ID == id);
		button.OnClick();
		EngineHost.Frame(1f / 30f);
		Window<ConfirmButton>().SetBuild();
	}

	// J7: the build menu places an inn; the server builds it with the free builder and takes its price
	[Fact]
	public void PlaceABuildingFromTheBuildMenu()
	{
		PlayerState player = Enter();
		long gold = player.Gold;

		PlaceFromBuildMenu(4, Inn);
		TestGame.RunUntil(() => ClassSingleton<BuildingManger>.Instance.GetTypeCount(10) == 1, 5, "the inn under construction");

		StructureState inn = ServerStructure(player, 10);
		Assert.Equal(gold - 100, player.Gold);
		Assert.Equal(ServerStructure(player, 9).Srl, inn.TargetSrl);
		Assert.Equal(gold - 100, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
		Assert.True(ClassSingleton<StructureManger>.Instance.GetStruct(inn.Srl).IsUpgrading);
	}

	// J7, the mistake: with the only builder busy, confirming opens the build-boost popup and sends nothing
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
	static BuildingObject Select(long srl)
	{
		BuildingObject building = Building(srl);
		building.Select();
		EngineHost.Frame(1f / 30f);
		return building;
	}

	// J9: the upgrade button, the upgrade window's confirm; the server's finish push then ends the
	// upgrade, and the exp it brings raises the player's level with the level-up popup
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
	}

	// J13: a farm, a gold mine and a mana tree an hour after their last harvest show the harvest
	// icon; a tap on each gathers its capacity
	[Fact]
	public void HarvestAFarmAGoldMineAndAManaTree()
	{
		PlayerState player = Enter(p =>
		{
			p.AddStructure(16, 60, 60);
			p.Food = p.Gold = p.ManaStone = 100;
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
		TestGame.RunUntil(() => info.Food == 400 && info.Gold == 400 && info.ManaStone == 400, 5, "the harvests");
		Assert.Equal(400, player.Food);
		Assert.Equal(400, player.Gold);
		Assert.Equal(400, player.ManaStone);
	}

	// J8: a picked building dragged ten tiles over is settled by the next tap: the server moves it
	[Fact]
	public void MoveABuilding()
	{
		PlayerState player = Enter();
		StructureState farm = ServerStructure(player, 11);
		BuildControl control = TestGame.Find<BuildControl>();

		BuildingObject building = Select(farm.Srl);
		control.IndicatorObject = building.gameObject;
		building.transform.position = building.transform.position - new Vector3(10, 0, 10);
		Assert.True(control.BuilidLocate());
		TestGame.RunUntil(() => farm.X == 66 && farm.Y == 54, 5, "the farm moved on the server");
		TestGame.RunUntil(() => ClassSingleton<StructureManger>.Instance.GetStruct(farm.Srl)._gridPos == new Vector2(66, 54), 5, "the farm moved in the game");
	}

	// J11: the cancel button of an upgrading farm asks yes/no; yes makes the server take the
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

	// J10: the boost button pays a gem per minute left and the server finishes the upgrade at once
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

	// J15: a building's info button opens the info window; a build-menu entry's info opens the
	// info popup
	[Fact]
	public void OpenTheBuildingInfoWindowAndTheBuildMenuInfoPopup()
	{
		PlayerState player = Enter();

		Select(ServerStructure(player, 11).Srl);
		TestGame.Find<InfoButtonNGUI>().OnButtonClick();
		Assert.NotNull(Window<BaseBuildingInfoWindow>());
		LimitedSingleton<UIManager>.Instance.CloseWindow();

		TestGame.Find<TerritoryManageUIController>().OpenBuildingWindow();
		BuildingWindow window = Window<BuildingWindow>();
		TestGame.RunUntil(() => window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().Length > 0, 5, "the category buttons");
		window.GetComponentsInChildren<BuildingCategoryButtonNGUI>().First(b => b._categoryID == 4).OpenBuildingList();
		window.GetComponentsInChildren<BuildButtonNGUI>().First(b => b._ID == Inn).OpenBuildingInfo();
		Assert.NotNull(Window<BuildingInfoPopUpWindow>());
	}

	// J12: an obstacle's remove button pays its removal, a decoration's sell button gains its
	// price, a treasure box's open button opens it; each goes from the territory
	[Fact]
	public void RemoveAnObstacleSellADecorationAndOpenATreasureBox()
	{
		PlayerState player = Enter(p =>
		{
			p.AddStructure(32, 20, 20);
			p.AddStructure(36, 24, 24);
			p.AddStructure(35, 28, 28);
		});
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
		Assert.DoesNotContain(player.Structures, s => s.TypeID == 32 || s.TypeID == 35 || s.TypeID == 36);
	}

	// J14: a trap's reload button and the shield's charge button each buy a charge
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

	// J16: a ranking row's visit button loads another player's territory for a visit; back returns
	[Fact]
	public void VisitAnotherPlayersTerritoryAndComeBack()
	{
		Enter();
		PlayerState neighbour = TestGame.Server.Players.Create("neighbour-" + Guid.NewGuid().ToString("N"), "Neighbour");
		RankingHistoryListItem row = UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/UI/RankingHistoryListItem", typeof(GameObject))).GetComponent<RankingHistoryListItem>();
		row.ImportData(0, new CPVPRanking { nCSN = (int)neighbour.CSN, szName = neighbour.Name, nLevel = 1 });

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

	// J17: a player in the middle of the tutorial gets the territory tutorial three seconds in;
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
}
