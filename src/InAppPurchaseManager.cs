/*
 * Wraps the Voxel Busters native billing plugin and allows one purchase at a time. Init subscribes
 * to the plugin's product-list and purchase events, seeds a product table from settings and
 * requests store details; the list callback then replaces the table with store data. InAppBuyItem
 * stores the caller's success and failure callbacks, marks a purchase in progress, tells the game
 * server it started, then asks the store to buy. The purchase callback clears the mark, tells the
 * server it stopped and invokes one stored callback. Release unsubscribes and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public class InAppPurchaseManager : MonoSingleton<InAppPurchaseManager>
{
	public delegate void delPurchaseResult(BillingTransaction  Result);
	public delPurchaseResult		DidFinishProductPurchase;
	public delPurchaseResult		DidFinishProductPurchaseFailed;

	/// <summary>
	/// Set only by the product-list callback when it reports no error; until then Init can run
	/// again.
	/// </summary>
	bool						_bInitFinish = false;
	string						_itemID = null;
	/// <summary>
	/// True from the purchase request until its completion callback; while true, further
	/// InAppBuyItem calls do nothing.
	/// </summary>
	bool						_itemIng = false;


	public void		Init()
	{
		if(_bInitFinish == true) return;

		_itemIng = false;
		
		// Clearing first keeps a rerun of Init from hitting duplicate keys.
		m_dictProducts.Clear();		

		Billing.DidFinishRequestForBillingProductsEvent		+= OnDidFinishRequestForBillingProducts;
		Billing.DidFinishProductPurchaseEvent				+= OnDidFinishProductPurchase;

		m_products = NPSettings.Billing.Products;
		foreach(var item in m_products)
		{
			// Dictionary.Add throws if two configured products share an identifier.
			m_dictProducts.Add(item.ProductIdentifier, item);
		}	
		
		//게임시작시 모든 정보들을 받아옴
		RequestBillingProducts(m_products);
	}

	//인앱에 등록된 정보들을 가져옴
	BillingProduct[]				m_products;
	private Dictionary<string, BillingProduct> 	m_dictProducts = new Dictionary<string, BillingProduct>();
	public BillingProduct	GetProduct(string strID)
	{
		BillingProduct Result;

		if(m_dictProducts.TryGetValue(strID, out Result) == true) return Result;

		return null;
	}
	
	public void		Release()
	{
		Billing.DidFinishRequestForBillingProductsEvent		-= OnDidFinishRequestForBillingProducts;		
		Billing.DidFinishProductPurchaseEvent				-= OnDidFinishProductPurchase;

		GameObject.Destroy(this.gameObject);
	}

	//-------------------------------------------------시작
	bool				m_productRequestFinished = false;
	private void RequestBillingProducts(BillingProduct[] _products)
	{
		// Setting flag
		m_productRequestFinished = false;

		// Send request
		NPBinding.Billing.RequestForBillingProducts(_products);
	}

	void OnDidFinishRequestForBillingProducts(BillingProduct[] _products, string _error)
	{
		// Cleared before the error check, so after an error the table is empty and InAppBuyItem
		// rejects every ID until a later request succeeds.
		m_dictProducts.Clear();

		if(string.IsNullOrEmpty(_error) == false)
		{
			MessagePopupWindowParam param = new MessagePopupWindowParam();
			param.Text = "에러입니다. \n " + "에러 : " + _error;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
			return;
		}
		else
		{
			// A null list without an error still marks init finished but leaves the table empty.
			if(_products != null)
			{
				m_productRequestFinished = true;
				this.m_products = _products;
				
				// Replace
				foreach(var item in _products)
				{
					m_dictProducts.Add(item.ProductIdentifier, item);
				}		
			}
		}

		_bInitFinish = true;

		string Result = string.Empty;
		foreach(var item in m_dictProducts)
		{
			if(item.Value != null)
			{
				Result += string.Join(" - ", new string[]{item.Value.Name, item.Value.Description, item.Value.CurrencyCode, item.Value.Price.ToString(), item.Value.LocalizedPrice});
			}
		}
	}
	//------------------------------------------------끝
	
	public void						InAppBuyItem(string strItemId,  delPurchaseResult deleReturn, delPurchaseResult deleFailed )
	{
		// Unknown IDs are logged and dropped without invoking either callback.
		if(! m_dictProducts.ContainsKey(strItemId))
		{
			Debug.LogError("not exist inapp id:" + strItemId);
			return;
		}

		BillingProduct _product;

		// A purchase already in progress also returns silently, without callbacks.
		if( string.IsNullOrEmpty(strItemId) == false  && _itemIng == false &&  m_dictProducts.TryGetValue(strItemId, out _product  ) )
		{
			// These replace any earlier callbacks; only one pair is held at a time.
			DidFinishProductPurchase		= deleReturn;
			DidFinishProductPurchaseFailed	= deleFailed;
			_itemID = strItemId;
			_itemIng = true;

			// The server is notified before the store request is sent.
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetStartUseInApp();

			NetworkModule.OutPacket OutPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_StartUseInAppRequest);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(OutPacket);
			
			BuyInappProduct(_product);
		}
	}
	
	private void BuyInappProduct(BillingProduct _product)
	{
		// Send purchase request
		NPBinding.Billing.BuyProduct(_product);
	}	

	private void OnDidFinishProductPurchase(BillingTransaction _transaction)
	{
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetStopUseInApp();
		_itemIng = false;
		
		// An empty Error string means the purchase succeeded.
		if(string.IsNullOrEmpty(_transaction.Error))
		{
			if(DidFinishProductPurchase != null) DidFinishProductPurchase(_transaction);
		}
		else
		{
			if(DidFinishProductPurchaseFailed != null) DidFinishProductPurchaseFailed(_transaction);
		}
	}
}
