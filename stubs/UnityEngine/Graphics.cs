// Stand-in for the Unity engine: Graphics, RenderSettings and LightmapSettings (settings are held, nothing is drawn).
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
	}

	public enum LightmapsMode
	{
		NonDirectional = 0,
		CombinedDirectional = 1
	}

	public static class LightmapSettings
	{
		public static LightmapsMode lightmapsMode { get; set; }
	}
}
