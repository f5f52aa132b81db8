/*
 * Shows one page of four quest history containers and picks which pair of road objects to display.
 * The fourth entry's quest index decides both the roads and whether the containers are filled in
 * order or in reverse.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroQuestHistoryListItem : MelmevoListItem<HeroQuestHistoryListData>
{
    [SerializeField]
    List<GameObject>               _evenNumberRoad;

    [SerializeField]
    List<GameObject>               _oddNumberRoad;

    [SerializeField]
    List<HeroQuestHistoryContainer> _heroQuestHistoryContainerList;

    //------------------------------------------------------------------------------
    // Accessor
    //------------------------------------------------------------------------------
    public HeroQuestHistoryListData Data { get { return _data; } }

    public List<HeroQuestHistoryContainer> HeroQuestHistoryContainerList { get { return _heroQuestHistoryContainerList; } }

    //------------------------------------------------------------------------------
    // Functions
    //------------------------------------------------------------------------------
    public override void ImportData(int index, HeroQuestHistoryListData data)
    {
        base.ImportData(index, data);

        // A null page leaves the containers and roads unchanged.
        if (_data != null)
        {
            // Quest index 7 gives 7/4 = 1, which is odd, so _evenNumberRoad is shown and data i
            // goes to container i. Index 11 gives 2, which is even, so _oddNumberRoad is shown and
            // data 0 goes to container 3. This needs four data entries, four containers and two
            // objects in each road list.
            if ((_data.HeroQuestHistoryContainerDataList[3].QuestIndex / 4) % 2 != 0)
            {
                for (int i = 0; i < 2; ++i)
                {
                    NGUITools.SetActive(_evenNumberRoad[i], true);
                    NGUITools.SetActive(_oddNumberRoad[i], false);
                }

                for (int i = 0; i < 4; ++i)
                {
                    _heroQuestHistoryContainerList[i].SetData(_data.HeroQuestHistoryContainerDataList[i]);
                }
            }
            else
            {
                for (int i = 0; i < 2; ++i)
                {
                    NGUITools.SetActive(_evenNumberRoad[i], false);
                    NGUITools.SetActive(_oddNumberRoad[i], true);
                }

                for (int i = 0; i < 4; ++i)
                {
                    _heroQuestHistoryContainerList[3 - i].SetData(_data.HeroQuestHistoryContainerDataList[i]);
                }
            }
        }
    }
}
