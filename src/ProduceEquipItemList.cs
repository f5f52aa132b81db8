/// <summary>
/// Row data with two item ids, defaulting to -1, which ProduceEquipItem treats as empty.
/// ReflashData reruns each child row's refresh so prices, colors and disable state are recomputed
/// from current resources.
/// </summary>
public class ProduceEquipItemListData
{
	public ProduceEquipItemListData()
	{
		ItemID1 = -1;
		ItemID2 = -1;
	}

	public int ItemID1 { get; set; }
	public int ItemID2 { get; set; }
}

public class ProduceEquipItemList : MelmevoList<ProduceEquipItemListData>
{
	public void ReflashData()
	{
		for (var i = 0; i < mChildren.Count; i++)
		{
			var itemListItem = mChildren[i].gameObject.GetComponent<ProduceEquipItemListItem>();
			if (null != itemListItem)
			{
				itemListItem.ReflashData();
			}
		}
	}
}
