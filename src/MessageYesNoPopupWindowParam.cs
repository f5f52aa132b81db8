/// <summary>
/// Text and the two answers of a MESSAGE_YES_NO popup; either callback may be null.
/// It is a MessagePopupWindowParam, so it can also be shown in a plain MESSAGE popup
/// (PacketHandler.FriendsAndLiveLobby.cs opens MESSAGE with one), which shows its Text with an OK button.
/// </summary>
public class MessageYesNoPopupWindowParam : MessagePopupWindowParam
{
	public ClickYesBtn FuncClickYesBtn = null;

	public ClickNoBtn FuncClickNoBtn = null;
}
