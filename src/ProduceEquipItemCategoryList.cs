/// <summary>
/// Row data holding two item types, both IT_NONE by default so an unset tile hides itself; the list
/// type adds nothing to MelmevoList.
/// </summary>
public class ProduceEquipItemCategoryListData
{
	public ProduceEquipItemCategoryListData()
	{
		ItemType1 = Constant.ITEM_TYPE.IT_NONE;
		ItemType2 = Constant.ITEM_TYPE.IT_NONE;
	}

	public Constant.ITEM_TYPE ItemType1 { get; set; }
	public Constant.ITEM_TYPE ItemType2 { get; set; }
}

public class ProduceEquipItemCategoryList : MelmevoList<ProduceEquipItemCategoryListData>
{
}
