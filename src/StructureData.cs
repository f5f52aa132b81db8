/// <summary>
/// Structure data names used by the upgrade panels.
/// </summary>
public class StructureData
{
	/// <summary>
	/// Structure types (TYPE_ID of "structure_type") by what they make or hold; the same ids as
	/// Constant.STRUCTURE_TYPE.
	/// </summary>
	public enum eTYPE
	{
		FARM				= (int)Constant.STRUCTURE_TYPE.TYPE_FARM,
		MINE				= (int)Constant.STRUCTURE_TYPE.TYPE_GOLDMINE,
		ALCHEMYTOWER		= (int)Constant.STRUCTURE_TYPE.TYPE_MANACHARGE,
		REPO_GOLD			= (int)Constant.STRUCTURE_TYPE.TYPE_GOLD,
		REPO_FOOD			= (int)Constant.STRUCTURE_TYPE.TYPE_FOOD,
		REPO_MANASTONE		= (int)Constant.STRUCTURE_TYPE.TYPE_MANASTONE,
		WEAPON				= (int)Constant.STRUCTURE_TYPE.BUILDING_WEAPON_SMITHY,
		SUNDRIES			= (int)Constant.STRUCTURE_TYPE.BUILDING_STORE,
		LAB					= (int)Constant.STRUCTURE_TYPE.BUILDING_ACADEMY,
		SCROLL				= (int)Constant.STRUCTURE_TYPE.BUILDING_MAGIC_TOWER,
		POTION				= (int)Constant.STRUCTURE_TYPE.BUILDING_TEMPLE,
		SIEGEWEAPON			= (int)Constant.STRUCTURE_TYPE.BUILDING_CARPENTER,
		HERO_COMBINE		= (int)eStructureType.INN,
		TRAINING_GROUND		= (int)Constant.STRUCTURE_TYPE.BUILDING_TRAINING_GROUND,
		ARMOR				= (int)Constant.STRUCTURE_TYPE.BUILDING_SMITHY,
	}
}
