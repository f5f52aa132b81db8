/*
 * Forwards its id to the linked Development tile as a SOLDIER entry.
 */
using UnityEngine;

public class SoldierDevelopment : MonoBehaviour 
{
	#region Variables
	[SerializeField]
	Development	_development;
	#endregion // Variables
	
	#region Functions
	public void SetData(int id)
	{
		_development.SetData(DevelopType.SOLDIER, id);
	}
	#endregion
}
