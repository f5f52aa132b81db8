/*
 * BattleHistoryListData holds the slots that one list row shows, and BattleHistoryList is the list
 * of rows typed to that data.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHistoryListData
{
	public BattleHistoryListData()
	{
		BattleHistoryServerDataList = new List< BattleHistoryServerData >();
	}

	public List< BattleHistoryServerData > BattleHistoryServerDataList{ get; set; }
}

public class BattleHistoryList : MelmevoList<BattleHistoryListData> 
{
	
}
