/// <summary>
/// PRODUCT_TYPE column of the "shop_product" table: what a shop offer sells. The instant shop's
/// ProductType numbers the same offers alike (GEM, SHIELD, BATTLEKEY, CASH_ITEM, AD).
/// </summary>
public enum eProductType
{
	NONE						= 0,
	COUPON						= 1,	// regular (daily gem) product
	RESEARCH_SPEED_SHOPCLASS	= 2,
	SHIELD						= 3,
	SPPOT						= 4,	// battle key
	ITEM						= 5,	// resource or gem pack, PARAM1 = eStoreObjType
	AD_SHOPCLASS				= 6,	// gems for watching an ad
}
