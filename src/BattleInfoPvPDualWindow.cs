/*
 * Drives the pre-battle screen for a PvP match. It shows the player's chosen deck and formation
 * next to the opponent's heroes, along with the food cost of searching for a new target and the
 * fame points at stake. Open wires deck and formation callbacks into the select lists and the hero
 * position manager, loads deck 0 and lays out the enemy markers. Picking a formation does not
 * redraw anything directly: SetFormationIndex sends a saved-formation request and registers
 * SetFormationIndexData on the packet handler, and that callback rebuilds the player's markers.
 * The back and search buttons both clear the cached opponent hero manager and deck before sending
 * their packets.
 */
using System.Collections.Generic;
using UnityEngine;


public class BattleInfoPvPDualWindow : BattleInfoWindow
{
    [SerializeField]
    UIPanel _battleInfoEnemyPositionPanel;

    [SerializeField]
    UIPanel _battleInfoHeroPositionPanel;

    [SerializeField]
    DeckSelectList _deckSelectList;

    [SerializeField]
    BattleInfoHeroList _battleInfoHeroList;

    [SerializeField]
    BattleInfoEnemyList _battleInfoEnemyList;

    [SerializeField]
    FormationSelectList _formationSelectList;

    [SerializeField]
    GameObject _battleInfoEnemyPositionPrefab;

    [SerializeField]
    GameObject _battleInfoHeroPositionPrefab;

    [SerializeField]
    UILabel _researchCostLabel;

    [SerializeField]
    UILabel _targetNameLabel;

    [SerializeField]
    TimeAlertLabel _startAlertLabel;

    [SerializeField]
    UILabel _labelLoseFamePoint;

    [SerializeField]
    UILabel _labelWinFamePoint;

    [SerializeField]
    UILabel _labelFameProcess;

    /// <summary>
    /// The player's position markers now on screen. Open creates it, SetFormationIndexData destroys
    /// and refills it, and ToggleSelectable walks it.
    /// </summary>
    List<BattleInfoHeroPosition> _battleInfoHeroPositionList;

    public override void Open()
    {
        base.Open();

        // The search cost is the lord level times 20, so level 15 costs 300 food. The label turns
        // NEGATIVE_COLOR when food is below that. ClickResearchBtn and UpdateSearchBtn repeat the
        // same formula.
        int researchCost = (ClassSingleton<LordManager>.Instance.Level * 20);

        UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;

        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            _researchCostLabel.color = Color.white;
        }
        else
        {
            _researchCostLabel.color = Constants.NEGATIVE_COLOR;
        }
        _researchCostLabel.text = Constants.ConvertCommaNnumber(researchCost);

        // Builds a header such as "Lv.{level} {name} {fame name} / {rank name}" from the
        // opponent's cached PVP user info.
        _targetNameLabel.text = string.Format("Lv.{0} {1} {2} / {3}",
        userInfo.Level,
        userInfo.StrGameName,
        Constants.GetFameName(userInfo.Fame),
        Constants.GetRankName(userInfo.RankPoint));

        _deckSelectList.FuncSetDeckIndex = SetDeckIndex;
        _formationSelectList.FuncSetFormationIndex = SetFormationIndex;

        // Created before SetDeckIndex(0), because that path registers SetFormationIndexData, and
        // both that callback and ToggleSelectable clear or iterate this list.
        _battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = SetDeckIndex;
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = ToggleSelectable;
        // Every open starts from deck index 0, whatever deck was selected before.
        SetDeckIndex(0);
        SetEnemyDeck();

        _startAlertLabel.StartTimer(20f, 10f);

        Debug.Log("OpenPvP");

        // Registers ClickBackBtn under this object's name. ClickBackBtn removes it again as its
        // first step.
        OptionManager.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
    }

    public override void Close()
    {
        base.Close();
        
        // Clears TargetRefreshUI, which ClickResearchBtn may have pointed at UpdateSearchBtn, so
        // no refresh is routed to a closed window.
        UIController.Instance.TargetRefreshUI = null;
    }

    public override void ClickBackBtn()
    {
        // Unregisters the back handler, runs PreDestroy on any preloaded battle map before
        // destroying it, and resets the opponent data. It then asks the server to drop the target.
        // The loading popup opens only if SendPacket returned true.
        OptionManager.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        BattleMapPreLoader bmap = FindObjectOfType<BattleMapPreLoader>();
        
        if ( bmap != null)
        {
            bmap.PreDestroy();
            Destroy(bmap.gameObject);
        }

        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager();
        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck();

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PVPSiegeTargetRemove);
        if (DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket) == true)
        {
            // 로딩팝업
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    public override void ClickBattleStartBtn()
    {
        // Slot 0 of the selected deck must hold a nonzero hero serial. Zero marks an empty slot,
        // which SetDeckIndex also skips. Otherwise an error line reports that no hero is in
        // combat.
        if (ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0] > 0)
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PVPMatchStartBattle);

            // Packet layout: a 4-byte formation index, then one 8-byte serial for each entry of
            // _selectItemSrlList in list order. The item count itself is not encoded.
            outPacket.Encode4(_currentFormationIndex);

            for (int i = 0; i < _selectItemSrlList.Count; i++)
            {
                outPacket.Encode8(_selectItemSrlList[i]);
            }

            DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket);
        }
        else
        {
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_HERO_IN_COMBAT, null));
        }
    }

    public void ClickResearchBtn()
    {
        int researchCost = (ClassSingleton<LordManager>.Instance.Level * 20);
        // When food covers the cost, the opponent data is reset and a random target is requested.
        // The preloaded battle map is destroyed only after the send succeeds, and on this path
        // PreDestroy is not called.
        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager();
            GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck();

            // 서버에 정보 요청
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetRandomPVPMatchTarget);
            if (DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket) == true)
            {
                // 로딩팝업
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();

                BattleMapPreLoader bmap = FindObjectOfType<BattleMapPreLoader>();
                if ( bmap != null)
                {
                    Destroy(bmap.gameObject);
                }
            }
        }
        else
        {
            // 식량구입
            BuyResourceRaram Param = new BuyResourceRaram();
            // Buys the shortfall: a cost of 300 with 120 food requests 180.
            Param.Amount = researchCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
            Param.ResourceType = 1;

            // Sets the popup's OK delegate to this same method, so confirming the purchase reruns
            // the food check and, if it now passes, the search.
            Param._delOK = ClickResearchBtn;

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, Param);

            UIController.Instance.TargetRefreshUI = null;
            // After a purchase, UpdateSearchBtn is the refresh target, so the cost label can
            // recolour once food changes. Close clears it again.
            UIController.Instance.TargetRefreshUI = UpdateSearchBtn;
        }
    }

    /// <summary>
    /// Recomputes the same level-times-20 cost as Open and recolours the label against current
    /// food.
    /// </summary>
    public void UpdateSearchBtn()
    {
        int researchCost = (ClassSingleton<LordManager>.Instance.Level * 20);
        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            _researchCostLabel.color = Color.white;
        }
        else
        {
            _researchCostLabel.color = Constants.NEGATIVE_COLOR;
        }
        _researchCostLabel.text = Constants.ConvertCommaNnumber(researchCost);
    }

    /// <summary>
    /// Stores the index in DeckManager, then collects heroes only for nonzero serials. The list is
    /// compacted, so a deck of [a, 0, b] yields [a, b]. It then re-requests the current formation
    /// so the markers follow the new deck.
    /// </summary>
    void SetDeckIndex(int deckIndex)
    {
        ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;
        List<long> srlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        List<Hero> heroList = new List<Hero>();
        for (int i = 0; i < srlList.Count; i++)
        {
            if (srlList[i] != 0)
            {
                heroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(srlList[i]));
            }
        }
        _battleInfoHeroList.SetData(heroList, -1);

        SetFormationIndex(_currentFormationIndex);
    }

    /// <summary>
    /// Lists the opponent's heroes in the enumeration order of the PVP hero dictionary and shows
    /// the fame gained on a win and lost on a loss.
    /// </summary>
    void SetEnemyDeck()
    {
        List<CHero> enemyHeroList = new List<CHero>(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager.dictHero.Values);
        _battleInfoEnemyList.SetData(enemyHeroList, -1);
        CreateBattleInfoEnemyPosition(enemyHeroList);
        _labelLoseFamePoint.text = GSingleton<UserManager>.UniqueInstance.pvpUserData.nLoseGetRank.ToString();
        _labelWinFamePoint.text  = GSingleton<UserManager>.UniqueInstance.pvpUserData.nWinGetRank.ToString();

        // The zero-rank flag wins over the less-rank flag. Both show the fame process label and
        // apply the same gradient, differing only in string id 726 versus 727. If neither flag is
        // set, the label's active state is left as it was.
        if ( true == GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsZero )
        {
            NGUITools.SetActive(_labelFameProcess.gameObject, true);
            _labelFameProcess.stringId = 726;
            _labelWinFamePoint.gradientTop = Constants.RANK_LESS_GRADIENT_UP_COLOR;
            _labelWinFamePoint.gradientBottom = Constants.RANK_LESS_GRADIENT_DOWN_COLOR;
        }
        else if ( true == GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsLess )
        {
            NGUITools.SetActive(_labelFameProcess.gameObject, true);
            _labelFameProcess.stringId = 727;
            _labelWinFamePoint.gradientTop = Constants.RANK_LESS_GRADIENT_UP_COLOR;
            _labelWinFamePoint.gradientBottom = Constants.RANK_LESS_GRADIENT_DOWN_COLOR;
        }
    }

    void CreateBattleInfoEnemyPosition(List<CHero> enemyList)
    {
        int cnt = enemyList.Count;
        // At most 10 enemy markers are built. Each reads its position id from row 1 of the
        // formation table, in column Enemy{i}_pos.
        if (10 < cnt)
        {
            cnt = 10;
        }
        CSVData heroDataTable = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData battleFormationData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData battlePositionData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");

        List<BattleInfoEnemyPosition> sortList = new List<BattleInfoEnemyPosition>();
        
        for (int i = 0; i < cnt; i++)
        {
            CHero hero = enemyList[i];
            string miniPortraitFile = heroDataTable.GetStringValue(hero.ID, "PORTRAIT");

            Texture2D miniPortrait = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", miniPortraitFile, false);

            BattleInfoEnemyPosition battleInfoEnemyPosition = NGUITools.AddChild(_battleInfoEnemyPositionPanel.gameObject, _battleInfoEnemyPositionPrefab).gameObject.GetComponent<BattleInfoEnemyPosition>();
            // Enemy placement always uses formation row 1, whatever formation the opponent uses.
            int posIdex = battleFormationData.GetIntValue(1, string.Format("Enemy{0}_pos", i));

            Vector3 coord = new Vector3(battlePositionData.GetFloatValue(posIdex, "X_POSITION"), 0, battlePositionData.GetFloatValue(posIdex, "Z_POSITION"));
            battleInfoEnemyPosition.Open(miniPortrait, i, coord, hero.nReinforceCount);
            
            sortList.Add(battleInfoEnemyPosition);
        }

        // Sorts markers by distance from the main camera, farthest first. The farthest marker gets
        // SetDepth(0) and the nearest gets the highest value.
        Vector3 cameraPos = Camera.main.transform.position;
        
        sortList.Sort
        (
            delegate(BattleInfoEnemyPosition a, BattleInfoEnemyPosition b)
            {
                return  Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
            }
        );

        for (int i = 0; i < sortList.Count; i++)
        {
            sortList[i].SetDepth(i);
        }
    }

    /// <summary>
    /// Runs as the saved-formation result callback. It stores the index, destroys the old markers,
    /// and reads ten Unit{i}_pos coordinates for that formation row. It then builds markers for up
    /// to ten non-empty deck heroes, and the k-th non-empty hero takes coordinate k.
    /// </summary>
    public void SetFormationIndexData(int formationIndex)
    {
        _currentFormationIndex = formationIndex;

        for (int i = 0; i < _battleInfoHeroPositionList.Count; i++)
        {
            NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
        }
        _battleInfoHeroPositionList.Clear();

        CSVData battleFormationData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData battlePositionData = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");

        List<Vector3> coordList = new List<Vector3>();
        // Always reads ten coordinates, and hero i indexes coordList[i], which is why cnt is
        // capped at 10 below.
        for (int i = 0; i < 10; i++)
        {
            int posIdex = battleFormationData.GetIntValue(_currentFormationIndex, string.Format("Unit{0}_pos", i));
            Vector3 coord = new Vector3(battlePositionData.GetFloatValue(posIdex, "X_POSITION"), 0, battlePositionData.GetFloatValue(posIdex, "Z_POSITION"));

            coordList.Add(coord);
        }

        List<long> srlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        List<Hero> heroList = new List<Hero>();
        for (int i = 0; i < srlList.Count; i++)
        {
            if (srlList[i] != 0)
            {
                heroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(srlList[i]));
            }
        }

        int cnt = heroList.Count;
        if (10 < cnt)
        {
            cnt = 10;
        }
       
        List<BattleInfoHeroPosition> sortList = new List<BattleInfoHeroPosition>();

        for (int i = 0; i < cnt; i++)
        {
            Texture2D miniPortrait = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", heroList[i].FixedData.MiniPortraitFile, false);

            BattleInfoHeroPosition battleInfoHeroPosition = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
            // Each marker starts at a far local position of (10000, 10000) before Open receives
            // its formation coordinate.
            battleInfoHeroPosition.transform.localPosition = new Vector3(10000f, 10000f, 0);
            battleInfoHeroPosition.Open(miniPortrait, i, coordList[i], heroList[i].LiquidData.EnchantCount, false);
            _battleInfoHeroPositionList.Add(battleInfoHeroPosition);
            sortList.Add(battleInfoHeroPosition);
        }

        Vector3 cameraPos = Camera.main.transform.position;

        // Uses the same far-to-near depth ordering as the enemy markers.
        sortList.Sort
        (
            delegate(BattleInfoHeroPosition a, BattleInfoHeroPosition b)
            {
                return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
            }
        );

        for (int i = 0; i < sortList.Count; i++)
        {
            sortList[i].SetDepth(i);
        }
    }

    /// <summary>
    /// Sends the requested index, then registers SetFormationIndexData as the result handler. The
    /// index that callback receives, not the one passed here, becomes _currentFormationIndex.
    /// </summary>
    void SetFormationIndex(int formationIndex)
    {
        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleSavedFormationIDRequest);

        outPacket.Encode4(formationIndex);

        DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket);

        GSingleton<PacketHandler>.UniqueInstance.funcBattleSavedFormationIDResult = SetFormationIndexData;
    }

    /// <summary>
    /// Sends the chosen item to a slot and routes the result to SetConsumeItem.
    /// </summary>
    public override void ClickBattleItemListItem(ConsumeItem item)
    {
        SendConsumeItemSlot(item);

        GSingleton<PacketHandler>.UniqueInstance.funcBattleSavedItemSlotResult = SetConsumeItem;
    }

    /// <summary>
    /// Requests that the slot be emptied and routes the result to the base class's
    /// SetConsumeItemSlotToEmpty.
    /// </summary>
    public override void ClickSelectItemSlot(ConsumeItemSlot slot)
    {
        SendConsumeItemSlotToEmpty(slot);

        GSingleton<PacketHandler>.UniqueInstance.funcBattleSaveItemSlotResultEmpty = base.SetConsumeItemSlotToEmpty;
    }

    /// <summary>
    /// Enables or disables selection on every on-screen marker and on the hero list together. Open
    /// hands this method to HeroPositionChangeManager.
    /// </summary>
    void ToggleSelectable(bool flag)
    {
        for (int i = 0; i < _battleInfoHeroPositionList.Count; i++)
        {
            _battleInfoHeroPositionList[i].ToggleSelectable(flag);
        }

        _battleInfoHeroList.ToggleSelectable(flag);
    }
}
