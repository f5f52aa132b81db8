extern alias server;
using System;
using System.Linq;
using Constant;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using ItemState = server::GameServer.ItemState;
using StructureState = server::GameServer.StructureState;

// Items, making queues, soldiers, research and decks, from the territory, through the
// click methods the windows' buttons call.
public class ItemTests
{
	static PlayerState Player
	{
		get { return TestGame.Server.Players.Find(Util.GetUniqueID()); }
	}

	static long BuildingSrl(int typeID)
	{
		return Player.Structures.Find(delegate(StructureState s) { return s.TypeID == typeID; }).Srl;
	}

	// what a tap on the building's craft button opens (WeaponForgeButtonNGUI, PostionCraftButtonNGUI...)
	static T OpenWindow<T>(UIWindow id, int buildingType) where T : UIWindowBase
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
		param.Srl = BuildingSrl(buildingType);
		LimitedSingleton<UIManager>.Instance.OpenWindow(id, param);
		UnityEngine.EngineHost.Frame(1f / 30f);		// shown before it is tapped
		return (T)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
	}

	static UserInfo User
	{
		get { return GSingleton<UserManager>.UniqueInstance.UserInfo; }
	}

	// the price a row (or popup) shows in its cost label
	static long Shown(object row, string label = "_costLabel")
	{
		return long.Parse(((UILabel)Field(row, label)).text.Replace(",", ""));
	}

	static object Field(object holder, string name)
	{
		return holder.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(holder);
	}

	// A new player's training sword sold at the smithy, after yes, for 30% of the price its
	// info shows; worn, it leaves its hero's slot
	[Fact]
	public void SellEquipmentAtTheSmithy()
	{
		ItemState sword = null;
		PlayerState player = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			sword = p.Items.Find(delegate(ItemState i) { return i.ID == 10001001; });
			p.Heroes[0].EquipItem[0] = sword.Srl;
		});
		long gold = User.Gold;
		ItemInfoPopupWindowParam info = new ItemInfoPopupWindowParam();
		info.Item = ClassSingleton<ItemManager>.Instance.GetItem(sword.Srl);
		long value = Shown(Field(LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, info), "_equipItemInfoSubContainer"));
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();

		EquipItemProduceWindow window = OpenWindow<EquipItemProduceWindow>(UIWindow.WEAPON_FORGE, 17);
		window.ClickSellTabBtn();
		window.ClickProduceCategoryItem(ITEM_TYPE.IT_SWORD);
		SellEquipItem row = null;
		TestGame.RunUntil(() => (row = window.GetComponentsInChildren<SellEquipItem>().FirstOrDefault(r => r.ItemSrl == sword.Srl)) != null, 5, "the sword's row");
		long price = Shown(row);
		row.SendMessage("OnClick");
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => ClassSingleton<ItemManager>.Instance.GetItem(sword.Srl) == null, 10, "the sold sword to leave");

		Assert.Equal((long)Math.Floor(value * 0.3f), price);
		Assert.Equal(gold + price, User.Gold);
		Assert.Equal(Player.Gold, User.Gold);
		Assert.Null(Player.Items.Find(delegate(ItemState i) { return i.Srl == sword.Srl; }));
		Assert.Equal(0, GSingleton<UserManager>.UniqueInstance.HeroManager.GetHeroBySrl(player.Heroes[0].Srl).EquipItem[0]);
	}

	// A new player's sword at the smithy, the gold it lacks bought with gems, and a second;
	// both cancelled (the waiting one moves up); two potions at the temple, boosted (no making
	// time left shown); one more that finishes. Each category of the three workshops lists an item
	// of its kind to make.
	[Fact]
	public void CraftCancelBoostAndReceiveItems()
	{
		TestGame.ToFreshTerritory(p => { p.AddStructure(45, 48, 14); p.AddStructure(18, 14, 48); });	// an armorer, a general store
		CStructureManager structures = GSingleton<UserManager>.UniqueInstance.StructureManager;
		long gold = User.Gold;
		long gem = User.Gem;

		EquipItemProduceWindow forge = OpenWindow<EquipItemProduceWindow>(UIWindow.WEAPON_FORGE, 17);
		forge.ClickProduceCategoryItem(ITEM_TYPE.IT_SWORD);
		ProduceEquipItem swordRow = null;
		TestGame.RunUntil(() => (swordRow = forge.GetComponentsInChildren<ProduceEquipItem>().FirstOrDefault(r => r.ItemID == 10001002)) != null, 5, "the sword's row");
		long price = Shown(swordRow);
		swordRow.SendMessage("OnClick");
		TestGame.Find<BuyResourcePopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 1, 10, "the sword in the smithy's queue");
		Assert.Equal(0, User.Gold);
		Assert.Equal(gem - (price - gold + 999) / 1000, User.Gem);		// a gem a started 1,000 gold
		Assert.Equal(Player.Gold, User.Gold);
		Assert.Equal(Player.Gem, User.Gem);
		swordRow.SendMessage("OnClick");
		TestGame.Find<BuyResourcePopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 2, 10, "a second sword waiting in the queue");
		Action<int> cancel = left =>	// a tap on the first making slot
		{
			long slot = structures.dictStructureMakedList.Keys.Min();
			forge.GetComponentsInChildren<ProducingEquipItem>().Single(p => p.ItemSrl == slot).SendMessage("OnClick");
			TestGame.RunUntil(() => structures.dictStructureMakedList.Count == left, 10, "the cancelled sword to leave the queue");
		};
		cancel(1);
		Assert.True(structures.dictStructureMakedList.Values.Single().dtEffectRemainTime <= DateTime.Now.AddSeconds(60), "the waiting sword starts now");
		cancel(0);
		Assert.Equal(2 * price, User.Gold);
		foreach (Tuple<UIWindow, int> workshop in new[] { Tuple.Create(UIWindow.WEAPON_FORGE, 17), Tuple.Create(UIWindow.ARMOR_FORGE, 45), Tuple.Create(UIWindow.GOODS_STORE, 18) })
		{
			EquipItemProduceWindow window = OpenWindow<EquipItemProduceWindow>(workshop.Item1, workshop.Item2);
			foreach (ITEM_TYPE type in (System.Collections.Generic.List<ITEM_TYPE>)Field(Field(window, "_produceEquipItemPanel"), "_producibleItemTypeList"))
			{
				window.ClickProduceCategoryItem(type);
				TestGame.RunUntil(() => window.GetComponentsInChildren<ProduceEquipItem>().Any(r => r.ItemID / 1000 % 100 == (int)type), 5, type + "'s rows");
			}
		}

		gold = User.Gold;
		gem = User.Gem;
		ConsumeItemProduceWindow temple = OpenWindow<ConsumeItemProduceWindow>(UIWindow.TEMPLE, 22);
		// the temple lists its one potion; a tap on its row makes one at the price it shows
		TestGame.RunUntil(() => temple.GetComponentsInChildren<ProduceConsumeItemListItem>().Length == 1, 5, "the temple's potion row");
		ProduceConsumeItemListItem potionRow = temple.GetComponentsInChildren<ProduceConsumeItemListItem>()[0];
		price = Shown(potionRow);
		potionRow.SendMessage("OnClick");
		potionRow.SendMessage("OnClick");
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 1 && User.Gold == gold - 2 * price, 10, "two potions in the temple's queue");
		long potionSlot = new System.Collections.Generic.List<long>(structures.dictStructureMakedList.Keys)[0];
		((UIButton)Field(temple.GetComponentsInChildren<ProducingConsumeItem>().Single(p => p.ItemSrl == potionSlot), "_makeBoostBtn")).SendMessage("OnClick");
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 0, 10, "the boosted potions");
		Assert.Equal(gem - 1, User.Gem);				// 60 s: one gem
		UILabel total = (UILabel)Field(Field(temple, "_producingConsumeItemPanel"), "_totalProduceTimeLabel");
		TestGame.RunUntil(() => total.text == "0s", 5, "no making time left");
		Assert.NotNull(TestGame.Find<ItemGetPopupWindow>());

		// the next one finishes by itself: the server's push brings it
		potionRow.SendMessage("OnClick");
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 1, 10, "a second potion in the queue");
		lock (TestGame.Server.Players.SyncRoot)
			Player.Maked[0].End = DateTime.Now;
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 0, 10, "the finished potion");
		ConsumeItem potion = ClassSingleton<ConsumeItemManager>.Instance.ItemList.Find(delegate(ConsumeItem i) { return i.FixedData.ID == 10080001; });
		Assert.Equal(Player.Items.Find(delegate(ItemState i) { return i.ID == 10080001; }).Count, potion.LiquidData.Count);
		Assert.Equal(200, potion.Status.HP);		// its consume_item.csv row's, as its info shows
	}

	// A returning player's deck 0 holds no more heroes than its reviewing stands allow; at
	// castle level 2 a second stand is built; take deck 0's hero out in the deck editor, then turn
	// to deck 2 and put a hero on each stand's place
	[Fact]
	public void EditADeckAndChangeTheCurrentDeck()
	{
		PlayerState player = TestGame.ToFreshTerritory(p => p.Structures.First(s => s.TypeID == 28).Level = 2);
		Assert.Equal(ClassSingleton<StructureManger>.Instance.GetCertainTypeList(56).Count, player.Decks[0].Count(srl => srl != 0));
		long second = player.Decks[0][0];
		TerritoryTests.PlaceFromBuildMenu(2, 5601);
		TerritoryTests.Built(56, 2);
		TestGame.Find<TerritoryManageUIController>().OnDeckEditClick();
		DeckEditWindow window = Assert.IsType<DeckEditWindow>(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow());

		ClassSingleton<DeckEditManager>.Instance.RemoveHeroInDeck(0);
		TestGame.RunUntil(() => player.Decks[0][0] == 0, 10, "the deck update at the server");
		Assert.Equal(0, ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0]);

		DeckSelectListItem deck2 = Array.Find(window.GetComponentsInChildren<DeckSelectListItem>(true), delegate(DeckSelectListItem d) { return d.DeckIndex == 2; });
		DeckSelectList decks = deck2.transform.parent.GetComponent<DeckSelectList>();
		TestGame.RunUntil(() => decks.GetComponent<UICenterOnChild>().onCenter != null, 10, "the deck list to show");
		deck2.SendMessage("OnClick");		// a tap centres the list on deck 2
		TestGame.RunUntil(() => User.CurrentSelectedDeckNum == 2, 10, "deck 2 to be the current deck");
		Assert.Equal(2, player.CurrentDeck);

		// deck 2's place (a reviewing stand's) takes a hero picked in the inventory
		Action<int, Hero> place = delegate(int index, Hero hero)
		{
			TerritoryTests.Tap(UnityEngine.GameObject.Find("HeroSlot " + (index + 1)));
			TestGame.Find<HeroInventoryWindow>().OnClickCategory(hero.FixedData.JobClass);
			HeroDrawing card = null;
			TestGame.RunUntil(() => (card = UnityEngine.Object.FindObjectsOfType<HeroDrawing>().FirstOrDefault(d => d.Data != null && d.Data.HeroData == hero)) != null, 5, "the hero's card");
			card.OnClick();
			TestGame.RunUntil(() => player.Decks[2][index] == hero.FixedData.Srl, 10, "the hero on deck 2's place " + (index + 1) + " at the server");
		};
		place(0, ClassSingleton<HeroManager>.Instance.GetHero(second));
		// the second stand's place takes another hero
		place(1, ClassSingleton<HeroManager>.Instance.HeroList.First(h => h.FixedData.Srl != second));
	}

	// Five more soldiers at the barrack, a class change, a higher cap; a full squad is refused;
	// a soldier trained past the old cap takes its place on the reviewing stand (no tomb made for it);
	// the class change is paid in food; a squad at the last class of its line is promoted no further
	[Fact]
	public void ProduceSoldiersChangeTheirClassAndRaiseTheCap()
	{
		PlayerState player = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			p.Heroes[0].SoldierCount = 7;
			p.Heroes[0].SoldierMaxCount = 8;
			p.Heroes[1].SoldierID = 200203;		// the elf swordsmen's last class, their research done
			p.Researches.AddRange(new int[] { 7021, 7022 });
			p.Food = 100000;
		});
		long heroSrl = player.Heroes[0].Srl;
		CStructureManager structures = GSingleton<UserManager>.UniqueInstance.StructureManager;
		long food = User.Food;

		TrainingSoldierWindow barrack = OpenWindow<TrainingSoldierWindow>(UIWindow.BARRACK, 27);
		ProduceSoldierListItem soldierRow = null;
		TestGame.RunUntil(() => (soldierRow = barrack.GetComponentsInChildren<ProduceSoldierListItem>().FirstOrDefault(r => r.HeroSrl == heroSrl)) != null, 5, "the hero's row");
		long price = Shown(soldierRow);
		soldierRow.SendMessage("OnClick");
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 1, 10, "the soldiers in the barrack's queue");
		Assert.True(price > 0);
		Assert.Equal(food - price, User.Food);
		Assert.Equal(player.Food, User.Food);
		lock (TestGame.Server.Players.SyncRoot)
			player.Maked[0].End = DateTime.Now;
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(heroSrl);
		TestGame.RunUntil(() => hero.Soldier.LiquidData.CurrentCount == 8, 10, "a trained soldier");

		// the other hero's squad is full
		barrack.ClickProduceSoldier(player.Heroes[1].Srl, ErrorCode.SUCCESS, 20);
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal(0, structures.dictStructureMakedList.Count);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();

		// the squad info's preferment button: the next class of the hero's elf swordsmen; the other
		// hero's squad, at the last class, goes no further
		SquadInfoWindowParam squad = new SquadInfoWindowParam();
		squad.HeroList = new System.Collections.Generic.List<Hero> { hero, ClassSingleton<HeroManager>.Instance.GetHero(player.Heroes[1].Srl) };
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, squad);
		((SquadInfoWindow)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow()).ClickPrefermentBtn();
		SoldierPrefermentWindow preferment = (SoldierPrefermentWindow)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
		food = User.Food;
		price = Shown(preferment);
		preferment.ClickPrefermentBtn();
		TestGame.RunUntil(() => hero.Soldier.FixedData.ID == 200202, 10, "the new soldier class");
		Assert.Equal(200202, player.Heroes[0].SoldierID);
		Assert.Equal(food - price, User.Food);		// paid in the food the window checks
		squad.Index = 1;
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, squad);
		((SquadInfoWindow)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow()).ClickPrefermentBtn();
		Assert.Equal("This troop can't be promoted any further.", ((UILabel)Field(TestGame.Find<MessagePopupWindow>(), "_textLabel")).text);

		int cap = hero.Soldier.LiquidData.MaxCount;
		squad.Index = 0;
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, squad);
		Assert.Null(TestGame.Find<SoldierInfoSubWindow>());		// hidden until its button opens it
		((SquadInfoWindow)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow()).ClickSoldierBtn();
		TestGame.Find<SoldierInfoSubWindow>().IncreaseSoldierCountBtn();
		food = User.Food;
		price = Shown(TestGame.Find<IncreaseSoldierMaxCountPopupWindow>());
		TestGame.Find<IncreaseSoldierMaxCountPopupWindow>().ClickIncreaseBtn();
		TestGame.RunUntil(() => hero.Soldier.LiquidData.MaxCount == cap + 1, 10, "the higher cap");
		Assert.Equal(cap + 1, player.Heroes[0].SoldierMaxCount);
		Assert.Equal(food - price, User.Food);
		Assert.Equal(player.Food, User.Food);

		OpenWindow<TrainingSoldierWindow>(UIWindow.BARRACK, 27).ClickProduceSoldier(heroSrl, ErrorCode.SUCCESS, 0);
		TestGame.RunUntil(() => structures.dictStructureMakedList.Count == 1, 10, "the soldier in the barrack's queue");
		lock (TestGame.Server.Players.SyncRoot)
			player.Maked[0].End = DateTime.Now;
		TestGame.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TrainingObject>().Count(t => !t.enabled) == 2, 20, "both soldiers on the stand");
	}

	// The food a higher cap lacks, offered for gems and declined, the popup closed: the
	// barrack's offer of the food its soldiers lack, taken, then trains them
	[Fact]
	public void DeclinedCapPurchaseLeavesTheBarracksPurchaseToTrain()
	{
		PlayerState player = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			p.Heroes[0].SoldierCount = 7;
			p.Heroes[0].SoldierMaxCount = 8;
			p.Food = 0;
		});
		long heroSrl = player.Heroes[0].Srl;
		SquadInfoWindowParam squad = new SquadInfoWindowParam();
		squad.HeroList = new System.Collections.Generic.List<Hero> { ClassSingleton<HeroManager>.Instance.GetHero(heroSrl) };
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, squad);
		((SquadInfoWindow)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow()).ClickSoldierBtn();
		TestGame.Find<SoldierInfoSubWindow>().IncreaseSoldierCountBtn();
		IncreaseSoldierMaxCountPopupWindow cap = TestGame.Find<IncreaseSoldierMaxCountPopupWindow>();
		cap.ClickIncreaseBtn();
		TestGame.Find<BuyResourcePopupWindow>().ClickNoBtn();
		cap.ClickCloseBtn();

		TrainingSoldierWindow barrack = OpenWindow<TrainingSoldierWindow>(UIWindow.BARRACK, 27);
		ProduceSoldierListItem soldierRow = null;
		TestGame.RunUntil(() => (soldierRow = barrack.GetComponentsInChildren<ProduceSoldierListItem>().FirstOrDefault(r => r.HeroSrl == heroSrl)) != null, 5, "the hero's row");
		soldierRow.SendMessage("OnClick");
		TestGame.Find<BuyResourcePopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.StructureManager.dictStructureMakedList.Count == 1, 10, "the soldiers in the barrack's queue");
	}

	// Research at the academy: started and cancelled, started and finished by the server,
	// the next level boosted; the axemen's tab's research; the potion's research from the potion tab's row
	[Fact]
	public void StartCancelFinishAndBoostResearch()
	{
		PlayerState player = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			p.Structures.Find(delegate(StructureState s) { return s.TypeID == 20; }).Level = 2;
			p.ManaStone = 2000;
		});
		CResearchManager research = GSingleton<UserManager>.UniqueInstance.ResearchManager;
		long mana = User.ManaStone;
		AcademyWindow academy = OpenWindow<AcademyWindow>(UIWindow.ACADEMY, 20);
		// the info panels wait closed
		Assert.False(((DevelopSoldierInfoPanel)Field(Field(academy, "_developPanel"), "_developSoldierInfoPanel")).gameObject.activeSelf);
		Assert.False(((DevelopItemInfoPanel)Field(Field(academy, "_developPanel"), "_developItemInfoPanel")).gameObject.activeSelf);
		// the develop panel's first soldier tree
		SoldierDevelopContainer spearmen = Array.Find(academy.GetComponentsInChildren<SoldierDevelopContainer>(true), delegate(SoldierDevelopContainer c) { return c.gameObject != academy.gameObject; });
		spearmen.SetSoldierDevelopTree(SOLDIER_TYPE.ST_SPEARMAN);

		spearmen.ClickDevelopBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate != null, 10, "the research to start");
		Assert.Equal(7001, player.ResearchID);
		Assert.Equal(mana - 300, User.ManaStone);
		academy.ClickCancelBtn();
		TestGame.RunUntil(() => player.ResearchID == 0 && User.ManaStone == mana, 10, "the cancelled research");

		spearmen.ApplyData();
		spearmen.ClickDevelopBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate != null, 10, "the research to start again");
		lock (TestGame.Server.Players.SyncRoot)
			player.ResearchEnd = DateTime.Now;
		TestGame.RunUntil(() => research.pCurrentUpdate == null, 10, "the finished research");
		Assert.Equal(1, ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[0]);

		long gem = User.Gem;
		spearmen.ApplyData();
		spearmen.ClickDevelopBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate != null, 10, "the next level's research");
		Assert.Equal(7002, player.ResearchID);
		academy.ClickMakeBoostBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate == null, 10, "the boosted research");
		Assert.Equal(gem - 2, User.Gem);			// 120 s: two gems
		// another soldier tab (the dwarf axemen) draws its own line, names and starts its own research
		Array.Find(academy.GetComponentsInChildren<DevelopmentTypeListItem>(), delegate(DevelopmentTypeListItem t) { return t.DevelopmentType.DevelopType == DevelopType.SOLDIER && t.DevelopmentType.SoldierType == SOLDIER_TYPE.ST_ELITE_DWARF; }).SendMessage("OnClick");
		SoldierDevelopContainer axemen = Array.Find(academy.GetComponentsInChildren<SoldierDevelopContainer>(), delegate(SoldierDevelopContainer c) { return c.gameObject != academy.gameObject; });
		Assert.Equal(new[] { 200101, 200102, 200103 }, axemen.GetComponentsInChildren<Development>().Select(d => d.ID).Where(id => id > 0));
		Assert.Equal("Axe Drill I", ((UILabel)Field(axemen, "_developLevelLabel")).text);
		axemen.ClickDevelopBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate != null, 10, "the axemen's research to start");
		Assert.Equal(7011, player.ResearchID);
		academy.ClickMakeBoostBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate == null, 10, "the boosted axemen research");

		// the potion tab lists the potion's research: started from its row, finished by the server
		Array.Find(academy.GetComponentsInChildren<DevelopmentTypeListItem>(), delegate(DevelopmentTypeListItem t) { return t.DevelopmentType.ItemType == ITEM_TYPE.IT_POTION; }).SendMessage("OnClick");
		ConsumeItemDevelopmentListItem potion = null;
		TestGame.RunUntil(() => (potion = TestGame.Find<ConsumeItemDevelopmentListItem>()) != null, 5, "the potion's row");
		potion.ClickDevleopBtn();
		TestGame.RunUntil(() => research.pCurrentUpdate != null, 10, "the potion's research to start");
		Assert.Equal(7101, player.ResearchID);
		lock (TestGame.Server.Players.SyncRoot)
			player.ResearchEnd = DateTime.Now;
		TestGame.RunUntil(() => research.pCurrentUpdate == null, 10, "the finished potion research");
		Assert.Equal(1, ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[10080001]);

		// a new login brings the levels back
		TestGame.ToTerritory();
		research = GSingleton<UserManager>.UniqueInstance.ResearchManager;
		Assert.True(research.dictResearch.ContainsKey(7001) && research.dictResearch.ContainsKey(7002) && research.dictResearch.ContainsKey(7101));
		Assert.Null(research.pCurrentUpdate);
	}

	// At the dwarf village a returning player's grade A sword is enchanted with SS swords and
	// its SS lance at +5 transcended with others, each until it succeeds (each try costs the gold
	// the window shows and rolls its chance); its two grade A swords at +5 are mixed into a new +1
	[Fact]
	public void EnchantTranscendAndMixEquipment()
	{
		PlayerState player = TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			p.AddReturningHoldings();
			p.Gold = 10000000;
			for (int i = 0; i < 5; i++)
			{
				p.AddItem(10002002);		// more of the materials, so that a try succeeds
				p.AddItem(10001004);
			}
		});
		ItemManager items = ClassSingleton<ItemManager>.Instance;
		UIManager ui = LimitedSingleton<UIManager>.Instance;
		// the base, then materials of one kind, tapped in the window until a try raises the base
		Action<UIWindow, string, ItemState, int> untilSuccess = (id, panel, baseItem, materialID) =>
		{
			ui.OpenWindow(id);
			dynamic window = ui.GetCurrentUIWindow();
			UnityEngine.GameObject fadeIn = (UnityEngine.GameObject)Field(window, "_whiteOutFadeIn");
			UnityEngine.GameObject fadeOut = (UnityEngine.GameObject)Field(window, "_whiteOutFadeOut");
			window.ClickEquipment(items.GetItem(baseItem.Srl));
			int count = baseItem.ReinforceCount;
			foreach (ItemState material in player.Items.Where(i => i.ID == materialID && i.ReinforceCount == 0).ToList())
			{
				if (baseItem.ReinforceCount > count)
					break;
				long gold = User.Gold;
				window.ClickEquipment(items.GetItem(material.Srl));
				long price = Shown(Field(window, panel), "_costGoldLabel");
				window.ClickEnchantBtn();
				TestGame.RunUntil(() => items.GetItem(material.Srl) == null, 10, "the material used up");
				Assert.Equal(gold - price, User.Gold);
				Assert.Equal(player.Gold, User.Gold);
				Assert.Equal(baseItem.ReinforceCount, GSingleton<UserManager>.UniqueInstance.InventoryManager.dictItem[baseItem.Srl].nReinforceCount);
				// the white screen's fade-in shows the result (a failure clears the material slot), its fade-out ends it
				TestGame.RunUntil(() => !fadeIn.activeSelf && !fadeOut.activeSelf, 5, "the white screen's fade-out");
				ui.ClosePopupWindows();
			}
			Assert.Equal(count + 1, baseItem.ReinforceCount);
			window.ClickBackBtn();
		};
		untilSuccess(UIWindow.ITEM_ENCHANT, "_equipmentEnchantPanel", player.Items.Find(i => i.ID == 10001003 && i.ReinforceCount == 0), 10001004);
		untilSuccess(UIWindow.ITEM_TRANSCEND, "_equipmentTranscendPanel", player.Items.Find(i => i.ID == 10002002 && i.ReinforceCount == 5), 10002002);

		ItemState[] swords = player.Items.Where(i => i.ID == 10001003 && i.ReinforceCount == 5).ToArray();
		long mana = User.ManaStone;
		ui.OpenWindow(UIWindow.ITEM_MIX);
		EquipmentMixWindow mix = (EquipmentMixWindow)ui.GetCurrentUIWindow();
		mix.ClickEquipment(items.GetItem(swords[0].Srl));
		mix.ClickEquipment(items.GetItem(swords[1].Srl));
		// the base tapped out while the material stays: an item of another rank (an SS lance) is
		// refused with the game's message, the base left empty; the sword goes back in
		mix.ClickBaseEquipmentInfo();
		mix.ClickEquipment(items.GetItem(player.Items.First(i => i.ID == 10002002).Srl));
		UnityEngine.GameObject baseShown = (UnityEngine.GameObject)Field(((System.Collections.Generic.List<EquipmentContainer>)Field(Field(mix, "_equipmentMixPanel"), "_equipmentContainerList"))[0], "_equipmentInfo");
		Assert.False(baseShown.activeSelf, "the base slot shows no item");
		Assert.Equal("Only items of the same grade can be mixed.", ((UILabel)Field(TestGame.Find<MessagePopupWindow>(), "_textLabel")).text);
		ui.ClosePopupWindows();
		mix.ClickEquipment(items.GetItem(swords[0].Srl));
		mix.ClickMixBtn();
		TestGame.RunUntil(() => items.GetItem(swords[0].Srl) == null && items.GetItem(swords[1].Srl) == null, 10, "the mixed swords used up");
		Assert.Equal(mana - 1000, User.ManaStone);
		ItemState made = player.Items[player.Items.Count - 1];
		Assert.Equal(6, made.Grade);
		Assert.Equal(ITEM_TYPE.IT_SWORD, items.GetItem(made.Srl).FixedData.ItemType);
		// the success panel shows the new sword at +1 (a mix is an enchant step), as the server holds it
		TestGame.RunUntil(() => items.GetItem(made.Srl).LiquidData.EnchantCount == 1, 10, "the mix's success panel");
		Assert.Equal(1, made.ReinforceCount);
	}

	// The mistake: without gold or gems, the enchant and transcend windows offer to buy the
	// gold; after "yes" has found too few gems, each window still closes
	[Fact]
	public void EnchantAndTranscendWindowsCloseAfterTheBuyResourcePopup()
	{
		ItemState[] swords = new ItemState[4];
		TestGame.ToFreshTerritory(delegate(PlayerState p)
		{
			p.Gold = p.Gem = 0;
			for (int i = 0; i < swords.Length; i++)
			{
				swords[i] = p.AddItem(10001002);
				swords[i].Grade = (byte)(i < 2 ? 5 : 7);			// A to enchant, SS +5 to transcend
				swords[i].ReinforceCount = (short)(i < 2 ? 0 : 5);
			}
		});
		UIManager ui = LimitedSingleton<UIManager>.Instance;
		ItemManager items = ClassSingleton<ItemManager>.Instance;
		// two swords tapped, the enchant button, "yes" to the gold, the message closed, back
		Action<int, Action<Item>, Action, Action> tryAndClose = (first, pick, enchantBtn, back) =>
		{
			pick(items.GetItem(swords[first].Srl));
			pick(items.GetItem(swords[first + 1].Srl));
			enchantBtn();
			TestGame.Find<BuyResourcePopupWindow>().ClickYesBtn();
			ui.ClosePopupWindows();
			back();
			Assert.Null(ui.GetCurrentUIWindow());
		};

		ui.OpenWindow(UIWindow.ITEM_ENCHANT);
		EquipmentEnchantWindow enchant = (EquipmentEnchantWindow)ui.GetCurrentUIWindow();
		tryAndClose(0, enchant.ClickEquipment, enchant.ClickEnchantBtn, enchant.ClickBackBtn);
		ui.OpenWindow(UIWindow.ITEM_TRANSCEND);
		EquipmentTranscendWindow transcend = (EquipmentTranscendWindow)ui.GetCurrentUIWindow();
		tryAndClose(2, transcend.ClickEquipment, transcend.ClickEnchantBtn, transcend.ClickBackBtn);
	}

	// A rune into the magic tower's first slot
	[Fact]
	public void EquipARuneAtTheMagicTower()
	{
		PlayerState player = TestGame.ToFreshTerritory(null);
		ItemState rune = player.Items.Find(delegate(ItemState i) { return i.ID == 60000001; });	// a new player's rune
		long tower = BuildingSrl(8);
		RuneInfoManager runes = GSingleton<UserManager>.UniqueInstance.RuneManager;

		EquipRuneWindowParam param = new EquipRuneWindowParam();		// RuneEquipButton
		param.StructureSrl = tower;
		param.StructureTypeID = 8;
		param.StructureLevel = 1;
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.EQUIP_RUNE, param);
		EquipRuneWindow window = (EquipRuneWindow)LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
		TestGame.RunUntil(() => runes.dictRune.ContainsKey(tower), 10, "the tower's empty rune slots");

		// the first slot's selectable mark, then the rune the picker lists
		((UnityEngine.GameObject)Field(window.GetComponentsInChildren<RuneInfoContainer>()[0], "_selectableEffect")).SendMessage("OnClick");
		UnityEngine.EngineHost.Frame(1f / 30f);
		window.GetComponentsInChildren<Rune>().Single(r => r.Data != null && r.Data.FixedData.ID == rune.ID).SendMessage("OnClick");
		TestGame.RunUntil(() => runes.dictRune[tower].nrgSlot[0] == rune.Srl, 10, "the rune in the first slot");
		Assert.Equal(60000001, runes.dictRune[tower].nrgSlotID[0]);
		Assert.Equal(rune.Srl, player.Runes[tower][0]);

		// a new login brings the rune back in its slot
		TestGame.ToTerritory();
		Assert.Equal(rune.Srl, GSingleton<UserManager>.UniqueInstance.RuneManager.dictRune[tower].nrgSlot[0]);
	}

	static PopupUIWindowBase OpenItemInfo(long itemSrl)
	{
		ItemInfoPopupWindowParam info = new ItemInfoPopupWindowParam();
		info.Item = ClassSingleton<ItemManager>.Instance.GetItem(itemSrl);
		return LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, info);
	}

	// the item's info, its first cubic slot tapped, and the cubic its list shows tapped
	static void TapListedCubic(long itemSrl)
	{
		OpenItemInfo(itemSrl).GetComponentsInChildren<OpenCubicListButton>()[0].SendMessage("OnClick");
		TestGame.Find<CubicListPopupWindow>().GetComponentsInChildren<CubicButtonContainer>()[0].GetComponentsInChildren<CubicInfoButton>()[0].SendMessage("OnClick");
	}

	// A cubic into a sword's first slot, its effect listed and added to the sword's stat, and
	// out again with a remover; without a remover the removal is refused
	[Fact]
	public void InsertAndRemoveACubic()
	{
		// a new player's training sword with its cubic slot, cubic and remover
		PlayerState player = TestGame.ToFreshTerritory(null);
		ItemState sword = player.Items.Find(delegate(ItemState i) { return i.ID == 10001001; });
		ItemState cubic = player.Items.Find(delegate(ItemState i) { return i.ID == 70001001; });
		ItemState remover = player.Items.Find(delegate(ItemState i) { return i.ID == 10090001; });
		CInventoryManager inventory = GSingleton<UserManager>.UniqueInstance.InventoryManager;

		TapListedCubic(sword.Srl);
		Assert.Equal("Attack +5", ((UILabel)Field(TestGame.Find<CubicInfoButton>(), "_infoTextLabel")).text);
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => inventory.GetItem(sword.Srl).nrgCubicSrl[0] == cubic.Srl, 10, "the cubic in the sword");
		Assert.Equal(cubic.Srl, sword.CubicSrl[0]);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();
		Func<string> shownAtk = () => ((System.Collections.Generic.List<UILabel>)Field(Field(OpenItemInfo(sword.Srl), "_equipItemInfoSubContainer"), "_statusValueLabelList"))[0].text;
		Assert.Equal("+6", shownAtk());	// the training sword's ATK 1 and the ruby's 5

		CubicListPopupWindowParam param = new CubicListPopupWindowParam();
		param.nTargetItemSrl = sword.Srl;
		param.nCubicSlotIndex = 0;
		param.nCubicSrl = cubic.Srl;
		CubicListPopupWindow list = (CubicListPopupWindow)LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.CUBICLIST, param);
		list.RemoveCubic();
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => inventory.GetItem(sword.Srl).nrgCubicSrl[0] == 0, 10, "the cubic out of the sword");
		Assert.Equal(0, sword.CubicSrl[0]);
		Assert.Null(ClassSingleton<ConsumeItemManager>.Instance.GetItem(remover.Srl));
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();
		Assert.Equal("+1", shownAtk());		// the ruby's 5 shown on a copy, not added to the sword

		// the remover is used up: the next removal stops at the client
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();
		TapListedCubic(sword.Srl);
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => sword.CubicSrl[0] == cubic.Srl, 10, "the cubic in again");
		list.SendRemovePacket();
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the refusal");
		Assert.Equal(cubic.Srl, sword.CubicSrl[0]);
	}
}
