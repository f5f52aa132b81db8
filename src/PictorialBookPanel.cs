/*
 * Lists the heroes of one job class in an NGUI grid for the pictorial book, switching class when
 * the category list calls back. Open wires the category callback, starts an empty item list,
 * stores the grid item click handler and the scroll panel, and selects the warrior class.
 * SetHeroClass destroys the current items and builds one item per hero row of the chosen class,
 * passing the user's album entry when one exists. It then sets _bUpdateGrid, and a caller runs
 * DoReposition to lay out the grid and clear the flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
class PictorialBookPanel
{
    [SerializeField] private GameObject _pictorialBookPanel;

    public bool Visible
    {
        get { return _pictorialBookPanel.activeSelf; }
        set { NGUITools.SetActive(_pictorialBookPanel, value); }
    }

    [SerializeField] private UILabel _classNameLabel;
    [SerializeField] private HeroPictorialBookCategoryList _heroPictorialBookCategoryList;
    [SerializeField] private UIScrollView _heroPictorialBookGridScrollView;
    [SerializeField] private UIGrid _heroPictorialBookGrid;
    [SerializeField] private GameObject _heroPictorialBookGridItemPrefab;
    private List<HeroPictorialBookGridItem> _heroPictorialBookGridItemList;
    private Constant.JOB_CLASS _currentClassType = Constant.JOB_CLASS.JC_MAX;
    private ClickHeroPictorialBookGridItem _funcClickPictorialBookGridItem;

    /// <summary>
    /// Starts as JC_ARCHER so the first SetHeroClass(JC_WARRIOR) from Open is not skipped as a
    /// repeat.
    /// </summary>
    private Constant.JOB_CLASS _beforeClass = Constant.JOB_CLASS.JC_ARCHER;
    private UIPanel _panelScroll;
    public bool _bUpdateGrid = false;
    public UIPanel panelScrollView;

    public void Open(ClickHeroPictorialBookGridItem funcClickPictorialBookGridItem, UIPanel pPanel)
    {
        _heroPictorialBookCategoryList.FuncSetHeroClass = new SetHeroClass(SetHeroClass);
        _heroPictorialBookGridItemList = new List<HeroPictorialBookGridItem>();
        _funcClickPictorialBookGridItem = funcClickPictorialBookGridItem;
        _heroPictorialBookCategoryList.Reposition();
        _panelScroll = pPanel;
        SetHeroClass(Constant.JOB_CLASS.JC_WARRIOR);
    }

    void SetHeroClass(Constant.JOB_CLASS heroClass)
    {
        // Choosing the class already shown returns at once, so the grid is not rebuilt.
        if (_beforeClass == heroClass)
        {
            return;
        }

        _beforeClass = heroClass;

        // Each old item is detached from the grid and destroyed before the list is cleared, so
        // items do not pile up across class changes.
        for (int ii = 0; ii < _heroPictorialBookGridItemList.Count; ii++)
        {
            _heroPictorialBookGrid.RemoveChild(_heroPictorialBookGridItemList[ii].transform);
            GameObject.Destroy(_heroPictorialBookGridItemList[ii].gameObject);
        }
        _heroPictorialBookGridItemList.Clear();
        _currentClassType = heroClass;

        CSVData classCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("class");
        CSVData heroCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

        _classNameLabel.stringId = classCSVData.GetIntValue((int) _currentClassType, "NAME_ID");
        // Hero rows are matched by comparing the CLASS column with the class's integer value
        // written as text.
        int[] heroColumn = heroCSVData.GetColumnInSameValueID("CLASS", ((int)heroClass).ToString());
        for (int ii = 0; ii < heroColumn.Length; ii++)
        {
            HeroPictorialBookGridItem item =
                GameObject.Instantiate(_heroPictorialBookGridItemPrefab).GetComponent<HeroPictorialBookGridItem>();

            CHeroAlbum album = null;
            // album stays null for heroes with no entry in the user's album, and the grid item
            // receives null in that case.
            if (GSingleton<UserManager>.UniqueInstance.HeroAlbumManager.dictAlbum.ContainsKey(heroColumn[ii]))
            {
                album = GSingleton<UserManager>.UniqueInstance.HeroAlbumManager.dictAlbum[heroColumn[ii]];
            }
            item.SetData(heroColumn[ii], _funcClickPictorialBookGridItem, _heroPictorialBookGridScrollView, album);
            
            // The x offset by index is only a starting position; the final layout comes from the
            // grid's Reposition in DoReposition.
            item.transform.localPosition = new Vector3(ii, 0,0);
            _heroPictorialBookGrid.AddChild(item.transform);
            item.transform.localScale = Vector3.one;
            _heroPictorialBookGridItemList.Add(item);
        }

        // Layout is deferred, and this flag tells the caller that DoReposition is due.
        _bUpdateGrid = true;
    }

    public void DoReposition()
    {
        _heroPictorialBookGrid.Reposition();
        _bUpdateGrid = false;
    }
}
