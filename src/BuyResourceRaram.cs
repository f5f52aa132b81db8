/// <summary>
/// Carries resource type, amount, success callback and target serial into
/// BuyResourcePopupWindow.Open; all start at zero or null.
/// </summary>
class BuyResourceRaram : UIParam
{
	public PacketHandler.OnBuyResourceWithCustomAction _delOK = null;
	public BuyResourceRaram()
	{
		TargetSrl = 0;
		ResourceType=0;
		Amount = 0;
	}
	public long TargetSrl
	{
		get;
		set;
	}
	public int  ResourceType
	{
		get;
		set;
	}
	public long Amount
	{
		get;
		set;
	}
}
