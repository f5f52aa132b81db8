/// <summary>
/// Text of a one-button message (MESSAGE, MESSAGE_LINE). delAction runs after OK closes the popup;
/// bIsOKHide hides the OK button, leaving the popup to be closed by code.
/// </summary>
public class MessagePopupWindowParam : UIParam
{
	public string Text;

	public PopupUIWindowBase.OnClickAction delAction = null;

	public bool bIsOKHide = false;
}
