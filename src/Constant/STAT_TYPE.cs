namespace Constant
{
	/// <summary>
	/// Stats of a combat unit, in the order CCombatUnit reads them (4 bytes each, MAX of them). The
	/// first four follow the hero stat order HP, ATK, DEF, DEX; DEX drives the attack speed
	/// (UnitController.Init reads index 3).
	/// </summary>
	public enum STAT_TYPE
	{
		HP			= 0,
		ATK,
		DEF,
		DEX,
		MOVE_SPEED,

		MAX,
	}
}
