using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pre-battle window of a siege stage (BATTLE_INFO_SIEGE). Besides deck and formation, the player
/// turns each hero and each siege weapon towards a side of the territory with the direction flags
/// of DirectionFormationManager. The start request carries those facings as the twelve position
/// ids: one per deck slot, then the two siege weapon slots (wall and gate by default).
/// The other siege windows derive from this one and change where the enemy comes from and which
/// request starts the battle.
/// </summary>
public class BattleInfoSiegeWindow : BattleInfoWindow
{
    //------------------------------------------------------------------------------
    // UI Object
    //------------------------------------------------------------------------------
    [SerializeField]
    UIPanel                        _battleInfoHeroPositionPanel;

    [SerializeField]
    DeckSelectList                 _deckSelectList;

    [SerializeField]
    BattleInfoHeroList             _battleInfoHeroList;

    [SerializeField]
    protected BattleInfoEnemyList  _battleInfoEnemyList;

    [SerializeField]
    FormationSelectList            _formationSelectList;

    [SerializeField]
    GameObject                     _battleInfoHeroPositionPrefab;

    //------------------------------------------------------------------------------
    // Variables
    //------------------------------------------------------------------------------
    protected const int            HERO_SLOT_COUNT = 10;
    protected const int            POSITION_COUNT = 12;

    List<BattleInfoHeroPosition>   _battleInfoHeroPositionList;

    // Item slot index -> serial of the siege weapon in it.
    Dictionary<int, long>          _siegeWeaponList;

    DirectionFormationManager      _directionFormationManager;

    //------------------------------------------------------------------------------
    // Functions
    //------------------------------------------------------------------------------
    public override void Open()
    {
        base.Open();

        if (_deckSelectList != null)
        {
            _deckSelectList.FuncSetDeckIndex = SetDeckIndex;
        }
        if (_formationSelectList != null)
        {
            _formationSelectList.FuncSetFormationIndex = SetFormationIndex;
        }

        _battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();

        // Every hero starts facing the lower side; the weapon slots start on wall and gate.
        for (int i = 0; i < POSITION_COUNT; ++i)
        {
            if (i == HERO_SLOT_COUNT)
                _HeroPosIdList.Add((int)Constant.SIEGE_POS.SIEGE_POS_WALL);
            else if (i == HERO_SLOT_COUNT + 1)
                _HeroPosIdList.Add((int)Constant.SIEGE_POS.SIEGE_POS_GATE);
            else
                _HeroPosIdList.Add((int)Constant.FORMATION_DIR.MONSTER_DIR_TO_LOW);
        }

        _siegeWeaponList = new Dictionary<int, long>();
        ClassSingleton<SiegePositionChangeManager>.Instance.SiegeWeaponList = _siegeWeaponList;
        ClassSingleton<SiegePositionChangeManager>.Instance.SelectedItemIndex = -1;
        ClassSingleton<SiegePositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;

        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = SetDeckIndex;
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;

        // The flags live in the territory scene; without them the facings keep their defaults.
        _directionFormationManager = GameObject.FindObjectOfType<DirectionFormationManager>();
        if (_directionFormationManager != null)
        {
            _directionFormationManager.Init(this);
        }

        SetDeckIndex(0);
        SetEnemyDeck();

        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
    }

    public override void Close()
    {
        if (_directionFormationManager != null)
        {
            _directionFormationManager.Init(null);
        }

        ClassSingleton<SiegePositionChangeManager>.Instance.SiegeWeaponList = null;
        ClassSingleton<SiegePositionChangeManager>.Instance.SelectedItemIndex = -1;
        ClassSingleton<SiegePositionChangeManager>.Instance.FuncToggleSelectable = null;

        base.Close();
    }

    /// <summary>
    /// Enemy heroes of the selected stage.
    /// </summary>
    protected virtual void SetEnemyDeck()
    {
        BattleStageInfo battleStageInfo = _battleInfo.m_mapStage[_battleInfo.m_nCurrentIndex];

        List<CHero> enemyHeroList = new List<CHero>();

        for (int i = 0; i < battleStageInfo.m_mapEnemyHeroIndex.Count; ++i)
        {
            enemyHeroList.Add(battleStageInfo.m_mapEnemyHero[battleStageInfo.m_mapEnemyHeroIndex[i]]);
        }

        _battleInfoEnemyList.SetData(enemyHeroList, -1);
    }

    /// <summary>
    /// The facing of a hero (by its serial) or of a siege weapon (by its item slot) becomes dir.
    /// The server keeps the twelve ids (CI_BattleSavedPosIndexRequest).
    /// </summary>
    public override void SetFormationDirection(int dir, long heroId, PositionType type)
    {
        int index = -1;

        if (type == PositionType.SiegeWeapon)
        {
            if (0 <= heroId && heroId < POSITION_COUNT - HERO_SLOT_COUNT)
            {
                index = HERO_SLOT_COUNT + (int)heroId;
            }
        }
        else
        {
            index = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck.IndexOf(heroId);
            if (index >= HERO_SLOT_COUNT)
            {
                index = -1;
            }
        }

        if (index < 0)
            return;

        _HeroPosIdList[index] = dir;

        if (_directionFormationManager != null)
        {
            _directionFormationManager.SetActiveDirPrefab(dir, true);
        }

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleSavedPosIndexRequest);
        for (int i = 0; i < POSITION_COUNT; ++i)
        {
            outPacket.Encode2((short)_HeroPosIdList[i]);
        }
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    /// <summary>
    /// Start request body shared by the PvP siege windows: the formation index (4 bytes), the
    /// twelve position ids (2 bytes each), then one 8-byte serial per item slot.
    /// </summary>
    protected void SendSiegeStartBattle(PacketProtocol.ECLIENTINTER packetType)
    {
        if (ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0] > 0)
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(packetType);
            outPacket.Encode4(_currentFormationIndex);
            for (int i = 0; i < POSITION_COUNT; ++i)
            {
                outPacket.Encode2((short)_HeroPosIdList[i]);
            }
            for (int i = 0; i < _selectItemSrlList.Count; ++i)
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

    public override void ClickBattleItemListItem(ConsumeItem item)
    {
        base.ClickBattleItemListItem(item);
        SetSiegeWeapon();
    }

    public override void ClickSelectItemSlot(ConsumeItemSlot slot)
    {
        base.ClickSelectItemSlot(slot);
        SetSiegeWeapon();
    }

    public override void SetConsumeItem(ConsumeItem item)
    {
        base.SetConsumeItem(item);
        SetSiegeWeapon();
    }

    public override void SetConsumeItemSlotToEmpty(int nSlot)
    {
        base.SetConsumeItemSlotToEmpty(nSlot);
        SetSiegeWeapon();
    }

    void SetDeckIndex(int deckIndex)
    {
        ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;

        _battleInfoHeroList.SetData(GetDeckHeroList(), -1);

        SetFormationIndex(_currentFormationIndex);
    }

    /// <summary>
    /// Heroes of the current deck, empty slots skipped.
    /// </summary>
    List<Hero> GetDeckHeroList()
    {
        List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> heroList = new List<Hero>();

        for (int i = 0; i < currentSelectDeck.Count; ++i)
        {
            if (currentSelectDeck[i] != 0)
            {
                heroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
            }
        }
        return heroList;
    }

    /// <summary>
    /// Keeps the siege weapon table of SiegePositionChangeManager in step with the item slots and
    /// rebuilds the markers.
    /// </summary>
    void SetSiegeWeapon()
    {
        _siegeWeaponList.Clear();

        for (int i = 0; i < _selectItemSrlList.Count; ++i)
        {
            if (_selectItemSrlList[i] == 0)
                continue;

            ConsumeItem item = ClassSingleton<ConsumeItemManager>.Instance.GetItem(_selectItemSrlList[i]);
            if (item != null && item.FixedData.ItemType == Constant.ITEM_TYPE.IT_SIEGEWEAPON)
            {
                _siegeWeaponList.Add(i, _selectItemSrlList[i]);
            }
        }

        SetFormationIndex(_currentFormationIndex);
    }

    /// <summary>
    /// Rebuilds the markers: heroes on the formation's positions (DATA_battle_formation
    /// Unit0_pos to Unit9_pos), siege weapons on the wall and gate positions.
    /// </summary>
    void SetFormationIndex(int formationIndex)
    {
        _currentFormationIndex = formationIndex;

        for (int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
        {
            NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
        }
        _battleInfoHeroPositionList.Clear();

        CSVData battleFormationData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData battlePositionData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");

        List<Hero> heroList = GetDeckHeroList();
        int heroCount = Mathf.Min(heroList.Count, HERO_SLOT_COUNT);

        for (int i = 0; i < heroCount; ++i)
        {
            int heroPositionID = battleFormationData.GetIntValue(_currentFormationIndex, string.Format("Unit{0}_pos", i));
            Vector3 coord = new Vector3(battlePositionData.GetFloatValue(heroPositionID, "X_POSITION"), 0, battlePositionData.GetFloatValue(heroPositionID, "Z_POSITION"));

            Texture2D texture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", heroList[i].FixedData.MiniPortraitFile, false);

            AddPositionMarker(texture, i, coord, heroList[i].LiquidData.EnchantCount, false);
        }

        foreach (KeyValuePair<int, long> weapon in _siegeWeaponList)
        {
            ConsumeItem item = ClassSingleton<ConsumeItemManager>.Instance.GetItem(weapon.Value);
            int positionID = weapon.Key == 0 ? (int)Constant.SIEGE_POS.SIEGE_POS_WALL : (int)Constant.SIEGE_POS.SIEGE_POS_GATE;
            Vector3 coord = new Vector3(battlePositionData.GetFloatValue(positionID, "X_POSITION"), 0, battlePositionData.GetFloatValue(positionID, "Z_POSITION"));

            Texture2D texture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName, false);

            AddPositionMarker(texture, weapon.Key, coord, 0, true);
        }

        List<BattleInfoHeroPosition> sortList = new List<BattleInfoHeroPosition>(_battleInfoHeroPositionList);
        Vector3 cameraPos = Camera.main.transform.position;

        // Farthest from the camera first, so nearer markers draw on top.
        sortList.Sort((BattleInfoHeroPosition a, BattleInfoHeroPosition b) =>
        {
            return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
        });

        for (int i = 0; i < sortList.Count; ++i)
        {
            sortList[i].SetDepth(i);
        }
    }

    void AddPositionMarker(Texture2D texture, int index, Vector3 coord, int enchantCount, bool isSiegeWeapon)
    {
        BattleInfoHeroPosition battleInfoHeroPosition = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
        battleInfoHeroPosition.transform.localPosition = new Vector3(10000, 10000, 0);
        battleInfoHeroPosition.Open(texture, index, coord, enchantCount, isSiegeWeapon);

        _battleInfoHeroPositionList.Add(battleInfoHeroPosition);
    }

    void ToggleSelectable(bool flag)
    {
        for (int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
        {
            _battleInfoHeroPositionList[i].ToggleSelectable(flag);
        }

        _battleInfoHeroList.ToggleSelectable(flag);
    }
}
