/// <summary>
/// PARAM1 of an eProductType.ITEM offer: which resource it fills (the numbers of
/// Constant.RESOURCE_TYPE), or a gem pack (0, which the instant shop writes as ProductType.GEM - 1).
/// </summary>
public enum eStoreObjType
{
	STORE_GEM		= 0,
	STORE_FOOD		= (int)Constant.RESOURCE_TYPE.RT_FOOD,
	STORE_GOLD		= (int)Constant.RESOURCE_TYPE.RT_GOLD,
	STORE_MANASTONE	= (int)Constant.RESOURCE_TYPE.RT_MANASTONE,
}
