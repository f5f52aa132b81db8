/// <summary>
/// PRODUCT_TYPE column of the "shop_product" table: what a shop offer sells. ProductType.GEM,
/// CASH_ITEM and AD of the instant shop are the same numbers.
/// </summary>
public enum eProductType
{
	NONE						= 0,
	COUPON						= 1,	// regular (daily gem) product
	RESEARCH_SPEED_SHOPCLASS	= 2,
	ITEM						= 3,	// resource or gem pack, PARAM1 = eStoreObjType
	SHIELD						= 4,
	SPPOT						= 5,	// battle key
	AD_SHOPCLASS				= 6,	// gems for watching an ad
}
