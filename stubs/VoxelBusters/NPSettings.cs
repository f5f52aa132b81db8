// Stand-in for VoxelBusters.NativePlugins.NPSettings: the plugin's settings; Billing.Products lists the products configured for the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public static class NPSettings
	{
		static BillingSettings s_billing = new BillingSettings();

		public static BillingSettings Billing
		{
			get { return s_billing; }
		}
	}

	public class BillingSettings
	{
		/// <summary>
		/// The app's products as the store offers them: each store id the game's shop data (data/shop,
		/// ANDROID_ID) names, at its PRICE_AMOUNT in US dollars. A test may configure others.
		/// </summary>
		public BillingProduct[] Products { get; set; }

		public BillingSettings()
		{
			Products = ShopProducts();
		}

		static BillingProduct[] ShopProducts()
		{
			List<BillingProduct> products = new List<BillingProduct>();
			TextAsset shop = Resources.Load<TextAsset>("data/shop");
			if (shop == null)
				return products.ToArray();
			string[] lines = shop.text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			int id = Array.IndexOf(lines[0].Split(','), "ANDROID_ID");
			int price = Array.IndexOf(lines[0].Split(','), "PRICE_AMOUNT");
			for (int i = 1; i < lines.Length && id >= 0; i++)
			{
				string[] row = lines[i].Split(',');
				if (row.Length <= id || row[id].Length == 0 || products.Exists(p => p.ProductIdentifier == row[id]))
					continue;
				BillingProduct product = new BillingProduct();
				product.ProductIdentifier = product.Name = row[id];
				product.CurrencyCode = "USD";
				product.Price = float.Parse(row[price], CultureInfo.InvariantCulture);
				product.LocalizedPrice = "$" + row[price];
				products.Add(product);
			}
			return products.ToArray();
		}
	}
}
