/*
 * Fills the adventure-melee battle info window. On Open it reads the current stage from the
 * inherited battle info, shows deck 0 and the stage's enemy list, and hands its SetDeckIndex and
 * ToggleSelectable methods to the deck selector and HeroPositionChangeManager so they can call
 * back later. Each deck change rebuilds the hero list and then, through SetFormation, destroys and
 * recreates one position marker per hero at the stage map's unit positions. Markers are kept in
 * _battleInfoHeroPositionList so that the next rebuild and ToggleSelectable can reach them. Their
 * depth is ordered by distance from the main camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoAdvMeleeWindow : BattleInfoWindow
{
    //------------------------------------------------------------------------------
    // UI Object
    //------------------------------------------------------------------------------
    [SerializeField]
    UIPanel                       _battleInfoHeroPositionPanel;

    [SerializeField]
    DeckSelectList                _deckSelectList;

    [SerializeField]
    BattleInfoHeroList            _battleInfoHeroList;

    [SerializeField]
    BattleInfoEnemyList           _battleInfoEnemyList;

    [SerializeField]
    GameObject                  _battleInfoHeroPositionPrefab;

    //------------------------------------------------------------------------------
    // Variables
    //------------------------------------------------------------------------------
    List<BattleInfoHeroPosition> _battleInfoHeroPositionList;

    /// <summary>
    /// Stage being shown, assigned in Open before SetDeckIndex(0) runs, because SetFormation reads
    /// its battle map ID.
    /// </summary>
    BattleStageInfo _battleStageInfo;

    //------------------------------------------------------------------------------
    // Functions
    //------------------------------------------------------------------------------
    public override void Open()
    {
        base.Open();

        // Must come before SetDeckIndex below, since SetFormation reads m_nBattleMapID from this
        // stage.
        _battleStageInfo = _battleInfo.m_mapStage[_battleInfo.m_nCurrentIndex];

        _deckSelectList.FuncSetDeckIndex = SetDeckIndex;

        // Created before SetDeckIndex(0) so that SetFormation has a list to walk and clear on its
        // first run.
        _battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();

        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = SetDeckIndex;
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;

		SetDeckIndex(0);
		SetEnemyDeck();

		// Registers ClickBackBtn with the option manager as the back-button handler, under this
		// GameObject's name.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Makes deckIndex the DeckManager's current deck, then resolves its non-zero hero IDs to Hero
    /// objects for the hero list. A zero ID is an empty slot and is skipped, so a deck [11, 0, 42]
    /// yields two heroes.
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

        // The formation reads the same current deck, so it must follow the DeckManager update
        // above.
        SetFormation();
    }

    /// <summary>
    /// Builds the enemy list in the order of m_mapEnemyHeroIndex, where each entry is a key into
    /// m_mapEnemyHero.
    /// </summary>
    void SetEnemyDeck()
    {
        List<CHero> enemyHeroList = new List<CHero>();

        for (int i = 0; i < _battleStageInfo.m_mapEnemyHeroIndex.Count; ++i)
        {
            enemyHeroList.Add(_battleStageInfo.m_mapEnemyHero[_battleStageInfo.m_mapEnemyHeroIndex[i]]);
        }

        _battleInfoEnemyList.SetData(enemyHeroList, -1);
    }

    void SetFormation()
    {
        // Markers from the previous deck are destroyed first, so repeated deck changes do not pile
        // up markers.
        for (int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
        {
            NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
        }

        _battleInfoHeroPositionList.Clear();
        _HeroPosIdList.Clear();

        CSVData battleMapData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_map");
        CSVData battlePositionData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
        List<Vector3> positionList = new List<Vector3>();

        // Reads ten unit position IDs from the stage's battle map row (columns Unit0_pos to
        // Unit9_pos). Each ID is looked up in the position table for its X and Z, and is also kept
        // in _HeroPosIdList in unit order.
        for (int i = 0; i < 10; ++i)
        {
            int heroPositionID = battleMapData.GetIntValue(_battleStageInfo.m_nBattleMapID, string.Format("Unit{0}_pos", i));
            Vector3 heroPosition = new Vector3(battlePositionData.GetFloatValue(heroPositionID, "X_POSITION"), 0, battlePositionData.GetFloatValue(heroPositionID, "Z_POSITION")); // 0은 높이

            _HeroPosIdList.Add(heroPositionID);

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

        int currentDeckHeroListCount = currentDeckHeroList.Count;

        List<BattleInfoHeroPosition> soltList = new List<BattleInfoHeroPosition>();

        // Heroes are compacted past empty slots, so the i-th hero takes positionList[i] whatever
        // its deck slot; with deck [11, 0, 42], hero 42 gets Unit1_pos.
        for (int i = 0; i < currentDeckHeroListCount; ++i)
        {
            Texture2D texture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", currentDeckHeroList[i].FixedData.MiniPortraitFile);

            BattleInfoHeroPosition battleInfoHeroPosition = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
            battleInfoHeroPosition.Open(texture, i, positionList[i], currentDeckHeroList[i].LiquidData.EnchantCount);

            _battleInfoHeroPositionList.Add(battleInfoHeroPosition);
            soltList.Add(battleInfoHeroPosition);
        }

        Vector3 cameraPos = Camera.main.transform.position;

        // The comparator compares b's distance to a's, so markers farthest from the camera sort
        // first. With distances 5 and 3, the marker at 5 gets depth 0 and the one at 3 gets depth
        // 1, so nearer markers get higher depth values.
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
        // Applies the flag to every hero position marker and to the hero list.
        // HeroPositionChangeManager calls this through the delegate it received in Open.
        for (int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
        {
            _battleInfoHeroPositionList[i].ToggleSelectable(flag);
        }

        _battleInfoHeroList.ToggleSelectable(flag);
    }
}
