using UnityEngine;

/// <summary>
/// Siege defence records; all behaviour comes from MelmevoList.
/// </summary>
public class TerritoryDefenceHistoryList : MelmevoList<CBattlePVPSiegeHistoryInfo>
{
}
