/*
 * Row data holding only an item id, which defaults to -1. The list widget's ReflashData re-applies
 * data on every child row that carries a ConsumeItemDevelopmentListItem and skips any child that
 * does not.
 */
using UnityEngine;

public class ConsumeItemDevelopmentListData
{
	public ConsumeItemDevelopmentListData()
	{
		ID = -1;
	}

	public int ID
	{
		get; set;
	}
}

public class ConsumeItemDevelopmentList : MelmevoList<ConsumeItemDevelopmentListData>
{
	public void ReflashData()
	{
		for(int i=0; i<mChildren.Count; i++)
		{
			ConsumeItemDevelopmentListItem item = mChildren[i].gameObject.GetComponent<ConsumeItemDevelopmentListItem>();
			if(item != null)
            {
				item.ApplyData();
            }
		}
	}
}
