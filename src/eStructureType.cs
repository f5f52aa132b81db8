/// <summary>
/// Structure types (TYPE_ID of "structure_type") by the state panel the building info window
/// shows for them; the same ids as Constant.STRUCTURE_TYPE.
/// </summary>
public enum eStructureType
{
	ARCHER_TOWER			= 4,
	BALLISTA_TOWER			= 5,
	CATUPLT_TOWER			= 6,
	WALL					= 7,
	WIZARD_TOWER			= (int)Constant.STRUCTURE_TYPE.MAGIC_TOWER,
	INN						= 24,	// 엘프 마을 (heroes)
	STORE_HOUSE				= 25,	// 드워프 마을 (equipment)
	PRODUCTION_FOOD			= (int)Constant.STRUCTURE_TYPE.TYPE_FARM,
	PRODUCTION_GOLD			= (int)Constant.STRUCTURE_TYPE.TYPE_GOLDMINE,
	PRODUCTION_MANASTONE	= (int)Constant.STRUCTURE_TYPE.TYPE_MANACHARGE,
	RESOURCE_GOLD			= (int)Constant.STRUCTURE_TYPE.TYPE_GOLD,
	RESOURCE_FOOD			= (int)Constant.STRUCTURE_TYPE.TYPE_FOOD,
	RESOURCE_MANASTONE		= (int)Constant.STRUCTURE_TYPE.TYPE_MANASTONE,
	TROOP_TRAINING			= (int)Constant.STRUCTURE_TYPE.TRAINING_CENTER,
	COMMAND_HALL			= (int)Constant.STRUCTURE_TYPE.SOLDIER_CAMP,
	THORN_TRAP				= (int)Constant.ST.TRAP_EARTH,
	BURNING					= (int)Constant.ST.TRAP_FIRE,
	MAGIC_SEAL				= (int)Constant.ST.TRAP_HOLY,
	BOMB_TRAP				= (int)Constant.ST.TRAP_ICE,
	STUN					= (int)Constant.ST.TRAP_WIND,
	ANTI_MAGIC_SHIELD		= 70,
}
