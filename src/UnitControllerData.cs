/*
 * Keeps unit controller collections and an id-keyed map, where lookups return null for unknown
 * ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitControllerData
{
	public List<UnitController>[]	_controllerList = null;
	public UnitController[]			_heroList = null;
	public GameObject[]				_flagList = null;
	public Dictionary<int, UnitController> _controllers = new Dictionary<int, UnitController>();

	public UnitController GetController(int nUnit)
	{
		UnitController temp = null;
		if( _controllers.TryGetValue(nUnit, out temp) == true)
		{
			return temp;
		}

		return null;
	}

	public void RemoveController(int nUnit)
	{
		// Removing an absent id does nothing, and the arrays and lists above are left untouched.
		_controllers.Remove(nUnit);
	}
}
