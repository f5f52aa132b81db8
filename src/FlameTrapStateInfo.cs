/*
 * Shows the thorn trap panel's details with no changes.
 */
using UnityEngine;

public class FlameTrapStateInfo : ThornTrapStateInfo
{
    public override void Init(BuildingObject targetBuilding)
    {
        base.Init(targetBuilding);
    }
}
