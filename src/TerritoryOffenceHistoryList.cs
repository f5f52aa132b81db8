using UnityEngine;

/// <summary>
/// Siege attack records; all behaviour comes from MelmevoList.
/// </summary>
public class TerritoryOffenceHistoryList : MelmevoList<CBattlePVPSiegeHistoryInfo>
{
}
