namespace Constant
{
	/// <summary>
	/// Index into CCombatUnit.nrgStat; the same order as STAT_TYPE.
	/// </summary>
	public enum COMBAT_STAT
	{
		CS_HP			= STAT_TYPE.HP,
		CS_ATK			= STAT_TYPE.ATK,
		CS_DEF			= STAT_TYPE.DEF,
		CS_DEX			= STAT_TYPE.DEX,
		CS_MOVE_SPEED	= STAT_TYPE.MOVE_SPEED,

		CS_MAX			= STAT_TYPE.MAX,
	}
}
