/*
 * Shows the player's heroes grouped by job class and rank, switching between a category view and a
 * hero-row view. Open reads the open mode and callbacks from its parameter, shows the category
 * view and calls SetHeroList. SetHeroList rebuilds per-job, per-rank buckets from HeroManager and
 * pairs the job classes into category rows. Clicking a category or grade calls SetHeroData, which
 * picks buckets, sorts them by level, pairs them into rows and swaps to the item view. The
 * selected type, rank and sort direction persist between calls. Hero-info and soldier-preferment
 * sub-panels each register their own back handler with OptionManager and hide or restore the
 * companion deck, elf or training window.
 */
using UnityEngine;
using System.Collections.Generic;


//---------------------------------------------------------------------------
// 영웅 인벤토리
//---------------------------------------------------------------------------
public class HeroInventoryWindow : PopupUIWindowBase
{
    #region Members
    [SerializeField]
    private UILabel _labelTitle;

    [SerializeField]
    private UIPanel _panelProcessingList;

    [SerializeField]
    private HeroDrawingList _heroDrawingList;
    /// <summary>
    /// Grade filter of the shown list: 0 means every rank, 1 to 7 means a single rank bucket.
    /// OnClickSort and OnHeroSellResult reuse it to redraw the same filter.
    /// </summary>
    private int _currentSelectHeroRank;

    /// <summary> 현재 선택한 영웅 타입 </summary>
    private Constant.JOB_CLASS _currentSelectHeroType = Constant.JOB_CLASS.JC_MAX;

    [SerializeField]
    private List<Constant.JOB_CLASS>    _showableHeroTypeList;

    [SerializeField]
    private HeroInventoryCategoryList   _heroCategoryList;

    [SerializeField]
    private GameObject                  _backBtn;

    [SerializeField]
    private GameObject                  _objectSortArrow;

    [SerializeField]
    private GameObject _backgroundCategory;

    [SerializeField]
    private GameObject _backgroundItem;

    [SerializeField]
    private GameObject _backgroundCategoryInside;

    [SerializeField]
    private GameObject _backgroundItemInside;

    /// <summary>
    /// Indexed 0 to 7 in step with the rank buckets: OnClickCategory switches index 0 ("all") on
    /// and every other toggle off.
    /// </summary>
    [SerializeField]
    private UIToggle[] _toggleGrade;

    /// <summary>
    /// Grade labels indexed like the toggles; the grade handlers grey them all and then colour only
    /// the chosen index.
    /// </summary>
    [SerializeField]
    private UILabel[] _labelGrade;


    [SerializeField]
    private GameObject _gradeButtons;

    [SerializeField]
    private GameObject _levelSort;

    [SerializeField]
    private GameObject _objectNotExistHero;

    [SerializeField]
    private GameObject _objectBasicPanel;

    [SerializeField]
    private GameObject _objectListPanel;

    [SerializeField]
    private GameObject _objectHeroInfoPanel;

    [SerializeField]
    private SquadInfoWindow _objectHeroInfo;

    [SerializeField]
    private SoldierPrefermentWindow _objectSoldierPrefermentWindow;

    /// <summary>
    /// The open mode decides which companion window Open looks up, which one is hidden while hero
    /// info is shown, and whether closing restores the deck camera.
    /// </summary>
    public enum INVENTORY_OPEN_TYPE
    {
        INVENTORY_OPEN_TYPE_NORMAL    = 0,
        INVENTORY_OPEN_TYPE_DECK      = 1,
        INVENTORY_OPEN_TYPE_ELF       = 2,
        INVENTORY_OPEN_TYPE_TRAINING  =3,
    }
    public INVENTORY_OPEN_TYPE _eOpenType = INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_NORMAL;
    public DeckEditWindow pDeckWindow;
    public HeroEnchantWindow pHeroEnchantWindow;
    public TrainingHeroWindow pHeroTrainingWindow;

    /// <summary>
    /// The three callbacks are copied onto every HeroDrawingData in SetHeroList, so later changes
    /// reach the rows only after the next SetHeroList.
    /// </summary>
    public delegate void funcClickHeroDrawing(DeckEditManager.SelectType eType, int nIndex, long nHeroSrl);
    public funcClickHeroDrawing FuncClickHeroDrawing;

    public delegate void funcClickHeroEnchant(Hero hero);
    public funcClickHeroEnchant FuncClickHeroEnchant;

    public delegate void funcClickHeroTraining( Hero hero );
    public funcClickHeroTraining FuncClickHeroTraining;
    #endregion

    #region Member Methods

    /// <summary>
    /// 직업별 영웅 리스트
    /// </summary>
    Dictionary<int, List<Hero>>[]               _dictClassHeroList = new Dictionary<int, List<Hero>>[6];

    /// <summary>
    /// 직업별 영웅 드로잉 데이터 리스트
    /// </summary>
    Dictionary<int, List<HeroDrawingData>>[]    _dictClassHeroDataList = new Dictionary<int, List<HeroDrawingData>>[6];

    //선택된 영웅의 등급 정렬 방향
    bool _currentSelectSort = true;

    /// <summary>
    /// ui창 활성화. 캐릭터 타입별 버튼을 셋팅합니다.
    /// </summary>
    public override void Open(UIParam param)
    {
        // With a null parameter the previous mode, title and callbacks stay as they were.
        if (param != null)
        {
            // A direct cast, so any other UIParam subtype throws InvalidCastException here.
            HeroInventoryWindowParam kParam = (HeroInventoryWindowParam)param;
            _eOpenType = kParam.eOpenType;

            _labelTitle.stringId = kParam.nTitleTextID;

            FuncClickHeroDrawing = kParam._funcHeroDrawing;
            FuncClickHeroEnchant = kParam._funcHeroEnchant;
            FuncClickHeroTraining = kParam._funcHeroTraining;

            // The found window is kept for ClickHeroInfo and ClickHeroInfoBackBtn. Those methods
            // hide and show it, and they dereference it without a null check.
            if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_DECK)
                pDeckWindow = FindObjectOfType<DeckEditWindow>();
            else if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_ELF)
                pHeroEnchantWindow = FindObjectOfType<HeroEnchantWindow>();
            else if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_TRAINING)
                pHeroTrainingWindow = FindObjectOfType<TrainingHeroWindow>();
        }

        // Turned on while the inventory is open; Close turns it off again.
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);

        // Start in the category view; SetHeroData later swaps to the item view and ClickBackBtn
        // swaps back.
        NGUITools.SetActive(_heroDrawingList.gameObject, false);
        NGUITools.SetActive(_heroCategoryList.gameObject, true);

        NGUITools.SetActive(_backgroundCategory, true);
        NGUITools.SetActive(_backgroundCategoryInside, true);
        NGUITools.SetActive(_backgroundItem, false);
        NGUITools.SetActive(_backgroundItemInside, false);

        NGUITools.SetActive(_gradeButtons, false);
        NGUITools.SetActive(_levelSort, false);

        SetHeroList();

        NGUITools.SetActive(_backBtn, false);

        // ClickCloseBtn is the bottom back handler. SetHeroData pushes ClickBackBtn above it, and
        // ClickBackBtn removes only itself, so a second back press closes the window.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
    }

    public void Reflash()
    {
        // The panel position and clip offset are captured before the rebuild and put back
        // afterwards, so the list stays where the user had scrolled.
        Vector3 localPos = _panelProcessingList.cachedTransform.localPosition;
        Vector2 clipOffset = _panelProcessingList.clipOffset;

        _heroDrawingList.SaveChildLocalPos();

        // UI갱신
        SetHeroList();
        // OnClickCategory resets the filter to all ranks and ascending level, so after Reflash the
        // grade filter and sort direction are back to their defaults.
        OnClickCategory(_currentSelectHeroType);

        _heroDrawingList.SetSavedPos();

        _panelProcessingList.clipOffset = clipOffset;
        _panelProcessingList.transform.localPosition = localPos;

        // Called after the old offset is restored so the wrapped rows are laid out for that
        // position.
        _heroDrawingList.WrapContent(true);
    }

    /// <summary>
    /// Packs the job types two to a row. Six types give three full rows; five types would give
    /// three rows, the last with only HeroType1 set.
    /// </summary>
    public void SetCategoryList()
    {
        HeroInventoryCategoryListData categoryListData = null;
        List<HeroInventoryCategoryListData> categoryList = new List<HeroInventoryCategoryListData>();
        for (int i = 0; i < _showableHeroTypeList.Count; i++)
        {
            if ( categoryListData == null )
            {
                categoryListData = new HeroInventoryCategoryListData();
                categoryListData.HeroType1 = _showableHeroTypeList[i];
                categoryListData.windowInventory = this;
            }
            else
            {
                categoryListData.HeroType2 = _showableHeroTypeList[i];
                categoryList.Add(categoryListData);
                categoryListData = null;
            }
        }

        // An odd count leaves a half-filled row that still has to be added.
        if (categoryListData != null)
        {
            categoryList.Add(categoryListData);
        }

        _heroCategoryList.SetData(categoryList, -1);
    }

    /// <summary>
    /// Bucket 0 of each job holds every hero of that job, because SetHeroList adds each hero there
    /// as well as to its rank bucket. The array entries exist only after SetHeroList has run.
    /// </summary>
    public int HeroCountByJob( Constant.JOB_CLASS eClass )
    {
        return _dictClassHeroList[(int)eClass][0].Count;
    }

    /// <summary>
    /// The outer dictionaries are cleared and reused, but every rank list and every HeroDrawingData
    /// is created anew, so rows built earlier no longer match these buckets.
    /// </summary>
    public void SetHeroList()
    {
        // Six job slots are fixed here, so JobClass values must fall in 0 to 5.
        for( int nJobIndex = 0; nJobIndex < 6; ++nJobIndex )
        {
            if (_dictClassHeroList[nJobIndex] != null)
            {
                _dictClassHeroList[nJobIndex].Clear();
            }
            else
            {
                _dictClassHeroList[nJobIndex] = new Dictionary<int, List<Hero>>();
            }

            if (_dictClassHeroDataList[nJobIndex] != null)
            {
                _dictClassHeroDataList[nJobIndex].Clear();
            }
            else
            {
                _dictClassHeroDataList[nJobIndex] = new Dictionary<int, List<HeroDrawingData>>();
            }
        }

        for ( int jobIndex = 0; jobIndex < 6; ++jobIndex )
        {
            // Keys 0 to 7 always exist afterwards. SetHeroData relies on this when it reads
            // buckets without checking the TryGetValue result.
            for( int rank = 0; rank < 8; ++rank )
            {
                 _dictClassHeroList[jobIndex].Add ( rank, new List<Hero>() );

                _dictClassHeroDataList[jobIndex].Add( rank, new List<HeroDrawingData>() );
            }
         }

        CSVData HeroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

        //SetCategoryList 에서 쓸려고 만들어 놓았다.
        _showableHeroTypeList.Clear();
        // The category list always offers all six job classes, whether or not the player owns a
        // hero of that job.
        for (int i = 0; i < 6; i++)
        {
            _showableHeroTypeList.Add((Constant.JOB_CLASS)i);
        }

        //historyHeroList에 있는 영웅 목록 소트시키기.
        foreach (Hero hero in ClassSingleton<HeroManager>.Instance.HeroList)
        {
            // Rank must be 0 to 7 and job 0 to 5, otherwise the indexing below throws.
            int nRank = (int)hero.LiquidData.Rank;
            int nJob = (int)hero.FixedData.JobClass;

            _dictClassHeroList[nJob][nRank].Add(hero);
            // Bucket 0 collects the job's full list, which HeroCountByJob counts. SetHeroData does
            // not read it and builds its "all" view from buckets 7 to 1 instead.
            _dictClassHeroList[nJob][0].Add(hero);

            
            HeroDrawingData drawingData = new HeroDrawingData();
            drawingData.ID = hero.FixedData.ID;
            drawingData.Rank = hero.LiquidData.Rank;
            drawingData.HeroData = hero;
            // Every row opens the hero-info panel through ClickHeroInfo, whatever the open mode.
            drawingData._delClickInfo = new HeroDrawingData.delClickInfo(ClickHeroInfo);
            drawingData.FuncClickHeroDrawing = FuncClickHeroDrawing;
            drawingData.FuncClickHeroEnchant = FuncClickHeroEnchant;
            drawingData.FuncClickHeroTraining = FuncClickHeroTraining;

            _dictClassHeroDataList[nJob][nRank].Add(drawingData);
            _dictClassHeroDataList[nJob][0].Add(drawingData);

        }
        // The category rows are rebuilt from the refreshed type list on every call.
        SetCategoryList();
    }

    /// <summary>
    /// Greys every grade label; callers then colour only the selected one.
    /// </summary>
    public void AllGradeLabelColorDisable()
    {
        for( int i = 0; i < _labelGrade.Length; ++i )
        {
            _labelGrade[i].color = Constants.DISABLE_COLOR;;
        }
    }

    /// <summary>
    /// 인벤토리 카테고리 버튼 클릭
    /// </summary>
    /// <param name="type">클릭한 직업의 칼라.</param>
    public void OnClickCategory(Constant.JOB_CLASS eType)
    {
        // Remembered so sort, grade and refresh actions redraw the same job.
        _currentSelectHeroType = eType;

        // All toggles are switched off first so that only "all" ends up on.
        for( int i =0; i < _toggleGrade.Length; ++i)
        {
            _toggleGrade[i].Set(false);
        }

        AllGradeLabelColorDisable();

        _toggleGrade[0].Set( true );
        _labelGrade[0].color = Constants.DEFAULT_COLOR;
        

        // A category click always starts at all ranks with ascending level.
        SetHeroData(eType, 0, true); //0작을수록 좋은거면  true
    }

    /// <summary>
    /// Orders by level, lowest first. List.Sort is not stable, so heroes of equal level may swap
    /// places between redraws.
    /// </summary>
    public int LevelSortAsc( HeroDrawingData h1, HeroDrawingData h2 )
    {
        return h1.HeroData.LiquidData.Level.CompareTo( h2.HeroData.LiquidData.Level ) ;
    }

    public int LevelSortDesc(HeroDrawingData h1, HeroDrawingData h2)
    {
        return  h2.HeroData.LiquidData.Level.CompareTo(h1.HeroData.LiquidData.Level);
    }

    /// <summary>
    /// Orders by rank, highest first.
    /// </summary>
    public int GradeSortDesc(HeroDrawingData h1, HeroDrawingData h2)
    {
        return  h2.HeroData.LiquidData.Rank.CompareTo(h1.HeroData.LiquidData.Rank);
    }

    /// <summary>
    /// 영웅 리스트 데이터 셋팅
    /// </summary>
    /// <param name="type">보여줄 직업 타입.</param>
    public void SetHeroData(Constant.JOB_CLASS eType, int nRank, bool bAsc)
    {
        // Stored before building so OnClickSort and OnHeroSellResult can repeat the same view.
        _currentSelectHeroRank = nRank;
        _currentSelectSort = bAsc;

        List<HeroDrawingData> heroDataList = new List<HeroDrawingData>();
        HeroDrawingListData pairData = null;
        List<HeroDrawingListData> heroList = new List<HeroDrawingListData>();

        List<HeroDrawingData> heroDataListBeSorted = new List<HeroDrawingData>();

        // The "all" view walks buckets from 7 down to 1, so higher ranks come first and level
        // decides order only within a rank. For ascending, heroes (rank 7, level 10), (rank 3,
        // level 50) and (rank 7, level 5) come out as r7 lv5, r7 lv10, r3 lv50.
        if (_currentSelectHeroRank == 0)
        {
            for (int r = 7; r > 0; r--)
            {
                List<HeroDrawingData> drawingList;
                // Keys 1 to 7 always exist after SetHeroList, so drawingList is never null here.
                // Sort reorders the stored bucket in place.
                _dictClassHeroDataList[(int)eType].TryGetValue(r, out drawingList);

                if (drawingList.Count > 0)
                {
                    if (_currentSelectSort == true)
                    {
                        drawingList.Sort(LevelSortAsc);
                    }
                    else
                    {
                        drawingList.Sort(LevelSortDesc);
                    }

                    foreach (var drawingData in drawingList)
                    {
                        heroDataListBeSorted.Add(drawingData);
                    }

                }
            }
        }
        else
        {
            // The variable now refers to the stored bucket itself, so the sort below reorders the
            // bucket in place. A rank outside 0 to 7 would leave it null and throw on Count.
            _dictClassHeroDataList[(int)eType].TryGetValue(_currentSelectHeroRank, out heroDataListBeSorted);

            // Lists with zero or one entry need no sort.
            if (heroDataListBeSorted.Count > 1)
            {
                if (_currentSelectSort == true)
                {
                    heroDataListBeSorted.Sort(LevelSortAsc);
                }
                else
                {
                    heroDataListBeSorted.Sort(LevelSortDesc);
                }
            }
        }

        // Pairs heroes two per row: five heroes give rows (1,2), (3,4) and (5), the last with
        // Data2 unset.
        for (int i = 0; i < heroDataListBeSorted.Count; i++)
        {
            if (pairData == null)
            {
                pairData = new HeroDrawingListData();
                pairData.Data1 = heroDataListBeSorted[i];
            }
            else
            {
                pairData.Data2 = heroDataListBeSorted[i];
                heroList.Add(pairData);
                pairData = null;
            }
        }

        if (pairData != null)
        {
            heroList.Add(pairData);
            pairData = null;
        }

        // With no hero in the selection, the empty-state object is shown above the empty list.
        if (heroDataListBeSorted.Count == 0)
        {
            NGUITools.SetActive(_objectNotExistHero, true);
        }
        else
        {
            NGUITools.SetActive(_objectNotExistHero, false);
        }

        // Swap from the category view to the hero-row view, including backgrounds and grade and
        // sort controls.
        NGUITools.SetActive(_heroDrawingList.gameObject, true);
        NGUITools.SetActive(_heroCategoryList.gameObject, false);

        NGUITools.SetActive(_backgroundCategory, false);
        NGUITools.SetActive(_backgroundCategoryInside, false);
        NGUITools.SetActive(_backgroundItem, true);
        NGUITools.SetActive(_backgroundItemInside, true);

        NGUITools.SetActive(_gradeButtons, true);
        NGUITools.SetActive(_levelSort, true);

        _heroDrawingList.SetData(heroList, -1);

        // Back now returns to the category view through ClickBackBtn before reaching
        // ClickCloseBtn.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
        NGUITools.SetActive(_backBtn, true);
        SetSortArrowRotation();
    }

    /// <summary>
    /// Turns the arrow to 90 degrees for ascending and -90 for descending, animated by iTween over
    /// half a second.
    /// </summary>
    public void SetSortArrowRotation()
    {
        if (_currentSelectSort == true)
        {
            iTween.RotateTo(_objectSortArrow, new Vector3(0, 0, 90f), 0.5f);
        }
        else
        {
            iTween.RotateTo(_objectSortArrow, new Vector3(0, 0, -90f), 0.5f);

        }
    }



    /// <summary>
    /// Flips the direction and redraws the same job and grade.
    /// </summary>
    public void OnClickSort()
    {
        _currentSelectSort = (_currentSelectSort == true ? false : true);
        SetHeroData(_currentSelectHeroType, _currentSelectHeroRank, _currentSelectSort);
    }



    /// <summary>
    /// Reselecting the current grade does nothing. Otherwise the label colour is moved and the list
    /// is redrawn ascending; the toggles are not touched here.
    /// </summary>
    public void OnClickAll()
    {
        if (_currentSelectHeroRank == 0)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[0].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 0, true);
    }

    /// <summary>
    /// Rank 1 bucket; the handlers below follow the same pattern with D = 2, C = 3, B = 4, A = 5, S
    /// = 6 and SS = 7.
    /// </summary>
    public void OnClickE()
    {
        if (_currentSelectHeroRank == 1)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[1].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 1, true);
    }

    public void OnClickD()
    {
        if (_currentSelectHeroRank == 2)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[2].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 2, true);
    }

    public void OnClickC()
    {
        if (_currentSelectHeroRank == 3)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[3].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 3, true);
    }

    public void OnClickB()
    {
        if (_currentSelectHeroRank == 4)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[4].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 4, true);
    }

    public void OnClickA()
    {
        if (_currentSelectHeroRank == 5)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[5].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 5, true);
    }

    public void OnClickS()
    {
        if (_currentSelectHeroRank == 6)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[6].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 6, true);
    }

    public void OnClickSS()
    {
        if (_currentSelectHeroRank == 7)
        {
            return;
        }
        AllGradeLabelColorDisable();

        _labelGrade[7].color = Constants.DEFAULT_COLOR;

        SetHeroData(_currentSelectHeroType, 7, true);
    }

    /// <summary>
    /// back버튼 클릭 이벤트 핸들러.
    /// </summary>
    public void ClickBackBtn()
    {
        NGUITools.SetActive(_heroDrawingList.gameObject, false);
        NGUITools.SetActive(_heroCategoryList.gameObject, true);
        NGUITools.SetActive(_objectNotExistHero, false);
        NGUITools.SetActive(_backBtn, false);

        // Removes only this handler, leaving ClickCloseBtn as the active back action.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        NGUITools.SetActive(_backgroundCategory, true);
        NGUITools.SetActive(_backgroundCategoryInside, true);
        NGUITools.SetActive(_backgroundItem, false);
        NGUITools.SetActive(_backgroundItemInside, false);

        NGUITools.SetActive(_gradeButtons, false);
        NGUITools.SetActive(_levelSort, false);
    }

    /// <summary>
    /// Leaves hero info, rebuilds the buckets and redraws with the kept grade and sort. Unlike
    /// Reflash, it keeps the grade filter and does not restore the scroll position.
    /// </summary>
    public void OnHeroSellResult()
    {
        ClickHeroInfoBackBtn();
        SetHeroList();
        SetHeroData(_currentSelectHeroType, _currentSelectHeroRank, _currentSelectSort);
    }

    /// <summary>
    /// ui 창 비활성화
    /// </summary>
    public override void Close()
    {
        // Only the disable panel is turned off here; ClickCloseBtn removes the back handler before
        // UIManager closes the window.
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
    }

    /// <summary>
    /// 인벤토리 창 닫기
    /// </summary>
    public void ClickCloseBtn()
    {
        // Unregistered first so the back key no longer targets this window once it is closed.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);

        // In deck mode, closing also returns to the deck-edit camera and clears the deck's hero
        // selection.
        if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_DECK)
        {
            LimitedSingleton<VillageController>.Instance.OpenDeckEditCamera();
            ClassSingleton<DeckEditManager>.Instance.DeselectHero();
        }
    }

    /// <summary>
    /// Hides the inventory panels and base UI and opens the hero-info studio. It then opens
    /// SquadInfoWindow for the hero with bInventory set, and registers ClickHeroInfoBackBtn.
    /// </summary>
    public void ClickHeroInfo(long heroSrl)
    {
        NGUITools.SetActive(_objectBasicPanel, false);
        NGUITools.SetActive(_objectListPanel, false);
        NGUITools.SetActive(_objectHeroInfoPanel, true);
        LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
        LimitedSingleton<VillageController>.Instance.OpenHeroInfoStudio();

        SquadInfoWindowParam Param = new SquadInfoWindowParam();
        Param.HeroSrl = heroSrl;
        Param.bInventory = true;

        _objectHeroInfo.Open(Param);
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickHeroInfoBackBtn, gameObject.name);

        // 덱 창과 엘프 창 비활성화
        if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_DECK)
        {
            NGUITools.SetActive(pDeckWindow.gameObject, false);
        }
        else if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_ELF)
        {
            NGUITools.SetActive(pHeroEnchantWindow.gameObject, false);
        }else if(_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_TRAINING)
        {
            NGUITools.SetActive(pHeroTrainingWindow.gameObject, false);
        }
    }

    /// <summary>
    /// Reverses ClickHeroInfo. The studio is closed with true only in normal mode, and in small-UI
    /// mode the main camera is closed as well.
    /// </summary>
    public void ClickHeroInfoBackBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickHeroInfoBackBtn);
        _objectHeroInfo.Close();
        NGUITools.SetActive(_objectBasicPanel, true);
        NGUITools.SetActive(_objectListPanel, true);
        NGUITools.SetActive(_objectHeroInfoPanel, false);
        LimitedSingleton<VillageController>.Instance.CloseHeroInfoStudio((_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_NORMAL) ? true : false);

        if (Singleton<OptionManager>.Instance.IsUISmall)
        {
            LimitedSingleton<VillageController>.Instance.CloseMainCamera();
        }
        // 덱 창과 엘프 창 활성화
        if (_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_DECK)
        {
            NGUITools.SetActive(pDeckWindow.gameObject, true);
        }
        else if(_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_ELF)
        {
            NGUITools.SetActive(pHeroEnchantWindow.gameObject, true);
        }else if(_eOpenType == INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_TRAINING)
        {
            NGUITools.SetActive(pHeroTrainingWindow.gameObject, true);
        }
        else
        {
            LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
            LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
        }
    }

    /// <summary>
    /// Forwards unchanged to the hero-info window.
    /// </summary>
    public void EquipItem(long currentItemSrl, long targetHeroSrl, long targetItemSrl, int slot)
    {
        _objectHeroInfo.EquipItem(currentItemSrl, targetHeroSrl, targetItemSrl, slot);
    }

    /// <summary>
    /// Refreshes hero info and then each HeroDrawing under the list. GetComponentsInChildren skips
    /// inactive objects by default, so only visible rows update.
    /// </summary>
    public void SoldierIncrease()
    {
        _objectHeroInfo.Reflash();
        HeroDrawing[] drawing = this._heroDrawingList.GetComponentsInChildren<HeroDrawing>();
        for(int i = 0; i < drawing.Length; i++)
        {
            drawing[i].DataUpdate();
        }
    }

    /// <summary>
    /// Replaces the hero-info panel with the soldier-preferment window and camera. It passes only
    /// the hero serial and preferment ID, with no hero list and index 0.
    /// </summary>
    public void OpenSoldierPreferment(long nHeroSrl, int nSoldierPrefermentID)
    {
        _objectHeroInfo.Close();
        NGUITools.SetActive(_objectHeroInfoPanel, false);
        NGUITools.SetActive(_objectSoldierPrefermentWindow.gameObject, true);

        SoldierPrefermentWindowParm Param = new SoldierPrefermentWindowParm();

        LimitedSingleton<VillageController>.Instance.OpenSoldierCamera();
        Param.HeroSrl = nHeroSrl;
        Param.HeroList = null;
        Param.Index = 0;

        Param.SoldierPrefermentID = nSoldierPrefermentID;

        _objectSoldierPrefermentWindow.Open(Param);
        // Back from preferment returns to hero info through ClickSoldierPrefermentBackButton.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickSoldierPrefermentBackButton, gameObject.name);

        
    }

    /// <summary>
    /// Reopens hero info for the hero the preferment window was showing. ClickHeroInfo registers
    /// its own back handler and opens the studio before the preferment window is hidden and closed.
    /// </summary>
    public void ClickSoldierPrefermentBackButton()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickSoldierPrefermentBackButton);
        ClickHeroInfo(_objectSoldierPrefermentWindow._heroSrl);
        NGUITools.SetActive(_objectSoldierPrefermentWindow.gameObject, false);
        _objectSoldierPrefermentWindow.Close();
        LimitedSingleton<VillageController>.Instance.OpenHeroInfoStudio();
    }

    /// <summary>
    /// Returns to hero info first, then refreshes it and the visible hero rows the same way
    /// SoldierIncrease does.
    /// </summary>
    public void OnSoldierPrefermentResult()
    {
        ClickSoldierPrefermentBackButton();
        _objectHeroInfo.Reflash();

        HeroDrawing[] drawing = this._heroDrawingList.GetComponentsInChildren<HeroDrawing>();
        for (int i = 0; i < drawing.Length; i++)
        {
            drawing[i].DataUpdate();
        }
    }

    #endregion
}
