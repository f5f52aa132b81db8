/*
 * Default building detail panel: Init writes the structure table's HP for the building ID into
 * both sides of "current / max", and subclasses override Init.
 */
using UnityEngine;

public class BuildingStateInfo : MonoBehaviour {
	
	[SerializeField]
	private UILabel _hpValue;
	
	public virtual void Init( BuildingObject targetBuilding )
	{
		// Without a label, the table lookup is skipped.
		if( _hpValue == null ) return;
		CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData ("structure");
		
		_hpValue.text = string.Format("{0:N0} / {1:N0}", structureData.GetIntValue(targetBuilding._fixedData.Id, "HP"),structureData.GetIntValue(targetBuilding._fixedData.Id, "HP") );
	}
}
