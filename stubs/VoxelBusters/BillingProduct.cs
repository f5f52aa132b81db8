// Stand-in for VoxelBusters.NativePlugins.BillingProduct: one product the store offers.
namespace VoxelBusters.NativePlugins
{
	public class BillingProduct
	{
		public string ProductIdentifier { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string CurrencyCode { get; set; }
		public float Price { get; set; }
		public string LocalizedPrice { get; set; }
	}
}
