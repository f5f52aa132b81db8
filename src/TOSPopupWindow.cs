/*
 * A popup whose only working action is closing. ClickCloseBtn removes its back-button handler and
 * closes it through UIManager, while Open and both TOS click handlers do nothing.
 */
using UnityEngine;

public class TOSPopupWindow : PopupUIWindowBase
{
    #region OVERRIDE METHOD
    public override void Open(UIParam param)
    {
        
    }

    public override void Close()
    { }
    #endregion OVERRIDE METHOD

    #region 클릭 리스너 메서드
    public void ClickCloseBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    }

    public void TOS1Click()
    {
		
	}

	public void TOS2Click()
	{		
		
	}
    #endregion 클릭 리스너 메서드
}
