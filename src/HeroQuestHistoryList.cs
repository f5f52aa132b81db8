/*
 * Holds one page of quest history container data, and finds the list item that is currently
 * showing a given page.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1 page
/// </summary>
public class HeroQuestHistoryListData
{
    public HeroQuestHistoryListData()
	{
        // The container list starts out empty rather than null.
        HeroQuestHistoryContainerDataList = new List<HeroQuestHistoryContainerData>();
    }
    
    public List<HeroQuestHistoryContainerData> HeroQuestHistoryContainerDataList { get; set; }
}

public class HeroQuestHistoryList : MelmevoList<HeroQuestHistoryListData>
{
	//============================================================
    // Function
	//============================================================
    public HeroQuestHistoryListItem FindItem(HeroQuestHistoryListData itemData)
    {
        HeroQuestHistoryListItem item = null;

        // Matches by reference, since HeroQuestHistoryListData does not override equality. Returns
        // null when no child holds that exact page object.
        Transform trans = mChildren.Find(obj => obj.GetComponent<HeroQuestHistoryListItem>().Data == itemData);

        if (trans != null)
        {
            item = trans.GetComponent<HeroQuestHistoryListItem>();
        }

        return item;
    }
}
