/*
 * Default upgrade info: shows the building's HP from its structure row and, when row Id + 1
 * differs, the gain as "  +N". Example: 1200 going to 1500 shows "1,200" and "  +300". When the HP
 * is unchanged, the gain label is empty.
 */
using UnityEngine;

public class BaseUgradeStateInfo : MonoBehaviour 
{

    [SerializeField]
    protected UILabel _hpValue;

    [SerializeField]
    protected UILabel _hpNextValue;

	public void Init(BuildingObject targetBuilding)
	{
        // Prefabs without an HP label skip all of this.
        if (_hpValue == null)
        {
            return;
        }

        CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        int hp = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "HP");

        int nextHp = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValue.text = hp.ToString("N0");

        _hpNextValue.text = (nextHp == hp ? string.Empty : string.Format("  +{0:N0}", ( nextHp - hp ))) ;
	}
}
