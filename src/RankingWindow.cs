/*
 * Drives a ranking window with four top tabs, a fame summary and three ranking boards, where each
 * board has three sub-tabs for all, dual and territory battles. Open fills the fame summary from
 * the lord's fame and two bonus tables, selects the fame tab and registers the close handler for
 * the back button. Each sub-tab method first asks the shared ranking manager whether a request can
 * be sent; if so it sends one and stops, otherwise it shows that sub-tab's cached list sorted by
 * rank. SetRankingData maps a ranking type and battle type back onto the matching sub-tab method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingWindow : UIWindowBase
{
    [SerializeField]
    private UITexture _fameTexture;

    [SerializeField]
    private UILabel _fameNameLabel;

    [SerializeField]
    private UILabel _territoryFoodBonusLabel;

    [SerializeField]
    private UILabel _territoryGoldBonusLabel;

    [SerializeField]
    private UILabel _territoryManaStoneBonusLabel;

    [SerializeField]
    private UILabel _dualFoodBonusLabel;

    [SerializeField]
    private UILabel _dualGoldBonusLabel;

    [SerializeField]
    private UILabel _dualManaStoneBonusLabel;

    [SerializeField]
    private UILabel _fameTabLabel;

    [SerializeField]
    private UILabel _fameRankingTabLabel;

    [SerializeField]
    private UILabel _weeklyRankingTabLabel;

    [SerializeField]
    private UILabel _totalRankingTabLabel;

    [SerializeField]
    private UIToggle _fameRankingAllToggleBtn;

    [SerializeField]
    private UIToggle _weeklyRankingAllToggleBtn;

    [SerializeField]
    private UIToggle _totalRankingAllToggleBtn;

    /// <summary>
    /// Background objects, one per board and sub-tab; each sub-tab method activates its own
    /// background and deactivates the two siblings on the same board.
    /// </summary>
    [SerializeField]
    private GameObject _fameRankingAllHistoryListBg;

    [SerializeField]
    private GameObject _fameRankingDualHistoryListBg;

    [SerializeField]
    private GameObject _fameRankingTerritoryHistoryListBg;

    [SerializeField]
    private GameObject _weeklyRankingAllHistoryListBg;

    [SerializeField]
    private GameObject _weeklyRankingDualHistoryListBg;

    [SerializeField]
    private GameObject _weeklyRankingTerritoryHistoryListBg;

    [SerializeField]
    private GameObject _totalRankingAllHistoryListBg;

    [SerializeField]
    private GameObject _totalRankingDualHistoryListBg;

    [SerializeField]
    private GameObject _totalRankingTerritoryHistoryListBg;

    /// <summary>
    /// List views filled through SetData with the sorted ranking list; each sub-tab method pairs
    /// one of these with the background of the same name.
    /// </summary>
    [SerializeField]
    private RankingHistoryList _fameRankingAllHistoryList;

    [SerializeField]
    private RankingHistoryList _fameRankingDualHistoryList;

    [SerializeField]
    private RankingHistoryList _fameRankingTerritoryHistoryList;

    [SerializeField]
    private RankingHistoryList _weeklyRankingAllHistoryList;

    [SerializeField]
    private RankingHistoryList _weeklyRankingDualHistoryList;

    [SerializeField]
    private RankingHistoryList _weeklyRankingTerritoryHistoryList;

    [SerializeField]
    private RankingHistoryList _totalRankingAllHistoryList;

    [SerializeField]
    private RankingHistoryList _totalRankingDualHistoryList;

    [SerializeField]
    private RankingHistoryList _totalRankingTerritoryHistoryList;

    /// <summary>
    /// Shared by every list: shown when the list just rendered has no entries, and hidden when the
    /// fame tab is selected.
    /// </summary>
    [SerializeField]
    private GameObject _emptyListMSG;

    /// <summary>
    /// Taken from UserManager in Open; every sub-tab method reads cached data and sends requests
    /// through it, so Open must run before any tab method or SetRankingData.
    /// </summary>
    private CPVPRankingManager _pvpRankingManager;

    public override void Open(UIParam param)
    {
        _pvpRankingManager = GSingleton<UserManager>.UniqueInstance.RankingManager;
        CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_siege_stealbonus");
        CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_dual_stealbonus");
        // One grade index selects the row in both bonus tables, so the territory and dual bonuses
        // shown always belong to the same fame grade.
        int fameGrade = Constants.GetFameGrade(ClassSingleton<LordManager>.Instance.Fame);
        _fameTexture.mainTexture = Constants.GetFameTexture(ClassSingleton<LordManager>.Instance.Fame);
        _fameNameLabel.text = Constants.GetFameName(ClassSingleton<LordManager>.Instance.Fame);
        // Reads row fameGrade, column BONUS_FOOD of the siege steal-bonus table and prefixes a
        // plus sign, so a cell of 10 is shown as +10.
        _territoryFoodBonusLabel.text = string.Format("+{0}", data.GetStringValue(fameGrade, "BONUS_FOOD"));
        _territoryGoldBonusLabel.text = string.Format("+{0}", data.GetStringValue(fameGrade, "BONUS_GOLD"));
        _territoryManaStoneBonusLabel.text = string.Format("+{0}", data.GetStringValue(fameGrade, "BONUS_MANASTONE"));
        // Dual labels read the same three columns from the dual steal-bonus table.
        _dualFoodBonusLabel.text = string.Format("+{0}", data2.GetStringValue(fameGrade, "BONUS_FOOD"));
        _dualGoldBonusLabel.text = string.Format("+{0}", data2.GetStringValue(fameGrade, "BONUS_GOLD"));
        _dualManaStoneBonusLabel.text = string.Format("+{0}", data2.GetStringValue(fameGrade, "BONUS_MANASTONE"));
        // Starts on the fame tab, which changes only tab label colors and the empty-list message.
        ClickFameTabBtn();
        // Registers ClickCloseBtn for the back button under this object's name; ClickCloseBtn
        // removes the same delegate, so the two calls must stay paired.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, base.gameObject.name);
    }

    public override void Close()
    {
    }

    public void ClickCloseBtn()
    {
        // Removes the delegate registered in Open before UIManager closes the window.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    public void ClickFameTabBtn()
    {
        // Selected tab label is white and the other three use DISABLE_COLOR; every tab method
        // repeats this pattern for its own label.
        _fameTabLabel.color = Color.white;
        _fameRankingTabLabel.color = Constants.DISABLE_COLOR;
        _weeklyRankingTabLabel.color = Constants.DISABLE_COLOR;
        _totalRankingTabLabel.color = Constants.DISABLE_COLOR;
        // This tab renders no list, so an empty-list message left by a ranking sub-tab is hidden.
        NGUITools.SetActive(_emptyListMSG, false);
    }

    public void ClickFameRankingTabBtn()
    {
        _fameTabLabel.color = Constants.DISABLE_COLOR;
        _fameRankingTabLabel.color = Color.white;
        _weeklyRankingTabLabel.color = Constants.DISABLE_COLOR;
        _totalRankingTabLabel.color = Constants.DISABLE_COLOR;
        // Marks the All toggle as selected and loads that sub-tab, so switching to a board always
        // starts on its All sub-tab.
        _fameRankingAllToggleBtn.value = true;
        ClickFameRankingAllTabBtn();
    }

    public void ClickWeeklyRankingTabBtn()
    {
        _fameTabLabel.color = Constants.DISABLE_COLOR;
        _fameRankingTabLabel.color = Constants.DISABLE_COLOR;
        _weeklyRankingTabLabel.color = Color.white;
        _totalRankingTabLabel.color = Constants.DISABLE_COLOR;
        // Same as the fame ranking tab, applied to the weekly board's label and All toggle.
        _weeklyRankingAllToggleBtn.value = true;
        ClickWeeklyRankingAllTabBtn();
    }

    public void ClickTotalRankingTabBtn()
    {
        _fameTabLabel.color = Constants.DISABLE_COLOR;
        _fameRankingTabLabel.color = Constants.DISABLE_COLOR;
        _weeklyRankingTabLabel.color = Constants.DISABLE_COLOR;
        _totalRankingTabLabel.color = Color.white;
        // Same pattern again for the total board.
        _totalRankingAllToggleBtn.value = true;
        ClickTotalRankingAllTabBtn();
    }

    public void ClickFameRankingAllTabBtn()
    {
        // When the manager reports that a request can be sent for this battle and ranking type,
        // the cached data is not shown: a request is sent and the method returns without changing
        // any list, background or empty message.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE);
            // Of the nine sub-tab methods, only this one also opens the loading popup after
            // sending.
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            return;
        }
        // Shows this sub-tab's background and hides its two siblings on the fame ranking board.
        NGUITools.SetActive(_fameRankingAllHistoryListBg, true);
        NGUITools.SetActive(_fameRankingDualHistoryListBg, false);
        NGUITools.SetActive(_fameRankingTerritoryHistoryListBg, false);
        // Copies the values of slot 0 of the grade data, the BT_NONE slot, into a new list that
        // can be sorted and handed to the view.
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingGrade[0].Values);
        // Ascending by nRanking, so entries ranked 3, 1, 2 come out as 1, 2, 3; List.Sort is not
        // stable, so entries with equal nRanking may appear in any order.
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        // Empty message is visible exactly when this list has no entries.
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _fameRankingAllHistoryList.SetData(list);
    }

    public void ClickFameRankingDualTabBtn()
    {
        // Same flow as the All sub-tab with BT_MATCH and slot 1 of the grade data, but no loading
        // popup is opened after sending.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_MATCH, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_MATCH, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE);
            return;
        }
        NGUITools.SetActive(_fameRankingAllHistoryListBg, false);
        NGUITools.SetActive(_fameRankingDualHistoryListBg, true);
        NGUITools.SetActive(_fameRankingTerritoryHistoryListBg, false);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingGrade[1].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _fameRankingDualHistoryList.SetData(list);
    }

    public void ClickFameRankingTerritoryTabBtn()
    {
        // Same flow with BT_SIEGE and slot 2 of the grade data.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE);
            return;
        }
        NGUITools.SetActive(_fameRankingAllHistoryListBg, false);
        NGUITools.SetActive(_fameRankingDualHistoryListBg, false);
        NGUITools.SetActive(_fameRankingTerritoryHistoryListBg, true);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingGrade[2].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _fameRankingTerritoryHistoryList.SetData(list);
    }

    public void ClickWeeklyRankingAllTabBtn()
    {
        // Weekly board uses PVP_RANKING_TYPE_ALL and reads dictRankingSeason; slot 0 holds the
        // BT_NONE list.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL);
            return;
        }
        NGUITools.SetActive(_weeklyRankingAllHistoryListBg, true);
        NGUITools.SetActive(_weeklyRankingDualHistoryListBg, false);
        NGUITools.SetActive(_weeklyRankingTerritoryHistoryListBg, false);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingSeason[0].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _weeklyRankingAllHistoryList.SetData(list);
    }

    public void ClickWeeklyRankingDualTabBtn()
    {
        // BT_MATCH with the weekly type reads slot 1 of dictRankingSeason.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_MATCH, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_MATCH, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL);
            return;
        }
        NGUITools.SetActive(_weeklyRankingAllHistoryListBg, false);
        NGUITools.SetActive(_weeklyRankingDualHistoryListBg, true);
        NGUITools.SetActive(_weeklyRankingTerritoryHistoryListBg, false);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingSeason[1].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _weeklyRankingDualHistoryList.SetData(list);
    }

    public void ClickWeeklyRankingTerritoryTabBtn()
    {
        // BT_SIEGE with the weekly type reads slot 2 of dictRankingSeason.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL);
            return;
        }
        NGUITools.SetActive(_weeklyRankingAllHistoryListBg, false);
        NGUITools.SetActive(_weeklyRankingDualHistoryListBg, false);
        NGUITools.SetActive(_weeklyRankingTerritoryHistoryListBg, true);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingSeason[2].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _weeklyRankingTerritoryHistoryList.SetData(list);
    }

    public void ClickTotalRankingAllTabBtn()
    {
        // Total board uses PVP_RANKING_TYPE_TOTAL and dictRankingTotal, keeping the slot order 0,
        // 1, 2 for BT_NONE, BT_MATCH and BT_SIEGE.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL);
            return;
        }
        NGUITools.SetActive(_totalRankingAllHistoryListBg, true);
        NGUITools.SetActive(_totalRankingDualHistoryListBg, false);
        NGUITools.SetActive(_totalRankingTerritoryHistoryListBg, false);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingTotal[0].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _totalRankingAllHistoryList.SetData(list);
    }

    public void ClickTotalRankingDualTabBtn()
    {
        // BT_MATCH with the total type reads slot 1 of dictRankingTotal.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_MATCH, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_MATCH, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL);
            return;
        }
        NGUITools.SetActive(_totalRankingAllHistoryListBg, false);
        NGUITools.SetActive(_totalRankingDualHistoryListBg, true);
        NGUITools.SetActive(_totalRankingTerritoryHistoryListBg, false);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingTotal[1].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _totalRankingDualHistoryList.SetData(list);
    }

    public void ClickTotalRankingTerritoryTabBtn()
    {
        // BT_SIEGE with the total type reads slot 2 of dictRankingTotal.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL))
        {
            _pvpRankingManager.SendRequest(false, Constant.BATTLE_TYPE.BT_SIEGE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL);
            return;
        }
        NGUITools.SetActive(_totalRankingAllHistoryListBg, false);
        NGUITools.SetActive(_totalRankingDualHistoryListBg, false);
        NGUITools.SetActive(_totalRankingTerritoryHistoryListBg, true);
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingTotal[2].Values);
        list.Sort(delegate(CPVPRanking a, CPVPRanking b)
        {
            return a.nRanking.CompareTo(b.nRanking);
        });
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        _totalRankingTerritoryHistoryList.SetData(list);
    }

    /// <summary>
    /// Routes a ranking type and battle type to the sub-tab method that shows it; for example
    /// PVP_RANKING_TYPE_ALL with BT_MATCH runs ClickWeeklyRankingDualTabBtn. That method checks
    /// IsRequestSendAble again, so the cached list is rendered only when no request is due. Tab
    /// label colors and toggle states are left unchanged.
    /// </summary>
    public void SetRankingData(Constant.PVP_RANKING_TYPE rankingType, Constant.BATTLE_TYPE battleType)
    {
        // Ranking or battle types not listed here fall through every case and nothing happens.
        switch (rankingType)
        {
            case Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE:
                switch (battleType)
                {
                    case Constant.BATTLE_TYPE.BT_NONE:
                        ClickFameRankingAllTabBtn();
                        break;
                    case Constant.BATTLE_TYPE.BT_MATCH:
                        ClickFameRankingDualTabBtn();
                        break;
                    case Constant.BATTLE_TYPE.BT_SIEGE:
                        ClickFameRankingTerritoryTabBtn();
                        break;
                }
                break;
            case Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL:
                switch (battleType)
                {
                    case Constant.BATTLE_TYPE.BT_NONE:
                        ClickWeeklyRankingAllTabBtn();
                        break;
                    case Constant.BATTLE_TYPE.BT_MATCH:
                        ClickWeeklyRankingDualTabBtn();
                        break;
                    case Constant.BATTLE_TYPE.BT_SIEGE:
                        ClickWeeklyRankingTerritoryTabBtn();
                        break;
                }
                break;
            case Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL:
                switch (battleType)
                {
                    case Constant.BATTLE_TYPE.BT_NONE:
                        ClickTotalRankingAllTabBtn();
                        break;
                    case Constant.BATTLE_TYPE.BT_MATCH:
                        ClickTotalRankingDualTabBtn();
                        break;
                    case Constant.BATTLE_TYPE.BT_SIEGE:
                        ClickTotalRankingTerritoryTabBtn();
                        break;
                }
                break;
        }
    }
}
