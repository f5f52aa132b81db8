// Stand-in for NGUI: UIEventListener (per-object event delegates, called by the UI's click messages).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	void OnDoubleClick()
	{
		if (onDoubleClick != null)
			onDoubleClick(gameObject);
	}

	/// <summary>
	/// The listener on go, added when go has none.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
