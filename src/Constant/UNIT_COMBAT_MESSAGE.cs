namespace Constant
{
	/// <summary>
	/// Kind of one entry of IC_BattleUnitCombat. UCM_DIE and UCM_WITHDRAW entries end with a 4-byte
	/// skill id; every other kind carries the target block.
	/// </summary>
	public enum UNIT_COMBAT_MESSAGE
	{
		UCM_ATTACK	= 0,
		UCM_MISS,
		UCM_EVADE,
		UCM_DIE,
		UCM_WITHDRAW,
	}
}
