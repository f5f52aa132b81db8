/*
 * Shows the production queue of the building currently selected in ProduceBuildingWindowManager in
 * a fixed set of slots. SetProducingItem refills the slots and records whether they are all in
 * use. Update sums the slots' ElapsedMakeTime into the total time label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
class ProducingConsumeItemPanel
{
    [SerializeField] private List<ProducingConsumeItem> _producingConsumeItemList;
    [SerializeField] private UILabel _totalProduceTimeLabel;
    [SerializeField] private UILabel _gemLabel;
    [SerializeField] private UIButton _makeBoostBtn;

    private bool _isProducingSlotFull;
    private TimeClass _totalProduceTime;

    public ProducingConsumeItemPanel()
    {
        _totalProduceTime = new TimeClass();
    }

    #region public 함수
    public bool IsProducingSlotFull
    {
        get
        {
            return _isProducingSlotFull;
        }
    }

    /// <summary>
    /// Clears every slot, then fills the slots with the building's queue entries in ascending Srl
    /// order; entries beyond the slot count are not shown.
    /// </summary>
    public void SetProducingItem(long buildingSrl)
    {
        for (int i = 0; i < _producingConsumeItemList.Count; ++i)
        {
            _producingConsumeItemList[i].SetItem(null);
        }

        CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
        List<CStructureMakedList> makingItemList = new List<CStructureMakedList>(structureManager.dictStructureMakedList.Values);
        List<CStructureMakedList> findItemList = makingItemList.FindAll(obj => obj.StructureSrl == ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingSrl);

        if (findItemList != null)
        {
            findItemList.Sort(delegate (CStructureMakedList a, CStructureMakedList b)
            {
                return a.Srl.CompareTo(b.Srl);
            });

            if (findItemList.Count != 0)
            {
                _makeBoostBtn.isEnabled = true;
                // The slots count as full once the entries reach the slot count, for example 3
                // slots and 3 entries.
                _isProducingSlotFull = _producingConsumeItemList.Count <= findItemList.Count;

                for (int i = 0; i < findItemList.Count; ++i)
                {
                    if (i < _producingConsumeItemList.Count)
                    {
                        _producingConsumeItemList[i].SetItem(findItemList[i]);
                    }
                }
                return;
            }
        }

        // With no entries, boosting is disabled, the gem label shows 0 and the slots count as
        // free.
        _makeBoostBtn.isEnabled = false;
        _gemLabel.text = "0";
        _isProducingSlotFull = false;
    }

    /// <summary>
    /// Rebuilds the total time label from the sum of ElapsedMakeTime over all slots, cleared ones
    /// included.
    /// </summary>
    public void  Update()
    {
        int totalProduceSec = 0;

        for (int i = 0; i < _producingConsumeItemList.Count; ++i)
        {
            totalProduceSec += _producingConsumeItemList[i].ElapsedMakeTime;
        }

        _totalProduceTime.Reset();
        _totalProduceTime.SetTime(totalProduceSec);
        _totalProduceTimeLabel.text = _totalProduceTime.GetTime();
    }
    
    /// <summary>
    /// True when any slot's ItemID equals itemID.
    /// </summary>
    public bool IsExistProducingItem(int itemID)
    {
        ProducingConsumeItem item = _producingConsumeItemList.Find(obj => obj.ItemID == itemID);
        return item != null;
    }
    #endregion
}
