// Stand-in for the VoxelBusters Native Plugins billing service: lists the app's configured products and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Text;

namespace VoxelBusters.NativePlugins
{
	public class Billing
	{
		public delegate void RequestForBillingProductsCompletion(BillingProduct[] products, string error);
		public delegate void BillingTransactionCompletion(BillingTransaction transaction);

		public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
		public static event BillingTransactionCompletion DidFinishProductPurchaseEvent;

		/// <summary>
		/// The error every purchase ends with: nothing is ever charged here.
		/// </summary>
		public const string NOT_PAID_ERROR = "purchase not paid";

		/// <summary>
		/// TEST ONLY. When a test sets this, the next purchase finishes paid (with a test receipt) and
		/// the switch goes back to false. Nothing in the game or the Player may set it.
		/// </summary>
		public static bool PayNextPurchaseForTest = false;

		internal Billing()
		{
		}

		/// <summary>
		/// Answers, on the next frame, with those of the asked products that are in NPSettings.Billing.Products.
		/// </summary>
		public void RequestForBillingProducts(BillingProduct[] products)
		{
			BillingCallbackQueue.Post(delegate
			{
				List<BillingProduct> found = new List<BillingProduct>();
				foreach (BillingProduct asked in products)
				{
					BillingProduct configured = FindConfigured(asked.ProductIdentifier);
					if (configured != null)
						found.Add(configured);
				}
				if (DidFinishRequestForBillingProductsEvent != null)
					DidFinishRequestForBillingProductsEvent(found.ToArray(), null);
			});
		}

		/// <summary>
		/// Finishes the purchase on the next frame, unpaid (Error set) unless a test set PayNextPurchaseForTest.
		/// </summary>
		public void BuyProduct(BillingProduct product)
		{
			bool pay = PayNextPurchaseForTest;
			PayNextPurchaseForTest = false;

			BillingCallbackQueue.Post(delegate
			{
				BillingTransaction transaction;
				if (FindConfigured(product.ProductIdentifier) == null)
				{
					transaction = new BillingTransaction("product " + product.ProductIdentifier + " is not offered by the store", null, null);
				}
				else if (pay)
				{
					transaction = TestPaidTransaction(product);
				}
				else
				{
					transaction = new BillingTransaction(NOT_PAID_ERROR, null, null);
				}

				if (DidFinishProductPurchaseEvent != null)
					DidFinishProductPurchaseEvent(transaction);
			});
		}

		static BillingProduct FindConfigured(string productIdentifier)
		{
			foreach (BillingProduct product in NPSettings.Billing.Products)
			{
				if (product != null && product.ProductIdentifier == productIdentifier)
					return product;
			}
			return null;
		}

		// Receipt in the store's purchase-data layout; its signature marks it as a test purchase.
		static BillingTransaction TestPaidTransaction(BillingProduct product)
		{
			string token = Guid.NewGuid().ToString("N");
			StringBuilder raw = new StringBuilder("{");
			raw.Append("\"orderId\":\"TEST.").Append(token.Substring(0, 16)).Append("\",");
			raw.Append("\"productId\":").Append(System.Text.Json.JsonSerializer.Serialize(product.ProductIdentifier)).Append(',');
			raw.Append("\"purchaseTime\":").Append(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).Append(',');
			raw.Append("\"purchaseState\":0,");
			raw.Append("\"purchaseToken\":\"").Append(token).Append('"');
			raw.Append('}');
			return new BillingTransaction(null, raw.ToString(), "TEST-SIGNATURE");
		}
	}
}
