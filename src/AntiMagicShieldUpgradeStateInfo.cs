/*
 * Adds HP before and after the next level, plus a charge count, to the magic seal trap upgrade
 * panel. This happens only once the building's trap row is found and the following trap row
 * belongs to the same group of a hundred.
 */
using UnityEngine;

public class AntiMagicShieldUpgradeStateInfo : MagicSealTrapUpgradeStateInfo
{
    [SerializeField]
    private UILabel _nextLevelHpLabel;

    [SerializeField]
    private UILabel _chargeCountLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        base.Init(targetBuilding);
        var BuildingData    = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        var TrapData        = ClassSingleton<CSVDataManager>.Instance.GetData("trap");

        int TrapDataIndex = 1;
        bool isFind = false;
        // The scan runs upward from id 1 and stops at the first missing id, so rows after a gap
        // are never searched.
        for (;
             TrapData.ContainsID(TrapDataIndex);
             TrapDataIndex++)
        {
            if (TrapData.GetIntValue(TrapDataIndex, "TRAP_ID") == targetBuilding._fixedData.Id)
            {
                isFind = true;
                break;
            }
        }

        if (isFind == false)
            return;

        // Ids 30105 and 30106 both divide to 301, so the method continues; if the groups differ it
        // returns, leaving the HP labels as the base method set them.
        if (TrapData.GetIntValue(TrapDataIndex, "TRAP_ID") / 100 != TrapData.GetIntValue(TrapDataIndex + 1, "TRAP_ID") / 100)
            return;

        int hp      = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP");
        int nexthp  = BuildingData.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValueLabel.text = hp.ToString("N0");
        _nextLevelHpLabel.text = (nexthp == hp) ? string.Empty : string.Format("  +{0:N0}", (nexthp - hp));

        // The charge count is a fixed text and is not read from any table.
        _chargeCountLabel.text = "3 / 3";
    }
}
