extern alias server;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayerState = server::GameServer.PlayerState;
using PVPHistoryState = server::GameServer.PVPHistoryState;

// PvP, as a tap or a server push starts it: a siege of a random target's territory, a revenge on
// an attacker, a friend's live-match invitation, the live-match lobby, watching one's own defence;
// up to the decoded start reply of the mode (or the match made).
public class PvPTests
{
	// From the territory's battle button to the battle-type window.
	static BattleTypeChoiceWindow ToBattleTypeChoice()
	{
		TestGame.Find<TerritoryManageUIController>().OnBattleWindowClick();
		TestGame.RunUntil(() => TestGame.Scene == "BattleTypeChoice" && TestGame.Find<LoadingSceneMain>() == null && TestGame.Find<BattleTypeChoiceWindow>() != null, 60, "the battle type choice");
		return TestGame.Find<BattleTypeChoiceWindow>();
	}

	// J38: the territory button pays gold for a random target, loads its territory and shows the
	// siege window; the start button gets the battle room of the two decks.
	[Fact]
	public void SiegeLoadsATargetsTerritoryAndStarts()
	{
		TestGame.EnsureServer();
		if (TestGame.Server.Players.Find("pvp-sieged") == null)
			TestGame.Server.Players.Create("pvp-sieged", "Sieged");
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Gold = 1000; });
		ToBattleTypeChoice().ClickTerritoryBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPTerritory>() != null, 60, "the siege window");

		// the server's pick (the other player of the most fame) is shown with its buildings
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		PlayerState target = TestGame.Server.Players.FindByCSN(pvp.PVPUserInfo.CSN);
		Assert.NotEqual(me, target);
		Assert.Equal(target.Name, pvp.PVPUserInfo.StrGameName);
		Assert.Equal(target.Structures.Count, pvp.PVPStructureManager.dictStructure.Count);
		Assert.Equal(980, me.Gold);				// 20 gold a lord level

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		TestGame.Find<BattleInfoPvPTerritory>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the siege's battle room");
		Assert.Equal((long)target.CSN, room.nBattleInfoSrl);
		Assert.Equal(2, room.dictUnit[0].Count);
	}

	// J38, the check: without the gold for a siege the button offers to buy it and asks the
	// server for nothing.
	[Fact]
	public void SiegeWithoutTheGoldOffersToBuyIt()
	{
		PlayerState me = TestGame.ToFreshTerritory(delegate(PlayerState p) { p.Gold = 0; });
		ToBattleTypeChoice().ClickTerritoryBtn();

		Assert.NotNull(TestGame.Find<BuyResourcePopupWindow>());
		EngineHost.RunUntil(() => false, 2);	// time for a reply, were a request sent
		Assert.Equal("BattleTypeChoice", ClassSingleton<SceneLoader>.Instance.TargetSceneName);
		Assert.Null(TestGame.Find<BattleInfoPvPTerritory>());
		Assert.Equal(0, me.Gold);
	}

	// J37 revenge: the revenge button of a lost defence fetches the attacker's deck into the revenge
	// window; its start button gets the battle room against the attacker's heroes.
	[Fact]
	public void RevengeLoadsTheAttackerAndStarts()
	{
		TestGame.EnsureServer();
		PlayerState attacker = TestGame.Server.Players.Find("pvp-avenger") ?? TestGame.Server.Players.Create("pvp-avenger", "Avenger");
		PVPHistoryState lost = new PVPHistoryState();
		TestGame.ToFreshTerritory(delegate(PlayerState me)
		{
			lost.Srl = me.NextSrl();
			lost.AttackerCSN = attacker.CSN;
			lost.AttackerName = attacker.Name;
			lost.DefenderCSN = me.CSN;
			lost.DefenderName = me.Name;
			lost.AttackerWin = true;
			me.PVPMatchDefenses.Add(lost);
		});
		// the defence list's row of that match (the list recycles rows of this prefab)
		CBattlePVPMatchHistoryInfo shown = GSingleton<UserManager>.UniqueInstance.BattlePVPMatchDefenseHistoryManager.dictHistory[lost.Srl];
		DualDefenceHistoryListItem row = Object.Instantiate((DualDefenceHistoryListItem)Resources.Load("Prefabs/UI/DualDefenceHistoryListItem", typeof(DualDefenceHistoryListItem)));
		row.ImportData(0, shown);
		row.ClickRevengeBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleRevengeDualWindow>() != null, 60, "the revenge window");

		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		Assert.Equal("Avenger", pvp.PVPUserInfo.StrGameName);
		Assert.Equal(attacker.Heroes.Count, pvp.PVPHeroManager.dictHero.Count);
		Assert.Equal(1, shown.btRevenge);
		Assert.Equal(1, lost.Revenge);

		CCombatRoom room = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom;
		room.nRoomSrl = 0;
		TestGame.Find<BattleRevengeDualWindow>().ClickBattleStartBtn();
		TestGame.RunUntil(() => room.nRoomSrl != 0, 30, "the revenge's battle room");
		Assert.Equal((long)attacker.CSN, room.nBattleInfoSrl);
		Assert.Equal(attacker.Heroes.Count, room.dictUnit[1].Count);
	}

	// J40, the live match: a friend's invitation pushed by the server asks the player; Yes sends
	// the acceptance back.
	[Fact]
	public void FriendLiveMatchInvitationIsAccepted()
	{
		TestGame.ToFreshTerritory(null);
		PlayerState friend = TestGame.Server.Players.Find("pvp-friend") ?? TestGame.Server.Players.Create("pvp-friend", "Pal");
		lock (TestGame.Server.FriendMatchAnswers)
			TestGame.Server.FriendMatchAnswers.Remove(friend.CSN);
		TestGame.Server.PushFriendAnswer(friend, true);
		TestGame.RunUntil(() => GSingleton<UserManager>.UniqueInstance.FriendManager.GetList().Any(f => f.nCSN == (int)friend.CSN), 10, "the friend");

		TestGame.Server.PushFriendMatchInvitation(friend);
		TestGame.RunUntil(() => TestGame.Find<MessageYesNoPopupWindow>() != null, 10, "the invitation");
		TestGame.Find<MessageYesNoPopupWindow>().ClickYesBtn();
		TestGame.RunUntil(() => { lock (TestGame.Server.FriendMatchAnswers) return TestGame.Server.FriendMatchAnswers.ContainsKey(friend.CSN); }, 10, "the answer");

		Assert.True(TestGame.Server.FriendMatchAnswers[friend.CSN]);
	}

	// J39: the real-time button enters the lobby; with a player waiting there the match is made,
	// the battle scene opens the live match window and it gets the opponent's data.
	[Fact]
	public void LiveMatchLobbyMatchesAWaitingPlayer()
	{
		TestGame.EnsureServer();
		PlayerState opponent = TestGame.Server.Players.Find("pvp-waiting") ?? TestGame.Server.Players.Create("pvp-waiting", "Waiting");
		lock (TestGame.Server.PVPLobby)
		{
			TestGame.Server.PVPLobby.Clear();
			TestGame.Server.PVPLobby.Add(opponent);
		}
		TestGame.ToFreshTerritory(null);
		ToBattleTypeChoice().ClickRealTimePvpBtn();
		TestGame.RunUntil(() => TestGame.Find<BattleInfoPvPDualControlMatchWindow>() != null, 60, "the live match window");
		PVPUserData pvp = GSingleton<UserManager>.UniqueInstance.pvpUserData;
		TestGame.RunUntil(() => pvp.PVPUserInfo.StrGameName == "Waiting", 20, "the opponent's data");

		Assert.Equal(opponent.Heroes.Count, pvp.PVPHeroManager.dictHero.Count);
		Assert.Equal(BattleStartType.DUALCONTROL, ClassSingleton<BattleInfoManager>.Instance.BattleStartType);
		Assert.Empty(TestGame.Server.PVPLobby);
	}

	// J41: an attack on the player starts; the popup's button asks to watch it, and the attacker's
	// deck comes for the defender's view of the battle.
	[Fact]
	public void OwnDefenceIsWatchedLive()
	{
		TestGame.EnsureServer();
		PlayerState attacker = TestGame.Server.Players.Find("pvp-raider") ?? TestGame.Server.Players.Create("pvp-raider", "Raider");
		PlayerState me = TestGame.ToFreshTerritory(null);
		TestGame.Server.PushDefendingStart(me, attacker);
		TestGame.RunUntil(() => TestGame.Find<MessagePopupWindow>() != null, 10, "the defence popup");
		TestGame.Find<MessagePopupWindow>().ClickConfirmBtn();
		UserManager user = GSingleton<UserManager>.UniqueInstance;
		TestGame.RunUntil(() => user.bIsDefendingView, 20, "the defender's view");

		Assert.Equal("Raider", user.pvpUserData.PVPUserInfo.StrGameName);
		Assert.Equal(attacker.Heroes.Count, user.pvpUserData.PVPHeroManager.dictHero.Count);
		Assert.Equal(BattleStartType.DUAL, ClassSingleton<BattleInfoManager>.Instance.BattleStartType);
		Assert.Equal("BattleScene", ClassSingleton<SceneLoader>.Instance.TargetSceneName);

		// the battle's end clears these in the game
		user.bIsDefending = false;
		user.bIsDefendingView = false;
	}
}
