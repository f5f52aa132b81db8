/*
 * Holds the two-per-row data for the piece list and passes each half to its ItemDrawing slot.
 */
using UnityEngine;

public class ItemDrawingListData
{
    /// <summary>
    /// Both halves start as a default ItemDrawingData with ID -1, so a row given only Data1 still
    /// hands a Data2 to ItemDrawing, which hides it.
    /// </summary>
    public ItemDrawingListData()
    {
        Data1 = new ItemDrawingData();
        Data2 = new ItemDrawingData();
    }

    public ItemDrawingData Data1
    {
        get;
        set;
    }    

    public ItemDrawingData Data2
    {
        get;
        set;
    }
}

public class ItemDrawingList : MelmevoList<ItemDrawingListData>
{    
    
}

public class ItemDrawingListItem : MelmevoListItem<ItemDrawingListData>
{
    [SerializeField] private ItemDrawing _itemDrawing1;
    [SerializeField] private ItemDrawing _itemDrawing2;

    #region public 함수
    public override void ImportData(int index, ItemDrawingListData data)
    {
        base.ImportData(index, data);

        if (_data != null)
        {
            _itemDrawing1.SetData(_data.Data1);          
            _itemDrawing2.SetData(_data.Data2);
        }
    }
    #endregion
}
