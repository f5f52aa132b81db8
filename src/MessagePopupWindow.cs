/*
 * Shows a message. ClickConfirmBtn closes the window and then runs the optional callback supplied
 * in the parameter.
 */
using UnityEngine;

public class MessagePopupWindow : PopupUIWindowBase
{
	[SerializeField]
	private UILabel _textLabel;

	public GameObject _objectConfirm;

	public override void Open(UIParam param)
	{
		_textLabel.text = (param as MessagePopupWindowParam).Text;
		delConfirm = (param as MessagePopupWindowParam).delAction;
		// When bIsOKHide is set, the OK button is hidden and this window is handed to
		// PacketHandler as objectWaitRoomAcceptPopup.
		if ((param as MessagePopupWindowParam).bIsOKHide)
		{
			NGUITools.SetActive(_objectConfirm, false);
			GSingleton<PacketHandler>.UniqueInstance.objectWaitRoomAcceptPopup = base.gameObject;
		}
	}

	public override void Close()
	{
	}

	public void ClickConfirmBtn()
	{
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
		if (delConfirm != null)
		{
			delConfirm();
		}
	}
}
