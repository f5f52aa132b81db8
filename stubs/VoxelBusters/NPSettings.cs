// Stand-in for VoxelBusters.NativePlugins.NPSettings: the plugin's settings; Billing.Products lists the products configured for the app.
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
		/// Empty unless the host or a test configures the app's products.
		/// </summary>
		public BillingProduct[] Products { get; set; }

		public BillingSettings()
		{
			Products = new BillingProduct[0];
		}
	}
}
