/*
 * Window parameter holding a list of building button IDs plus resource amounts and caps, which the
 * constructor sets to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingListParam : UIParam
{
	public List<int> _BuildingbtnID;

	public BuildingListParam()
	{
		Food = 0;
		MaxFood = 0;
		Gold = 0;
		MaxGold = 0;
		Mana = 0;
		MaxMana = 0;
		Gem = 0;
	}

	public long Food { get; set; }
	public long MaxFood { get; set; }
	public long Gold { get; set; }
	public long MaxGold { get; set; }
	public long Mana { get; set; }
	public long MaxMana { get; set; }
	public long Gem { get; set; }
}
