/*
 * Gathers every siege and duel defence-history entry still flagged as not checked, flags each one
 * as checked, and opens the offline-defence alarm popup with them. Both histories are copied out
 * of the user manager's dictionaries and sorted so the popup lists the newest entries first. The
 * entries are objects shared with those dictionaries, so the flag change is visible to anything
 * else that reads the history.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfflineDefenceCtrl
{
    public void Init()
    {
        List<CBattlePVPSiegeHistoryInfo> sortedSiegeHistory = new List<CBattlePVPSiegeHistoryInfo>(
                                                      GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeDefenseHistoryManager.dictHistory.Values);

        List<CBattlePVPMatchHistoryInfo> sortedDualHistory = new List<CBattlePVPMatchHistoryInfo>(
                                                            GSingleton<UserManager>.UniqueInstance.BattlePVPMatchDefenseHistoryManager.dictHistory.Values);


        // Comparing b to a sorts by clear time in descending order, newest first.
        sortedSiegeHistory.Sort((a, b) => b.dtClearTime.CompareTo(a.dtClearTime));
        sortedDualHistory.Sort((a, b) => b.dtClearTime.CompareTo(a.dtClearTime));

        OfflineDefenceAlarmParam param = new OfflineDefenceAlarmParam();

        for (int i = 0; i < sortedSiegeHistory.Count; ++i)
        {
            if (sortedSiegeHistory[i].btIsDefenderCheck == (byte)eBLBattleHistoryCheck.blHISTORY_NOT_CHECK)
            {
                param.SiegeDataList.Add(sortedSiegeHistory[i]);
                // The entry is flagged as it is collected, so a second Init call finds nothing new
                // and opens no popup.
                sortedSiegeHistory[i].btIsDefenderCheck = (byte)eBLBattleHistoryCheck.blHISTORY_CHECK;
            }
        }

        for (int i = 0; i < sortedDualHistory.Count; ++i)
        {
            if (sortedDualHistory[i].btIsDefenderCheck == (byte)eBLBattleHistoryCheck.blHISTORY_NOT_CHECK)
            {
                param.DualDataList.Add(sortedDualHistory[i]);
                sortedDualHistory[i].btIsDefenderCheck = (byte)eBLBattleHistoryCheck.blHISTORY_CHECK;
            }
        }

        // The popup opens only when at least one of the two lists got an entry.
        if (param.SiegeDataList.Count != 0 || param.DualDataList.Count != 0)
        {
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.OFFLINE_DEFENCE_ALARM, param);
        }
    }
}
