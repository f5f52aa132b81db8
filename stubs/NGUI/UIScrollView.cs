// Stand-in for NGUI: UIScrollView, UIDragScrollView, UICenterOnChild (they keep their values; nothing is dragged).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector2 mDragAmount = Vector2.zero;

	/// <summary>
	/// Scroll position as a fraction of the scrollable range.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}

	/// <summary>
	/// Back to the start of the content.
	/// </summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	bool mCentered = false;

	protected void OnEnable()
	{
		mCentered = false;
	}

	/// <summary>
	/// Once enabled, the first frame centres the child nearest the centre (the first of equals) and
	/// tells onCenter, as a list does when it shows up; set in Start, onCenter is in place by then.
	/// </summary>
	protected void Update()
	{
		if (mCentered)
			return;
		mCentered = true;
		Recenter();
	}

	void Recenter()
	{
		Transform t = transform;
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
				continue;
			float dist = child.localPosition.sqrMagnitude;
			if (dist < best)
			{
				best = dist;
				closest = child;
			}
		}
		if (closest != null)
			CenterOn(closest);
	}

	/// <summary>
	/// Centres the list on the child and tells onCenter (UICenterOnClick calls it on a tap).
	/// </summary>
	public void CenterOn(Transform target)
	{
		mCentered = true;
		if (onCenter != null)
			onCenter(target.gameObject);
	}
}
