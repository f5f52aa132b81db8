/*
 * Pre-battle screen for a friend match: shows the opponent, the player's selected deck and
 * formation, and markers for both sides' positions. Open wires deck and formation callbacks into
 * the selection lists and HeroPositionChangeManager. It then builds the player's markers through
 * SetDeckIndex(0) and the enemy markers once through SetEnemyDeck. SetDeckIndex always ends in
 * SetFormationIndex, which tears down and rebuilds the hero markers, so any deck or formation
 * change redraws them. ClickBattleStartBtn sends the start request, and ClickBackBtn returns to
 * the territory scene.
 */
using System.Collections.Generic;

using UnityEngine;

public class BattleFriendPvPDualWindow : BattleInfoWindow
{
	[SerializeField] private UIPanel _battleInfoEnemyPositionPanel;
	[SerializeField] private UIPanel _battleInfoHeroPositionPanel;
	
	[SerializeField] private DeckSelectList _deckSelectList;
	[SerializeField] private BattleInfoHeroList _battleInfoHeroList;
	[SerializeField] private BattleInfoEnemyList _battleInfoEnemyList;
	[SerializeField] private FormationSelectList _formationSelectList;
	
	[SerializeField] private GameObject _battleInfoEnemyPositionPrefab;
	[SerializeField] private GameObject _battleInfoHeroPositionPrefab;
	
	[SerializeField] private UILabel _targetNameLabel;
	[SerializeField] private TimeAlertLabel _startAlertLabel;
	
	private List<BattleInfoHeroPosition> _battleInfoHeroPositionList;
	
	public override void Open()
	{
		base.Open();
		
		// current info.
		UserInfo _userInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		// Shows e.g. "Lv.12 <name> <fame name>", with the fame text from Constants.GetFameName.
		_targetNameLabel.text = string.Format("Lv.{0} {1} {2}", _userInfo.Level, _userInfo.StrGameName, Constants.GetFameName(_userInfo.Fame));
		
		// new initialize
		_deckSelectList.FuncSetDeckIndex = new SetDeckIndex(SetDeckIndex);
		_formationSelectList.FuncSetFormationIndex = new SetFormationIndex(SetFormationIndex);
		
		// Must exist before SetDeckIndex(0) below, since SetFormationIndex iterates and clears it.
		_battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
		
		ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = new SetDeckIndex(SetDeckIndex);
		ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = new ToggleSelectable(ToggleSelectable);
	
		// init
		SetDeckIndex(0);
		SetEnemyDeck();
		
		_startAlertLabel.StartTimer(20, 10);
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	public override void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
		
		// The preloaded battle map, if any, gets PreDestroy and is destroyed before the scene
		// load.
		BattleMapPreLoader _preLoadInstance = FindObjectOfType<BattleMapPreLoader>();
		if(_preLoadInstance != null)
		{
			_preLoadInstance.PreDestroy();
			Destroy(_preLoadInstance.gameObject);
		}
		
		ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
	}
	
	public override void ClickBattleStartBtn()
	{
		// Starting requires a hero serial in the deck's first slot; otherwise an error line is
		// shown and nothing is sent.
		if (ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0] > 0)
		{
			NetworkModule.OutPacket _packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_FriendMatchStartBattle);
			
			// Payload: the formation index as 4 bytes, then each selected item serial as 8 bytes
			// in list order, with no count in front.
			_packet.Encode4(_currentFormationIndex);

            for (int i = 0; i < _selectItemSrlList.Count; i++)
		    {
                _packet.Encode8(_selectItemSrlList[i]);
            }
			
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(_packet);
		}
		else
		{
			// null deck.
			Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_HERO_IN_COMBAT));
		}
	}
	
	private void SetDeckIndex(int deckIndex)
	{
		// The index is set first because CurrentSelectDeck then returns this deck's serials. Zero
		// serials are empty slots and are skipped.
		ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;

		List<long> _deckHeroSrlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		List<Hero> _deckHeroDataList = new List<Hero>();
		
		for (int i = 0; i < _deckHeroSrlList.Count; i++)
		{
			if (_deckHeroSrlList[i] != 0)
				_deckHeroDataList.Add(ClassSingleton<HeroManager>.Instance.GetHero(_deckHeroSrlList[i]));
		}

		_battleInfoHeroList.SetData(_deckHeroDataList);
		
		// Rebuilds the hero markers for the new deck while keeping the current formation.
		SetFormationIndex(_currentFormationIndex);
	}
	
	private void SetEnemyDeck()
	{
		// Enemy heroes come from the PvP opponent's hero dictionary, in its value order.
		List<CHero> tempList = new List<CHero>(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager.dictHero.Values);
		_battleInfoEnemyList.SetData(tempList);
		CreateBattleInfoEnemyPosition(tempList);
	}
	
	private void CreateBattleInfoEnemyPosition(List<CHero> enemyList)
	{
		int _enemyCount = enemyList.Count;

		CSVData heroCSV = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
		CSVData formationCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
		CSVData positionCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
		
		List<BattleInfoEnemyPosition> _battlePositionList = new List<BattleInfoEnemyPosition>();
		for (int i = 0; i < _enemyCount; i++)
		{
			CHero _info = enemyList[i];
			string filename = heroCSV.GetStringValue(_info.ID, "PORTRAIT");
			Texture2D tex = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", filename);

			BattleInfoEnemyPosition _battlePositionObj = NGUITools.AddChild(_battleInfoEnemyPositionPanel.gameObject, _battleInfoEnemyPositionPrefab).gameObject.GetComponent<BattleInfoEnemyPosition>();
			// Enemy i takes column "Enemy{i}_pos" of formation row 1. That value is a row ID into
			// DATA_battle_position, whose X and Z give the ground coordinate, with Y at 0.
			int posId = formationCSV.GetIntValue(1, "Enemy" + i + "_pos");
			Vector3 coord = new Vector3 (positionCSV.GetFloatValue(posId, "X_POSITION"), 0, positionCSV.GetFloatValue(posId, "Z_POSITION"));

			_battlePositionObj.Open(tex, i, coord, _info.nReinforceCount);
			_battlePositionList.Add(_battlePositionObj);
		}
		
		Vector3 cameraPos = Camera.main.transform.position;
		// Sorts farthest from the main camera first, so SetDepth gives 0 to the farthest and the
		// highest index to the nearest. For example, distances 12, 5, 9 give depths 0, 2, 1.
		_battlePositionList.Sort(delegate(BattleInfoEnemyPosition p1, BattleInfoEnemyPosition p2) {
			return Vector3.Distance(cameraPos, p2.Coord).CompareTo(Vector3.Distance(cameraPos, p1.Coord));
		});
		
		for (int i = 0; i < _battlePositionList.Count; i++)
			_battlePositionList[i].SetDepth(i);
	}
	
	private void SetFormationIndex(int formationIndex)
	{
		// Old hero markers are destroyed and both tracking lists cleared before new ones are made,
		// so repeated calls don't stack markers.
		_currentFormationIndex = formationIndex;
		
		for (int i = 0; i < _battleInfoHeroPositionList.Count; i++)
		{
			NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
		}
		_battleInfoHeroPositionList.Clear();
		
		_HeroPosIdList.Clear();
		
		CSVData formationCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
		CSVData positionCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");

		List<Vector3> _formationPosList = new List<Vector3>();
		// The formation row gives ten slots, "Unit0_pos" to "Unit9_pos", each resolved to an X/Z
		// ground coordinate. Hero i of the deck takes slot i.
		for (int i = 0; i < 10; i++)
		{
			int _posIdValue = formationCSV.GetIntValue(_currentFormationIndex, "Unit" + i + "_pos");
			Vector3 _coord = new Vector3(positionCSV.GetFloatValue(_posIdValue, "X_POSITION"), 0, positionCSV.GetFloatValue(_posIdValue, "Z_POSITION"));
			_formationPosList.Add(_coord);
		}

		List<long> _deckHeroSrlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		List<Hero> _deckHeroDataList = new List<Hero>();
		
		for (int i = 0; i < _deckHeroSrlList.Count; i++)
		{
			if (_deckHeroSrlList[i] != 0)
				_deckHeroDataList.Add(ClassSingleton<HeroManager>.Instance.GetHero(_deckHeroSrlList[i]));
		}
		
		int _heroCount = _deckHeroDataList.Count;
		
		List<BattleInfoHeroPosition> _battlePositionList = new List<BattleInfoHeroPosition>();
		for (int i = 0; i < _heroCount; i++)
		{
			Texture2D tex = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", _deckHeroDataList[i].FixedData.MiniPortraitFile);
			
			BattleInfoHeroPosition _battlePositionObj = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
			
			// Each marker is placed at (10000, 10000) before Open receives its slot coordinate and
			// enchant count.
			_battlePositionObj.transform.localPosition = new Vector3(10000, 10000, 0);
			_battlePositionObj.Open(tex, i, _formationPosList[i], _deckHeroDataList[i].LiquidData.EnchantCount, false);
			_battleInfoHeroPositionList.Add(_battlePositionObj);
			_battlePositionList.Add(_battlePositionObj);
		}
		
		Vector3 cameraPos = Camera.main.transform.position;
		// Same depth rule as the enemy markers: farther heroes get lower depth indices.
		_battlePositionList.Sort(delegate(BattleInfoHeroPosition p1, BattleInfoHeroPosition p2) {
			return Vector3.Distance(cameraPos, p2.Coord).CompareTo(Vector3.Distance(cameraPos, p1.Coord));
		});
		
		for (int i = 0; i < _battlePositionList.Count; i++)
			_battlePositionList[i].SetDepth(i);
	}
	
	/// <summary>
	/// Passes the selectable state to every hero marker and to the hero list; Open registers this
	/// as HeroPositionChangeManager's callback.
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
