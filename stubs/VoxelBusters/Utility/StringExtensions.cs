// Stand-in for VoxelBusters.Utility's string extensions.
namespace VoxelBusters.Utility
{
	public static class StringExtensions
	{
		/// <summary>
		/// The text itself, or "NULL" for a null string.
		/// </summary>
		public static string GetPrintableString(this string text)
		{
			return text == null ? "NULL" : text;
		}
	}
}
