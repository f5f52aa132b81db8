/// <summary>
/// Carries the building ID read by BuildingInfoPopUpWindow.Open; it is set once, through the
/// constructor.
/// </summary>
public class BuildingInfoPopupParam : UIParam
{
	public BuildingInfoPopupParam(int id)
	{
		BuildingID = id;
	}
	public int BuildingID { get; private set;}
}
