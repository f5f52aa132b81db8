extern alias server;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using HeroState = server::GameServer.HeroState;

// The hero jobs, from the territory, by the click methods a tap calls.
public class HeroTests
{
	static UIManager UI { get { return LimitedSingleton<UIManager>.Instance; } }

	// a fresh player (the starting state with an elf village, changed by setup) in the territory
	static PlayerState Start(System.Action<PlayerState> setup)
	{
		return TestGame.ToFreshTerritory(p =>
		{
			p.AddStructure(24, 70, 40);
			if (setup != null)
				setup(p);
		});
	}

	// a button of the elf village's menu: the village, selected, shows it
	static T Tap<T>() where T : MonoBehaviour
	{
		TerritoryTests.Select(TestGame.Server.Players.Find(Util.GetUniqueID()).Structures.Find(s => s.TypeID == 24).Srl);
		return TestGame.Find<T>();
	}

	// a tap on a row (or a cell) the window lists: the engine's click message
	static void TapRow(Component row)
	{
		row.SendMessage("OnClick");
	}

	static bool LabelShows(string text)
	{
		return Object.FindObjectsOfType<UILabel>().Any(l => l.text == text);
	}

	// The enchant window's hero picker: the HERO_INVENTORY popup, at the class of the hero.
	static HeroInventoryWindow OpenInventory(Hero hero)
	{
		TestGame.Find<HeroEnchantWindow>().ClickBaseHeroInventory();
		HeroInventoryWindow inventory = TestGame.Find<HeroInventoryWindow>();
		inventory.OnClickCategory(hero.FixedData.JobClass);
		return inventory;
	}

	// The hero inventory lists the heroes by class; a hero's info (hidden till a hero is tapped)
	// shows its squad beside no hero list, its soldier button the troop, its rows gone with it;
	// its preferment (its class researched) goes back to it; the info's back button hides it
	[Fact]
	public void HeroInventoryListsHeroesAndShowsASquadInfo()
	{
		PlayerState player = Start(p => { p.Heroes[0].SoldierID = 200001; p.Researches.Add(7001); });
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(player.Heroes[0].Srl);

		Tap<ReinforceHeroButton>().OnClick();
		HeroInventoryWindow inventory = OpenInventory(hero);
		Assert.Equal(1, inventory.HeroCountByJob(hero.FixedData.JobClass));

		// the card's info button, not its pick
		HeroDrawing card = null;
		TestGame.RunUntil(() => (card = Object.FindObjectsOfType<HeroDrawing>().FirstOrDefault(d => d.Data != null && d.Data.HeroData == hero)) != null, 5, "the hero's card");
		Assert.Null(TestGame.Find<SquadInfoWindow>());
		Assert.Null(TestGame.Find<SoldierPrefermentWindow>());
		card.ClickInfoBtn();
		Assert.True(LabelShows(hero.FixedData.Name), "the squad info shows the hero's name");
		Assert.False(card.gameObject.activeInHierarchy, "the hero list hidden beside the info");
		// its soldier button shows the troop (hidden till then), whose cap button offers a higher cap
		Assert.Null(TestGame.Find<SoldierInfoSubWindow>());
		TestGame.Find<SquadInfoWindow>().ClickSoldierBtn();
		Assert.True(LabelShows("Impact"), "the troop's defence rows");
		TestGame.Find<SoldierInfoSubWindow>().ClickCloseBtn();
		Assert.False(LabelShows("Impact"), "the troop's rows gone with it");
		TestGame.Find<SquadInfoWindow>().ClickSoldierBtn();
		TestGame.Find<SoldierInfoSubWindow>().IncreaseSoldierCountBtn();
		Assert.NotNull(TestGame.Find<IncreaseSoldierMaxCountPopupWindow>());
		TestGame.Find<SquadInfoWindow>().ClickPrefermentBtn();
		TapRow(TestGame.Find<SoldierPrefermentWindow>().GetComponentInChildren<UIButton>());
		Assert.Null(TestGame.Find<SoldierPrefermentWindow>());
		Assert.NotNull(TestGame.Find<SquadInfoWindow>());
		inventory.ClickHeroInfoBackBtn();
		Assert.Null(TestGame.Find<SquadInfoWindow>());
		// closed and opened again at the class list: the list's back button back to the class grid,
		// then one back key closes the inventory
		inventory.ClickCloseBtn();
		inventory = OpenInventory(hero);
		inventory.ClickBackBtn();
		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunUntil(() => TestGame.Find<HeroInventoryWindow>() == null, 5, "the hero inventory closed");
	}

	// Selling a hero from its squad info, after yes.
	[Fact]
	public void SellingAHeroAfterYesRemovesItAndPaysGold()
	{
		PlayerState player = Start(null);
		long srl = player.Heroes[1].Srl;
		long gold = player.Gold;
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(srl);

		Tap<ReinforceHeroButton>().OnClick();
		HeroInventoryWindow inventory = OpenInventory(hero);
		inventory.ClickHeroInfo(srl);
		TestGame.Find<SquadInfoWindow>().ClickSellHeroBtn();
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => ClassSingleton<HeroManager>.Instance.GetHero(srl) == null, 10, "the sold hero gone");

		Assert.DoesNotContain(player.Heroes, h => h.Srl == srl);
		Assert.True(player.Gold > gold);
		Assert.Equal(player.Gold, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
		Assert.Equal(0, inventory.HeroCountByJob(hero.FixedData.JobClass));
	}

	// The mistake: the last hero can't be sold; no yes/no is asked.
	[Fact]
	public void TheLastHeroCannotBeSold()
	{
		PlayerState player = Start(p => p.Heroes.RemoveAt(1));
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(player.Heroes[0].Srl);

		Tap<ReinforceHeroButton>().OnClick();
		OpenInventory(hero).ClickHeroInfo(hero.FixedData.Srl);
		TestGame.Find<SquadInfoWindow>().ClickSellHeroBtn();

		Assert.Null(TestGame.Find<MessageYesNoPopupWindow>());
		Assert.Single(player.Heroes);
	}

	// Equipping an owned item on a hero from its squad info's item slot, tapped (in the hero
	// inventory) as its row.
	[Fact]
	public void EquippingAnItemPutsItOnTheHero()
	{
		long itemSrl = 0;
		PlayerState player = Start(p => itemSrl = p.AddItem(10001002).Srl);
		HeroState heroState = player.Heroes[0];
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(heroState.Srl);

		Tap<ReinforceHeroButton>().OnClick();
		OpenInventory(hero).ClickHeroInfo(hero.FixedData.Srl);
		TapRow(TestGame.Find<SquadInfoWindow>().GetComponentsInChildren<ItemSlotBtn>().First(b => b.ItemSlotIndex == 0));
		EquipItemSlot row = null;
		TestGame.RunUntil(() => (row = Object.FindObjectsOfType<EquipItemSlot>().FirstOrDefault(s => s.name == "EquipItemSlot 1")) != null, 5, "the item's row");
		TapRow(row);
		TestGame.RunUntil(() => hero.ItemSlotList[0].Item != null && hero.ItemSlotList[0].Item.FixedData.Srl == itemSrl, 10, "the item on the hero");

		Assert.Equal(itemSrl, heroState.EquipItem[0]);
	}

	// Enchanting a hero (grade C or better) with material heroes until one succeeds: each try
	// rolls the chance the window shows (+5 a failure) and costs the gold it shows.
	[Fact]
	public void EnchantingAHeroRollsTheShownChanceUntilItSucceeds()
	{
		long[] material = new long[10];
		PlayerState player = Start(p =>
		{
			p.Heroes[0].Grade = 4;
			p.Gold = 100000;
			for (int i = 0; i < material.Length; i++)
				material[i] = p.AddHero(100003, 1030, 200301).Srl;
		});
		HeroState baseState = player.Heroes[0];
		HeroManager heroes = ClassSingleton<HeroManager>.Instance;
		CHeroManager serverHeroes = GSingleton<UserManager>.UniqueInstance.HeroManager;
		UserInfo user = GSingleton<UserManager>.UniqueInstance.UserInfo;

		Tap<ReinforceHeroButton>().OnClick();
		HeroEnchantWindow window = TestGame.Find<HeroEnchantWindow>();
		window.SetBaseHero(heroes.GetHero(baseState.Srl));
		GameObject fadeOut = (GameObject)typeof(HeroEnchantWindow).GetField("_whiteOutFadeOut", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
		int tries = 0;
		for (; tries < material.Length && baseState.ReinforceCount == 0; tries++)
		{
			long gold = player.Gold;
			window.SetMaterialHero(heroes.GetHero(material[tries]));
			Assert.True(LabelShows((50 + 5 * tries) + "%"), "the chance of base B, material C, after " + tries + " failures");
			window.ClickEnchantBtn();
			TestGame.RunUntil(() => TestGame.Find<FailMessagePopupWindow>() != null || heroes.GetHero(baseState.Srl).LiquidData.EnchantCount == 1, 10, "the enchant's result");
			Assert.Null(heroes.GetHero(material[tries]));
			Assert.True(player.Gold < gold);
			Assert.Equal(player.Gold, user.Gold);
			Assert.Equal(baseState.ReinforceCount, serverHeroes.dictHero[baseState.Srl].nReinforceCount);
			if (baseState.ReinforceCount == 0)
			{
				UI.ClosePopupWindows();
				// the white screen fades out before the next try (its end clears the last result)
				TestGame.RunUntil(() => !fadeOut.activeSelf, 5, "the white screen's fade-out");
			}
		}
		// the success panel, once the screen is white, writes the result into the hero
		Assert.Equal(1, baseState.ReinforceCount);
		Assert.True(LabelShows("+1"));
		Assert.Equal(2 + material.Length - tries, player.Heroes.Count);
		// the back key leaves the success panel and the window
		EngineHost.PressKey(KeyCode.Escape);
		TestGame.RunUntil(() => TestGame.Find<HeroEnchantWindow>() == null, 10, "the enchant window closed");
	}

	// The mistake: without the gold for the enchant, the buy-resource popup opens instead.
	[Fact]
	public void EnchantingWithoutGoldOffersToBuyIt()
	{
		long material = 0;
		PlayerState player = Start(p =>
		{
			p.Heroes[0].Grade = 4;
			p.Gold = 0;
			material = p.AddHero(100003, 1030, 200301).Srl;
		});
		HeroManager heroes = ClassSingleton<HeroManager>.Instance;

		Tap<ReinforceHeroButton>().OnClick();
		HeroEnchantWindow window = TestGame.Find<HeroEnchantWindow>();
		window.SetBaseHero(heroes.GetHero(player.Heroes[0].Srl));
		window.SetMaterialHero(heroes.GetHero(material));
		window.ClickEnchantBtn();

		Assert.NotNull(TestGame.Find<BuyResourcePopupWindow>());
		Assert.Equal(3, player.Heroes.Count);
	}

	// A hero not in a deck trains at the training center, then the training is ended.
	[Fact]
	public void TrainingAHeroStartsAndEnds()
	{
		long srl = 0;
		PlayerState player = Start(p =>
		{
			p.AddStructure(19, 30, 30);
			srl = p.AddHero(100003, 1030, 200301).Srl;
		});
		HeroState heroState = player.Heroes.Find(h => h.Srl == srl);
		CTrainingManager trainings = GSingleton<UserManager>.UniqueInstance.TrainingManager;

		// the training center, selected, shows its training button
		TerritoryTests.Select(player.Structures.Find(s => s.TypeID == 19).Srl);
		TestGame.Find<TrainigHeroButton>().OpenTrainingHeroWindow();

		TrainingHeroWindow window = TestGame.Find<TrainingHeroWindow>();
		window.ClickSelectHero();
		Assert.NotNull(TestGame.Find<HeroInventoryWindow>());
		window.ClickTrainingHero(ClassSingleton<HeroManager>.Instance.GetHero(srl));
		window.ClickTrainingHeroBtn();
		TestGame.RunUntil(() => trainings.dictTrainingByHero.ContainsKey(srl), 10, "the training");
		Assert.Single(player.Trainings);

		// two hours later (on both sides): 120 minutes of the training ground's exp
		System.DateTime start = System.DateTime.Now.AddMinutes(-120.5);
		lock (TestGame.Server.Players.SyncRoot)
			player.Trainings[0].Start = start;
		trainings.dictTrainingByHero[srl].dtStartTime = start;
		window.ClickTrainingStopHeroBtn();
		TestGame.RunUntil(() => !trainings.dictTrainingByHero.ContainsKey(srl), 10, "the end of the training");
		Assert.Empty(trainings.dictTrainingByStructure);
		Assert.Empty(player.Trainings);
		Assert.Equal(120 * 60, heroState.Exp);			// training ground Lv. 1: 60 a minute
		Assert.Equal(13, heroState.Level);				// 7200 reaches Lv. 12's HERO_EXP, short of Lv. 13's
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(srl);
		Assert.Equal(heroState.Level, hero.LiquidData.Level);
		Assert.Equal(heroState.Exp, hero.LiquidData.Exp);
	}

	// Hiring a hero at the inn, or summoning one with gems, opens the got-hero window with the
	// new hero.
	[Fact]
	public void HiringAHeroAtTheInnShowsIt()
	{
		PlayerState player = Start(p =>
		{
			p.AddStructure(10, 30, 30);
			p.FightMoney = 5000;
		});

		TestGame.Find<TerritoryManageUIController>().OnRecruitClick();
		TestGame.Find<HeroEmployWindow>().ClickEmployDefaultHero();
		TestGame.RunUntil(() => TestGame.Find<GetHeroWindow>() != null, 10, "the got-hero window");

		Assert.Equal(3, player.Heroes.Count);
		Assert.NotNull(ClassSingleton<HeroManager>.Instance.GetHero(player.Heroes[2].Srl));
		Assert.Equal(player.FightMoney, GSingleton<UserManager>.UniqueInstance.UserInfo.FightMoney);
		Assert.True(player.FightMoney < 5000);

		// the gem summon plus: a hero for the gem summon's 100 gems
		long gem = player.Gem;
		TestGame.Find<GetHeroWindow>().ClickConfirmBtn();
		TestGame.Find<TerritoryManageUIController>().OnRecruitClick();
		TestGame.Find<HeroEmployWindow>().ClickEmployGemHeroPlus();
		TestGame.RunUntil(() => TestGame.Find<GetHeroWindow>() != null && ClassSingleton<HeroManager>.Instance.HeroList.Count == 4, 10, "the summoned hero");
		Assert.NotNull(ClassSingleton<HeroManager>.Instance.GetHero(player.Heroes[3].Srl));
		Assert.Equal(gem - 100, player.Gem);
		Assert.Equal(player.Gem, GSingleton<UserManager>.UniqueInstance.UserInfo.Gem);
	}

	// the row of the window's hero list that shows the hero
	static HeroMixEnchantHeroListItem HeroRow(Component window, long srl)
	{
		return window.GetComponentsInChildren<HeroMixEnchantHeroListItem>().FirstOrDefault(r => r.Data != null && r.Data.Hero.FixedData.Srl == srl);
	}

	// a part of a list's cell (the container a tap lands on)
	static Component Cell(Component cell, string part)
	{
		return ((GameObject)cell.GetType().GetField(part, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(cell)).transform;
	}

	// A returning player's two grade B warriors at +5 mixed make hero.csv's grade A warrior.
	[Fact]
	public void MixingTwoHeroesMakesANewOne()
	{
		PlayerState player = Start(p =>
		{
			p.AddReturningHoldings();
			// for after the mix: two grade A warriors at +5 and one raised to S
			for (int i = 0; i < 3; i++)
			{
				HeroState a = p.AddHero(100007, 1010, 200201);
				a.ReinforceCount = 5;
				a.Grade = (byte)(i < 2 ? 5 : 6);
			}
		});
		long[] srls = player.Heroes.Where(h => h.ReinforceCount == 5 && h.Grade == 4).Select(h => h.Srl).ToArray();
		long[] others = player.Heroes.Where(h => h.ID == 100007).Select(h => h.Srl).ToArray();
		int count = player.Heroes.Count;
		HeroManager heroes = ClassSingleton<HeroManager>.Instance;
		long mana = player.ManaStone;

		Tap<CompositeHeroButton>().OnClick();
		HeroMixWindow window = TestGame.Find<HeroMixWindow>();
		TestGame.RunUntil(() => HeroRow(window, srls[1]) != null, 5, "the mix window's hero list");
		foreach (long srl in srls)
			TapRow(HeroRow(window, srl));
		window.ClickMixBtn();
		TestGame.RunUntil(() => heroes.HeroList.Count == count - 1 && heroes.GetHero(srls[0]) == null, 10, "the mixed hero");

		Assert.Equal(count - 1, player.Heroes.Count);
		HeroState mixed = player.Heroes[player.Heroes.Count - 1];
		Assert.Equal(100007, mixed.ID);
		Assert.Equal(Constant.COMMON_RANK.CR_A, heroes.GetHero(mixed.Srl).LiquidData.Rank);
		Assert.Null(heroes.GetHero(srls[1]));
		Assert.Equal(mana - 1000, player.ManaStone);		// the 1000 mana stones the window shows
		Assert.Equal(player.ManaStone, GSingleton<UserManager>.UniqueInstance.UserInfo.ManaStone);
		// the starting heroes and the mixed one are in the pictorial book
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.HeroAlbumManager.dictAlbum.ContainsKey(mixed.ID), 10, "the album entry");
		Assert.True(GSingleton<UserManager>.UniqueInstance.HeroAlbumManager.dictAlbum.ContainsKey(100002));
		// back at the picks: the base taken off by its name tag, the material left, a grade S hero
		// picked for the base is refused with the message, and the base stays empty
		window.ClickConfirmBtn();
		TestGame.RunUntil(() => HeroRow(window, others[2]) != null, 5, "the mix window's hero list");
		TapRow(HeroRow(window, others[0]));
		TapRow(HeroRow(window, others[1]));
		window.ClickBaseHeroNameTag();
		TapRow(HeroRow(window, others[2]));
		Assert.NotNull(TestGame.Find<MessagePopupWindow>());
		Assert.Single(window.GetComponentsInChildren<HeroMixEnchantHeroNameTagContainer>());
		UI.ClosePopupWindows();
	}

	// The ten pieces of a hero soul a new player holds make the hero; the got-hero window shows it.
	[Fact]
	public void AssemblingAHeroSoulMakesTheHero()
	{
		PlayerState player = Start(p => p.AddStructure(10, 30, 30));
		long piece = player.Items.Find(it => it.ID == 50000001).Srl;

		TestGame.Find<TerritoryManageUIController>().OnRecruitClick();
		TestGame.Find<HeroEmployWindow>().ClickHeroSoulBtn();
		CompleteHeroSoulWindow window = TestGame.Find<CompleteHeroSoulWindow>();
		// the soul listed first, tapped
		TestGame.RunUntil(() => window.GetComponentsInChildren<HeroSoul>().Length > 0, 5, "the hero soul list");
		TapRow(Cell(window.GetComponentsInChildren<HeroSoul>()[0], "_heroSoulContainer"));
		TestGame.RunUntil(() => TestGame.Find<GetHeroWindow>() != null, 10, "the got-hero window");

		Assert.Equal(3, player.Heroes.Count);
		Assert.Equal(100001, player.Heroes[2].ID);
		Assert.DoesNotContain(player.Items, it => it.Srl == piece);
		Assert.Null(ClassSingleton<MaterialItemManager>.Instance.GetItem(piece));
	}

	// A hero bought at the inn shop goes into the hero pictorial book,
	// whose hero page (in place of the grid) toggles its profile and whose soldier button shows a
	// hero's troop; the book leads on to the item book, whose items tell the ways to get them and
	// which holds a sword mixed before and the training sword the player started with.
	[Fact]
	public void AHeroBoughtAtTheInnShopIsInThePictorialBook()
	{
		PlayerState player = Start(p =>
		{
			p.AddStructure(10, 30, 30);
			p.FightMoney = 5000;
			p.AddItem(10001003).ReinforceCount = 5;
			p.AddItem(10001003).ReinforceCount = 5;
		});
		// two swords mixed: the new one enters the item book
		server::GameServer.ItemState[] swords = player.Items.Where(i => i.ID == 10001003).ToArray();
		UI.OpenWindow(UIWindow.ITEM_MIX);
		EquipmentMixWindow mix = (EquipmentMixWindow)UI.GetCurrentUIWindow();
		mix.ClickEquipment(ClassSingleton<ItemManager>.Instance.GetItem(swords[0].Srl));
		mix.ClickEquipment(ClassSingleton<ItemManager>.Instance.GetItem(swords[1].Srl));
		mix.ClickMixBtn();
		TestGame.RunUntil(() => ClassSingleton<ItemManager>.Instance.GetItem(swords[0].Srl) == null && ClassSingleton<ItemManager>.Instance.GetItem(swords[1].Srl) == null, 10, "the mixed swords used up");
		int mixed = player.Items[player.Items.Count - 1].ID;
		mix.ClickBackBtn();

		TestGame.Find<TerritoryManageUIController>().OnRecruitClick();
		TestGame.Find<HeroEmployWindow>().ClickBuyingHeroBtn();
		BuyingHeroWindow shop = TestGame.Find<BuyingHeroWindow>();
		// the shop's third hero (inn_shop row 3: hero 100003 for 3000), tapped
		TestGame.RunUntil(() => shop.GetComponentsInChildren<BuyingHero>().Length > 2, 5, "the inn shop's list");
		TapRow(Cell(shop.GetComponentsInChildren<BuyingHero>()[2], "_buyingHeroContainer"));
		TestGame.RunUntil(() => TestGame.Find<GetHeroWindow>() != null, 10, "the got-hero window");
		Assert.Equal(2000, player.FightMoney);
		Assert.Equal(100003, player.Heroes[2].ID);

		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.HeroAlbumManager.dictAlbum.ContainsKey(100003), 10, "the album entry");
		TestGame.Find<TerritoryManageUIController>().OnHeroBookClick();
		HeroPictorialBookWindow book = TestGame.Find<HeroPictorialBookWindow>();
		Assert.Same(book, UI.GetCurrentUIWindow());
		Assert.Null(TestGame.Find<HeroPictorialBookSoldierInfoPanel>());
		HeroPictorialBookGridItem entry = Object.FindObjectsOfType<HeroPictorialBookGridItem>().First(g => g.gameObject.activeInHierarchy);
		entry.ClickItem();
		Assert.False(entry.gameObject.activeInHierarchy, "the grid hidden beside the hero's page");
		// the page's profile toggle, tapped, shows the profile in place of the stats
		TapRow(book.GetComponentsInChildren<UIToggle>().First(t => t.name == "_profileBtn"));
		Assert.True(LabelShows("Aldren, a warrior of the realm.") && !LabelShows("Elf Swordsman"));
		book.ClickSoldierBtn();
		Assert.NotNull(TestGame.Find<HeroPictorialBookSoldierInfoPanel>());
		// back to the grid, the archer tab tapped, an archer's page opened and left: the archer tab again
		book.ClickHeroInfoBackBtn();
		TapRow(book.GetComponentsInChildren<HeroPictorialBookCategoryListItem>().First(t => t.HeroClass == Constant.JOB_CLASS.JC_ARCHER));
		EngineHost.RunUntil(() => false, 0.2f);
		Object.FindObjectsOfType<HeroPictorialBookGridItem>().First(g => g.gameObject.activeInHierarchy).ClickItem();
		book.ClickHeroInfoBackBtn();
		EngineHost.RunUntil(() => false, 0.2f);
		object panel = typeof(HeroPictorialBookWindow).GetField("_pictorialBookPanel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(book);
		Assert.Equal(Constant.JOB_CLASS.JC_ARCHER, panel.GetType().GetField("_currentClassType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel));
		book.ClickItemPictorialBookBtn();
		Assert.IsType<ItemPictorialBookWindow>(UI.GetCurrentUIWindow());
		// an item of the book tapped: its info tells the ways to get it (item.csv GAIN_INFO_ID)
		Object.FindObjectsOfType<ItemPictorialBookGridItem>().First(g => g.gameObject.activeInHierarchy).ClickItem();
		Assert.True(Object.FindObjectsOfType<UILabel>().Any(l => l.text.StartsWith("[ff5050]1.[ffffff]")), "the item's ways to get it");
		foreach (int id in new[] { mixed, 10001001 })
		{
			ItemPictorialBookGridItem owned = Object.FindObjectsOfType<ItemPictorialBookGridItem>().Single(g => g.Data.ID == id);
			Assert.False(((GameObject)typeof(ItemPictorialBookGridItem).GetField("_disable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owned)).activeSelf, "owned: " + id);
		}
	}

	// the server's dice, fixed: 42 of 100
	class Roll42 : System.Random
	{
		public override int Next(int max) { return max * 42 / 100; }
	}

	// Transcending: a returning player's SS hero at +5 is tried with SS heroes of its kind until
	// it rises past +5; each failure is told in the transcend window, where the next try goes on with
	// the chance it shows (and the gold left): a roll of 42 fails at 40% and succeeds at 45%; the step
	// after starts afresh.
	[Fact]
	public void TranscendingAnSSHeroRaisesItPastFive()
	{
		PlayerState player = Start(p =>
		{
			p.AddReturningHoldings();
			p.Gold = 1000000;
		});
		System.Reflection.FieldInfo dice = typeof(server::GameServer.Server).GetField("_heroRandom", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		object random = dice.GetValue(TestGame.Server);
		dice.SetValue(TestGame.Server, new Roll42());
		HeroState baseState = player.Heroes.Find(h => h.Grade == 7 && h.ReinforceCount == 5);
		HeroManager heroes = ClassSingleton<HeroManager>.Instance;

		// SS on SS at the sixth step: the table's 30%, +10 for the same kind, +5 a failure
		Tap<TranscendHeroButton>().OnClick();
		HeroTranscendWindow window = TestGame.Find<HeroTranscendWindow>();
		GameObject fadeOut = (GameObject)typeof(HeroTranscendWindow).GetField("_whiteOutFadeOut", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
		for (int tries = 0; player.Heroes.Count > 1 && baseState.ReinforceCount == 5; tries++)
		{
			// the base's row of the transcend window's hero list (it stays after a failure), then a
			// material's row, tapped
			HeroMixEnchantHeroListItem row = null;
			TestGame.RunUntil(() => (row = HeroRow(window, baseState.Srl)) != null, 5, "the transcend window's hero list");
			if (tries == 0)
				TapRow(row);
			row = window.GetComponentsInChildren<HeroMixEnchantHeroListItem>().First(r => r.Data != null && r.Data.Hero.FixedData.Srl != baseState.Srl);
			long material = row.Data.Hero.FixedData.Srl;
			TapRow(row);
			Assert.True(LabelShows((40 + 5 * tries) + "%"));
			window.ClickEnchantBtn();
			TestGame.RunUntil(() => heroes.GetHero(material) == null, 10, "the material used up");
			if (baseState.ReinforceCount == 5)
			{
				TestGame.RunUntil(() => TestGame.Find<FailMessagePopupWindow>() != null, 10, "the transcend failure message");
				Assert.Contains(window.GetComponentsInChildren<UILabel>(), l => l.text == Constants.ConvertCommaNnumber((int)player.Gold));
				UI.ClosePopupWindows();
				TestGame.RunUntil(() => !fadeOut.activeSelf, 5, "the white screen's fade-out");
			}
		}
		dice.SetValue(TestGame.Server, random);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.HeroManager.dictHero[baseState.Srl].nReinforceCount == 6, 10, "the transcended hero");

		Assert.Equal(6, baseState.ReinforceCount);
		Assert.Equal(player.Gold, GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);

		// the success confirmed: the next step shows 35% (25% +10), without the old failure's 5%
		TestGame.RunUntil(() => fadeOut.activeSelf, 5, "the white screen");
		TestGame.RunUntil(() => !fadeOut.activeSelf, 5, "the white screen's fade-out");
		window.ClickConfirmBtn();
		HeroMixEnchantHeroListItem next = null;
		TestGame.RunUntil(() => (next = HeroRow(window, baseState.Srl)) != null, 5, "the transcend window's hero list");
		TapRow(next);
		TapRow(window.GetComponentsInChildren<HeroMixEnchantHeroListItem>().First(r => r.Data != null && r.Data.Hero.FixedData.Srl != baseState.Srl));
		Assert.True(LabelShows("35%"));
	}

	// The five blueprint pieces a new player holds, at the smithy, make the item.
	[Fact]
	public void AssemblingABlueprintMakesTheItem()
	{
		PlayerState player = Start(null);
		long piece = player.Items.Find(it => it.ID == 50100001).Srl;

		// the smithy, selected, shows its assemble button
		TerritoryTests.Select(player.Structures.Find(s => s.TypeID == 17).Srl);
		TestGame.Find<BlueprintAssembleButton>().OnClick();
		CompleteItemDrawingWindow window = TestGame.Find<CompleteItemDrawingWindow>();

		// the sword category, then its blueprint, tapped
		TestGame.RunUntil(() => window.GetComponentsInChildren<ProduceEquipItemCategory>().Length > 0, 5, "the blueprint categories");
		TapRow(window.GetComponentsInChildren<ProduceEquipItemCategory>()[0]);
		TestGame.RunUntil(() => window.GetComponentsInChildren<ItemDrawing>().Length > 0, 5, "the blueprint list");
		TapRow(window.GetComponentsInChildren<ItemDrawing>()[0]);
		TestGame.RunUntil(() => TestGame.Find<ItemGetPopupWindow>() != null, 10, "the item-get popup");

		server::GameServer.ItemState made = player.Items.Find(it => it.ID == 10001002);
		Assert.NotNull(made);
		Item item = ClassSingleton<ItemManager>.Instance.GetItem(made.Srl);
		Assert.NotNull(item);
		// the popup shows the grade of the item made
		Assert.Equal(Constants.EnumToString(item.LiquidData.Rank), TestGame.Find<ItemGetPopupWindow>().transform.Find("_spriteGrade").GetComponent<UISprite>().spriteName);
		Assert.Null(ClassSingleton<MaterialItemManager>.Instance.GetItem(piece));
		Assert.Contains(10001002, player.ItemAlbum);
	}
}
