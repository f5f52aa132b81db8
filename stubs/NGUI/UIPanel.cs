// Stand-in for NGUI: UIPanel (depth, alpha, clip offset, sorting order kept as values; nothing is drawn or clipped).
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	int mDepth = 0;
	int mSortingOrder = 0;
	Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}
}
