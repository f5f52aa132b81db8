/// <summary>
/// A message for FAIL_MESSAGE; WindowType is the window that failed (ITEM_ENCHANT or
/// HERO_ENCHANT), which picks the portrait shown.
/// </summary>
public class FailMessagePopupWindowParam : MessagePopupWindowParam
{
	public UIWindow WindowType = UIWindow.NONE;
}
