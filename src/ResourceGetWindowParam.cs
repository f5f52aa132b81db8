/// <summary>
/// What the RESOURCE_GET popup shows: titles, the name line, and the icon TextureIcon from the
/// asset folder strAssetPath.
/// </summary>
public class ResourceGetWindowParam : UIParam
{
	public string strTitle;
	public string strInnerTitle;
	public string strName;
	public string strAssetPath;
	public string TextureIcon;
}
