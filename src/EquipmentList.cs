/*
 * A MelmevoList whose rows each carry an EquipmentListData pair.
 */
using UnityEngine;

public class EquipmentList : MelmevoList<EquipmentListData> {
}
