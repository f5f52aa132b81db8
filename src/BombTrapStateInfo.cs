/*
 * Bomb trap panel that reuses the thorn trap panel's Init unchanged.
 */
using UnityEngine;

public class BombTrapStateInfo : ThornTrapStateInfo {
	public override void Init (BuildingObject targetBuilding)
	{
		base.Init (targetBuilding);
	}
}
