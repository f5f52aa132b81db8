/*
 * Fills the dual battle info window, which shows markers for both sides and takes a formation
 * choice as well as a deck choice. Open wires SetDeckIndex and SetFormationIndex to the deck and
 * formation selectors and to HeroPositionChangeManager. It then shows deck 0, builds the enemy
 * list and places one enemy marker per stage enemy, a single time. A deck change refreshes the
 * hero list and then re-applies the stored formation index, so both the deck path and the
 * formation path end in SetFormationIndex. That method destroys and recreates the hero markers at
 * the positions of the chosen formation row. On both sides, marker depth is ordered by distance
 * from the main camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoDualWindow : BattleInfoWindow
{
    //------------------------------------------------------------------------------
    // UI Object
    //------------------------------------------------------------------------------
    [SerializeField]
    UIPanel                        _battleInfoEnemyPositionPanel;

    [SerializeField]
    UIPanel                        _battleInfoHeroPositionPanel;

    [SerializeField]
    DeckSelectList                 _deckSelectList;

    [SerializeField]
    BattleInfoHeroList             _battleInfoHeroList;

    [SerializeField]
    BattleInfoEnemyList            _battleInfoEnemyList;

    [SerializeField]
    FormationSelectList           _formationSelectList;

    [SerializeField]
    GameObject                    _battleInfoEnemyPositionPrefab;

    [SerializeField]
    GameObject                    _battleInfoHeroPositionPrefab;

    //------------------------------------------------------------------------------
    // Variables
    //------------------------------------------------------------------------------
    List<BattleInfoHeroPosition>   _battleInfoHeroPositionList;

    //------------------------------------------------------------------------------
    // Functions
    //------------------------------------------------------------------------------
    public override void Open()
    {
        base.Open();

        _deckSelectList.FuncSetDeckIndex = SetDeckIndex;
        _formationSelectList.FuncSetFormationIndex = SetFormationIndex;

        // This list and _HeroPosIdList are both created before SetDeckIndex(0), because
        // SetFormationIndex clears them on its first run.
        _battleInfoHeroPositionList    = new List<BattleInfoHeroPosition>();

        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex     = SetDeckIndex;
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;

        _HeroPosIdList = new List<int>();

        // The stage is passed as an argument rather than kept in a field, since only the calls
        // below in Open use it.
        BattleStageInfo battleStageInfo = _battleInfo.m_mapStage[_battleInfo.m_nCurrentIndex];

        SetDeckIndex(0);
        SetEnemyDeck(battleStageInfo);
        // Enemy markers are created only here, not on deck or formation changes, and they are not
        // kept in any list.
        CreateBattleInfoEnemyPosition(battleStageInfo);

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Records deckIndex in DeckManager, drops zero IDs (empty slots), and resolves the remaining
    /// IDs through HeroManager for the hero list.
    /// </summary>
    void SetDeckIndex(int deckIndex)
    {
        ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;

        List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> currentDeckHeroList = new List<Hero>();

        for (int i = 0; i < currentSelectDeck.Count; ++i)
        {
            if (currentSelectDeck[i] != 0)
            {
                currentDeckHeroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
            }
        }

        _battleInfoHeroList.SetData(currentDeckHeroList, -1);

        // Re-applies the current formation index so that the markers are rebuilt for the new
        // deck's heroes; the formation itself does not change.
        SetFormationIndex(_currentFormationIndex);
    }

    void SetEnemyDeck(BattleStageInfo battleStageInfo)
    {
        List<CHero> enemyHeroList = new List<CHero>();

        for (int i = 0; i < battleStageInfo.m_mapEnemyHeroIndex.Count; ++i)
        {
            enemyHeroList.Add(battleStageInfo.m_mapEnemyHero[battleStageInfo.m_mapEnemyHeroIndex[i]]);
        }

        _battleInfoEnemyList.SetData(enemyHeroList, -1);
    }

    /// <summary>
    /// Creates one enemy marker per entry of m_mapEnemyHeroIndex. Each entry keys both the enemy
    /// hero and its position in m_mapEnemyPosition, so no position table lookup is made for
    /// enemies.
    /// </summary>
    void CreateBattleInfoEnemyPosition(BattleStageInfo battleStageInfo)
    {
        int enemyHeroCount = battleStageInfo.m_mapEnemyHeroIndex.Count;
        CSVData csvData = null;

        List<BattleInfoEnemyPosition> soltList = new List<BattleInfoEnemyPosition>();

        for (int i = 0; i < enemyHeroCount; ++i)
        {
            CHero cHero = battleStageInfo.m_mapEnemyHero[battleStageInfo.m_mapEnemyHeroIndex[i]];

            //----------------------------------------
            // Create Texture2D
            //		20000000(2천만) 기준으로 몬스터 혼자 있는 ID는
            //		넘버가 다르니 거길 기준으로 바꿔 주었습니다.
            //----------------------------------------
            if (20000000 <= cHero.ID)	// monster_hero.csv
            {
                csvData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
            }
            else	// hero.csv
            {
                csvData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
            }

            // The table picked above decides where PORTRAIT is read: an ID of 20000001 reads
            // monster_hero, while an ID of 1500 reads hero. csvData is reassigned on every
            // iteration.
            string portrait = csvData.GetStringValue(cHero.ID, "PORTRAIT");
            Texture2D texture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", portrait);

            BattleInfoEnemyPosition battleInfoEnemyPosition = NGUITools.AddChild(_battleInfoEnemyPositionPanel.gameObject, _battleInfoEnemyPositionPrefab).gameObject.GetComponent<BattleInfoEnemyPosition>();
            // The marker gets its index in the enemy order, the stage position for the same key,
            // and the enemy's reinforce count.
            battleInfoEnemyPosition.Open(texture, i, battleStageInfo.m_mapEnemyPosition[battleStageInfo.m_mapEnemyHeroIndex[i]], cHero.nReinforceCount);

            soltList.Add(battleInfoEnemyPosition);
        }

        Vector3 cameraPos = Camera.main.transform.position;

        // Farthest enemies sort first and take the lowest depth. With distances 8, 4 and 6, the
        // depths become 0 for 8, 1 for 6 and 2 for 4.
        soltList.Sort((BattleInfoEnemyPosition a, BattleInfoEnemyPosition b) =>
        {
            return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
        });

        for (int i = 0; i < soltList.Count; ++i)
        {
            soltList[i].SetDepth(i);
        }
    }

    /// <summary>
    /// Stores formationIndex in _currentFormationIndex so that later deck changes reuse it. It then
    /// rebuilds the hero markers: the old ones are destroyed, ten position IDs are read from the
    /// formation row, and each deck hero is placed at the position matching its compacted index.
    /// </summary>
    void SetFormationIndex(int formationIndex)
    {
        _currentFormationIndex = formationIndex;

        for (int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
        {
            NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
        }

        _battleInfoHeroPositionList.Clear();
        _HeroPosIdList.Clear();

        CSVData battleFormationData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData battlePositionData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
        List<Vector3> positionList = new List<Vector3>();

        // _HeroPosIdList receives the ten IDs in unit order, Unit0_pos to Unit9_pos, replacing the
        // IDs cleared above.
        for (int i = 0; i < 10; ++i)
        {
            int heroPositionID = battleFormationData.GetIntValue(_currentFormationIndex, string.Format("Unit{0}_pos", i));

            _HeroPosIdList.Add(heroPositionID);

            Vector3 heroPosition = new Vector3(battlePositionData.GetFloatValue(heroPositionID, "X_POSITION"), 0, battlePositionData.GetFloatValue(heroPositionID, "Z_POSITION")); // 0은 높이

            positionList.Add(heroPosition);
        }

        List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> currentDeckHeroList = new List<Hero>();

        for (int i = 0; i < currentSelectDeck.Count; ++i)
        {
            if (currentSelectDeck[i] != 0)
            {
                currentDeckHeroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
            }
        }

        List<BattleInfoHeroPosition> soltList = new List<BattleInfoHeroPosition>();

        // Index i counts heroes after empty slots are skipped, so a deck [0, 7, 9] puts hero 7 at
        // Unit0_pos and hero 9 at Unit1_pos.
        for (int i = 0; i < currentDeckHeroList.Count; ++i)
        {
            Texture2D texture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", currentDeckHeroList[i].FixedData.MiniPortraitFile);

            BattleInfoHeroPosition battleInfoHeroPosition = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
            // The new marker is given a far-off local position of (10000, 10000, 0) before Open
            // runs.
            battleInfoHeroPosition.transform.localPosition = new Vector3(10000, 10000, 0);
            battleInfoHeroPosition.Open(texture, i, positionList[i], currentDeckHeroList[i].LiquidData.EnchantCount);

            _battleInfoHeroPositionList.Add(battleInfoHeroPosition);
            soltList.Add(battleInfoHeroPosition);
        }

        Vector3 cameraPos = Camera.main.transform.position;

        // Same ordering as the enemy markers: the farthest marker takes depth 0, and nearer ones
        // take higher values.
        soltList.Sort((BattleInfoHeroPosition a, BattleInfoHeroPosition b) =>
        {
            return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
        });

        for (int i = 0; i < soltList.Count; ++i)
        {
            soltList[i].SetDepth(i);
        }
    }

    //============================================================
    // 기획 요청: 상태이상, 디버프를 받고있을때는 조작 불가능
    //============================================================
    void ToggleSelectable(bool flag)
    {
        // Only hero markers and the hero list are toggled; enemy markers are left as they are.
        for (int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
        {
            _battleInfoHeroPositionList[i].ToggleSelectable(flag);
        }

        _battleInfoHeroList.ToggleSelectable(flag);
    }
}
