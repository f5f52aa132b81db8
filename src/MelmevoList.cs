/*
 * Abstract NGUI wrap list that binds a data list to a fixed pool of child rows. SetData stores the
 * list and an optional auto-scroll index. ImportData, run from Start or from SetData once Start
 * has run, sets the wrap bounds, fills each child through MelmevoListItem.ImportData and turns
 * dragging on or off. As the user scrolls, the wrap content calls InitializeItem to bind a
 * recycled child to the data at its new index.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MelmevoList<DataType> : UIWrapContent where DataType : class
{
	protected List<DataType> _dataList;
	
	// Index to scroll to when the list is rebuilt
	private int _autoScrollIndex = -1;

	bool _isStart = false;

	protected override void Start()
	{		
		base.Start();
		
		ImportData(_dataList);
		
		_isStart = true; 
	}

	/// <summary>
	/// Vertical wrap indices run from 0 downward, so they are negated, and realIndex -3 reads data
	/// index 3; an index outside the list binds null, which hides that row.
	/// </summary>
	protected virtual void InitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(null != _dataList)
		{						
			MelmevoListItem<DataType> listItem = go.GetComponent<MelmevoListItem<DataType>>();
			if(null != listItem)
			{							
				if(!mHorizontal)
				{
					realIndex *= -1;
				}
				
				if (0 <= realIndex && _dataList.Count > realIndex)
				{							
					listItem.ImportData(realIndex, _dataList[realIndex]);		
				}
				else
				{
					listItem.ImportData(realIndex, null);
				}
			}
		}
	}

	protected virtual void ImportData(List<DataType> dataList)
	{
		_dataList = dataList;

		if(null == _dataList)
			return;

		// An empty list binds null to every child and turns off the parent's drag script, since
		// there is nothing to scroll.
		if (0 == _dataList.Count)
		{
			for (int i = 0; i < mChildren.Count; i++)
			{
				MelmevoListItem<DataType> listItem = mChildren[i].gameObject.GetComponent<MelmevoListItem<DataType>>();
				if(null != listItem)
				{							
					listItem.ImportData(i, null);
				}
			}
			
			UIDragScrollView scrollScript = gameObject.GetComponentInParent<UIDragScrollView>();
			if (null != scrollScript)
			{
				scrollScript.enabled = false;
			}
		}
		else
		{			
			// The bounds cover Count rows: with 10 items, a vertical list uses -9 to 0.
			if(mHorizontal)
			{
				minIndex = 0;
				maxIndex = dataList.Count - 1;
			}
			else
			{
				minIndex = 1 - dataList.Count;
				maxIndex = 0;
			}			

			onInitializeItem = InitializeItem;

			int autoScrollDepth = 0; 
			// When the target row lies beyond the pool, the rows shift so that it lands in the
			// second-to-last child: with 5 children, index 8 and 20 items, the depth is 5, so
			// children 0 to 4 show items 5 to 9.
			if(_autoScrollIndex != -1 && mChildren.Count <= _autoScrollIndex + 1 && _autoScrollIndex < _dataList.Count )
			{				
				autoScrollDepth = _autoScrollIndex - mChildren.Count + 2;								 
			}
			
			UIDragScrollView scrollScript = gameObject.GetComponentInParent<UIDragScrollView>();
			if (null != scrollScript)
			{
				scrollScript.enabled = true;
			}
			
			for (int i = 0; i < mChildren.Count; i++)
			{
				MelmevoListItem<DataType> listItem = mChildren[i].gameObject.GetComponent<MelmevoListItem<DataType>>();

				listItem.transform.localPosition = (mHorizontal) ? new Vector3((i + autoScrollDepth) * itemSize, 0, 0) : new Vector3(0, -(i + autoScrollDepth) * itemSize, 0);
				if(null != listItem)
				{
					if (i < _dataList.Count && i + autoScrollDepth < _dataList.Count)
					{							
						listItem.ImportData(i, _dataList[i + autoScrollDepth]);
					}
					else
					{
						listItem.ImportData(i, null);
					}					
				}

				UIDragScrollView[] scrolls = mChildren[i].gameObject.GetComponentsInChildren<UIDragScrollView>();
				if (null != scrolls)
				{
					for (int j = 0; j < scrolls.Length; j++)
					{
						scrolls[j].enabled = true;
					}
				}
			}		

			// Disable scrolling when the items do not fill the list
			if (2 <= mChildren.Count - dataList.Count)
			{
				// Dragging locks only when there are two or more spare children: 4 items in 6
				// children lock it, while 4 items in 5 children still scroll.
				UIDragScrollView scrollRotate = gameObject.GetComponentInParent<UIDragScrollView>();

				if (null != scrollRotate)
				{
					scrollRotate.enabled = false;
				}

				for (int i = 0; i < mChildren.Count; i++)
				{
					UIDragScrollView[] scrollDrag = mChildren[i].gameObject.GetComponentsInChildren<UIDragScrollView>();
					if (null != scrollDrag)
					{
						for (int j = 0; j < scrollDrag.Length; j++)
						{
							scrollDrag[j].enabled = false;
						}
					}
				}
			}						
			mScroll.ResetPosition();
		}		
	}

	/// <summary>
	/// Before Start, the list is only stored and Start imports it; after Start, it is imported at
	/// once, replacing the bounds and bindings.
	/// </summary>
	public void SetData(List<DataType> dataList, int autoScrollIndex = -1)
	{
		_dataList = dataList;
		_autoScrollIndex = autoScrollIndex;

		if(_isStart)
		{
			ImportData(_dataList);
		}
	}

	/// <summary>
	/// Every row must carry an MelmevoListItem. SetSavedPos restores the positions stored here.
	/// </summary>
	public void SaveChildLocalPos()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			MelmevoListItem<DataType> listItem = mChildren[i].gameObject.GetComponent<MelmevoListItem<DataType>>();
			listItem.SaveCurrentLocal();
		}
	}

	public void SetSavedPos()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			MelmevoListItem<DataType> listItem = mChildren[i].gameObject.GetComponent<MelmevoListItem<DataType>>();
			listItem.SetSavedPos();
		}
	}
}
