/*
 * Window parameter carrying the building whose info window is opened.
 */
using UnityEngine;

public class BuildingInfoParam : UIParam
{
	public BuildingObject TargetBuilding;
}
