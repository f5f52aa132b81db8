/// <summary>
/// Mutable cubic state: reinforce count and equipped item serial, both starting at zero.
/// </summary>
public class CubicLiquidData : UnitLiquidData
{
	public CubicLiquidData ()
	{
		this.Reinforcecount = 0;
		this.UseEquipItemSrl = 0;
	}

	public int Reinforcecount
	{
		get;
		set;
	}
	
	public long UseEquipItemSrl
	{
		get;
		set;
	}
}
