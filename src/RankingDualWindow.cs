/*
 * Shows the lord's rank badge, the lord's steal bonuses and three ranking lists, all read from the
 * shared control ranking manager. Open caches that manager, reads the bonus row for the lord's
 * rank grade, selects the first tab and registers ClickCloseBtn as the back-button handler;
 * ClickCloseBtn removes that handler again. Each ranking tab recolors the four tab labels and then
 * calls its loader. A loader either sends a server request and returns, or, when no request can be
 * sent, copies the cached entries, sorts them by rank and fills its list. SetRankingData sends a
 * ranking type back to the matching loader, so the list can be drawn on that later call.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingDualWindow : UIWindowBase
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
    private GameObject _fameRankingAllHistoryListBg;

    [SerializeField]
    private GameObject _weeklyRankingAllHistoryListBg;

    [SerializeField]
    private GameObject _totalRankingAllHistoryListBg;

    [SerializeField]
    private RankingHistoryList _fameRankingAllHistoryList;

    [SerializeField]
    private RankingHistoryList _weeklyRankingAllHistoryList;

    [SerializeField]
    private RankingHistoryList _totalRankingAllHistoryList;

    [SerializeField]
    private GameObject _emptyListMSG;

    /// <summary>
    /// Set in Open, and every loader reads it, so Open must run before the tab methods and
    /// SetRankingData are called.
    /// </summary>
    private CPVPRankingManager _pvpRankingManager;

    public override void Open(UIParam param)
    {
        _pvpRankingManager = GSingleton<UserManager>.UniqueInstance.ControlRankingManager;
        // The bonus columns are read at the row for the grade derived from the lord's Rank, not at
        // Rank itself.
        CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_control_stealbonus");
        int rankGrade = Constants.GetRankGrade(ClassSingleton<LordManager>.Instance.Rank);
        _fameTexture.mainTexture = Constants.GetRankTexture(ClassSingleton<LordManager>.Instance.Rank);
        _fameNameLabel.text = Constants.GetRankName(ClassSingleton<LordManager>.Instance.Rank);
        // Each bonus is shown as the table stores it with a plus sign in front, so a stored 10
        // displays as +10.
        _territoryFoodBonusLabel.text = $"+{data.GetStringValue(rankGrade, "BONUS_FOOD")}";
        _territoryGoldBonusLabel.text = $"+{data.GetStringValue(rankGrade, "BONUS_GOLD")}";
        _territoryManaStoneBonusLabel.text = $"+{data.GetStringValue(rankGrade, "BONUS_MANASTONE")}";
        // The dual labels read the same row and the same three columns as the territory labels
        // above.
        _dualFoodBonusLabel.text = $"+{data.GetStringValue(rankGrade, "BONUS_FOOD")}";
        _dualGoldBonusLabel.text = $"+{data.GetStringValue(rankGrade, "BONUS_GOLD")}";
        _dualManaStoneBonusLabel.text = $"+{data.GetStringValue(rankGrade, "BONUS_MANASTONE")}";
        // Opens on the rank tab, which only recolors labels and hides the empty message, so
        // opening the window sends no ranking request.
        ClickRankTabBtn();
        // The handler is registered under this window's GameObject name, and ClickCloseBtn removes
        // it by passing the same delegate.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, base.gameObject.name);
    }

    public override void Close()
    {
    }

    public void ClickCloseBtn()
    {
        // Unregisters the handler before closing, so the back-button handler does not stay
        // registered once this window is gone.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    public void ClickRankTabBtn()
    {
        // Only the selected tab label is white and the other three get DISABLE_COLOR. Unlike the
        // other tabs, this one loads no list.
        _fameTabLabel.color = Color.white;
        _fameRankingTabLabel.color = Constants.DISABLE_COLOR;
        _weeklyRankingTabLabel.color = Constants.DISABLE_COLOR;
        _totalRankingTabLabel.color = Constants.DISABLE_COLOR;
        NGUITools.SetActive(_emptyListMSG, false);
    }

    public void ClickControlRankingTabBtn()
    {
        _fameTabLabel.color = Constants.DISABLE_COLOR;
        _fameRankingTabLabel.color = Color.white;
        _weeklyRankingTabLabel.color = Constants.DISABLE_COLOR;
        _totalRankingTabLabel.color = Constants.DISABLE_COLOR;
        ClickControlRankingAllTabBtn();
    }

    public void ClickWeeklyControlRankingTabBtn()
    {
        _fameTabLabel.color = Constants.DISABLE_COLOR;
        _fameRankingTabLabel.color = Constants.DISABLE_COLOR;
        _weeklyRankingTabLabel.color = Color.white;
        _totalRankingTabLabel.color = Constants.DISABLE_COLOR;
        ClickWeeklyControlRankingAllTabBtn();
    }

    public void ClickTotalControlRankingTabBtn()
    {
        _fameTabLabel.color = Constants.DISABLE_COLOR;
        _fameRankingTabLabel.color = Constants.DISABLE_COLOR;
        _weeklyRankingTabLabel.color = Constants.DISABLE_COLOR;
        _totalRankingTabLabel.color = Color.white;
        ClickTotalControlRankingAllTabBtn();
    }

    public void ClickControlRankingAllTabBtn()
    {
        // When a request can be sent, nothing is drawn now. The list is filled only on a later
        // call where IsRequestSendAble returns false, such as one made through SetRankingData.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE))
        {
            _pvpRankingManager.SendRequest(bIsControl: true, Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE);
            return;
        }
        // Copies the values of entry 0 into a new list, so sorting does not reorder the manager's
        // own collection.
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingGrade[0].Values);
        // The empty message is shared by all three lists and is shown only when this list has no
        // entries.
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        if (list.Count > 0)
        {
            NGUITools.SetActive(_fameRankingAllHistoryListBg, true);
            // Sorts ascending by nRanking, so ranks 3, 1, 2 become 1, 2, 3. This is the order in
            // which RankingHistoryListItem numbers the rows.
            list.Sort((CPVPRanking a, CPVPRanking b) => a.nRanking.CompareTo(b.nRanking));
            _fameRankingAllHistoryList.SetData(list, -1);
        }
        else
        {
            NGUITools.SetActive(_fameRankingAllHistoryListBg, false);
        }
    }

    public void ClickWeeklyControlRankingAllTabBtn()
    {
        // Follows the same flow as ClickControlRankingAllTabBtn, but uses PVP_RANKING_TYPE_ALL and
        // dictRankingSeason for the weekly tab.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL))
        {
            _pvpRankingManager.SendRequest(bIsControl: true, Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL);
            return;
        }
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingSeason[0].Values);
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        if (list.Count > 0)
        {
            NGUITools.SetActive(_weeklyRankingAllHistoryListBg, true);
            list.Sort((CPVPRanking a, CPVPRanking b) => a.nRanking.CompareTo(b.nRanking));
            _weeklyRankingAllHistoryList.SetData(list, -1);
        }
        else
        {
            NGUITools.SetActive(_weeklyRankingAllHistoryListBg, false);
        }
    }

    public void ClickTotalControlRankingAllTabBtn()
    {
        // Follows the same flow again, with PVP_RANKING_TYPE_TOTAL and dictRankingTotal.
        if (_pvpRankingManager.IsRequestSendAble(Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL))
        {
            _pvpRankingManager.SendRequest(bIsControl: true, Constant.BATTLE_TYPE.BT_NONE, Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL);
            return;
        }
        List<CPVPRanking> list = new List<CPVPRanking>(_pvpRankingManager.dictRankingTotal[0].Values);
        NGUITools.SetActive(_emptyListMSG, list.Count == 0);
        if (list.Count > 0)
        {
            NGUITools.SetActive(_totalRankingAllHistoryListBg, true);
            list.Sort((CPVPRanking a, CPVPRanking b) => a.nRanking.CompareTo(b.nRanking));
            _totalRankingAllHistoryList.SetData(list, -1);
        }
        else
        {
            NGUITools.SetActive(_totalRankingAllHistoryListBg, false);
        }
    }

    public void SetRankingData(Constant.PVP_RANKING_TYPE rankingType, Constant.BATTLE_TYPE battleType)
    {
        // Only combinations with BT_NONE redraw a list, and any other battle type or ranking type
        // is ignored. The loader runs without recoloring the tab labels.
        switch (rankingType)
        {
            case Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_GRADE:
                if (battleType == Constant.BATTLE_TYPE.BT_NONE)
                {
                    ClickControlRankingAllTabBtn();
                }
                break;
            case Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_ALL:
                if (battleType == Constant.BATTLE_TYPE.BT_NONE)
                {
                    ClickWeeklyControlRankingAllTabBtn();
                }
                break;
            case Constant.PVP_RANKING_TYPE.PVP_RANKING_TYPE_TOTAL:
                if (battleType == Constant.BATTLE_TYPE.BT_NONE)
                {
                    ClickTotalControlRankingAllTabBtn();
                }
                break;
        }
    }
}
