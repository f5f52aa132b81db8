/*
 * Fills one list row with up to two equipment slots, showing each slot and its item only when the
 * row data carries an item for it and hiding it otherwise.
 */
using UnityEngine;

public class HaveEquipmentListItem : MelmevoListItem<HaveEquipmentListData>
{
	[SerializeField] private EquipItemSlot _equipItemSlot1;
	[SerializeField] private EquipItemSlot _equipItemSlot2;

	public override void ImportData (int index, HaveEquipmentListData data)
	{
		base.ImportData(index, data);
		
		// If the data is null, neither slot is touched, so both keep the visibility and item from
		// the previous import.
		if(_data != null)
		{	
			if (_data.Equipment1 != null)
			{
				NGUITools.SetActive(_equipItemSlot1.gameObject, true);
				_equipItemSlot1.SetItem(_data.Equipment1);
			}
			else
			{
				NGUITools.SetActive(_equipItemSlot1.gameObject, false);
			}
			
			if (_data.Equipment2 != null)
			{
				NGUITools.SetActive(_equipItemSlot2.gameObject, true);
				_equipItemSlot2.SetItem(_data.Equipment2);
			}
			else
			{
				NGUITools.SetActive(_equipItemSlot2.gameObject, false);
			}
		}
	}
}
