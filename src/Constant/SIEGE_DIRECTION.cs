namespace Constant
{
	/// <summary>
	/// Side of the territory a siege unit enters from, named after the keypad digits (1 bottom, 3
	/// right, 7 left, 9 top). CCombatUnit reads it as one byte.
	/// </summary>
	public enum SIEGE_DIRECTION
	{
		SIEGE_DIRECTION_NONE	= 0,
		SIEGE_DIRECTION_1		= 1,
		SIEGE_DIRECTION_3		= 3,
		SIEGE_DIRECTION_7		= 7,
		SIEGE_DIRECTION_9		= 9,
	}
}
