/*
 * Runs the PvP dual-control lobby screen, where both players pick a deck and formation and mark
 * themselves ready. Open wires the deck and formation pickers so that each choice first rebuilds
 * the local hero markers and then reports the change to the server. The public Enter/Update/Leave
 * enemy methods rebuild the opponent's list and markers from pvpUserData. Update pumps
 * DaulControlPacketManager every frame. _HeroPosIdList and _currentFormationIndex are inherited;
 * SetFormationIndex fills them before the send methods read them, so handler order matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoPvPDualControlWindow : BattleInfoWindow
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

    /// <summary>
    /// Markers for the player's own heroes; SetFormationIndex destroys and recreates them on each
    /// deck or formation change.
    /// </summary>
    private List<BattleInfoHeroPosition> _battleInfoHeroPositionList;
    /// <summary>
    /// Markers for the opponent's heroes; CreateBattleInfoEnemyPosition destroys and recreates
    /// them.
    /// </summary>
    private List<BattleInfoEnemyPosition> _battleInfoEnemyHeroPositionList;

    /// <summary>
    /// Gets the position-table id of each enemy marker appended by CreateBattleInfoEnemyPosition.
    /// </summary>
    protected List<int> _EnemyPosIdList;
    /// <summary>
    /// Last formation number used for the enemy markers, so UpdateEnemyDeck and
    /// UpdateEnemyFormation can rebuild with it; -1 until the first enemy build.
    /// </summary>
    private int _enemyFormationIndex = -1;
    /// <summary>
    /// Non-null only during UpdateEnemyFormation; it replaces the formation-table position for each
    /// enemy index it covers.
    /// </summary>
    private List<int> _enemyPosOverride;
    /// <summary>
    /// True unless the player's group is CUG_ENEMY. It picks which formation columns each side
    /// reads, so both players see their own team on their actual side of the field.
    /// </summary>
    private bool _isHomePostion = true;

    public BattleInfoPvPDualControlWindow()
    {
    }

    /// <summary>
    /// Unity calls this every frame, so lobby packets are handled only while this window is active.
    /// </summary>
    public void Update()
    {
        ClassSingleton<DaulControlPacketManager>.Instance.HandlePacket();
    }

    public override void Open()
    {
        base.Open();  

        // Research costs 20 food per lord level, e.g. level 15 costs 300. The label turns the
        // negative colour when food is short.
        int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if(this._researchCostLabel!=null )
        {
            if(researchCost <= ClassSingleton<LordManager>.Instance.Food)
            {
                this._researchCostLabel.color = Color.white;
            }
            else
            {
                this._researchCostLabel.color = Constants.NEGATIVE_COLOR;
            }
        }

        _playerNameLabel.text = string.Format("Lv.{0}  {1} {2} / {3}",
            ClassSingleton<LordManager>.Instance.Level,
            ClassSingleton<LordManager>.Instance.Name,
            Constants.GetFameName(ClassSingleton<LordManager>.Instance.Fame),
            Constants.GetRankName(ClassSingleton<LordManager>.Instance.Rank));
        
        // Assigning with = drops any handlers left from an earlier Open. The += order matters:
        // SetDeckIndex must update CurrentSelectDeckIndex before SendChangeDeckIndex reads it.
        _deckSelectList.FuncSetDeckIndex = new SetDeckIndex(this.SetDeckIndex);
        _deckSelectList.FuncSetDeckIndex += new SetDeckIndex(this.SendChangeDeckIndex);

        // SendFormationIndex ignores its argument and sends _currentFormationIndex, so
        // SetFormationIndex has to run first.
        _formationSelectList.FuncSetFormationIndex = new SetFormationIndex(this.SetFormationIndex);
        _formationSelectList.FuncSetFormationIndex += new SetFormationIndex(this.SendFormationIndex);

        _battleInfoHeroPositionList = new List<BattleInfoHeroPosition>();
        _battleInfoEnemyHeroPositionList = new List<BattleInfoEnemyPosition>();

        // A hero drag or swap rebuilds the markers and then sends the new position ids that
        // SetFormationIndex has just put into _HeroPosIdList.
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex = new SetDeckIndex(this.SetDeckIndex);
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncSetDeckIndex += new SetDeckIndex(this.SendFormationUpdate);
        ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable = new ToggleSelectable(this.ToggleSelectable);
        if(GSingleton<UserManager>.UniqueInstance.GetPlayerUserGroup() == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
        {
            _isHomePostion = false;
        }
        Debug.Log("Home team :" + _isHomePostion);
        // Builds deck 0 and its markers directly, without sending a deck update.
        SetDeckIndex(0);

        _EnemyPosIdList = new List<int>();
        NGUITools.SetActive(_readyButton.gameObject, true);
        NGUITools.SetActive(_cancelReadyButton.gameObject, false);
        // Restarts the start-alert countdown for the new session.
        _startAlertLabel.StartTimer(10f, 5f);
      
        // Registers the back handler under this object's name so the option manager can route the
        // back button here.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(new ProcessingBackBtn(base.ClickBackBtn), gameObject.name);
        // Asks the server for the opponent's data for this lobby serial; enemy labels and markers
        // are filled in when that data reaches the Enemy methods.
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_RequestOtherUserData);
        packet.Encode8((long)(int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }

    public override void Close()
    {
        base.Close();

        // Clears the refresh callback that ClickResearchBtn may have set, so UpdateSearchBtn is
        // not called after the window is closed.
        Singleton<UIController>.Instance.TargetRefreshUI = null;
    }

    public override void ClickBackBtn()
    {
        // Unregisters the back handler first so a second press is not routed here while the
        // give-up is in progress.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(base.ClickBackBtn));
        BattleMapPreLoader battleMapPreLoader = FindObjectOfType<BattleMapPreLoader>();
        // Resets the opponent's heroes and deck so stale data is not shown in a later lobby.
        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager();
        GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck();
        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyGiveUp);
        outPacket.Encode8((long)(int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // The loading popup opens only if SendPacket reports that the packet went out.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
    }

    public override void ClickBattleStartBtn()
    {
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyReadyToStart);
        packet.Encode8((long)(int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // A ready flag of 1 marks this player ready; ClickBattleReadyCancelBtn sends 0 with the
        // same packet.
        packet.Encode1(1);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);

        // Swaps the ready button for the cancel button; the cancel handler swaps them back.
        NGUITools.SetActive(_readyButton.gameObject, false);
        NGUITools.SetActive(_cancelReadyButton.gameObject, true);
    }

    public void ClickBattleReadyCancelBtn()
    {
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyReadyToStart);
        packet.Encode8((long)(int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        packet.Encode1(0);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
        NGUITools.SetActive(_readyButton.gameObject, true);
        NGUITools.SetActive(_cancelReadyButton.gameObject, false);
        // Cancelling restarts the start alert with the same timing Open uses.
        _startAlertLabel.StartTimer(10f, 5f);
    }

    public void UpdateEnemy()
    {
        // Redraws the opponent with formation 1, the default of SetEnemyDeck.
        SetEnemyDeck();
    }

    public void LeaveEnemy()
    {
        // Same rebuild as UpdateEnemy: the opponent view is redrawn from whatever pvpUserData now
        // holds.
        SetEnemyDeck();
    }

    public void EnterEnemy()
    {
        var pvpUserData = GSingleton<UserManager>.UniqueInstance.pvpUserData;
        _enemyNameLabel.text = string.Format("Lv.{0}  {1} {2} / {3}",
            pvpUserData.PVPUserInfo.Level,
            pvpUserData.PVPUserInfo.StrGameName,
            Constants.GetFameName(pvpUserData.PVPUserInfo.Fame),
            Constants.GetRankName(pvpUserData.PVPUserInfo.RankPoint));

        // SetEnemyDeck also rewrites the name label, but only when the text differs.
        SetEnemyDeck();
        return;
    }

    public void UpdateEnemyDeck(int deckNum, List<long> HeroSrlList)
    {
        var pvpUserData = GSingleton<UserManager>.UniqueInstance.pvpUserData;
        // Looks up the deck by the deckNum argument rather than by PVPDeck.DeckNum. Only serials
        // found in dictHero are kept, so empty or unknown slots drop out and later heroes shift
        // forward.
        CDeck cDeck = pvpUserData.PVPDeckManager.rgDeck[deckNum];
        List<CHero> enemyList = new List<CHero>();
        for (int i = 0; i < (int)cDeck.nrgHeroSrl.Length; i++)
        {
            if (pvpUserData.PVPHeroManager.dictHero.ContainsKey(cDeck.nrgHeroSrl[i]))
            {
                enemyList.Add(pvpUserData.PVPHeroManager.dictHero[cDeck.nrgHeroSrl[i]]);
            }
        }
        _battleInfoEnemyList.SetData(enemyList, -1);
        // Keeps the formation used by the last enemy build, so only the hero set changes.
        CreateBattleInfoEnemyPosition(enemyList, _enemyFormationIndex);
    }

    /// <summary>
    /// This rebuilds the enemy view from the deck chosen by PVPDeck.DeckNum, at the positions sent.
    /// </summary>
    public void UpdateEnemyFormation(List<int> PosList)
    {
        // The override is set just for this one rebuild and cleared straight after, so later
        // rebuilds go back to formation-table positions.
        var pvpUserData = GSingleton<UserManager>.UniqueInstance.pvpUserData;
        CDeck cDeck = pvpUserData.PVPDeckManager.rgDeck[(int)pvpUserData.PVPDeck.DeckNum];
        List<CHero> enemyList = new List<CHero>();
        for (int i = 0; i < (int)cDeck.nrgHeroSrl.Length; i++)
        {
            if (pvpUserData.PVPHeroManager.dictHero.ContainsKey(cDeck.nrgHeroSrl[i]))
            {
                enemyList.Add(pvpUserData.PVPHeroManager.dictHero[cDeck.nrgHeroSrl[i]]);
            }
        }

        _battleInfoEnemyList.SetData(enemyList, -1);
        _enemyPosOverride = PosList;
        CreateBattleInfoEnemyPosition(enemyList, _enemyFormationIndex);
        _enemyPosOverride = null;
    }

    public void ClickResearchBtn()
    {
        // Same cost rule as Open: level × 20 food, checked again at click time.
        int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            var pvpUserData = GSingleton<UserManager>.UniqueInstance.pvpUserData;
            // Clears the previous opponent before asking for a random match target.
            pvpUserData.PVPHeroManager = new CHeroManager();
            pvpUserData.PVPDeck = new CDeck();
            NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetRandomPVPMatchTarget);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
                BattleMapPreLoader battleMapPreLoader = FindObjectOfType<BattleMapPreLoader>();
                if (battleMapPreLoader != null)
                {
                    // The preloader is destroyed only after the request was sent.
                    Destroy(battleMapPreLoader.gameObject);
                }
            }
        }
        else
        {
            BuyResourceRaram raram = new BuyResourceRaram();
            // Asks to buy only the shortfall, e.g. a cost of 300 with 120 food gives an amount of
            // 180.
            raram.Amount = researchCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
            raram.ResourceType = 1;
            // After a successful purchase, ClickResearchBtn runs again and repeats the food check.
            raram._delOK = new PacketHandler.OnBuyResourceWithCustomAction(this.ClickResearchBtn);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, raram);
            Singleton<UIController>.Instance.TargetRefreshUI = null;
            // The first assignment clears any earlier callback; UIController then calls
            // UpdateSearchBtn to recolour the cost label.
            Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(this.UpdateSearchBtn);
        }
    }

    public void UpdateSearchBtn()
    {
        // Recomputes the cost from the current level, then sets both the colour and the
        // comma-formatted text.
        int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if (researchCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            this._researchCostLabel.color = Color.white;
        }
        else
        {
            this._researchCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        this._researchCostLabel.text = Constants.ConvertCommaNnumber(researchCost);
    }

    private void SetDeckIndex(int deckIndex)
    {
        // Setting the index changes what CurrentSelectDeck returns, and both this method and
        // SendChangeDeckIndex rely on that.
        ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;
        List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> list = new List<Hero>();
        for (int i = 0; i < currentSelectDeck.Count; i++)
        {
            // A serial of 0 marks an empty slot and is skipped, so the list holds only filled
            // slots in order.
            if (currentSelectDeck[i] != (long)0)
            {
                list.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
            }
        }
        _battleInfoHeroList.SetData(list, -1);
        // Keeps the current formation but rebuilds the markers for the new hero set.
        SetFormationIndex(this._currentFormationIndex);
    }

    private void SendChangeDeckIndex(int deckIndex)
    {
        List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> list = new List<Hero>();
        for (int i = 0; i < currentSelectDeck.Count; i++)
        {
            if (currentSelectDeck[i] != (long)0)
            {
                list.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
            }
        }

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyDeckUpdate);
        outPacket.Encode8((long)(int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // Packet layout: lobby serial (8 bytes), deck index (1 byte), then ten hero serials (8
        // bytes each).
        outPacket.Encode1((byte)ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex);
        // Pads to exactly ten slots with 0; a deck of 7 heroes sends 7 serials and three zeros,
        // and anything past ten is dropped.
        long[] Deck = new long[10];
        for (int i = 0; i < 10; i++)
        {
            if (list.Count > i)
                Deck[i] = list[i].FixedData.Srl;
            else
                Deck[i] = 0;
        }
        for (int i = 0; i < 10; i++)
        {
            outPacket.Encode8(Deck[i]);
        }
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
    }

    private void SendFormationUpdate(int deckIndex)
    {
        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyFormationUpdate);
        outPacket.Encode8(GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // Sends twelve 2-byte position ids. After SetFormationIndex, _HeroPosIdList holds ten ids,
        // so the last two slots are sent as 0.
        short[] formationPosList = new short[12];
        for (int i = 0; i < 12; i++)
        {
            if (_HeroPosIdList.Count > i)
                formationPosList[i] = (short)_HeroPosIdList[i];
            else
                formationPosList[i] = 0;
        }
        for (int i = 0; i < 12; i++)
        {
            outPacket.Encode2(formationPosList[i]);
        }
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
    }

    /// <summary>
    /// The default of 1 is the formation used when UpdateEnemy, LeaveEnemy and EnterEnemy rebuild
    /// the opponent view.
    /// </summary>
    public void SetEnemyDeck(int formationNum = 1)
    {
        var pvpUserData = GSingleton<UserManager>.UniqueInstance.pvpUserData;
        // The deck is chosen by PVPDeck.DeckNum, and only heroes found in dictHero are shown.
        CDeck cDeck = pvpUserData.PVPDeckManager.rgDeck[(int)pvpUserData.PVPDeck.DeckNum];
        List<CHero> enemyList = new List<CHero>();
        for (int i = 0; i < (int)cDeck.nrgHeroSrl.Length; i++)
        {
            if (pvpUserData.PVPHeroManager.dictHero.ContainsKey(cDeck.nrgHeroSrl[i]))
            {
                enemyList.Add(pvpUserData.PVPHeroManager.dictHero[cDeck.nrgHeroSrl[i]]);
            }
        }


        string newName = string.Format("Lv.{0}  {1} {2} / {3}",
                pvpUserData.PVPUserInfo.Level,
                pvpUserData.PVPUserInfo.StrGameName,
                Constants.GetFameName(pvpUserData.PVPUserInfo.Fame),
                Constants.GetRankName(pvpUserData.PVPUserInfo.RankPoint));

        // The label is written only when the text changes.
        if (_enemyNameLabel.text != newName)
        {
            _enemyNameLabel.text = newName;
        }
        _battleInfoEnemyList.SetData(enemyList, -1);
        CreateBattleInfoEnemyPosition(enemyList, formationNum);
    }

    private void CreateBattleInfoEnemyPosition(List<CHero> enemyList, int formationNum = 1)
    {
        Debug.Log("set deck"+enemyList.Count);
        // Records the formation so UpdateEnemyDeck and UpdateEnemyFormation can rebuild with the
        // same one.
        _enemyFormationIndex = formationNum;
        int num = enemyList.Count;
        for (int i = 0; i < this._battleInfoEnemyHeroPositionList.Count; i++)
        {
            NGUITools.Destroy(this._battleInfoEnemyHeroPositionList[i].gameObject);
        }
        this._battleInfoEnemyHeroPositionList.Clear();
        // At most ten markers are placed, one for each formation slot Enemy0..Enemy9 or
        // Unit0..Unit9.
        if (10 < num)
        {
            num = 10;
        }
        CSVData dATA_character_unit = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData dATA_battle_formation = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData dATA_battle_position = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
        for (int j = 0; j < num; j++)
        {
            CHero charactor = enemyList[j];
            string stringValue = dATA_character_unit.GetStringValue(charactor.ID, "PORTRAIT");
            Texture2D asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", stringValue);
            BattleInfoEnemyPosition battleInfoEnemyPosition = NGUITools.AddChild(this._battleInfoEnemyPositionPanel.gameObject, this._battleInfoEnemyPositionPrefab).gameObject.GetComponent<BattleInfoEnemyPosition>();
            // The opponent reads the columns the player does not use: a home player sees the enemy
            // on the Enemy columns, an away player sees it on the Unit columns.
            string formationStr = _isHomePostion ? "Enemy{0}_pos" : "Unit{0}_pos";
            // Slot j's position id comes from the formation row; UpdateEnemyFormation's list
            // replaces it for each index the list covers.
            int formationIdx = dATA_battle_formation.GetIntValue(formationNum, string.Format(formationStr, j));
            if (_enemyPosOverride != null && j < _enemyPosOverride.Count)
                formationIdx = _enemyPosOverride[j];
            // The world position is the X/Z of that id in the position table, with Y fixed at 0.
            Vector3 vector = new Vector3(dATA_battle_position.GetFloatValue(formationIdx, "X_POSITION"), 0f, dATA_battle_position.GetFloatValue(formationIdx, "Z_POSITION"));
            _EnemyPosIdList.Add(formationIdx);
            battleInfoEnemyPosition.Open(asset, j, vector, charactor.nReinforceCount);
            this._battleInfoEnemyHeroPositionList.Add(battleInfoEnemyPosition);
        }
        Vector3 cameraPos = Camera.main.transform.position;
        // Sorts farthest from the camera first, so index 0 is the farthest. For distances 5, 12
        // and 8 the order is 12, 8, 5, giving depths 0, 1 and 2.
        this._battleInfoEnemyHeroPositionList.Sort((BattleInfoEnemyPosition a, BattleInfoEnemyPosition b) => Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord)));
        for (int k = 0; k < this._battleInfoEnemyHeroPositionList.Count; k++)
        {
            this._battleInfoEnemyHeroPositionList[k].SetDepth(k);
        }
    }

    private void SetFormationIndex(int formationIndex)
    {
        // Stored first, so SendFormationIndex, run after this through the same delegate, sends the
        // new value.
        this._currentFormationIndex = formationIndex;

        for (int i = 0; i < this._battleInfoHeroPositionList.Count; i++)
        {
            NGUITools.Destroy(this._battleInfoHeroPositionList[i].gameObject);
        }
        this._battleInfoHeroPositionList.Clear();

        Constant.COMBAT_UNIT_GROUP home_team = GSingleton<UserManager>.UniqueInstance.GetPlayerUserGroup();

        CSVData dATA_battle_formation = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
        CSVData dATA_battle_position = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
        List<Vector3> vecList = new List<Vector3>();

        // Refilled with exactly ten ids below; SendFormationUpdate reads this list.
        _HeroPosIdList.Clear();

        for (int j = 0; j < 10; j++)
        {
            // Home players read the Unit columns and away players the Enemy columns, the mirror of
            // the enemy build.
            string unitposStr =_isHomePostion? "Unit{0}_pos": "Enemy{0}_pos";
            int unitpos = dATA_battle_formation.GetIntValue(this._currentFormationIndex, string.Format(unitposStr, j));
            Vector3 vector = new Vector3(dATA_battle_position.GetFloatValue(unitpos, "X_POSITION"), 0f, dATA_battle_position
                .GetFloatValue(unitpos, "Z_POSITION"));
            _HeroPosIdList.Add(unitpos);
            vecList.Add(vector);
        }

        List<long> currentSelectDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        List<Hero> list = new List<Hero>();
        for (int i = 0; i < currentSelectDeck.Count; i++)
        {
            if (currentSelectDeck[i] != (long)0)
            {
                list.Add(ClassSingleton<HeroManager>.Instance.GetHero(currentSelectDeck[i]));
            }
        }
        // Markers go only to filled slots and to at most ten heroes; hero j takes formation slot
        // j.
        int num = list.Count;
        if (10 < num)
        {
            num = 10;
        }
        List<BattleInfoHeroPosition> list2 = new List<BattleInfoHeroPosition>();
        for (int j = 0; j < num; j++)
        {
            Texture2D asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", list[j].FixedData.MiniPortraitFile);
            BattleInfoHeroPosition battleInfoHeroPosition = NGUITools.AddChild(this._battleInfoHeroPositionPanel.gameObject, this._battleInfoHeroPositionPrefab).gameObject.GetComponent<BattleInfoHeroPosition>();
            // Each new marker starts at a far-off local position before Open gets its coordinate.
            battleInfoHeroPosition.transform.localPosition = new Vector3(10000f, 10000f, 0f);
            battleInfoHeroPosition.Open(asset, j, vecList[j], list[j].LiquidData.EnchantCount, false);
            this._battleInfoHeroPositionList.Add(battleInfoHeroPosition);
            list2.Add(battleInfoHeroPosition);
        }
        Vector3 vector2 = Camera.main.transform.position;
        // Same far-to-near depth order as the enemy markers, so nearer portraits get the higher
        // depth values.
        list2.Sort((BattleInfoHeroPosition a, BattleInfoHeroPosition b) => Vector3.Distance(vector2, b.Coord).CompareTo(Vector3.Distance(vector2, a.Coord)));
        for (int k = 0; k < list2.Count; k++)
        {
            list2[k].SetDepth(k);
        }
    }

    public void StartBattleCount(int count)
    {
        // Starts the pre-battle countdown from the count passed in.
        this._TimeCountLabel.StartTimeCounter(count);
    }

    void SendFormationIndex( int n )
    {
        Debug.Log("send formationindex");
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ControlLobbyFormationNumberUpdate);
        packet.Encode8((long)(int) GSingleton<UserManager>.UniqueInstance.nLobbySrl);
        // Sends the stored index, not n; the two agree only because SetFormationIndex runs earlier
        // in the same delegate.
        packet.Encode4(this._currentFormationIndex);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }

    /// <summary>
    /// Turns selection on or off for every own-hero marker and for the hero list together, so both
    /// stay in step during a position change.
    /// </summary>
    private void ToggleSelectable(bool flag)
    {
        for (int i = 0; i < this._battleInfoHeroPositionList.Count; i++)
        {
            this._battleInfoHeroPositionList[i].ToggleSelectable(flag);
        }
        this._battleInfoHeroList.ToggleSelectable(flag);
    }

}
