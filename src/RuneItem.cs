/*
 * Models rune items as fixed data plus liquid data holding an owned count and a count of slots
 * where the rune is in use. RuneItem.ImportServerData reads name, type name, limit, structure
 * level, skill and icon from the "rune" and "item_type" tables. It then counts how many rune slots
 * across the user's RuneManager entries hold this item's serial.
 */
using System.Collections.Generic;

public class RuneItemFixedData : UnitFixedData {
    public RuneItemFixedData(int id, string name, long srl, string itemIconName, string itemTypeName, int maxCount, int needStructureLevel, int skillID) : base(id, name) {
        _srl = srl;
        _itemIconName = itemIconName;
        _itemTypeName = itemTypeName;

        _maxCount = maxCount;
        _needStructureLevel = needStructureLevel;
        _skillID = skillID;
    }

    public long Srl { get { return _srl; } }
    /// <summary>
    /// Always IT_RUNE; the ITEM_TYPE read from the CSV is used only to find the type name.
    /// </summary>
    public Constant.ITEM_TYPE ItemType{ get { return Constant.ITEM_TYPE.IT_RUNE; } }

    public string ItemIconName { get { return _itemIconName; } }

    public string ItemTypeName { get { return _itemTypeName; } }

    /// <summary>
    /// Holds the rune table's COUNT_LIMIT column.
    /// </summary>
    public int MaxCount { get { return _maxCount; } }
    public int NeedStructureLevel { get { return _needStructureLevel; } }
    public int SkillID { get { return _skillID; } }

    private long _srl;

    private string _itemIconName = string.Empty;
    private string _itemTypeName = string.Empty;

    private int _maxCount = -1;
    private int _needStructureLevel = -1;
    private int _skillID = -1;
}

public class RuneItemLiquidData : UnitLiquidData {
    public RuneItemLiquidData() {
        Count = 0;
        UsingCount = 0;
    }

    public int Count { get; set; }
    public int UsingCount { get; set; }
}

/// <summary>
/// _fixedData stays null until ImportServerData passes both text checks.
/// </summary>
public class RuneItem {
    public RuneItem() {
        _liquidData = new RuneItemLiquidData();
    }

    public RuneItemFixedData FixedData { get { return _fixedData; } }
    public RuneItemLiquidData LiquidData { get { return _liquidData; } }

    public void ImportServerData(CInventoryItem itemServerData) {
        CSVData itemTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
        CSVData runeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
        // Takes a snapshot of the equipped rune entries before any check, so it is built even when
        // the import returns early.
        List<RuneInfo> usingRuneList = new List<RuneInfo>(GSingleton<UserManager>.UniqueInstance.RuneManager.dictRune.Values);

        long srl = itemServerData.Srl;
        int id = itemServerData.ID;
        UnityEngine.Debug.Log("rund id :" + id.ToString());
        string name = Util.GetTextFromCSV(runeCSVData, itemServerData.ID, "NAME_ID");

        // A missing NAME_ID or TYPE_NAME_ID text logs an error and returns before fixed data,
        // Count or UsingCount change.
        if( string.IsNullOrEmpty( name ) ){
            UnityEngine.Debug.LogError( "RuneItem.ImportServerData 1, dataid:" + itemServerData.ID + ", key column:NAME_ID");
            return;
        }

        int itemType = runeCSVData.GetIntValue(itemServerData.ID, "ITEM_TYPE");
        int maxCount = runeCSVData.GetIntValue(itemServerData.ID, "COUNT_LIMIT");
        int needStructureLevel = runeCSVData.GetIntValue(itemServerData.ID, "STRUCTURE_LEVEL_REQUIRED");
        int skillID = runeCSVData.GetIntValue(itemServerData.ID, "SKILL_ID");

        string itemTypeName = Util.GetTextFromCSV( itemTypeCSVData, itemType, "TYPE_NAME_ID" );
        if( string.IsNullOrEmpty( itemTypeName ) ){
            UnityEngine.Debug.LogError( "RuneItem.ImportServerData, dataid:" + itemType + ", key column:TYPE_NAME_ID");
            return;
        }

        string itemIconName = runeCSVData.GetStringValue(itemServerData.ID, "ICON");

        _fixedData = new RuneItemFixedData(id, name, srl, itemIconName, itemTypeName, maxCount, needStructureLevel, skillID);
        _liquidData.Count = itemServerData.Count;

        // UsingCount is incremented and never reset here. If this serial sits in two slots of one
        // entry and one slot of another, a fresh item ends at 3, while a second import on the same
        // instance would add 3 more.
        for ( int usingRuneIndex = 0; usingRuneIndex < usingRuneList.Count; ++usingRuneIndex ) {
            for ( int usingRuneSlotIndex = 0; usingRuneSlotIndex < usingRuneList[ usingRuneIndex ].nrgSlot.Length; ++usingRuneSlotIndex ) {
                if ( usingRuneList[ usingRuneIndex ].nrgSlot[ usingRuneSlotIndex ] == srl ) {
                    _liquidData.UsingCount++;
                }
            }
        }
    }

    private RuneItemFixedData _fixedData;
    private RuneItemLiquidData _liquidData;
}
