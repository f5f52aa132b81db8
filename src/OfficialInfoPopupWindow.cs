/*
 * Popup with no setup or teardown of its own: its close button drops its back-button handler from
 * OptionManager, then asks UIManager to close this popup.
 */
using UnityEngine;

public class OfficialInfoPopupWindow : PopupUIWindowBase
{
	#region MonoBehaviour
    #endregion
    
	#region PopupUIWindowBase
    public OfficialInfoPopupWindow()
	{
	}

	public override void Open(UIParam param)
	{

	}

	public override void Close()
	{

	}
	#endregion

    #region Inspector Callback
    public void ClickCloseBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    }
    #endregion
}
