/// <summary>
/// Row data pairing two owned items for one sell-list row; a null item hides its tile.
/// </summary>
public class SellEquipItemListData
{
	public SellEquipItemListData()
	{
		Item1 = null;
		Item2 = null;
	}

	public Item Item1 { get; set; }
	public Item Item2 { get; set; }
}

public class SellEquipItemList : MelmevoList<SellEquipItemListData>
{
}
