namespace core
{
	/// <summary>
	/// Position ids of the two extra slots after the ten hero positions of a hero quest start
	/// request (slots 10 and 11).
	/// </summary>
	public enum eHeroPositionId
	{
		ENCHANT_SLOT_TOP	= 10,
		ENCHANT_SLOT_BOTTOM	= 11,
	}
}
