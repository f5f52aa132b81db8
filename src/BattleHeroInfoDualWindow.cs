/*
 * Builds the pre-battle screen for a hero battle. It lists the player's selected deck and the
 * stage's enemies, places portrait markers for both sides at coordinates read from the formation
 * and position CSV tables, and sends the start request to the server. Open wires the deck,
 * formation and position-change callbacks to SetDeckIndex, SetFormationIndex and ToggleSelectable,
 * so those run again whenever another deck or formation is picked. SetDeckIndex ends by calling
 * SetFormationIndex, which rebuilds the hero markers and refills the inherited _HeroPosIdList that
 * ClickBattleStartBtn encodes. The back button tears down the battle map preloader and loads the
 * "BattleHero" scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHeroInfoDualWindow : BattleInfoWindow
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
	/// <summary>
	/// Hero markers currently on screen; SetFormationIndex destroys every entry before adding new
	/// ones, so markers never pile up across formation changes.
	/// </summary>
	private List<BattleInfoHeroPosition> _battleInfoHeroPositionList;

	public override void Open() 
	{
		base.Open();

		_deckSelectList.FuncSetDeckIndex = SetDeckIndex;
		_formationSelectList.FuncSetFormationIndex = SetFormationIndex;

		// Must exist before SetDeckIndex(0) below, because SetFormationIndex loops over it.
		_battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();

		ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = SetDeckIndex;

		ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;

		// Showing deck 0 also lays out the hero markers for the inherited current formation index.
		SetDeckIndex(0);
		SetEnemyDeck();

		// Registered only at tutorial grade 12 or higher; ClickBackBtn removes it under the same
		// test, so registration and removal stay paired.
		if(GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
		{
			Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name); 
		}
	}

	public override void Close()
	{
		base.Close();
	}

	public override void ClickBackBtn()
	{
		if(GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
		{
			Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn); 
		}

		// The preloader is cleaned up and destroyed before the scene change.
		BattleMapPreLoader preLoader = GameObject.FindObjectOfType<BattleMapPreLoader>();
		if(preLoader != null)
		{
			preLoader.PreDestroy();
			GameObject.Destroy(preLoader.gameObject);
		}

		ClassSingleton<SceneLoader>.Instance.LoadScene("BattleHero");
	}

	public override void ClickBattleStartBtn()
	{
		// The first slot of the selected deck must hold a nonzero hero id; an empty first slot
		// shows the no-hero error instead of sending.
		if(0 < ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0])
		{
			NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_StartSearchBattle);
			outPacket.Encode4(ClassSingleton<BattleInfoManager>.Instance.BattleStageID);
			outPacket.Encode4(_currentFormationIndex);
			// Exactly 12 short values are written. With the 10 ids SetFormationIndex puts in
			// _HeroPosIdList, i = 0..9 send those ids, i = 10 sends ENCHANT_SLOT_TOP and i = 11
			// sends ENCHANT_SLOT_BOTTOM. If the list were shorter, each missing index below 10
			// sends the index itself.
			for(int i=0; i<12; ++i)
			{
				if(i < _HeroPosIdList.Count)
				{
					outPacket.Encode2((short)_HeroPosIdList[i]);
				}
				else if(i == 10)
				{
					outPacket.Encode2((short)(int)core.eHeroPositionId.ENCHANT_SLOT_TOP);
				}
				else if(i == 11)
				{
					outPacket.Encode2((short)(int)core.eHeroPositionId.ENCHANT_SLOT_BOTTOM);
				}
				else
				{
					outPacket.Encode2((short)i);
				}
			}
			
			// One 8-byte serial is written per selected item, with no count written before them.
			for(int i=0; i<_selectItemSrlList.Count; ++i)
			{
				outPacket.Encode8(_selectItemSrlList[i]);
			}
			
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
		}
		else
		{
			Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_HERO_IN_COMBAT));
		}
	}

	/// <summary>
	/// Records the deck, collects its heroes while skipping empty (0) slots so the list is
	/// compacted, then re-applies the current formation so the markers follow the new deck.
	/// </summary>
	private void SetDeckIndex(int deckIndex)
	{
		ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;
		
		List<long> currentDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		List<Hero> heroList = new List<Hero>();
		
		for(int i=0; i<currentDeck.Count; ++i)
		{
			if(currentDeck[i] != 0)
			{
				heroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentDeck[i]));
			}
		}
		
		_battleInfoHeroList.SetData(heroList, -1);
		
		SetFormationIndex(_currentFormationIndex);
	}

	private void SetEnemyDeck()
	{
		int enemyGroupID = ClassSingleton<BattleInfoManager>.Instance.BattleStageID;
		
		CSVData herostageCSV = ClassSingleton<CSVDataManager>.Instance.GetData("herostage");
		CSVData heroCSV = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
		CSVData monsterHeroCSV = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		CSVData monsterSoldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("monster_soldier");
		
		List<CHero> enemyList = new List<CHero>();
		// Reads up to ten enemies from columns Enemy1_ID to Enemy10_ID of the stage row; the first
		// -1 ends the list.
		for(int i=0; i<10; ++i)
		{
			int enemyID = herostageCSV.GetIntValue(enemyGroupID, string.Format("Enemy{0}_ID", i + 1));
			if(-1 == enemyID)
			{
				break;
			}
			
			CHero cEnemy = new CHero();
			cEnemy.Soldier = new CSoldier();
			cEnemy.ID = enemyID;
			// Every enemy takes the stage's single ENEMY_LEVEL.
			cEnemy.Level = (short)herostageCSV.GetIntValue(enemyGroupID, "ENEMY_LEVEL");
			
			// Ids below 20000000 are looked up in the hero tables. The soldier is the first rank-1
			// row whose TYPE matches the hero's SOLDIER_TYPE. If no row matches, the soldier keeps
			// its default id and counts.
			if(cEnemy.ID < 20000000)
			{
				cEnemy.btGrade = (byte)heroCSV.GetIntValue(cEnemy.ID, "RANK");
				string soldierType = heroCSV.GetStringValue(cEnemy.ID, "SOLDIER_TYPE");
				int[] solierIDs = soldierCSV.GetColumnInSameValueID("TYPE", soldierType);
				for(int j=0; j<solierIDs.Length; ++j)
				{
					if(1 == soldierCSV.GetIntValue(solierIDs[j], "RANK"))
					{
						cEnemy.Soldier.ID = solierIDs[j];
						cEnemy.Soldier.CurrentCount = cEnemy.Soldier.MaxCount = soldierCSV.GetIntValue(cEnemy.Soldier.ID, "MAX_SOLDIER");
						break;
					}
				}
			}
			else
			{
				// Ids from 20000000 up use the monster tables, get grade 0, and take their soldier
				// id directly from the monster row.
				cEnemy.btGrade = 0;
				cEnemy.Soldier.ID = monsterHeroCSV.GetIntValue(cEnemy.ID, "SOLDIER_TYPE");
				cEnemy.Soldier.CurrentCount = cEnemy.Soldier.MaxCount = monsterSoldierCSV.GetIntValue(cEnemy.Soldier.ID, "MAX_SOLDIER");
			}
			enemyList.Add(cEnemy);
		}
		_battleInfoEnemyList.SetData(enemyList, -1);
		CreateBattleInfoEnemyPosition(enemyList);
	}

	private void CreateBattleInfoEnemyPosition(List<CHero> enemyList)
	{
		CSVData dataCSV = null;
		CSVData formationCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
		CSVData battlePositionCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
		List<BattleInfoEnemyPosition> battleInfoEnemyPositionList = new List<BattleInfoEnemyPosition>();
		for(int i=0; i<enemyList.Count; ++i)
		{
			CHero cHero = enemyList[i];
			// Uses the same 20000000 split as SetEnemyDeck to pick the table holding the portrait.
			if(20000000 <= cHero.ID)
			{
				dataCSV = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
			}
			else
			{
				dataCSV = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
			}
			
			string spritePath = dataCSV.GetStringValue(cHero.ID, "PORTRAIT");
			Texture2D texture2D = MonoSingleton<AssetController>.
				UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", spritePath, false);
			
			BattleInfoEnemyPosition battleInfoEnemyPosition = NGUITools.AddChild
				(_battleInfoEnemyPositionPanel.gameObject, _battleInfoEnemyPositionPrefab).
				gameObject.GetComponent<BattleInfoEnemyPosition>();
			// Enemy slots come from row 1 of the formation table, using zero-based columns
			// Enemy0_pos upward by list index. By contrast, SetEnemyDeck reads one-based
			// Enemy{n}_ID columns.
			int heroPositionID = formationCSV.GetIntValue(1, string.Format("Enemy{0}_pos", i));
			Vector3 coord = new Vector3(battlePositionCSV.GetFloatValue(heroPositionID, "X_POSITION"),
			                            0f,
			                            battlePositionCSV.GetFloatValue(heroPositionID, "Z_POSITION"));
			battleInfoEnemyPosition.Open(texture2D, i, coord, cHero.nReinforceCount);
			battleInfoEnemyPositionList.Add(battleInfoEnemyPosition);
		}
		
		// The sort puts the marker farthest from the main camera first. Depth 0 then goes to the
		// farthest marker and the largest index to the nearest.
		Vector3 cameraPos = Camera.main.transform.position;
		battleInfoEnemyPositionList.Sort(delegate(BattleInfoEnemyPosition a, BattleInfoEnemyPosition b) 
		 { return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord)); } );
		
		for(int i=0; i<battleInfoEnemyPositionList.Count; ++i)
		{
			battleInfoEnemyPositionList[i].SetDepth(i);
		}
	}
	
	private void SetFormationIndex(int formationIndex)
	{
		// Stored in the inherited field that ClickBattleStartBtn encodes, so the last formation
		// picked is the one sent.
		_currentFormationIndex = formationIndex;
		
		// Old markers are destroyed and both lists are emptied, so repeated calls rebuild from
		// scratch.
		for(int i=0; i<_battleInfoHeroPositionList.Count; ++i)
		{
			NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
		}
		_battleInfoHeroPositionList.Clear();
		_HeroPosIdList.Clear();
		
		CSVData formationCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
		CSVData battlePositionCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
		List<Vector3> coordList = new List<Vector3>();
		// Reads ten slots, Unit0_pos to Unit9_pos, of the chosen formation row. Each position id
		// and its X/Z coordinate stay at the same index.
		for(int i=0; i<10; ++i)
		{
			int heroPositionID = formationCSV.GetIntValue(_currentFormationIndex, string.Format("Unit{0}_pos", i));
			_HeroPosIdList.Add(heroPositionID);
			Vector3 coord = new Vector3(battlePositionCSV.GetFloatValue(heroPositionID, "X_POSITION"),
			                            0f,
			                            battlePositionCSV.GetFloatValue(heroPositionID, "Z_POSITION"));
			coordList.Add(coord);
		}
		
		List<long> currentDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		List<Hero> heroList = new List<Hero>();
		
		for(int i=0; i<currentDeck.Count; ++i)
		{
			if(currentDeck[i] != 0)
			{
				heroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentDeck[i]));
			}
		}
		
		int totalHeroPositionCount = heroList.Count;
		// Capped at 10 because only ten coordinates were read; a deck with 12 heroes still gets 10
		// markers.
		if(10 < totalHeroPositionCount)
		{
			totalHeroPositionCount = 10;
		}
		
		List<BattleInfoHeroPosition> battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
		for(int i=0; i<totalHeroPositionCount; ++i)
		{
			Texture2D texture2D = MonoSingleton<AssetController>.
				UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", heroList[i].FixedData.MiniPortraitFile, false);
			
			BattleInfoHeroPosition battleInfoHeroPosition = NGUITools.AddChild
				(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).
					gameObject.GetComponent<BattleInfoHeroPosition>();
			// Parked at a far local position before Open receives the marker's real coordinate.
			battleInfoHeroPosition.transform.localPosition = new Vector3(10000f, 10000f, 0f);
			battleInfoHeroPosition.Open(texture2D, i,
                                        coordList[i],
			                            heroList[i].LiquidData.EnchantCount, false);
			
			_battleInfoHeroPositionList.Add(battleInfoHeroPosition);
			battleInfoHeroPositionList.Add(battleInfoHeroPosition);
		}
		
		Vector3 cameraPos = Camera.main.transform.position;
		// Same farthest-first depth ordering as the enemy markers. Example: at camera distances 8
		// and 3, the marker at 8 gets depth 0 and the one at 3 gets depth 1.
		battleInfoHeroPositionList.Sort(delegate(BattleInfoHeroPosition a, BattleInfoHeroPosition b) 
		 { return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord)); } );
		
		for(int i=0; i<battleInfoHeroPositionList.Count; ++i)
		{
			battleInfoHeroPositionList[i].SetDepth(i);
		}
	}

	/// <summary>
	/// Installed in Open as HeroPositionChangeManager's callback. It switches selectability on
	/// every hero marker and on the hero list together.
	/// </summary>
	private void ToggleSelectable(bool flag)
	{
		for(int i=0; i<_battleInfoHeroPositionList.Count; ++i)
		{
			_battleInfoHeroPositionList[i].ToggleSelectable(flag);
		}
		
		_battleInfoHeroList.ToggleSelectable(flag);
	}
}
