namespace LIQUID_INFO
{
	/// <summary>
	/// Resource kinds as BuyResourceRaram.ResourceType takes them (1 food, as RESOURCE_TYPE).
	/// </summary>
	public enum ENUM
	{
		None	= 0,
		Food	= 1,
	}
}
