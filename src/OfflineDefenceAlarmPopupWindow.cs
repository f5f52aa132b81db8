/*
 * Summarises defences fought while the player was offline, split into siege and duel histories
 * passed in through an OfflineDefenceAlarmParam. Open writes each list's count and the fame the
 * defender gained, sums both for the total, and registers the confirm callback as the back-button
 * handler. Confirm and back both unregister that handler and close the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfflineDefenceAlarmPopupWindow : PopupUIWindowBase
{
    #region MonoBehaciour

    [SerializeField]
    private UILabel _siegeCountLabel;
    [SerializeField]
    private UILabel _siegeHonorLabel;
    [SerializeField]
    private UILabel _dualCountLabel;
    [SerializeField]
    private UILabel _dualHonorLabel;
    [SerializeField]
    private UILabel _totalHonorLabel;


    #endregion
    
    #region PopupUIWindowBase

    public override void Open(UIParam param)
    {
        int siegeHonor = 0;
        int dualHonor = 0;

        // The param must be an OfflineDefenceAlarmParam with both lists set, since the cast result
        // and the lists are used without null checks.
        List<CBattlePVPSiegeHistoryInfo> siegeList = (param as OfflineDefenceAlarmParam).SiegeDataList;
        List<CBattlePVPMatchHistoryInfo> dualList = (param as OfflineDefenceAlarmParam).DualDataList;

        _siegeCountLabel.text = siegeList.Count.ToString();
        _dualCountLabel.text = dualList.Count.ToString();

        // Each entry's nDefenderAddFame is added up; empty lists leave the sums at 0. For example,
        // sieges worth 10 and 15 plus one duel worth 5 show 25, 5 and a total of 30.
        for(int nIndex = 0; nIndex < siegeList.Count; ++nIndex)
        {
            siegeHonor += siegeList[nIndex].nDefenderAddFame;
        }
        for(int nIndex = 0; nIndex < dualList.Count; ++nIndex)
        {
            dualHonor += dualList[nIndex].nDefenderAddFame;
        }

        _siegeHonorLabel.text = siegeHonor.ToString();
        _dualHonorLabel.text = dualHonor.ToString();

        _totalHonorLabel.text = (siegeHonor + dualHonor).ToString();


        // Registered under this object's name so the back button runs the same path as the confirm
        // button.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickConfirmBtn, gameObject.name);
    }

    /// <summary>
    /// Popup window가 사라진 경우 호출
    /// </summary>
    public override void Close()
    {

    }
    #endregion

    #region Inspector Callback

    public void ClickConfirmBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickConfirmBtn);
        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    }

    #endregion
}
