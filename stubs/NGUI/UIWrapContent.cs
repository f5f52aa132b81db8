// Stand-in for NGUI: UIWrapContent (a fixed set of row children that lists fill; nothing scrolls, so rows are not recycled).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	/// <summary>
	/// Distance between rows.
	/// </summary>
	public int itemSize = 100;

	public int minIndex = 0;
	public int maxIndex = 0;

	public OnInitializeItem onInitializeItem;

	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();

	Dictionary<Transform, int> mFilled = new Dictionary<Transform, int>();

	/// <summary>
	/// Takes the rows (this object's children) and the scroll view the list sits in (one is added
	/// here when the list has none above it, as every wrap list sits in one), and lets
	/// onInitializeItem fill each row.
	/// </summary>
	protected virtual void Start()
	{
		mScroll = GetComponentInParent<UIScrollView>();
		if (mScroll == null)
			mScroll = gameObject.AddComponent<UIScrollView>();

		mChildren.Clear();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
			mChildren.Add(t.GetChild(i));

		WrapContent(true);
	}

	/// <summary>
	/// Shows in each row the item its place stands for: the row at itemSize * n (down for a
	/// vertical list, where n counts 0, -1, -2...) gets realIndex n through onInitializeItem.
	/// With updateAll false only rows whose index changed since they were last filled here are
	/// filled again.
	/// </summary>
	public void WrapContent(bool updateAll)
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform row = mChildren[i];
			Vector3 pos = row.localPosition;
			int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / Mathf.Max(itemSize, 1));
			int last;
			if (onInitializeItem == null || (!updateAll && mFilled.TryGetValue(row, out last) && last == realIndex))
				continue;
			mFilled[row] = realIndex;
			onInitializeItem(row.gameObject, i, realIndex);
		}
	}
}
