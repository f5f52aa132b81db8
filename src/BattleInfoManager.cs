/// <summary>
/// Shared singleton holding the start type, stage ID, selected battle, PvP resource values and
/// castle level for a battle.
/// </summary>
public class BattleInfoManager : ClassSingleton<BattleInfoManager>
{
	#region Properties
	public BattleStartType BattleStartType
	{
		get; set;
	}
	
	public int BattleStageID
	{
		get; set;
	}
	
	public BattleInfo SelectBattle
	{
		get; set;
	}
	
	public long[] PvPResource
	{
		get; set;
	}
	
	public short CastleLevel
	{
		get; set;
	}
	#endregion
}
