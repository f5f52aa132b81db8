/*
 * List row that passes its data's two items to the two sell tiles after the base import, so a null
 * item hides that tile.
 */
using UnityEngine;

public class SellEquipItemListItem : MelmevoListItem<SellEquipItemListData>
{
	[SerializeField]
	private SellEquipItem _sellEquipItem1;
	[SerializeField]
	private SellEquipItem _sellEquipItem2;

	public override void ImportData(int index, SellEquipItemListData data)
	{
		base.ImportData(index, data);
		if (_data != null)
		{
			_sellEquipItem1.SetData(_data.Item1);
			_sellEquipItem2.SetData(_data.Item2);
		}
	}
}
