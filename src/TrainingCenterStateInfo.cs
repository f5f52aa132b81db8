/*
 * Shows a training building's experience rate per minute and its HP, both from the structure row
 * for the building id.
 */
using UnityEngine;

public class TrainingCenterStateInfo : BuildingStateInfo
{
    [SerializeField]
    private UILabel _expValueLabel;
    [SerializeField]
    private UILabel _hpValueLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        // If either label is missing, nothing is written.
        if (_expValueLabel == null || _hpValueLabel == null)
            return;

        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        // PRODUCTION_RATE fills the {0} slot of the localized per-minute text.
        _expValueLabel.text = string.Format(
            ServiceText.GetSerivceText(ServiceText.eTextID.VALUE_PER_MINETE1),
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "PRODUCTION_RATE"));

        _hpValueLabel.text = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP").ToString("N0");
    }
}
