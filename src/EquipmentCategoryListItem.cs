/*
 * Fills one list row: after base ImportData stores the row, CATEGORY1 and CATEGORY2 go to the two
 * category cells. If _data is null after that call, both cells keep what they showed before.
 */
using UnityEngine;

public class EquipmentCategoryListItem : MelmevoListItem<EquipmentCategoryListData>
{
	[SerializeField]
	private EquipmentCategory _category1;
	[SerializeField]
	private EquipmentCategory _category2;

	public override void ImportData(int index, EquipmentCategoryListData data)
	{
		base.ImportData(index, data);

		if(_data != null)
		{
			_category1.SetData(_data.CATEGORY1);
			_category2.SetData(_data.CATEGORY2);
		}
	}
}
