/// <summary>
/// For the DAILY_GIFT popup; bIsReceivedToday animates today's gift as just received.
/// </summary>
public class DailyGiftPopupWindowParam : UIParam
{
	public bool bIsReceivedToday = false;
}
