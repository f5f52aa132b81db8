namespace Constant
{
	/// <summary>
	/// Position ids of the two siege item slots that follow the ten hero positions of a start
	/// request (slots 10 and 11).
	/// </summary>
	public enum SIEGE_POS
	{
		SIEGE_POS_WALL	= 10,
		SIEGE_POS_GATE	= 11,
	}
}
