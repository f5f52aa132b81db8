/*
 * List row that hands its two item ids to two production tiles through SetData on import.
 * ReflashData reruns ApplyData on both tiles without changing their ids.
 */
using UnityEngine;

public class ProduceEquipItemListItem : MelmevoListItem<ProduceEquipItemListData>
{
	[SerializeField]
	private ProduceEquipItem _produceEquipItem1;
	[SerializeField]
	private ProduceEquipItem _produceEquipItem2;

	public override void ImportData(int index, ProduceEquipItemListData data)
	{
		base.ImportData(index, data);
		if (_data != null)
		{
			_produceEquipItem1.SetData(_data.ItemID1);
			_produceEquipItem2.SetData(_data.ItemID2);
		}
	}

	public void ReflashData()
	{
		_produceEquipItem1.ApplyData();
		_produceEquipItem2.ApplyData();
	}
}
