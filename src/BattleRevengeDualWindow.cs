/*
 * Runs the pre-battle screen for a revenge match against the PVP opponent stored in the user
 * manager's pvp data. It shows the opponent's level, name and fame, places the opponent's heroes
 * as markers, and lets the player pick a deck, formation and consumable items. Changing the deck
 * rebuilds the hero list and then asks the server for the saved formation. The server's reply,
 * through the callback registered in SetFormationIndex, runs SetFormationIndexData, which rebuilds
 * the player's position markers. Open wires the deck list, formation list and
 * HeroPositionChangeManager callbacks to this window, so it must run before any of them fire.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class BattleRevengeDualWindow : BattleInfoWindow
{
	[SerializeField]
	private UIPanel _battleInfoEnemyPositionPanel;

	[SerializeField]
	private UIPanel _battleInfoHeroPositionPanel;

	[SerializeField]
	private DeckSelectList _deckSelectList;

	[SerializeField]
	private BattleInfoHeroList _battleInfoHeroList;

	[SerializeField]
	private BattleInfoEnemyList _battleInfoEnemyList;

	[SerializeField]
	private FormationSelectList _formationSelectList;

	[SerializeField]
	private GameObject _battleInfoEnemyPositionPrefab;

	[SerializeField]
	private GameObject _battleInfoHeroPositionPrefab;

	[SerializeField]
	private UILabel _targetNameLabel;

	/// <summary>
	/// Markers for the player's heroes in the current formation. SetFormationIndexData destroys and
	/// recreates them, and ToggleSelectable walks them. The list only exists once Open has run.
	/// </summary>
	private List<BattleInfoHeroPosition> _battleInfoHeroPositionList;

	public override void Open()
	{
		base.Open();
		UserInfo pVPUserInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		// For example, level 35 gives "Lv.35 " followed by the game name and the text Constants
		// returns for the fame value.
		_targetNameLabel.text = string.Format("Lv.{0} {1} {2}", pVPUserInfo.Level, pVPUserInfo.StrGameName, Constants.GetFameName(pVPUserInfo.Fame));
		_deckSelectList.FuncSetDeckIndex = SetDeckIndex;
		_formationSelectList.FuncSetFormationIndex = SetFormationIndex;
		// Created before the callbacks are wired, because a later deck change leads through the
		// server reply to SetFormationIndexData, which clears and fills this list.
		_battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
		ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = SetDeckIndex;
		ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;
		SetEnemyDeck();
		// Registered under this object's name. ClickBackBtn unregisters it first, so the handler
		// is not left behind after leaving.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, base.gameObject.name);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
		// A preloaded battle map gets PreDestroy before its object is destroyed. If none exists,
		// this step is skipped.
		BattleMapPreLoader battleMapPreLoader = UnityEngine.Object.FindObjectOfType<BattleMapPreLoader>();
		if (battleMapPreLoader != null)
		{
			battleMapPreLoader.PreDestroy();
			UnityEngine.Object.Destroy(battleMapPreLoader.gameObject);
		}
		// Swapping in an empty hero manager and deck discards the opponent data that SetEnemyDeck
		// read in Open.
		GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager();
		GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck();
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PVPSiegeTargetRemove);
		// The loading popup opens only when SendPacket reports success.
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}

	public override void ClickBattleStartBtn()
	{
		// The first slot of the selected deck must hold a nonzero hero id. Otherwise an error
		// popup is shown and nothing is sent, even if other slots hold heroes.
		if (ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0] > 0)
		{
			NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PVPMatchStartBattle);
			// Packet layout: a 4-byte formation index, then one 8-byte value for each entry of
			// _selectItemSrlList, in list order, with no count before them.
			outPacket.Encode4(_currentFormationIndex);
			for (int i = 0; i < _selectItemSrlList.Count; i++)
			{
				outPacket.Encode8(_selectItemSrlList[i]);
			}
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
		}
		else
		{
			Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_HERO_IN_COMBAT, null));
		}
	}

	/// <summary>
	/// Zero ids are empty slots and are skipped. For example, deck [12, 0, 34] shows two heroes.
	/// The formation is then re-requested so the markers match the new deck.
	/// </summary>
	private void SetDeckIndex(int deckIndex)
	{
		ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;
		List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		List<Hero> list = new List<Hero>();
		for (int i = 0; i < currentSelectDeck.Count; i++)
		{
			if (currentSelectDeck[i] != 0)
			{
				list.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
			}
		}
		_battleInfoHeroList.SetData(list, -1);
		SetFormationIndex(_currentFormationIndex);
	}

	private void SetEnemyDeck()
	{
		// Enemies come in the dictionary's value order. Index i selects both the list entry and
		// the Enemy{i}_pos column below.
		List<CHero> list = new List<CHero>(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager.dictHero.Values);
		_battleInfoEnemyList.SetData(list, -1);
		CreateBattleInfoEnemyPosition(list);
	}

	private void CreateBattleInfoEnemyPosition(List<CHero> enemyList)
	{
		int count = enemyList.Count;
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
		CSVData data3 = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
		List<BattleInfoEnemyPosition> list = new List<BattleInfoEnemyPosition>();
		for (int i = 0; i < count; i++)
		{
			CHero cHero = enemyList[i];
			string stringValue = data.GetStringValue(cHero.ID, "PORTRAIT");
			Texture2D asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", stringValue, false);
			BattleInfoEnemyPosition component = NGUITools.AddChild(_battleInfoEnemyPositionPanel.gameObject, _battleInfoEnemyPositionPrefab).gameObject.GetComponent<BattleInfoEnemyPosition>();
			// Enemy layout always reads formation row 1. For example, the third enemy (i = 2)
			// reads Enemy2_pos, whose position id gives X and Z from DATA_battle_position, with y
			// fixed at 0.
			int intValue = data2.GetIntValue(1, string.Format("Enemy{0}_pos", i));
			Vector3 position = new Vector3(data3.GetFloatValue(intValue, "X_POSITION"), 0f, data3.GetFloatValue(intValue, "Z_POSITION"));
			component.Open(asset, i, position, cHero.nReinforceCount);
			list.Add(component);
		}
		Vector3 cameraPos = Camera.main.transform.position;
		// Sorted by distance from the main camera, farthest first, so the farthest marker gets
		// depth 0 and nearer ones get higher depths.
		list.Sort((BattleInfoEnemyPosition a, BattleInfoEnemyPosition b) => Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord)));
		for (int j = 0; j < list.Count; j++)
		{
			list[j].SetDepth(j);
		}
	}

	public void SetFormationIndexData(int formationIndex)
	{
		// Kept for ClickBattleStartBtn and for SetDeckIndex, which re-requests this index after a
		// deck change.
		_currentFormationIndex = formationIndex;
		for (int i = 0; i < _battleInfoHeroPositionList.Count; i++)
		{
			NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
		}
		_battleInfoHeroPositionList.Clear();
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
		List<Vector3> list = new List<Vector3>();
		// Reads the ten slots Unit0_pos to Unit9_pos of this formation row. Each position id is
		// also appended to _HeroPosIdList.
		for (int j = 0; j < 10; j++)
		{
			int intValue = data.GetIntValue(_currentFormationIndex, string.Format("Unit{0}_pos", j));
			_HeroPosIdList.Add(intValue);
			Vector3 item = new Vector3(data2.GetFloatValue(intValue, "X_POSITION"), 0f, data2.GetFloatValue(intValue, "Z_POSITION"));
			list.Add(item);
		}
		List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		List<Hero> list2 = new List<Hero>();
		for (int k = 0; k < currentSelectDeck.Count; k++)
		{
			if (currentSelectDeck[k] != 0)
			{
				list2.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[k]));
			}
		}
		int count = list2.Count;
		List<BattleInfoHeroPosition> list3 = new List<BattleInfoHeroPosition>();
		// Hero l takes formation slot l, so the deck must yield no more than the ten positions
		// read above.
		for (int l = 0; l < count; l++)
		{
			Texture2D asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", list2[l].FixedData.MiniPortraitFile, false);
			BattleInfoHeroPosition component = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
			component.transform.localPosition = new Vector3(10000f, 10000f, 0f);
			component.Open(asset, l, list[l], list2[l].LiquidData.EnchantCount, false);
			_battleInfoHeroPositionList.Add(component);
			list3.Add(component);
		}
		Vector3 cameraPos = Camera.main.transform.position;
		// Same far-to-near depth ordering as the enemy markers.
		list3.Sort((BattleInfoHeroPosition a, BattleInfoHeroPosition b) => Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord)));
		for (int m = 0; m < list3.Count; m++)
		{
			list3[m].SetDepth(m);
		}
	}

	/// <summary>
	/// Nothing is applied here. The index is sent to the server, and the result handler is pointed
	/// at SetFormationIndexData, which does the layout when the reply arrives.
	/// </summary>
	private void SetFormationIndex(int formationIndex)
	{
		NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleSavedFormationIDRequest);
		outPacket.Encode4(formationIndex);
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
		GSingleton<PacketHandler>.UniqueInstance.funcBattleSavedFormationIDResult = SetFormationIndexData;
	}

	/// <summary>
	/// Slot changes go through the server. The base class's SetConsumeItem applies the result when
	/// the reply arrives.
	/// </summary>
	public override void ClickBattleItemListItem(ConsumeItem item)
	{
		SendConsumeItemSlot(item);
		GSingleton<PacketHandler>.UniqueInstance.funcBattleSavedItemSlotResult = SetConsumeItem;
	}

	public override void ClickSelectItemSlot(ConsumeItemSlot slot)
	{
		SendConsumeItemSlotToEmpty(slot);
		GSingleton<PacketHandler>.UniqueInstance.funcBattleSaveItemSlotResultEmpty = SetConsumeItemSlotToEmpty;
	}

	/// <summary>
	/// Called through HeroPositionChangeManager. It switches selection on or off for every position
	/// marker and the hero list together.
	/// </summary>
	private void ToggleSelectable(bool flag)
	{
		for (int i = 0; i < _battleInfoHeroPositionList.Count; i++)
		{
			_battleInfoHeroPositionList[i].ToggleSelectable(flag);
		}
		_battleInfoHeroList.ToggleSelectable(flag);
	}
}
