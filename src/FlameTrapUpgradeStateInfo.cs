/*
 * Shows flame traps the same way as the magic-seal trap info; Init only forwards to the base.
 */
using UnityEngine;

public class FlameTrapUpgradeStateInfo : MagicSealTrapUpgradeStateInfo 
{
    public override void Init(BuildingObject targetBuilding)
    {
        base.Init(targetBuilding);
    }
}
