/*
 * Row view that passes each item of its EquipmentListData pair to one of two EquipmentItem cells.
 */
using UnityEngine;

public class EquipmentListItem : MelmevoListItem<EquipmentListData> {
	[SerializeField]
	EquipmentItem _equipmentItem1;

	[SerializeField]
	EquipmentItem _equipmentItem2;

	public override void ImportData(int index, EquipmentListData data) {
		base.ImportData(index, data);
		if (_data != null) {
			_equipmentItem1.SetData(_data.Item1);
			_equipmentItem2.SetData(_data.Item2);
		}
	}
}
