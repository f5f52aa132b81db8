/// <summary>
/// Holds an item's changeable values, all settable; the constructor sets them to zero, false or
/// CR_NONE, and CubicCount starts at its default of zero.
/// </summary>
public class ItemLiquidData : UnitLiquidData
{
	public ItemLiquidData()
	{
		Count = 0;
		Rank = Constant.COMMON_RANK.CR_NONE;
		
		// 서버 DB엔 없는 것들.	
		IsEquip = false;
		EquipHeroSrl = 0;
		EnchantCount = 0;
		
		RankValue = 0;
	}
	
	public int Count
	{
		get;
		set;
	}
	
	public Constant.COMMON_RANK Rank
	{
		get;
		set;
	}
	
	public bool IsEquip
	{
		get;
		set;
	}
	
	public long EquipHeroSrl
	{
		get;
		set;
	}
	
	public int EnchantCount
	{
		get;
		set;
	}
	
	public int RankValue
	{
		get;
		set;
	}

	//장착한 큐빅의 수.
	public int CubicCount
	{
		get;
		set;
	}
}
