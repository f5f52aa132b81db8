/*
 * Describes one history slot. Index and Srl default to -1, which means unset and no recorded
 * battle.
 */
using UnityEngine;

public class BattleHistoryServerData
{
	public BattleHistoryServerData()
	{
		Index = -1;
		Srl = -1;
		BattleType = Constant.BATTLE_TYPE.BT_NONE;
		IsCurrent = false;
	}

	public int Index{ get; set; }

	public long Srl{ get; set; }
	
	public Constant.BATTLE_TYPE BattleType{ get; set; }

	public bool IsCurrent{ get; set; }
}
