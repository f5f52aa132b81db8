using System.Collections.Generic;

/// <summary>
/// The defences fought while offline that the OFFLINE_DEFENCE_ALARM popup lists. Both lists start
/// empty; the opener adds to them.
/// </summary>
public class OfflineDefenceAlarmParam : UIParam
{
	public List<CBattlePVPSiegeHistoryInfo> SiegeDataList = new List<CBattlePVPSiegeHistoryInfo>();
	public List<CBattlePVPMatchHistoryInfo> DualDataList = new List<CBattlePVPMatchHistoryInfo>();
}
