/*
 * Drives the main in-game HUD: it shows the lord's resources, level, experience, fame, rank and
 * builder count, keeps badges for friends, mail and new buildings, and manages the progress bars
 * and icons that belong to buildings. Start blocks input and hides the base UI. Update then waits
 * until the building manager reports it is initialised, fills the gauges once, shows the UI and
 * lifts the input block three seconds later. LordManager gets UpdateResource as a callback in
 * Start, so it can redraw the gauges, harvest icon states and any pending TargetRefreshUI
 * callback. Bars and icons live in two dictionaries keyed by building serial, one entry per
 * serial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class BasicUI : LimitedSingleton<BasicUI>
{
    /// <summary>
    /// Root whose child panels and buttons VisibleBaseUI switches on and off.
    /// </summary>
    public UIPanel _BaseUI;
    public UILabel _UserName;

    /// <summary>
    /// Deactivated in Start.
    /// </summary>
    public GameObject _objectUserLevelCheat;
    public UILabel _UserLevel;

    public UILabel _UserFame;
    /// <summary>
    /// Its collider is disabled in Start, so it takes no clicks until something enables it again.
    /// </summary>
    public BoxCollider _objectHeroLevelCheat;
    public UILabel _UserRank;
    public UILabel _VictoryPoint;
    public UILabel _RankPoint;
    public UIWidget _BuildingFeaturePanel;
    public UIWidget _BuildingInfoPanel;


    public UISprite _OperationBar;
    public UISprite _HarvestIcon;
    public UISprite _MakingIcon;
    public UISprite _NoticeIcon;
    /// <summary>
    /// Operation bars keyed by building serial. The map is created in Start, so any Add, Remove or
    /// Get call before Start would hit a null map.
    /// </summary>
    public Dictionary<long, UIProgressBar> _mapBar;
    /// <summary>
    /// Every icon kind (harvest, making, simple, notice) shares this one map, so a building shows
    /// at most one icon. AddHarvestIcon keeps an existing entry; the other Add methods replace it.
    /// </summary>
    public Dictionary<long, UISprite> _mapIcon;
    

    public GameObject _objUserPhoto;
    public UITexture _UserPhoto;

    public UISprite _CrownSprite;
    public bool IsLevelPopUpShow { get; set; }

    
    public UILabel _BuilderCountLabel;
    [SerializeField]
    public GaugeBarExp _ExpBar = null;
    [SerializeField]
    public GaugeBarNGUI _FoodBar = null;
    [SerializeField]
    public GaugeBarNGUI _GoldBar = null; 
    [SerializeField]
    public GaugeBarNGUI _ManaStoneBar = null;
    [SerializeField]
    public GaugeBarNGUI _GemUI = null;
    [SerializeField]
    public UILabel _FightMoneyUI = null;
    [SerializeField]
    public BattleKeyTimer _battleKeyTimer = null;
    [SerializeField]
    private GameObject _disablePanel;
    [SerializeField]
    private NoticeTextBox _noticeTextBox;
    [SerializeField]
    private RiseText _riseText;
    [SerializeField]
    private UIPanel _IconPanel;
    [SerializeField]
    private UIPanel _BarPanel;
    [SerializeField]
    private UILabel _newBuildingCount;
    [SerializeField]
    private UILabel _ShieldTime;
    [SerializeField]
    private GameObject _tutorialPanel;

    [SerializeField]
    private ChallengeButton _achievementBtn;
    

    /// <summary>
    /// Capacity totals computed by SetMaxValues and used as gauge maxima; they stay zero until that
    /// method runs.
    /// </summary>
    private long _MaxFood;
    private long _MaxGold;
    private long _MaxManaStone;
    /// <summary>
    /// Guards the one-time setup in Update; once true, that block never runs again for this
    /// instance.
    /// </summary>
    public bool _init = false;
    /// <summary>
    /// One-shot callback: UpdateResource calls it and clears it, but only when the delegate's
    /// Target is non-null, so a static method assigned here is never called or cleared.
    /// </summary>
    public RefreshUI TargetRefreshUI;
    
    public GameObject objReceivedCount;
    public UILabel labelReceivedCount;

    public GameObject objMailReceivedCount;
    public UILabel labelMailReceivedCount;
    public UILabel labelCommuterDay;

    

    public delegate void RefreshUI();

    public UserEventController userEventController;

    /// <summary>
    /// Order matters here: the maps must exist before any Add call, and input stays blocked with
    /// the base UI hidden until Update finishes its one-time setup.
    /// </summary>
    void Start()
    {
        _mapBar = new Dictionary<long, UIProgressBar>();
        _mapIcon = new Dictionary<long, UISprite>();

        // Shows _tutorialPanel, which BlockInput uses as the input blocker; UnblockInput hides it
        // again later.
        BlockInput(true);

        // Lets LordManager refresh this HUD by calling UpdateResource.
        ClassSingleton<LordManager>.Instance.FuncReflashResourceUI = UpdateResource;
        // Stays hidden until ShowNewBuildingCount finds a positive count.
        NGUITools.SetActive(_newBuildingCount.gameObject, false);
        
		IsLevelPopUpShow = false;

        VisibleBaseUI(false);

        _objUserPhoto.SetActive(true);

        SetUserPhoto();

        SetTimerEvent();

        _objectHeroLevelCheat.enabled = false;
        NGUITools.SetActive(_objectUserLevelCheat, false);
    }



    /// <summary>
    /// Hides the label when nShopID is 0. Otherwise it fills string table entry 755 with the
    /// remaining days and appends elapsed/total; for example, 3 days remaining of 30 appends
    /// "(27/30)".
    /// </summary>
    public void SetCommuterDay()
    {
        if (GSingleton<UserManager>.UniqueInstance.commuterManager.nShopID == 0)
        {
            NGUITools.SetActive(labelCommuterDay.gameObject,false);
        }
        else
        {
            NGUITools.SetActive(labelCommuterDay.gameObject, true);

            var text_id = GSingleton<StringTable>.UniqueInstance.GetString(755, false);

            var remain_day = GSingleton<UserManager>.UniqueInstance.commuterManager.btRemainDay;
            var total_day = GSingleton<UserManager>.UniqueInstance.commuterManager.btTotalDay;

            var word = new System.Text.StringBuilder(string.Format(text_id, remain_day));

            word.Append("(");
            word.Append( total_day - remain_day);
            word.Append("/");
            word.Append(total_day);
            word.Append(")");

            labelCommuterDay.text = word.ToString();
        }
    }

    public void SetTimerEvent()
    {
        userEventController.Init();
    }

	/// <summary>
	/// Replaces the photo only when a Facebook login is active and a user texture has loaded;
	/// otherwise the current texture stays.
	/// </summary>
	public void SetUserPhoto()
	{

		if (Facebook.Unity.FB.IsLoggedIn && (MonoSingleton<FacebookController>.UniqueInstance.UserTexture != null))
		{
			_UserPhoto.mainTexture = MonoSingleton<FacebookController>.UniqueInstance.UserTexture;
		}
	}


    /// <summary>
    /// The badge counts pending gifts plus incoming friend requests. For example, 2 gifts and 1
    /// request show 3; a total of 0 hides the badge.
    /// </summary>
    public void RefreshFriendReceivedCount()
    {
        CFriendManager friendMgr = GSingleton<UserManager>.UniqueInstance.FriendManager;
        int counter = friendMgr.GetSendGiftList().Count;

        CAddFriendRequestManager addFriendReqMgr = GSingleton<UserManager>.UniqueInstance.FriendReceiveRequestManager;
        counter += addFriendReqMgr.GetCount();

        if (counter == 0)
        {
            NGUITools.SetActive(objReceivedCount, false);
        }
        else
        {
            NGUITools.SetActive(objReceivedCount, true);
            labelReceivedCount.text = counter.ToString();
        }
    }


    /// <summary>
    /// Same badge logic as the friend counter, using the mail manager's count alone.
    /// </summary>
    public void RefreshMailRecvCount()
    {
        CMailManager MailMgr = GSingleton<UserManager>.UniqueInstance.MailManager;
        int counter = MailMgr.GetCount();

        if (counter == 0)
        {
            NGUITools.SetActive(objMailReceivedCount.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(objMailReceivedCount.gameObject, true);
            labelMailReceivedCount.text = counter.ToString();
        }
    }

    /// <summary>
    /// Polls every frame until the building manager is initialised, then runs the setup once; after
    /// _init is true the method does nothing.
    /// </summary>
    public void Update()
    {
        if (!_init && ClassSingleton<BuildingManger>.Instance._IsInit)
        {
            // Must run first so the gauge calls below get the real maxima instead of zero.
            SetMaxValues();
            // These calls pass immediate as true; UpdateResource repeats the same calls with
            // false.
            SetGaugeBarValue(1, ClassSingleton<LordManager>.Instance.Food, true);
            SetGaugeBarValue(2, ClassSingleton<LordManager>.Instance.Gold, true);
            SetGaugeBarValue(3, ClassSingleton<LordManager>.Instance.ManaStone, true);
            ShowNewBuildingCount();

            // Converts the stored shield end time into seconds left by the local clock; for
            // example, an end time 90 seconds ahead passes 90.
            if (GSingleton<UserManager>.UniqueInstance.UserInfo.ShieldTime > 0)
            {
                LimitedSingleton<BasicUI>.Instance.SetShiledTime((float)(GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime - DateTime.Now).TotalSeconds);
            }

            // Also fires any pending TargetRefreshUI and refreshes the achievement button before
            // the UI becomes visible.
            UpdateResource();
            VisibleBaseUI(true);

            // Input stays blocked for another three seconds after the UI appears.
            StartCoroutine(UnblockInput());
            LimitedSingleton<BasicUI>.Instance.SetUserName(ClassSingleton<LordManager>.Instance.Name);

            _UserFame.stringId = Constants.GetFameNameString(ClassSingleton<LordManager>.Instance.Fame);
            _UserRank.stringId = Constants.GetRankNameID(ClassSingleton<LordManager>.Instance.Rank);
            _init = true;

            RefreshFriendReceivedCount();
            UpdateAchieveButton();
        }
    }

    /// <summary>
    /// Clears the building manager's init flag, so a later BasicUI instance waits in Update for the
    /// buildings to load again instead of setting up at once.
    /// </summary>
    protected override void OnDestroy()
    {
        ClassSingleton<BuildingManger>.Instance._IsInit = false;
        base.OnDestroy();
    }

    IEnumerator UnblockInput()
    {
        yield return new WaitForSeconds (3);
        BlockInput(false);
    }

    public void BlockInput(bool active)
    {
        NGUITools.SetActive(_tutorialPanel, active);
    }

    /// <summary>
    /// Ignores a second bar for the same serial. After adding, all bars are sorted by local y,
    /// highest first, and given depths 0, 1, 2 and so on. A bar lower on screen therefore draws
    /// above higher ones, and every child widget takes its bar's depth.
    /// </summary>
    public void AddOperationBar(BuildingObject target)
    {
        if (_mapBar.ContainsKey(target._fixedData.Srl))
        {
            return;
        }

        // AddChild instantiates a copy of the template under the bar panel.
        GameObject go = NGUITools.AddChild(_BarPanel.gameObject, _OperationBar.gameObject);
        go.GetComponent<OperationBar>().Init(target);
        _mapBar.Add(target._fixedData.Srl, go.GetComponent<UIProgressBar>());

        List<UIProgressBar> targetList = new List<UIProgressBar>();

        targetList.InsertRange(0, _mapBar.Values);
        targetList.Sort(SortByHeight);

        int index = 0;

        foreach (UIProgressBar bar in targetList)
        {
            bar.GetComponent<UISprite>().depth = index;
            foreach (UIWidget item in bar.GetComponentsInChildren<UIWidget>(true))
            {
                item.depth = index;
            }
            ++index;
        }
    }

    /// <summary>
    /// Skips the building if it already has any icon in the shared map or its structure is
    /// upgrading. GetStruct must find the serial, because its result is used without a null check.
    /// </summary>
    public void AddHarvestIcon(BuildingObject target)
    {
        if (_mapIcon.ContainsKey(target._fixedData.Srl))
        {
            // Already exist.
            return;
        }
        if (ClassSingleton<StructureManger>.Instance.GetStruct(target._fixedData.Srl).IsUpgrading)
        {
            return;
        }
        GameObject go = NGUITools.AddChild(_IconPanel.gameObject, _HarvestIcon.gameObject);
        go.GetComponent<HarvestIconNGUI>().Init(target);
        _mapIcon.Add(target._fixedData.Srl, go.GetComponent<UISprite>());

        SortIcons();
        // Sets the new icon's storage-full state straight away.
        UpdateResource();
    }

    /// <summary>
    /// Unknown serials are ignored. Unity destroys the object at the end of the frame, but the map
    /// entry goes now, so the serial can be reused at once.
    /// </summary>
    public void RemoveOperationBar(long srl)
    {
        if (!_mapBar.ContainsKey(srl))
        {
            return;
        }
        Destroy(_mapBar[srl].gameObject);
        _mapBar.Remove(srl);
    }

    public void RemoveIcon(long srl)
    {
        if (!_mapIcon.ContainsKey(srl))
        {
            return;
        }
        Destroy(_mapIcon[srl].gameObject);
        _mapIcon.Remove(srl);
    }

    /// <summary>
    /// Returns null when the building has no bar.
    /// </summary>
    public GameObject GetOperationBar(long srl)
    {
        if (!_mapBar.ContainsKey(srl))
        {
            return null;
        }
        return _mapBar[srl].gameObject;
    }

    /// <summary>
    /// Type 1 is food, 2 gold and 3 mana stone, each scaled by its cached maximum. Type 4 and any
    /// other value do nothing, and unassigned bars are skipped.
    /// </summary>
    public void SetGaugeBarValue(int Type, long value, bool immediate = false)
    {
        switch (Type)
        {
            case 1: 
                if (_FoodBar != null)
                {
                    _FoodBar.SetValue(value, _MaxFood, immediate);
                }                
                break;
            case 2: 
                if (_GoldBar != null)
                {
                    _GoldBar.SetValue(value, _MaxGold, immediate);
                }
                break;
            case 3:                 
                if (_ManaStoneBar != null)
                {
                    _ManaStoneBar.SetValue(value, _MaxManaStone, immediate);
                }
                break;
            case 4:
                break;
        }
    }

    public void UpdateResource()
    {
        SetGaugeBarValue(1, ClassSingleton<LordManager>.Instance.Food, false);
        SetGaugeBarValue(2, ClassSingleton<LordManager>.Instance.Gold, false);
        SetGaugeBarValue(3, ClassSingleton<LordManager>.Instance.ManaStone, false);
        // The gem gauge gets 0 as its maximum.
        _GemUI.SetValue(GSingleton<UserManager>.UniqueInstance.UserInfo.Gem, 0, false);
        _FightMoneyUI.text = GSingleton<UserManager>.UniqueInstance.UserInfo.FightMoney.ToString("N0");
        _battleKeyTimer.RefreshTimer();

        // Free builders equal the builder count minus the length of the upgrading list; for
        // example, 3 builders and 1 upgrade in progress show "2 / 3".
        int allbuilderCount = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_BUILDER).Count;
        int upgradingbuilderCount = ClassSingleton<StructureManger>.Instance.GetUpGradingList().Count;

        _BuilderCountLabel.text = string.Format("{0} / {1}", allbuilderCount - upgradingbuilderCount, allbuilderCount);
        _UserLevel.text = ClassSingleton<LordManager>.Instance.Level.ToString();

        // The experience bar shows progress within the current level. The previous level's
        // USER_EXP is subtracted from both the current exp and this level's USER_EXP. For example,
        // at level 3, with 100 at level 2, 250 at level 3 and exp 160, it shows 60 of 150. At
        // level 1 the base is 0.
        CSVData levelTable = ClassSingleton<CSVDataManager>.Instance.GetData("level");

        long pastLevelExp = 0;
        if (ClassSingleton<LordManager>.Instance.Level > 1)
        {
            pastLevelExp = levelTable.GetLongValue(ClassSingleton<LordManager>.Instance.Level -1, "USER_EXP");
        }
        _ExpBar.SetValue(ClassSingleton<LordManager>.Instance.Exp - pastLevelExp, 
            levelTable.GetLongValue(ClassSingleton<LordManager>.Instance.Level, "USER_EXP") - pastLevelExp, false);

        _VictoryPoint.text = ClassSingleton<LordManager>.Instance.Fame.ToString();
        _RankPoint.text = ClassSingleton<LordManager>.Instance.Rank.ToString();

        // Each farm, gold mine and TYPE_MANACHARGE structure that has an icon is told whether the
        // lord's stock is at or above the cap that SetMaxValues wrote into LordManager.
        List<Structure> list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_FARM);

        for (int i = 0; i < list.Count; ++i)
        {
            if (!_mapIcon.ContainsKey(list[i].FixedData.Srl))
            {
                continue;
            }
            _mapIcon[list[i].FixedData.Srl].GetComponent<HarvestIconNGUI>().SetResourceState(
                (ClassSingleton<LordManager>.Instance.Food >= ClassSingleton<LordManager>.Instance.MaxFood));
        }
        list.Clear();

        list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_GOLDMINE);

        for (int i = 0; i < list.Count; ++i)
        {
            if (!_mapIcon.ContainsKey(list[i].FixedData.Srl))
            {
                continue;
            }
            _mapIcon[list[i].FixedData.Srl].GetComponent<HarvestIconNGUI>().SetResourceState(
                (ClassSingleton<LordManager>.Instance.Gold >= ClassSingleton<LordManager>.Instance.MaxGold));
        }
        list.Clear();

        list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_MANACHARGE);

        for (int i = 0; i < list.Count; ++i)
        {
            if (!_mapIcon.ContainsKey(list[i].FixedData.Srl))
            {
                continue;
            }
            _mapIcon[list[i].FixedData.Srl].GetComponent<HarvestIconNGUI>().SetResourceState(
                (ClassSingleton<LordManager>.Instance.ManaStone >= ClassSingleton<LordManager>.Instance.MaxManaStone));
        }
        list.Clear();

        if (TargetRefreshUI != null && TargetRefreshUI.Target != null)
        {
            TargetRefreshUI();
            TargetRefreshUI = null;
        }

        // Every resource refresh also asks the building manager to check upgrades.
        ClassSingleton<BuildingManger>.Instance.CheckUpgradeBuilding();

        UpdateAchieveButton();
    }

    /// <summary>
    /// Switches both the UIPanel component and the object's active state, so the panel draws only
    /// when both are on.
    /// </summary>
    public void SetActiveDisablePanel(bool visible)
    {
        UIPanel uiPanel = _disablePanel.GetComponent<UIPanel>();
        if (uiPanel != null)
        {
            uiPanel.enabled = visible;
        }
        NGUITools.SetActive(_disablePanel, visible);
    }

    /// <summary>
    /// Enables or disables every UIPanel under the root that is active (the call without true skips
    /// inactive objects), and sets the active state of every button object, including inactive
    /// ones.
    /// </summary>
    public void VisibleBaseUI(bool visible)
    {
        UIPanel[] panelList = _BaseUI.GetComponentsInChildren<UIPanel>();
        if (panelList != null)
        {
            for (int i = 0; i < panelList.Length; i++)
            {
                panelList[i].enabled = visible;
            }
        }

        UIButton[] buttonList = _BaseUI.GetComponentsInChildren<UIButton>(true);
        if (panelList != null)
        {
            for (int i = 0; i < buttonList.Length; i++)
            {
                NGUITools.SetActive(buttonList[i].gameObject, visible);
            }
        }
    }

    /// <summary>
    /// Sums FixedData.Capacity over the storage structures of each type, skipping any that is
    /// upgrading while at level 1. For example, food stores of 1000 and 1500, where the second is
    /// level 1 and upgrading, give 1000. The totals are then copied into LordManager.
    /// </summary>
    public void SetMaxValues()
    {
        _MaxFood = 0;
        _MaxGold = 0;
        _MaxManaStone = 0;

        List<Structure> list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_FOOD);

        foreach(Structure struc in list)
        {
            if (struc.IsUpgrading && struc.Level == 1)
            {
                continue;
            }
             
            _MaxFood += struc.FixedData.Capacity;
        }

        list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_GOLD);

        foreach(Structure struc in list)
        {
            if (struc.IsUpgrading && struc.Level == 1)
            {
                continue;
            }

            _MaxGold += struc.FixedData.Capacity;
        }

        list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TYPE_MANASTONE);

        foreach(Structure struc in list)
        {
            if (struc.IsUpgrading && struc.Level == 1)
            {
                continue;
            }

            _MaxManaStone += struc.FixedData.Capacity;
        }

        ClassSingleton<LordManager>.Instance.MaxFood = _MaxFood;
        ClassSingleton<LordManager>.Instance.MaxGold = _MaxGold;
        ClassSingleton<LordManager>.Instance.MaxManaStone = _MaxManaStone;
    }

    /// <summary>
    /// Any other resource type returns 0; the values are only valid after SetMaxValues has run.
    /// </summary>
    public long GetMaxValue(Constant.RESOURCE_TYPE type)
    {
        switch(type)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                return _MaxFood;
            case Constant.RESOURCE_TYPE.RT_GOLD:
                return _MaxGold;
            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                return _MaxManaStone;
        }
        return 0;
    }

    /// <summary>
    /// Spawns a rising text on the icon panel and hands it the position and the two colours.
    /// </summary>
    public void DrawText(Vector3 position, string text, Color32 colortop, Color32 colorbottom)
    {
        GameObject go = NGUITools.AddChild(_IconPanel.gameObject, _riseText.gameObject);
        go.GetComponent<RiseText>().Init(position, text, colortop, colorbottom);
    }

    public void SetUserName(string name)
    {
        _UserName.text = name;
    }

    /// <summary>
    /// Replaces any icon the building already has, then re-sorts the depths.
    /// </summary>
    public GameObject AddMakingIcon(BuildingObject target) 
    {
        if (_mapIcon.ContainsKey(target._fixedData.Srl))
        {
            RemoveMakingIcon(target._fixedData.Srl);
        }

        GameObject go = NGUITools.AddChild(_IconPanel.gameObject, _MakingIcon.gameObject);
        go.GetComponent<MakingIconNGUI>().Init(target);
        _mapIcon.Add(target._fixedData.Srl, go.GetComponent<UISprite>());

        SortIcons(); 
        return go;
    }

    /// <summary>
    /// Instantiates the given sprite's object under the icon panel and registers it; unlike the
    /// making icon, it is not sorted or given a target to follow.
    /// </summary>
    public GameObject AddSimpleIcon(UISprite Icon, long targetBuildingSrl)
    {
        if (_mapIcon.ContainsKey(targetBuildingSrl))
        {
            RemoveMakingIcon(targetBuildingSrl);
        }

        GameObject go = NGUITools.AddChild(_IconPanel.gameObject, Icon.gameObject);
        _mapIcon.Add(targetBuildingSrl, go.GetComponent<UISprite>());

        return go;
    }

    /// <summary>
    /// Replaces any existing icon. FollowIcon is bound to the building's shape object and prefab
    /// name. This overload and the int overload differ only in what they pass to
    /// NoticeIcon.SetText.
    /// </summary>
    public GameObject AddNoticeIcon(string noticeStriong, BuildingObject target)
    {
        if (_mapIcon.ContainsKey(target._fixedData.Srl))
        {
            RemoveMakingIcon(target._fixedData.Srl);
        }

        GameObject go = NGUITools.AddChild(_IconPanel.gameObject, _NoticeIcon.gameObject);
        _mapIcon.Add(target._fixedData.Srl, go.GetComponent<UISprite>());

        go.GetComponent<FollowIcon>().Init(target._shapeObject, target._fixedData.FixedPrefabName);
        go.GetComponent<NoticeIcon>().SetText(noticeStriong);
        

        return go;
    }

    public GameObject AddNoticeIcon(int noticeStriong, BuildingObject target)
    {
        if (_mapIcon.ContainsKey(target._fixedData.Srl))
        {
            RemoveMakingIcon(target._fixedData.Srl);
        }

        GameObject go = NGUITools.AddChild(_IconPanel.gameObject, _NoticeIcon.gameObject);
        _mapIcon.Add(target._fixedData.Srl, go.GetComponent<UISprite>());

        go.GetComponent<FollowIcon>().Init(target._shapeObject, target._fixedData.FixedPrefabName);
        go.GetComponent<NoticeIcon>().SetText(noticeStriong);


        return go;
    }

    /// <summary>
    /// Orders icons from top to bottom by local y and hands out consecutive depths. Icons with a
    /// UIButton put each child sprite at index+15. Button-less icons with a child UITexture
    /// renumber all their widgets in their existing depth order. Other icons keep their depths and
    /// use no index. For example, a two-sprite button icon followed by a three-widget texture icon
    /// gives 15, 16, then 2, 3, 4.
    /// </summary>
    private void SortIcons()
    {
        List<UISprite> targetList = new List<UISprite>();
        targetList.InsertRange(0, _mapIcon.Values);
        targetList.Sort(SortByHeight);

        int index = 0;

        foreach (UISprite icon in targetList)
        {
            if (icon.GetComponent<UIButton>() != null)
            {
                UISprite[] sprites = icon.GetComponentsInChildren<UISprite>();
                for (int i = 0; i < sprites.Length; ++i)
                {
                    sprites[i].depth = index++ + 15; // button Add Depth
                }                
            }
            else if (icon.GetComponentInChildren<UITexture>() != null)
            {
                UIWidget[] widgetArray = icon.GetComponentsInChildren<UIWidget>();
                Array.Sort(widgetArray, delegate(UIWidget x, UIWidget y)
                {
                    return x.depth.CompareTo(y.depth);
                });

                for (int i = 0; i < widgetArray.Length; ++i)
                {
                    widgetArray[i].depth =  index++;
                }
            }
        }
    }

    /// <summary>
    /// Returns any icon kind registered for the serial, not only making icons; null when none
    /// exists.
    /// </summary>
    public GameObject FindMakinIcon(long srl)
    {
        if (!_mapIcon.ContainsKey(srl))
        {
            return null;
        }
        return _mapIcon[srl].gameObject;
    }

    /// <summary>
    /// Removes whatever icon the serial has; callers use it before adding a replacement.
    /// </summary>
    public void RemoveMakingIcon(long srl)
    {
        if (!_mapIcon.ContainsKey(srl))
        {
            return;
        }
        Destroy(_mapIcon[srl].gameObject);
        _mapIcon.Remove(srl);
    }

    /// <summary>
    /// Fills the construction-complete service text with the given name and shows it in the normal
    /// colour.
    /// </summary>
    public void AddNotice(string text)
    {
        _noticeTextBox.AddNotice(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.COMPLETE_STRUCTION), text),
            FadeAwayText.TextColor.Normal);
    }

    public void AddNoticeForTreasure(string text)
    {
        _noticeTextBox.AddNotice(string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SPAWN_TREASURE_BOX), text),
            FadeAwayText.TextColor.Normal);
    }

    public void AddNotice(string text, FadeAwayText.TextColor textcolor)
    {
        _noticeTextBox.AddNotice(text,  textcolor);
    }

    /// <summary>
    /// Maps known error codes to service text. STRUCTURE_CANT_BUILD and GRID_ALREADY_ALOCATE share
    /// one message, any other code shows its enum name, and every message is shown in red.
    /// </summary>
    public void AddErrorMessage(Constant.ErrorCode error)
    {
        string errorMessage = string.Empty;

        if (error == Constant.ErrorCode.STRUCTURE_CANT_BUILD)
        {
            errorMessage = ServiceText.GetSerivceText(ServiceText.eTextID.CANNOT_BUILD_THIS_PLACE);
        }
        else if (error == Constant.ErrorCode.USER_LEVEL_TOO_LOW)
        {
            errorMessage =  ServiceText.GetSerivceText(ServiceText.eTextID.LOW_YOUR_LEVEL_MESSAGE);
        }
        else if (error == Constant.ErrorCode.NOT_ENOUGH_GOLD)
        {
            errorMessage =  ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_GOLDS);
        }
        else if (error == Constant.ErrorCode.NOT_ENOUGH_FOOD)
        {
            errorMessage =  ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_FOODS);
        }
        else if (error == Constant.ErrorCode.NOT_ENOUGH_MANA)
        {
            errorMessage =  ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_MANA);
        }
        else if (error == Constant.ErrorCode.CASTLE_LEVEL_TOO_LOW)
        {
            errorMessage =  ServiceText.GetSerivceText(ServiceText.eTextID.LOW_CASTLE_LEVEL_MESSAGE);
        }
        else if(error == Constant.ErrorCode.GRID_ALREADY_ALOCATE)
        {
            errorMessage =  ServiceText.GetSerivceText(ServiceText.eTextID.CANNOT_BUILD_THIS_PLACE);
        }
        else
        {
            errorMessage = error.ToString();
        }

        _noticeTextBox.AddNotice(errorMessage, FadeAwayText.TextColor.Red);
        
    }

    /// <summary>
    /// Comparer that puts larger local y first. Equal heights return 0, and List.Sort is not
    /// stable, so their order is arbitrary.
    /// </summary>
    private int SortByHeight<T>(T right, T left) where T : Component
    {
        if (right.transform.localPosition.y > left.transform.localPosition.y)
        {
            return -1;
        }
        else if (right.transform.localPosition.y < left.transform.localPosition.y)
        {
            return 1;
        }
        return 0;
    }

    

    /// <summary>
    /// Shows the badge only for a positive count; a zero count leaves the badge as it was.
    /// </summary>
    public void ShowNewBuildingCount()
    {
        int nBuildCount = ClassSingleton<BuildingManger>.Instance.ShowNewBuildingCount(0);
        if (nBuildCount > 0)
        {
            NGUITools.SetActive(_newBuildingCount.gameObject, true);
            _newBuildingCount.text = nBuildCount.ToString();
        }
    }

    /// <summary>
    /// Passes the remaining shield time, in seconds, to the label's TimerText.
    /// </summary>
    public void SetShiledTime(float time)
    {
        _ShieldTime.GetComponent<TimerText>().SetTime(time);
    }

    /// <summary>
    /// GameObject.Find only finds active objects; the method returns null when nothing is found or
    /// the object has no UIWidget.
    /// </summary>
    public UIWidget GetUI(string uiName)
    {
        GameObject ui = null;

        ui = GameObject.Find(uiName);

        if (ui == null)
        {
            return null;
        }

        if (ui.GetComponent<UIWidget>() != null)
        {
            return ui.GetComponent<UIWidget>();
        }

        return null;
    }

    /// <summary>
    /// Sends a CI_Cheat packet carrying a single Encode4 code through the network manager
    /// singleton; SendHeroLevelUpCheat differs only in the code.
    /// </summary>
    public void SendUserLevelUpCheat()
    {
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_Cheat);

        packet.Encode4(1); //user level up cheat

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }

    public void SendHeroLevelUpCheat()
    {
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_Cheat);

        packet.Encode4(3); //hero level up cheat

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }


    /// <summary>
    /// The achievement button is optional; without it this does nothing.
    /// </summary>
    public void UpdateAchieveButton()
    {
        if (_achievementBtn == null)
            return;

        _achievementBtn.UpdateAchievementCount();
    }
}
