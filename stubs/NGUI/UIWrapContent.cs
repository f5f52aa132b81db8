// Stand-in for NGUI: UIWrapContent (a fixed set of row children that lists fill; a drag by rows recycles them: Scroll).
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

	/// <summary>
	/// What a drag of the list by rows does (forward for rows above 0: up a vertical list, left a
	/// horizontal one): one row at a time the content moves itemSize, and the row it takes out of
	/// view at one end goes to the other end, filled through onInitializeItem with the index of its
	/// new place, as long as that index lies within minIndex..maxIndex (any, when they are equal);
	/// at the list's end it stops. Returns the rows moved.
	/// </summary>
	public int Scroll(int rows)
	{
		int step = rows > 0 ? 1 : -1;
		for (int moved = 0; moved != rows; moved += step)
		{
			Transform edge = null;
			foreach (Transform row in mChildren)
			{
				float at = mHorizontal ? -row.localPosition.x : row.localPosition.y;
				if (edge == null || (at - (mHorizontal ? -edge.localPosition.x : edge.localPosition.y)) * step > 0)
					edge = row;
			}
			if (edge == null)
				return moved;
			Vector3 pos = edge.localPosition;
			float shift = step * itemSize * mChildren.Count;
			if (mHorizontal)
				pos.x += shift;
			else
				pos.y -= shift;
			int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / Mathf.Max(itemSize, 1));
			if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex))
				return moved;
			edge.localPosition = pos;
			mScroll.MoveRelative(mHorizontal ? new Vector3(-step * itemSize, 0, 0) : new Vector3(0, step * itemSize, 0));
			mFilled[edge] = realIndex;
			if (onInitializeItem != null)
				onInitializeItem(edge.gameObject, mChildren.IndexOf(edge), realIndex);
		}
		return rows;
	}
}
