/*
 * Lists producible items, each row keyed only by ItemID (-1 until set); ReflashData reruns
 * ApplyData on each child row so costs and disable states follow current values.
 */
using UnityEngine;

public class ProduceConsumeItemListData
{
	public ProduceConsumeItemListData()
	{
		ItemID = -1;
	}

	public int ItemID { get; set; }
}

/// <summary>
/// 생산 가능한 ConsumeItem을 보여주는 리스트
/// </summary>
public class ProduceConsumeItemList : MelmevoList<ProduceConsumeItemListData>
{
	public void ReflashData()
	{
		for(int i = 0; i < mChildren.Count; i++)
		{
			ProduceConsumeItemListItem item = mChildren[i].gameObject.GetComponent<ProduceConsumeItemListItem>();
			if(item != null)
			{
				item.ApplyData();
			}
		}
	}
}
