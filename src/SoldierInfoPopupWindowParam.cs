/// <summary>
/// The hero whose soldier the SOLDIER_INFO popup describes.
/// </summary>
public class SoldierInfoPopupWindowParam : UIParam
{
	public Hero Hero;
}
