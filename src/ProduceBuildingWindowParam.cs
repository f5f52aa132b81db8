/// <summary>
/// Serial of the production building (forge, barrack, academy...) a building window shows.
/// </summary>
public class ProduceBuildingWindowParam : UIParam
{
	public long Srl = -1;
}
