/// <summary>
/// The lord level reached, for the LEVEL_UP popup.
/// </summary>
public class LevelupPopupWindowParam : UIParam
{
	public int Level;
}
