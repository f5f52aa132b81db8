/*
 * Shows a commander building's HP, training speed bonus and key recharge time. HP is read by
 * structure id, and the other two use the building level as the commander row id.
 */
using UnityEngine;

public class CommanderStateInfo : BuildingStateInfo
{
    [SerializeField]
    protected UILabel _hpLabel;

    [SerializeField]
    protected UILabel _trainingTimeLabel;

    [SerializeField]
    protected UILabel _BattleKeyChargeTimeLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        var CommanderData = ClassSingleton<CSVDataManager>.Instance.GetData("commander");

        // Both slots read the same HP column, so the label shows something like "2,000 / 2,000".
        _hpLabel.text = string.Format(
            "{0:N0} / {1:N0}",
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"),
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"));

        _trainingTimeLabel.text = string.Format(
            "{0:N0}%",
            CommanderData.GetIntValue(targetBuilding._Level, "TRAINING_TIME_FASTER_PERCENT"));


        TimeClass tempTimeclass = new TimeClass();
        // Minutes are turned into seconds here, so 30 minutes is passed as 1800.
        tempTimeclass.SetTime(CommanderData.GetIntValue(targetBuilding._Level, "KEY_RECHARGE_MINUTES") * 60);

        _BattleKeyChargeTimeLabel.text = tempTimeclass.GetTime();
    }
}
