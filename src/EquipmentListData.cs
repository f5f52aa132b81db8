/*
 * Holds up to two items for one list row, and either may be null.
 */
using UnityEngine;

public class EquipmentListData {
	public EquipmentListData () {
		Item1 = null;
		Item2 = null;
	}

	public Item Item1 { get; set; }	
	public Item Item2 { get; set; }
}
