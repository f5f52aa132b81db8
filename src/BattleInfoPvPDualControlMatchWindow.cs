/*
 * Drives the pre-battle lobby window of a two-player PvP match. It shows the local player's deck
 * and formation next to the opponent's, and sends each local change to the lobby server. Open
 * wires the deck, formation and hero-drag callbacks, and each chain first rebuilds the local view
 * and then sends a packet built from the state that rebuild just stored. Packets are drained every
 * frame in Update. The public Enemy methods rebuild the opponent's markers from the shared
 * pvpUserData. _isHomePostion decides which formation columns each side reads, so the two clients
 * lay out the same match from opposite ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetworkModule;

public class BattleInfoPvPDualControlMatchWindow : BattleInfoWindow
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
    private UILabel _researchCostLabel;

    [SerializeField]
    private UILabel _playerNameLabel;
    [SerializeField]
    private UILabel _enemyNameLabel;
    [SerializeField]
    private TimeAlertLabel _startAlertLabel;
    [SerializeField]
    private CountText _TimeCountLabel;
    [SerializeField]
    private UIButton _readyButton;
    [SerializeField]
    private UIButton _cancelReadyButton;
  
    [SerializeField]
    private UILabel _labelLoseRankPoint;
    [SerializeField]
    private UILabel _labelWinRankPoint;
    [SerializeField]
    private UILabel _labelRankProcess;

    /// <summary>
    /// Markers for the local heroes; each formation rebuild destroys and refills this list.
    /// </summary>
    List<BattleInfoHeroPosition> _battleInfoHeroPositionList;
    private List<BattleInfoEnemyPosition> _battleInfoEnemyHeroPositionList;
    /// <summary>
    /// Formation last used to build the enemy markers, so a deck or formation update can rebuild
    /// with the same layout.
    /// </summary>
    private int _enemyFormationIndex = -1;
    protected List<int> _EnemyPosIdList;
    /// <summary>
    /// Per-slot position ids that replace the formation table's ids; they are set only for the
    /// length of one UpdateEnemyFormation rebuild.
    /// </summary>
    private List<int> _enemyPosOverride;
    /// <summary>
    /// Stays true unless the player belongs to the enemy combat group. When false, the Unit and
    /// Enemy column names are swapped in both formation builders.
    /// </summary>
    bool _isHomePostion = true;

    public BattleInfoPvPDualControlMatchWindow()
    {
    }
    /// <summary>
    /// Incoming lobby packets are handled on the main thread, once per frame, while this window is
    /// alive.
    /// </summary>
    public void Update()
    {
        ClassSingleton<DaulControlPacketManager>.Instance.HandlePacket();
    }
    public override void Open()
    {
        base.Open();

        // The research cost is the lord level times 20, so a level 15 lord pays 300 food. The
        // label turns to the negative colour when food is short.
        int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if(researchCost <= ClassSingleton<LordManager>.Instance.Food)
            _researchCostLabel.color = Color.white;
        else
            _researchCostLabel.color = Constants.NEGATIVE_COLOR;
        _researchCostLabel.text = Constants.ConvertCommaNnumber(researchCost);
        _playerNameLabel.text = string.Format("Lv.{0}  {1} {2} / {3}",
                                    ClassSingleton<LordManager>.Instance.Level,
                                    ClassSingleton<LordManager>.Instance.Name,
                                    Constants.GetFameName(ClassSingleton<LordManager>.Instance.Fame),
                                    Constants.GetRankName(ClassSingleton<LordManager>.Instance.Rank));

        // Each callback is first assigned with = and then extended with +=, so opening the window
        // again replaces the chain instead of stacking duplicates. The order also matters:
        // SetDeckIndex stores CurrentSelectDeckIndex before SendChangeDeckIndex encodes it.
        _deckSelectList.FuncSetDeckIndex = new SetDeckIndex(SetDeckIndex);
        _deckSelectList.FuncSetDeckIndex += new SetDeckIndex(SendChangeDeckIndex);
        _formationSelectList.FuncSetFormationIndex = new SetFormationIndex(SetFormationIndex);
        _formationSelectList.FuncSetFormationIndex += new SetFormationIndex(SendFormationIndex);
        _battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
        _battleInfoEnemyHeroPositionList = new List<BattleInfoEnemyPosition>();

        // SetDeckIndex runs before SendFormationUpdate so that the formation rebuild refills
        // _HeroPosIdList with the current positions before they are packed into the packet.
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = new SetDeckIndex(SetDeckIndex);
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex += new SetDeckIndex(SendFormationUpdate);
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = new ToggleSelectable(ToggleSelectable);

        // The enemy group takes the away side. For that side the formation column names are
        // swapped in SetFormationIndex and CreateBattleInfoEnemyPosition.
        if (GSingleton<UserManager>.UniqueInstance.GetPlayerUserGroup() == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
            _isHomePostion = false;
        Debug.Log("Home team :" + _isHomePostion.ToString());
        // Shows deck 0 at open without sending any packet, because this calls the method directly
        // and not through the delegate chain.
        SetDeckIndex(0);
        _EnemyPosIdList = new List<int>();

        NGUITools.SetActive(_readyButton.gameObject, true);
        NGUITools.SetActive(_cancelReadyButton.gameObject, false);

        _startAlertLabel.StartTimer(10, 5);

        // Registers ClickBackBtn under this window's name. ClickBackBtn removes this registration
        // again before giving up the lobby.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, base.gameObject.name);

        // Asks the server for the opponent's data for this lobby serial. The enemy side of the
        // window is filled later, when that reply drives the Enemy methods.
        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_RequestOtherUserData);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p);
    }

    public override void Close()
    {
        base.Close();
        // Drops the UpdateSearchBtn refresh hook that ClickResearchBtn may have installed, so it
        // does not fire after the window has closed.
        Singleton<UIController>.Instance.TargetRefreshUI = null;
    }

    public override void ClickBackBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        // Clears the cached opponent heroes and deck before leaving, so a later match does not
        // start from this opponent's data.
        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager();

        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck();
        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyGiveUp);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // The loading popup opens only when SendPacket reports success. If the send fails, the
        // window stays interactive.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    public override void ClickBattleStartBtn()
    {
        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyReadyToStart);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // The flag byte is 1 for ready here and 0 in ClickBattleReadyCancelBtn; both send the same
        // packet type.
        p.Encode1(1);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p);

        NGUITools.SetActive(_readyButton.gameObject, false);
        NGUITools.SetActive(_cancelReadyButton.gameObject, true);
    }

    public void ClickBattleReadyCancelBtn()
    {
        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyReadyToStart);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        p.Encode1(0);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p);

        NGUITools.SetActive(_readyButton.gameObject, true);
        NGUITools.SetActive(_cancelReadyButton.gameObject, false);
        // Cancelling ready restarts the start-alert timer with the same arguments Open uses.
        _startAlertLabel.StartTimer(10, 5);
    }

    /// <summary>
    /// Both this and LeaveEnemy redraw the opponent from pvpUserData with the default formation 1.
    /// </summary>
    public void UpdateEnemy()
    {
        SetEnemyDeck();
    }

    public void LeaveEnemy()
    {
        SetEnemyDeck();
    }

    public void EnterEnemy()
    {
        _enemyNameLabel.text = string.Format("Lv.{0}  {1} {2} / {3}",
            ClassSingleton<LordManager>.Instance.Level,
            ClassSingleton<LordManager>.Instance.Name,
            Constants.GetFameName(ClassSingleton<LordManager>.Instance.Fame),
            Constants.GetRankName(ClassSingleton<LordManager>.Instance.Rank));
        SetEnemyDeck();
    }

    /// <summary>
    /// Reads the deck at deckNum from the opponent's deck manager. Serials that have no entry in
    /// the opponent hero dictionary are skipped, so empty slots produce no marker. The rebuild
    /// keeps the formation used last.
    /// </summary>
    public void UpdateEnemyDeck(int deckNum, List<long> HeroSrlList)
    {
        PVPUserData userData = GSingleton<UserManager>.UniqueInstance.pvpUserData;

        CDeck deck = userData.PVPDeckManager.rgDeck[deckNum];
        List<CHero> enemyList = new List<CHero>();

        for (int i = 0; i < deck.nrgHeroSrl.Length; i++)
        {
            if (userData.PVPHeroManager.dictHero.ContainsKey(deck.nrgHeroSrl[i]))
            {
                enemyList.Add(userData.PVPHeroManager.dictHero[deck.nrgHeroSrl[i]]);
            }
        }
        _battleInfoEnemyList.SetData(enemyList, -1);
        CreateBattleInfoEnemyPosition(enemyList, _enemyFormationIndex);
    }

    /// <summary>
    /// Uses the opponent's current deck, but places the markers with the server-sent position ids.
    /// Slot i takes PosList[i] instead of the formation table's id.
    /// </summary>
    public void UpdateEnemyFormation(List<int> PosList)
    {
        PVPUserData userData = GSingleton<UserManager>.UniqueInstance.pvpUserData;

        CDeck deck = userData.PVPDeckManager.rgDeck[userData.PVPDeck.DeckNum];
        List<CHero> enemyList = new List<CHero>();

        for (int i = 0; i < deck.nrgHeroSrl.Length; i++)
        {
            if (userData.PVPHeroManager.dictHero.ContainsKey(deck.nrgHeroSrl[i]))
            {
                enemyList.Add(userData.PVPHeroManager.dictHero[deck.nrgHeroSrl[i]]);
            }
        }
        _battleInfoEnemyList.SetData(enemyList, -1);
        _enemyPosOverride = PosList;
        CreateBattleInfoEnemyPosition(enemyList, _enemyFormationIndex);
        // The override is cleared right after the rebuild, so later redraws go back to the
        // formation table's positions.
        _enemyPosOverride = null;
    }

    public void ClickResearchBtn()
    {
        int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyRescreening);
            p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
        else
        {
            // When food is short, this opens a purchase for the shortfall. For example, a cost of
            // 300 with 120 food asks to buy 180. _delOK points back to this method, so a completed
            // purchase retries the research.
            BuyResourceRaram buyResourceRaram = new BuyResourceRaram();
            buyResourceRaram.Amount = researchCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
            buyResourceRaram.ResourceType = (byte)LIQUID_INFO.ENUM.Food;
            buyResourceRaram._delOK = ClickResearchBtn;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, buyResourceRaram);
            // Clearing the hook first keeps only UpdateSearchBtn as the refresh target, so the
            // cost label is re-coloured after food changes.
            Singleton<UIController>.Instance.TargetRefreshUI = null;
            Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(UpdateSearchBtn);
        }
    }

    public void UpdateSearchBtn()
    {
        int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
            _researchCostLabel.color = Color.white;
        else
            _researchCostLabel.color = Constants.NEGATIVE_COLOR;
        _researchCostLabel.text = Constants.ConvertCommaNnumber(researchCost);
    }

    #region 덱관련
    /// <summary>
    /// Selects the deck in DeckManager and lists its non-zero serials as heroes. It then rebuilds
    /// the markers with the current formation, which also refreshes _HeroPosIdList.
    /// </summary>
    void SetDeckIndex(int deckIndex)
    {
        ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;

        List<long> heroSrlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        List<Hero> selectedHeroList = new List<Hero>();
        for (int i = 0; i < heroSrlList.Count; i++)
        {
            if (heroSrlList[i] != 0)
                selectedHeroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(heroSrlList[i]));
        }

        _battleInfoHeroList.SetData(selectedHeroList, -1);
        SetFormationIndex(_currentFormationIndex);
    }

    /// <summary>
    /// Sends the selected deck index and exactly 10 hero serials, padded with zeros. For example, a
    /// deck of three heroes is sent as s0, s1, s2 followed by seven zeros.
    /// </summary>
    void SendChangeDeckIndex(int deckIndex)
    {
        List<long> heroSrlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        List<Hero> selectedHeroList = new List<Hero>();
        for (int i = 0; i < heroSrlList.Count; i++)
        {
            if (heroSrlList[i] != 0)
                selectedHeroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(heroSrlList[i]));
        }

        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyDeckUpdate);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        p.Encode1((byte)ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex);
        long[] heroIDArray = new long[10];
        for (int i = 0; i < 10; i++)
        {
            if (selectedHeroList.Count > i)
                heroIDArray[i] = selectedHeroList[i].FixedData.Srl;
            else
                heroIDArray[i] = 0;
        }
        for (int i = 0; i < 10; i++)
            p.Encode8(heroIDArray[i]);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p);
        Debug.Log("send deckupdate Packet");
    }
    /// <summary>
    /// Sends 12 position ids as shorts. SetFormationIndex stores only 10 ids, so slots 10 and 11
    /// are sent as 0. The deckIndex argument is not used.
    /// </summary>
    void SendFormationUpdate(int deckIndex)
    {
        Debug.Log("SendFormationUpdate");
        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyFormationUpdate);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);

        short[] FomationIDArray = new short[12];

        for (int i = 0; i < 12; ++i)
            if (_HeroPosIdList.Count > i)
                FomationIDArray[i] = (short)_HeroPosIdList[i];
            else
                FomationIDArray[i] = 0;
        for (int i = 0; i < 12; ++i)
            p.Encode2(FomationIDArray[i]);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p);
    }
    #endregion



    /// <summary>
    /// Redraws the whole opponent panel: the name line from PVPUserInfo, the hero list, the markers
    /// for formationNum, and the win and loss rank points.
    /// </summary>
    public void SetEnemyDeck(int formationNum = 1)
    {
        PVPUserData userData = GSingleton<UserManager>.UniqueInstance.pvpUserData;

        CDeck deck = userData.PVPDeckManager.rgDeck[userData.PVPDeck.DeckNum];
        List<CHero> enemyList = new List<CHero>();

        for (int i = 0; i < deck.nrgHeroSrl.Length; i++)
        {
            if (userData.PVPHeroManager.dictHero.ContainsKey(deck.nrgHeroSrl[i]))
            {
                enemyList.Add(userData.PVPHeroManager.dictHero[deck.nrgHeroSrl[i]]);
            }
        }

      string EnemyNameString = string.Format("Lv.{0}  {1} {2} / {3}",
        userData.PVPUserInfo.Level,
        userData.PVPUserInfo.StrGameName,
        Constants.GetFameName(userData.PVPUserInfo.Fame),
        Constants.GetRankName(userData.PVPUserInfo.RankPoint));

      // The name label is written only when its text differs.
      if(_enemyNameLabel.text!=EnemyNameString)
            _enemyNameLabel.text = EnemyNameString;
        _battleInfoEnemyList.SetData(enemyList, -1);
        CreateBattleInfoEnemyPosition(enemyList, formationNum);


        _labelLoseRankPoint.text = GSingleton<UserManager>.UniqueInstance.pvpUserData.nLoseGetRank.ToString();
        _labelWinRankPoint.text = GSingleton<UserManager>.UniqueInstance.pvpUserData.nWinGetRank.ToString();

        // The zero-rank flag is checked first and takes precedence over the less-rank flag. When
        // neither flag is set, the rank process label and the gradient are left as they were.
        if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsZero)
        {
            NGUITools.SetActive(_labelRankProcess.gameObject, true);

            _labelRankProcess.stringId = 726;
            _labelWinRankPoint.gradientTop = Constants.RANK_LESS_GRADIENT_UP_COLOR;
            _labelWinRankPoint.gradientBottom = Constants.RANK_LESS_GRADIENT_DOWN_COLOR;
        }
        else if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsLess)
        {
            NGUITools.SetActive(_labelRankProcess.gameObject, true);

            _labelRankProcess.stringId = 727;
            _labelWinRankPoint.gradientTop = Constants.RANK_LESS_GRADIENT_UP_COLOR;
            _labelWinRankPoint.gradientBottom = Constants.RANK_LESS_GRADIENT_DOWN_COLOR;
        }
    }

    /// <summary>
    /// Destroys the previous enemy markers and then creates one marker per opponent hero, up to 10.
    /// Each marker is placed at the position id that the formation table gives for that slot.
    /// </summary>
    private void CreateBattleInfoEnemyPosition(List<CHero> enemyList, int formationNum = 1)
    {
        Debug.Log("set deck" + enemyList.Count);
        // Stored so that UpdateEnemyDeck and UpdateEnemyFormation can rebuild with the same
        // layout.
        _enemyFormationIndex = formationNum;
        int enemyCount = enemyList.Count;

        for (int i = 0; i < _battleInfoEnemyHeroPositionList.Count; i++)
        {
            NGUITools.Destroy(_battleInfoEnemyHeroPositionList[i].gameObject);
        }
        _battleInfoEnemyHeroPositionList.Clear();

        if (10 < enemyCount)
            enemyCount = 10;
        CSVData heroCSV = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData battle_formationCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData battle_positionCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");

        for (int i = 0; i < enemyCount; i++)
        {
            CHero currentHero = enemyList[i];
            string miniPortraitFile = heroCSV.GetStringValue(currentHero.ID, "PORTRAIT");

            Texture2D miniPortraitTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108",
                                                                                    miniPortraitFile);

            BattleInfoEnemyPosition newBattleInfoEnemyPosition = NGUITools.AddChild(_battleInfoEnemyPositionPanel.gameObject,
                _battleInfoEnemyPositionPrefab).gameObject.GetComponent<BattleInfoEnemyPosition>();

            // The home side reads the Enemy columns for the opponent and the away side reads the
            // Unit columns. For example, slot 0 on the home side reads Enemy0_pos.
            string enemysPos = _isHomePostion ? "Enemy{0}_pos" : "Unit{0}_pos";
            int currentPosID = battle_formationCSV.GetIntValue(formationNum, string.Format(enemysPos, i));
            if (_enemyPosOverride != null && i < _enemyPosOverride.Count)
                currentPosID = _enemyPosOverride[i];

            Vector3 nextPosition = new Vector3(battle_positionCSV.GetFloatValue(currentPosID, "X_POSITION"),
                                                                     0,
                                                                     battle_positionCSV.GetFloatValue(currentPosID, "Z_POSITION"));            


            _EnemyPosIdList.Add(currentPosID);
            newBattleInfoEnemyPosition.Open(miniPortraitTexture, i, nextPosition, currentHero.nReinforceCount);
            _battleInfoEnemyHeroPositionList.Add(newBattleInfoEnemyPosition);
        }
        Vector3 cameraPos = Camera.main.transform.position;
        // Sorts the markers from farthest to nearest to the main camera, so the nearest marker
        // gets the highest depth index.
        _battleInfoEnemyHeroPositionList.Sort((BattleInfoEnemyPosition a, BattleInfoEnemyPosition b) =>
            {
                return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
            }
        );

        for (int i = 0; i < _battleInfoEnemyHeroPositionList.Count; i++)
        {
            _battleInfoEnemyHeroPositionList[i].SetDepth(i);
        }
    }

    /// <summary>
    /// Rebuilds the local hero markers for a formation. It first records all 10 slot position ids
    /// in _HeroPosIdList, whatever the hero count, and then places up to 10 heroes of the current
    /// deck on the first slots.
    /// </summary>
    void SetFormationIndex(int formationIndex)
    {
        _currentFormationIndex = formationIndex;

        for (int i = 0; i < _battleInfoHeroPositionList.Count; i++)
        {
            NGUITools.Destroy(_battleInfoHeroPositionList[i].gameObject);
        }
        _battleInfoHeroPositionList.Clear();

        CSVData battle_formationCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData battle_positionCSV = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");

        List<Vector3> pos = new List<Vector3>();
        _HeroPosIdList.Clear();
        for (int i = 0; i < 10; ++i)
        {
            // This is the mirror of the enemy builder: the home side reads Unit columns and the
            // away side reads Enemy columns.
            string UnitsPos = _isHomePostion ? "Unit{0}_pos" : "Enemy{0}_pos";
            int currentPosID = battle_formationCSV.GetIntValue(_currentFormationIndex, string.Format(UnitsPos, i));

            Vector3 nextPosition = new Vector3(battle_positionCSV.GetFloatValue(currentPosID, "X_POSITION"),
             0,
             battle_positionCSV.GetFloatValue(currentPosID, "Z_POSITION"));

            _HeroPosIdList.Add(currentPosID);
            pos.Add(nextPosition);
        }

        List<long> heroSrlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> selectedHeroList = new List<Hero>();
        for(int i=0; i < heroSrlList.Count; i++)
        {
            if(heroSrlList[i] != 0)
                selectedHeroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(heroSrlList[i]));
        }
        int heroCount = selectedHeroList.Count;

        if (10 < heroCount)
            heroCount = 10;

        List<BattleInfoHeroPosition> localBattleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
        for (int i = 0; i < heroCount; i++)
        {
            Texture2D miniPortraitTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", selectedHeroList[i].FixedData.MiniPortraitFile);
            BattleInfoHeroPosition newBattleInfoHeroPosition = NGUITools.AddChild(_battleInfoHeroPositionPanel.gameObject,
                _battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
            // Each new marker is placed far outside the view before Open positions it at pos[i].
            newBattleInfoHeroPosition.transform.localPosition = new Vector3(10000, 10000, 0);
            newBattleInfoHeroPosition.Open(miniPortraitTexture, i, pos[i], selectedHeroList[i].LiquidData.EnchantCount, false);
            _battleInfoHeroPositionList.Add(newBattleInfoHeroPosition);
            localBattleInfoHeroPositionList.Add(newBattleInfoHeroPosition);
        }

        Vector3 cameraPos = Camera.main.transform.position;
        // Only the markers made in this rebuild are sorted by camera distance. The farthest gets
        // depth 0 and the nearest gets the top index.
        localBattleInfoHeroPositionList.Sort((BattleInfoHeroPosition a, BattleInfoHeroPosition b) =>
        {
            return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));
        }
        );

        for (int i = 0; i < localBattleInfoHeroPositionList.Count; i++)
        {
            localBattleInfoHeroPositionList[i].SetDepth(i);
        }
    }

    public void StartBattleCount(int count)
    {
        // Starts the countdown label with the given count; nothing else in this window changes
        // state here.
        _TimeCountLabel.StartTimeCounter(count);

    }

    /// <summary>
    /// Encodes _currentFormationIndex, not the argument. This relies on SetFormationIndex having
    /// stored the new index earlier in the same delegate chain.
    /// </summary>
    private void SendFormationIndex(int n)
    {
        Debug.Log("send formationindex");

        OutPacket p = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyFormationNumberUpdate);
        p.Encode8((long)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        p.Encode4(_currentFormationIndex);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(p);
    }

    /// <summary>
    /// Called by HeroPositionChangeManager to switch whether both the position markers and the hero
    /// list accept selection.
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
