// Stand-in for VoxelBusters.NativePlugins.BillingTransaction: the outcome of one purchase.
namespace VoxelBusters.NativePlugins
{
	public class BillingTransaction
	{
		/// <summary>
		/// Empty when the purchase was paid.
		/// </summary>
		public string Error { get; private set; }
		public string RawPurchaseData { get; private set; }
		public string TransactionReceipt { get; private set; }

		internal BillingTransaction(string error, string rawPurchaseData, string transactionReceipt)
		{
			Error = error;
			RawPurchaseData = rawPurchaseData;
			TransactionReceipt = transactionReceipt;
		}
	}
}
