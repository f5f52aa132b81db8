/*
 * Holds one product's ID, name and price text; currency defaults to KRW.
 */
using UnityEngine;

public class OneStoreProduct
{
	public string strID;
	public string strName;
	public string strPrice;
	public string strCurrency = "KRW";
}
