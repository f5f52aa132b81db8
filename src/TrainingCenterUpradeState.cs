/*
 * Fills a training center's upgrade panel with its PRODUCTION_RATE, shown in the exp label through
 * a per-minute template, and its HP. Each value also shows the gain at the next level, read from
 * structure row Id + 1.
 */
using UnityEngine;

public class TrainingCenterUpradeState : MonoBehaviour
{
    [SerializeField]
    private UILabel _expValueLabel;
    [SerializeField]
    private UILabel _expNextValueLabel;
    [SerializeField]
    private UILabel _hpValueLabel;
    [SerializeField]
    private UILabel _hpNextValueLabel;

    public void Init(BuildingObject targetBuilding)
    {
        // Returns early if either value label is unassigned.
        if (_expValueLabel == null || _hpValueLabel == null)
            return;

        CSVData strCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        int curValue = 0;
        int nextValue = 0;

        curValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "PRODUCTION_RATE");
        nextValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "PRODUCTION_RATE");

        _expValueLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.VALUE_PER_MINETE1), curValue);
        // The delta is blank when the values are equal; for example, a rate of 30 rising to 45
        // shows "  +15".
        _expNextValueLabel.text = nextValue == curValue ? string.Empty : string.Format("  +{0:N0}", nextValue - curValue);

        curValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "HP");
        nextValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValueLabel.text = curValue.ToString("N0");
        _hpNextValueLabel.text = curValue == nextValue ? string.Empty : string.Format("  +{0:N0}", nextValue - curValue);
    }
}
