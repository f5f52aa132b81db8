/*
 * List row that, after the base ImportData stores the data in _data, passes both item types to the
 * two category tiles. A null row leaves both tiles as they were.
 */
using UnityEngine;

public class ProduceEquipItemCategoryListItem : MelmevoListItem<ProduceEquipItemCategoryListData>
{
	[SerializeField]
	private ProduceEquipItemCategory _produceEquipItemCategory1;
	[SerializeField]
	private ProduceEquipItemCategory _produceEquipItemCategory2;

	public override void ImportData(int index, ProduceEquipItemCategoryListData data)
	{
		base.ImportData(index, data);
		if (_data != null)
		{
			_produceEquipItemCategory1.SetData(_data.ItemType1);
			_produceEquipItemCategory2.SetData(_data.ItemType2);
		}
	}
}
