using UnityEngine;

/// <summary>
/// Two hero classes per row. JC_MAX in either half hides that cell.
/// </summary>
public class HeroInventoryCategoryListData
{
    public HeroInventoryCategoryListData()
    {
        HeroType1 = Constant.JOB_CLASS.JC_MAX;
        HeroType2 = Constant.JOB_CLASS.JC_MAX;
        windowInventory = null;
    }

    public Constant.JOB_CLASS HeroType1
    {
        get;
        set;
    }

    public Constant.JOB_CLASS HeroType2
    {
        get;
        set;
    }

    /// <summary> The inventory the cells report a click to and read their hero counts from. </summary>
    public HeroInventoryWindow windowInventory;
}

public class HeroInventoryCategoryList : MelmevoList<HeroInventoryCategoryListData>
{

}

public class HeroInventoryCategoryListItem : MelmevoListItem<HeroInventoryCategoryListData>
{
    [SerializeField] private HeroInventoryCategory _category1;
    [SerializeField] private HeroInventoryCategory _category2;

    public override void ImportData(int index, HeroInventoryCategoryListData data)
    {
        base.ImportData(index, data);

        if (_data != null)
        {
            _category1.SetData(_data.HeroType1, _data.windowInventory);
            _category2.SetData(_data.HeroType2, _data.windowInventory);
        }
    }
}
