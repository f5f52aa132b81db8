namespace ECombatRoom
{
	/// <summary>
	/// Index into CCombatRoom.UsableItem: the two item slots of a side.
	/// </summary>
	public enum CombatRoomUsableItemIndex
	{
		Index0	= 0,
		Index1	= 1,
	}
}
