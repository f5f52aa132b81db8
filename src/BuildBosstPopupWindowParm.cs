/// <summary>
/// The structure to build at once and the grid cell it goes to, for the BUILD_BOOST popup.
/// </summary>
public class BuildBosstPopupWindowParm : UIParam
{
	public BuildBosstPopupWindowParm(int targetID, short x, short y)
	{
		TargetID = targetID;
		this.x = x;
		this.y = y;
	}

	public int TargetID { get; private set; }
	public short x { get; private set; }
	public short y { get; private set; }
}
