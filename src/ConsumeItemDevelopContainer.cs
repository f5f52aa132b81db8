/*
 * Turns a list of consumable item ids into list rows. The ids are sorted ascending in place, which
 * reorders the caller's list. Each id is wrapped in a data object and the result is handed to the
 * list widget. RefleshDataList asks the existing rows to re-apply their data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemDevelopContainer : MonoBehaviour
{
	[SerializeField] ConsumeItemDevelopmentList _consumeItemDevelopmentList;

	public void SetConsumeItemDevelopTree(Constant.ITEM_TYPE itemType, List<int> ids)
	{
		ids.Sort((int a, int b) => {
			return a.CompareTo(b);
		});

		ConsumeItemDevelopmentListData data = null;
		List<ConsumeItemDevelopmentListData> list = new List<ConsumeItemDevelopmentListData>();

		for(int i=0; i!=ids.Count; ++i)
		{
			data = new ConsumeItemDevelopmentListData();
			data.ID = ids[i];
			list.Add(data);
		}

		_consumeItemDevelopmentList.SetData(list, -1);
	}

	public void RefleshDataList()
	{
		_consumeItemDevelopmentList.ReflashData();
	}
}
