/// <summary>
/// The reward of an opened treasure, for the TREASURE_INFO popup. bShowBox plays the box opening
/// before the reward, as the popup's Update waits for it from its first frame to show and credit
/// the reward once; false shows the reward at once.
/// </summary>
public class TreasureReceivePopupWindowParam : UIParam
{
	public Constant.TREASURE_REWARD_TYPE eTreasureType;
	public long nAmount;
	public short nLevel;
	public bool bShowBox = true;
}
