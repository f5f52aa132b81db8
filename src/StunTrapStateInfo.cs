/*
 * Shows the magic seal trap panel's details with no changes.
 */
using UnityEngine;

public class StunTrapStateInfo : MagicSealTrapStateInfo
{
    public override void Init(BuildingObject targetBuilding)
    {
        base.Init(targetBuilding);
    }
}
