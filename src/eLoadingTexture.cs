/// <summary>
/// Loading screen layouts, compared with LoadingSceneMain's texture index. TEXT, JUMP and GIANT
/// show the tip on the right; IMAGE, OBJECT and LONG show it on the left, and OBJECT hides the
/// character container.
/// </summary>
public enum eLoadingTexture
{
	TEXT = 0,
	JUMP,
	GIANT,
	IMAGE,
	OBJECT,
	LONG,
}
