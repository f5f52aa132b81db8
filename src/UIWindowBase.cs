using UnityEngine;

/// <summary>
/// Base of the full-screen windows UIManager shows one at a time. UIManager makes a window from
/// its prefab, sets its ID, and calls Open; CloseWindow or opening another window calls Close
/// before the window is destroyed.
/// </summary>
public class UIWindowBase : MonoBehaviour
{
	[SerializeField]
	private UIWindow _id = UIWindow.NONE;

	/// <summary>
	/// The UIWindow the window was opened as. One class can serve several ids (the forges share
	/// EquipItemProduceWindow), so UIManager sets it when it makes the window.
	/// </summary>
	public UIWindow ID
	{
		get { return _id; }
		set { _id = value; }
	}

	/// <summary>
	/// Runs when the window is created and shown; param is what the opener passed, or null.
	/// </summary>
	public virtual void Open(UIParam param)
	{
	}

	/// <summary>
	/// Runs when the window disappears, before it is destroyed.
	/// </summary>
	public virtual void Close()
	{
	}
}
