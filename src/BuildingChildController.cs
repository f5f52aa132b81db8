using UnityEngine;

/// <summary>
/// Sits on the animated child model of a structure (the object holding its Animation), so the
/// child can reach the BuildingController on the structure's root.
/// </summary>
public class BuildingChildController : MonoBehaviour
{
	[HideInInspector]
	public BuildingController		_buildingController;
}
