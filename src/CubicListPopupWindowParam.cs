/// <summary>
/// The equipment and cubic slot the CUBICLIST popup fills, and the cubic already in it (0 if none).
/// </summary>
public class CubicListPopupWindowParam : UIParam
{
	public long nTargetItemSrl;
	public int nCubicSlotIndex;
	public long nCubicSrl;
}
