// Stand-in for VoxelBusters.NativePlugins.NPBinding: reaches the plugin's services.
namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		static Billing s_billing = new Billing();

		public static Billing Billing
		{
			get { return s_billing; }
		}
	}
}
