using UnityEngine;

/// <summary>
/// One hero of the HERO_INVENTORY list, with the pick callbacks of the mode the popup was opened
/// in (only those given are set).
/// </summary>
public class HeroDrawingData
{
    public delegate void delClickInfo(long heroSrl);

    public HeroDrawingData()
    {
        ID = -1;
        Rank = Constant.COMMON_RANK.CR_NONE;
        HeroData = null;
    }

    public int ID
    {
        get;
        set;
    }

    public Constant.COMMON_RANK Rank
    {
        get;
        set;
    }

    public Hero HeroData
    {
        get;
        set;
    }

    /// <summary> Normal mode: show the hero's info. </summary>
    public delClickInfo _delClickInfo;
    /// <summary> Deck mode: the hero picked for the deck slot. </summary>
    public HeroInventoryWindow.funcClickHeroDrawing FuncClickHeroDrawing;
    /// <summary> Elf village mode: the hero picked for enchanting. </summary>
    public HeroInventoryWindow.funcClickHeroEnchant FuncClickHeroEnchant;
    /// <summary> Training mode: the hero picked for training. </summary>
    public HeroInventoryWindow.funcClickHeroTraining FuncClickHeroTraining;
}

/// <summary>
/// A list row holds two heroes; Data2 stays null on the last row of an odd count.
/// </summary>
public class HeroDrawingListData
{
    public HeroDrawingData Data1
    {
        get;
        set;
    }

    public HeroDrawingData Data2
    {
        get;
        set;
    }
}

public class HeroDrawingList : MelmevoList<HeroDrawingListData>
{

}

public class HeroDrawingListItem : MelmevoListItem<HeroDrawingListData>
{
    [SerializeField] private HeroDrawing _heroDrawing1;
    [SerializeField] private HeroDrawing _heroDrawing2;

    public override void ImportData(int index, HeroDrawingListData data)
    {
        base.ImportData(index, data);

        // Both cells are set every time, so an empty half is hidden rather than left showing
        // earlier data.
        if (_data != null)
        {
            _heroDrawing1.SetData(_data.Data1);
            _heroDrawing2.SetData(_data.Data2);
        }
    }
}
