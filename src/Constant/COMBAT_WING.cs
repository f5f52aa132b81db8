namespace Constant
{
	/// <summary>
	/// Troop groups of one side in a combat room: one per deck slot (DeckInfo holds 10 heroes).
	/// CCombatUnit.nGroup must stay below MAX.
	/// </summary>
	public enum COMBAT_WING
	{
		MAX	= 10,
	}
}
