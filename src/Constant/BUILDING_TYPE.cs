namespace Constant
{
	/// <summary>
	/// Structure TYPE_IDs the siege field treats specially (UnitSetting): the inner wall, whose mesh
	/// follows its neighbours, and the resource buildings, which burst into bread, gold or mana
	/// stone when they fall. No table or other code fixes these ids; they sit apart from the ids of
	/// STRUCTURE_TYPE, and the structure tables must give such buildings the same TYPE_IDs.
	/// </summary>
	public enum BUILDING_TYPE
	{
		BT_WALL						= 3,

		BT_FIELD_BREAD				= 101,
		BT_FOREST_BREAD				= 102,
		BT_BASE_AREA_BREAD			= 103,
		BT_SEA_BREAD				= 104,

		BT_MOUNTAIN_GOLD			= 105,
		BT_FOREST_GOLD				= 106,
		BT_BASE_AREA_GOLD			= 107,
		BT_SEA_GOLD					= 108,

		BT_FIELD_MANASTONE			= 109,
		BT_MOUNTAIN_MANASTONE		= 110,

		BT_BASE_AREA_BREADGOLD		= 111,
		BT_WINPOINT_BREADGOLD		= 112,
		BT_CENTER_AREA_BREADGOLD	= 113,
	}
}
