namespace Constant
{
	/// <summary>
	/// Race of a battle map (DATA_battle_map RACE_TYPE). UnitControllerManager remaps structures
	/// through NPCstructure MONSTER_TYPE for 2 and UNDEAD_TYPE for 3.
	/// </summary>
	public enum RACE_TYPE
	{
		RAT_NONE	= 0,
		RAT_HUMAN	= 1,
		RAT_MONSTER	= 2,
		RAT_UNDEAD	= 3,
	}
}
