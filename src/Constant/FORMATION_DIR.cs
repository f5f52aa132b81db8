namespace Constant
{
	/// <summary>
	/// Facing picked on the siege formation flags. The values are the SIEGE_DIRECTION digits the
	/// flags stand for (eDir1, eDir3, eDir7, eDir9).
	/// </summary>
	public enum FORMATION_DIR
	{
		MONSTER_DIR_TO_LOW		= SIEGE_DIRECTION.SIEGE_DIRECTION_1,
		MONSTER_DIR_TO_HIGH		= SIEGE_DIRECTION.SIEGE_DIRECTION_3,
		MONSTER_DIR_TO_LEFT		= SIEGE_DIRECTION.SIEGE_DIRECTION_7,
		MONSTER_DIR_TO_RIGHT	= SIEGE_DIRECTION.SIEGE_DIRECTION_9,
	}
}
