/*
 * Row data for the category list: each row holds two item types for two cells side by side. Both
 * start as IT_NONE, so a cell that is never set hides itself.
 */
using UnityEngine;

public class EquipmentCategoryListData 
{
	public EquipmentCategoryListData()
	{
		CATEGORY1 = Constant.ITEM_TYPE.IT_NONE;
		CATEGORY2 = Constant.ITEM_TYPE.IT_NONE;
	}
	public Constant.ITEM_TYPE CATEGORY1
	{
		get;
		set;
	}

	public Constant.ITEM_TYPE CATEGORY2
	{
		get;
		set;
	}
}

public class EquipmentCategoryList : MelmevoList<EquipmentCategoryListData>
{

}
