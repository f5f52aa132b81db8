using UnityEngine;

/// <summary>
/// PVP match history list; all its behaviour comes from MelmevoList.
/// </summary>
public class DualOffenceHistoryList : MelmevoList<CBattlePVPMatchHistoryInfo>
{
}
