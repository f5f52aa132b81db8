/*
 * Stun trap upgrade info; its Init behaves exactly like MagicSealTrapUpgradeStateInfo's.
 */
using UnityEngine;

public class StunTrapUpgradeStateInfo : MagicSealTrapUpgradeStateInfo
{
    public override void Init(BuildingObject targetBuilding)
    {
        base.Init(targetBuilding);
    }
}
