namespace ResConstant
{
	/// <summary>
	/// The resource numbers of Constant.RESOURCE_TYPE under the name PacketHandler.StartReplay uses.
	/// </summary>
	public enum RESOURCE_TYPE
	{
		RT_GOLD		= Constant.RESOURCE_TYPE.RT_GOLD,
		RT_COUNT	= Constant.RESOURCE_TYPE.RT_COUNT,
	}
}
