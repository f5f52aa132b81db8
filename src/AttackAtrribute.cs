/*
 * Shows up to two resistance badges for a structure type, reading five resistance columns and
 * subtracting 100 from each so that a value of 100 gives 0 and is skipped.
 */
using UnityEngine;

public class AttackAtrribute : MonoBehaviour {
	
	[SerializeField]
	private ResistValue[] ResistPrefabs;
	
	[SerializeField]
	private UIWidget[] InfoPos;

	public void Init ( int TypeID )
	{
		CSVData structureTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		int[] attributeValue = new int[5];
		int attributeNum = 0;
		attributeValue[0] = structureTypeData.GetIntValue(TypeID, "RES_IMPACT") - 100;
		attributeValue[1] = structureTypeData.GetIntValue(TypeID, "RES_HOLY") - 100;
		attributeValue[2] = structureTypeData.GetIntValue(TypeID, "RES_FIRE") - 100;
		attributeValue[3] = structureTypeData.GetIntValue(TypeID, "RES_ICE") - 100;
		attributeValue[4] = structureTypeData.GetIntValue(TypeID, "RES_LIGHTNING") - 100;
	
		// The badge prefab follows the column index and the slot follows how many badges are
		// already placed; e.g. impact 100, holy 80, fire 120, ice 90 puts -20 holy in slot 0 and
		// +20 fire in slot 1, and ice is dropped by the break.
		for (int i = 0; i < attributeValue.Length; i++) {
			if (attributeNum > 1)
				break;
			if (attributeValue[i] != 0) {
				ResistValue climaticAttribute = NGUITools.AddChild(InfoPos[attributeNum].gameObject , ResistPrefabs[i].gameObject).GetComponent<ResistValue>();
				climaticAttribute.SetValue(attributeValue[i]);
				attributeNum++;
			}
		}
	}
}
