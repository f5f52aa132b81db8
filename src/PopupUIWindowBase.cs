using UnityEngine;

/// <summary>
/// Base of the popups UIManager stacks above the current window. UIManager makes a popup from its
/// prefab and calls Open; ClosePopupWindow calls Close before the popup is destroyed.
/// </summary>
public class PopupUIWindowBase : MonoBehaviour
{
	public delegate void OnClickAction();

	/// <summary>
	/// Run by a popup when its confirm button is pressed.
	/// </summary>
	public OnClickAction delConfirm;

	/// <summary>
	/// Runs when the popup is created and shown; param is what the opener passed, or null.
	/// </summary>
	public virtual void Open(UIParam param)
	{
	}

	/// <summary>
	/// Runs when the popup disappears, before it is destroyed.
	/// </summary>
	public virtual void Close()
	{
	}
}
