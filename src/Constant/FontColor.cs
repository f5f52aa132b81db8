/*
 * Shared text colors as UnityEngine Color values, with red, green and blue in the 0 to 1 range and
 * alpha left at 1.
 */
using UnityEngine;

namespace Constant
{
	public class FontColor
	{
		/// <summary>
		/// The fields are static and writable, so a change made anywhere affects every later
		/// reader.
		/// </summary>
		public static Color white = new Color(1f, 1f, 1f);
		public static Color lightGray = new Color(0.8509804f, 0.85882354f, 0.87058824f);
		public static Color mediumGray = new Color(0.7058824f, 0.7058824f, 0.7058824f);
		public static Color deepGray  = new Color(0.37254903f, 0.37254903f, 0.37254903f);
		public static Color darkGray = new Color(0.2f, 0.2f, 0.2f);
		public static Color buttonDisable = new Color(0.13725491f, 0.13725491f, 0.13725491f);
		public static Color green = new Color(0f, 0.78431374f, 0.11764706f);
		public static Color gray = new Color(0.54901963f, 0.54901963f, 0.54901963f);
		public static Color yellow = new Color(1f, 1f, 0f);
		public static Color red = new Color(1f, 0f, 0f);
	}
}
