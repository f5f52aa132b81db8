/*
 * Connects Unity to the store's billing Java plugin over JNI and keeps a local catalogue of
 * product IDs. Init creates the plugin object from the current activity and app id, registers a
 * fixed set of IDs in dictProduct, then asks the plugin for product info. CommandComplete takes
 * the plugin's product-info reply and fills in names and prices for IDs already registered.
 * CallPaymentRequest stores a success/failure callback pair and starts a payment. PurchaseComplete
 * later picks one of those callbacks from the reply text, so each new request replaces the pair
 * used for the next purchase reply.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
 
public class OneStoreIapManager : MonoSingleton<OneStoreIapManager>
{
	/// <summary>
	/// JNI handles created in Init and released in Destroy; onestoreIapManager stays null when no
	/// activity was found, which turns every request method into a no-op.
	/// </summary>
	private AndroidJavaObject unityPlayerClass;
	private AndroidJavaObject currentActivity;
	private AndroidJavaObject onestoreIapManager;

	private bool RELEASE_MODE = false;
	private const string appId = "ONESTORE_APP_ID";
	/// <summary>
	/// Set only after products are registered, so a failed InitPlugin leaves it false and Init can
	/// run again without adding duplicate keys, which would make Add throw.
	/// </summary>
	private bool bIsInit = false;
	private bool DEBUG_MODE = true;
	private string strLabelPayment = string.Empty;
	private string strLabelQuery = string.Empty;

	/// <summary>
	/// Keyed by store product ID; only entries registered in Init ever receive names and prices
	/// from CommandComplete.
	/// </summary>
	public Dictionary<string, OneStoreProduct> dictProduct = new Dictionary<string, OneStoreProduct>();
 
	public delegate void delPurchaseResult(string Result);
 
	/// <summary>
	/// Overwritten by each CallPaymentRequest, so only the most recent request's callbacks are
	/// reachable from PurchaseComplete.
	/// </summary>
	public delPurchaseResult DidFinishProductPurchase;
	public delPurchaseResult DidFinishProductPurchaseFailed;
	
	public void Init()
	{  
		if(bIsInit)
			return;

		// The current thread must be attached to the JVM before the Java classes and objects below
		// can be touched.
		AndroidJNI.AttachCurrentThread();
		unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   
		currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");  

		// With no activity the plugin is never created, yet Init still registers products, sets
		// bIsInit, and the later requests silently do nothing.
		if(currentActivity != null)
			onestoreIapManager = new AndroidJavaObject("com.skplanet.iap.unity.IapManager", currentActivity, appId);
 
		if(onestoreIapManager != null)
		{
			// A false result shows a message popup and returns before any product is registered.
			if (!onestoreIapManager.Call<bool>("InitPlugin", RELEASE_MODE))
			{
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = "원스토어 init 실패";
				UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
				return;
			}
		}

		OneStoreProduct product_gold_1 = new OneStoreProduct();
		product_gold_1.strID = "0910054560";
		dictProduct.Add(product_gold_1.strID, product_gold_1);

		OneStoreProduct product_gold_2 = new OneStoreProduct();
		product_gold_2.strID = "0910054561";
		dictProduct.Add(product_gold_2.strID, product_gold_2);

		OneStoreProduct product_gold_3 = new OneStoreProduct();
		product_gold_3.strID = "0910054562";
		dictProduct.Add(product_gold_3.strID, product_gold_3);

		OneStoreProduct product_gold_4 = new OneStoreProduct();
		product_gold_4.strID = "0910054564";
		dictProduct.Add(product_gold_4.strID, product_gold_4);

		OneStoreProduct product_gold_5 = new OneStoreProduct();
		product_gold_5.strID = "0910054565";
		dictProduct.Add(product_gold_5.strID, product_gold_5);

		OneStoreProduct product_pack_1 = new OneStoreProduct();
		product_pack_1.strID = "0910057467";
		dictProduct.Add(product_pack_1.strID, product_pack_1);

		OneStoreProduct product_pack_2 = new OneStoreProduct();
		product_pack_2.strID = "0910057468";
		dictProduct.Add(product_pack_2.strID, product_pack_2);
		
		// The catalogue must be filled before the info request goes out, or the reply's IDs would
		// find nothing to update.
		bIsInit = true;
		RequestProductInfo();
	}
	void Destroy()
	{
		if(unityPlayerClass != null)
			unityPlayerClass.Dispose();
		
		if(currentActivity != null)
			currentActivity.Dispose();
		
		if(onestoreIapManager != null)
			onestoreIapManager.Dispose();
	}

	public OneStoreProduct GetProduct(string strID)
	{
		OneStoreProduct product = null;
		if(dictProduct.TryGetValue(strID, out product))
			return product;

		return null;
	}

	/// <summary>
	/// Success means "0000" appears after the first character, e.g. "code:0000" gives index 5 and
	/// counts as success, while a reply starting with "0000" (index 0) or lacking it (-1) counts as
	/// failure.
	/// </summary>
	public void PurchaseComplete(string strParam)
	{
		strLabelPayment = "Result of payment request = " + strParam;
		strLabelQuery = string.Empty;

		int nCodeIndex = strParam.IndexOf("0000");

		MessagePopupWindowParam param = new MessagePopupWindowParam();
		param.Text = "CommandComplete : " + strParam;
		// The callbacks run inside the popup's delAction, so they fire when the popup runs that
		// action, not when the reply arrives.
		param.delAction = () => 
		{
			if (nCodeIndex > 0)
			{
				if (DidFinishProductPurchase != null)
					DidFinishProductPurchase(strParam);
			}
			else
			{
				if (DidFinishProductPurchaseFailed != null)
					DidFinishProductPurchaseFailed(strParam);
			}
		}; 
		UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
	}

	public void CallPaymentRequest(string strID, delPurchaseResult deleReturn, delPurchaseResult deleFailed)
	{
		// Without a plugin object neither callback is stored nor invoked, so the caller gets no
		// answer at all.
		if(onestoreIapManager != null)
		{
			DidFinishProductPurchase			= deleReturn;
			DidFinishProductPurchaseFailed		= deleFailed;
			onestoreIapManager.Call("PaymentRequest", appId, strID, string.Empty, string.Empty);
		}
	}

	public void RequestProductInfo()
	{
		CallCommandRequest();
	}
	/// <summary>
	/// Cuts the reply down using the "From:" and "To:" markers, strips the marker text, and parses
	/// the remainder as JSON.
	/// </summary>
	public void CommandComplete(string strParam)
	{
		int nFromIndex = strParam.LastIndexOf("From:");
		int nToIndex   = strParam.IndexOf("To:");
		string strFinal = strParam.Substring(nFromIndex, nToIndex);
		
		strFinal = strFinal.Replace("From:", string.Empty);
		strFinal = strFinal.Replace("To:[Response]", string.Empty);
		
		JsonData jsonData = JsonMapper.ToObject(strFinal);
		
		if(jsonData != null)
		{
			strFinal += "파싱은 성공입니다.";
			strLabelQuery = "Result of command request = " + strFinal;
			
			JsonData result = jsonData["result"];
			if(result != null)
			{
				strFinal += "result가 있습니다.";
				strLabelQuery = "Result of command request = " + strFinal;
				
				JsonData jsonCode = result["code"];
				string  strCode   = jsonCode.ToString();
				strFinal += "code : " + strCode;
				strLabelQuery = "Result of command request = " + strFinal;
				
				// Any other code leaves the catalogue untouched.
				if(strCode == "0000") // success request to REQUEST_PRODUCT_INFO
				{
					JsonData jsonCount = result["count"];
					// Exactly count entries are read from result["product"]; extra entries are
					// ignored, and fewer entries than count make the indexer fail.
					int		 nCount    = int.Parse(jsonCount.ToString());

					for(int i=0;i<nCount;i++)
					{
						JsonData jsonProducts = result["product"];
						JsonData jsonProductItem = jsonProducts[i];
						
						JsonData jsonID = jsonProductItem["id"];
						string strID = jsonID.ToString();

						JsonData jsonPrice = jsonProductItem["price"];
						string strCurrentPrice = jsonPrice.ToString();
						// The price must be integer text or int.Parse throws, even though only the
						// string form is stored.
						int nCurrentPrice = int.Parse(strCurrentPrice);

						JsonData jsonName = jsonProductItem["name"];
						string strName = jsonName.ToString();

						OneStoreProduct product = null;
						// IDs the reply lists but Init never registered are skipped.
						if (dictProduct.TryGetValue(strID, out product))
						{
							product.strName = strName;
							product.strPrice = strCurrentPrice;
						}
					}
				}
			}
			else
			{
				strFinal += "result가 없습니다.";
			}
		}
		else
		{
			strFinal += "파싱 실패입니다.";
		}
		
	}
	public void CallCommandRequest()
	{
		if(onestoreIapManager != null)
			onestoreIapManager.Call("CommandRequest", appId, string.Empty, "request_product_info", 0);
	}
}
