/*
 * Holds the instantiated soldier object and, when mounted, its child horse.
 */
using UnityEngine;

public class SoldierModel
{
	public SoldierModel ()
	{
		this.Model = null;
		this.Horse = null;
	}
	
	public GameObject Model
	{
		get;
		set;
	}
	
	public GameObject Horse
	{
		get;
		set;
	}
}
