/*
 * Shows a tower's HP and attack, both read from the structure row for the building's id.
 */
using UnityEngine;

public class MagicTowerStateInfo : BuildingStateInfo
{
    [SerializeField]
    protected UILabel _hpLabel;

    [SerializeField]
    protected UILabel _attackLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        // The current and maximum values both come from the same HP column, for example "800 /
        // 800".
        _hpLabel.text = string.Format(
            "{0:N0} / {1:N0}",
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"), 
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"));

        _attackLabel.text = string.Format(
            "{0:N0}",
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "ATK"));
            
    }
}
