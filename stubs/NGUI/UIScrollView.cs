// Stand-in for NGUI: UIScrollView (a drag moves its content: MoveRelative), UIDragScrollView, UICenterOnChild (they keep their values).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector2 mDragAmount = Vector2.zero;
	Vector3 mMoved = Vector3.zero;

	/// <summary>
	/// What a drag does: the content (this object) moves by relative and its panel's clip the other
	/// way, so the panel shows the same place of the screen.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		mMoved += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>
	/// Scroll position as a fraction of the scrollable range.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
	}

	/// <summary>
	/// Back to the start of the content: the drags' moves undone.
	/// </summary>
	public void ResetPosition()
	{
		if (mMoved != Vector3.zero)
			MoveRelative(-mMoved);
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
	Vector3 mCenter = Vector3.zero;		// where CenterOn moved the list: the centred child's place

	protected void OnEnable()
	{
		mCentered = false;
	}

	/// <summary>
	/// Once enabled, the first frame centres the child nearest the centre (the first of equals), the
	/// list's centre being the child CenterOn last moved it onto, and tells onCenter, as a list does
	/// when it shows up; set in Start, onCenter is in place by then.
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
			float dist = (child.localPosition - mCenter).sqrMagnitude;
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
		mCenter = target.localPosition;
		if (onCenter != null)
			onCenter(target.gameObject);
	}
}
