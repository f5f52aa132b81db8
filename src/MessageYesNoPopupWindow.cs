/*
 * Asks a yes/no question, stores both callbacks from the parameter and maps the back button to No.
 */
using UnityEngine;

public class MessageYesNoPopupWindow : PopupUIWindowBase
{
	[SerializeField]
	private UILabel _textLabel;

	private ClickYesBtn _funcClickYesBtn;

	private ClickNoBtn _funcClickNoBtn;

	public override void Open(UIParam param)
	{
		_textLabel.text = (param as MessageYesNoPopupWindowParam).Text;
		_funcClickYesBtn = (param as MessageYesNoPopupWindowParam).FuncClickYesBtn;
		_funcClickNoBtn = (param as MessageYesNoPopupWindowParam).FuncClickNoBtn;
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickNoBtn, base.gameObject.name);
	}

	public override void Close()
	{
	}

	public void ClickYesBtn()
	{
		// Each button removes the back handler, runs its callback if one was given, and closes the
		// window; unlike MessagePopupWindow, the callback runs before the close.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickNoBtn);
		if (_funcClickYesBtn != null)
		{
			_funcClickYesBtn();
		}
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}

	public void ClickNoBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickNoBtn);
		if (_funcClickNoBtn != null)
		{
			_funcClickNoBtn();
		}
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}
}
