/// <summary>
/// Defines piece items, either hero pieces or item pieces, as fixed data plus a mutable count.
/// MaterialItem.ImportServerData reads name, type, completion ID, required number and structure
/// level from the "piece" table. It then fills icon and rank from whatever the piece completes. For
/// hero pieces, the portrait and rank come from the "hero" row. For item pieces, the icon comes
/// from the "item" row, and the rank comes from RankManager.GetItemRank, given that item's stats.
/// Any other type keeps an empty icon and rank CR_NONE. ItemIconAsset picks the asset path that
/// matches the piece type.
/// </summary>
public class MaterialItemFixedData : UnitFixedData {
    public MaterialItemFixedData(int id, string name, long srl, Constant.ITEM_TYPE itemType, string itemIconName, string itemTypeName, 
                                int completeID, int maxCount, int needStructureLevel, Constant.COMMON_RANK rank) : base(id, name) {
        _srl = srl;
        _itemType = itemType;

        _itemIconName = itemIconName;
        _itemTypeName = itemTypeName;
        
        _completeID = completeID;
        _maxCount = maxCount;
        _needStructureLevel = needStructureLevel;

        _rank = rank;
    }

    public long Srl { get { return _srl; } }
    public Constant.ITEM_TYPE ItemType { get { return _itemType; } }

    public string ItemIconName { get { return _itemIconName; } }
    /// <summary>
    /// Hero pieces and item pieces each map to their own asset path; any other type gets an empty
    /// string.
    /// </summary>
    public string ItemIconAsset {
        get { 
            switch(_itemType){
            case Constant.ITEM_TYPE.IT_HERO_PIECE:
                return "ArtAsset/UI/portraitui108";
            case Constant.ITEM_TYPE.IT_ITEM_PIECE:
                return "ArtAsset/UI/ItemIcon";
            default:
                return string.Empty;
            }
        }
    }

    public string ItemTypeName { get { return _itemTypeName; } }

    /// <summary>
    /// CompleteID is the row ID of the hero or item this piece completes; ImportServerData uses it
    /// to look up icon and rank.
    /// </summary>
    public int CompleteID { get { return _completeID; } }
    /// <summary>
    /// Holds the piece table's REQUIRE_NUMBER column.
    /// </summary>
    public int MaxCount { get { return _maxCount; } }
    public int NeedStructureLevel { get { return _needStructureLevel; } }

    public Constant.COMMON_RANK Rank { get { return _rank; } }

    private long _srl;
    private Constant.ITEM_TYPE _itemType;

    private string _itemIconName = string.Empty;
    private string _itemTypeName = string.Empty;

    private int _completeID = -1;
    private int _maxCount = -1;
    private int _needStructureLevel = -1;
    private Constant.COMMON_RANK _rank = Constant.COMMON_RANK.CR_NONE;
}

public class MaterialItemLiquidData : UnitLiquidData {
    public MaterialItemLiquidData() {
        Count = 0;
    }

    public int Count { get; set; }
}

/// <summary>
/// _fixedData stays null until ImportServerData passes both text checks.
/// </summary>
public class MaterialItem {
    public MaterialItem() {
        _liquidData = new MaterialItemLiquidData();
    }

    public MaterialItemFixedData FixedData { get { return _fixedData; } }
    public MaterialItemLiquidData LiquidData { get { return _liquidData; } }

    /// <summary>
    /// A missing NAME_ID or TYPE_NAME_ID text logs an error and returns before fixed data or count
    /// is set.
    /// </summary>
    public void ImportServerData(CInventoryItem itemServerData) {
        CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
        CSVData unitCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData itemTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
        CSVData pieceCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");

        long srl = itemServerData.Srl;
        int id = itemServerData.ID;
        string name = Util.GetTextFromCSV(pieceCSVData, itemServerData.ID, "NAME_ID");
        if( string.IsNullOrEmpty( name ) ){
            UnityEngine.Debug.LogError( "Item.ImportServerData, dataid:" + itemServerData.ID + ", key column:NAME_ID");
            return;
        }

        int itemType = pieceCSVData.GetIntValue(itemServerData.ID, "ITEM_TYPE");
        int completeID = pieceCSVData.GetIntValue(itemServerData.ID, "COMPLETE_ID");
        int maxCount = pieceCSVData.GetIntValue(itemServerData.ID, "REQUIRE_NUMBER");
        int needStructureLevel = pieceCSVData.GetIntValue(itemServerData.ID, "STRUCTURE_LEVEL_REQUIRED");

        // The type name is keyed by the piece's ITEM_TYPE, not by its own ID.
        string itemTypeName = Util.GetTextFromCSV(itemTypeCSVData, (int)itemType, "TYPE_NAME_ID");
        if( string.IsNullOrEmpty( itemTypeName ) ){
            UnityEngine.Debug.LogError( "Item.ImportServerData, dataid:" + itemType + ", key column:TYPE_NAME_ID");
            return;
        }


        string itemIconName = string.Empty;
        Constant.COMMON_RANK rank = Constant.COMMON_RANK.CR_NONE;

        switch((Constant.ITEM_TYPE)itemType){
        case Constant.ITEM_TYPE.IT_HERO_PIECE:
            {
                // The completion ID is used as the row key in the "hero" table.
                itemIconName = unitCSVData.GetStringValue(completeID, "PORTRAIT");
                rank = (Constant.COMMON_RANK)unitCSVData.GetIntValue(completeID, "RANK");
            }
            break;
        case Constant.ITEM_TYPE.IT_ITEM_PIECE:
            {
                itemIconName = itemCSVData.GetStringValue(completeID, "ICON");

                // The completed item's own type, not the piece's type, is what GetItemRank
                // receives.
                Constant.ITEM_TYPE completeType = (Constant.ITEM_TYPE)itemCSVData.GetIntValue(completeID, "ITEM_TYPE");
                int hp = itemCSVData.GetIntValue(completeID, "HP");
                int atk = itemCSVData.GetIntValue(completeID, "ATK");
                int dex = itemCSVData.GetIntValue(completeID, "DEX");
                int def = itemCSVData.GetIntValue(completeID, "DEF");
                int moveSpeed = itemCSVData.GetIntValue(completeID, "MOVE_SPEED");
                int atRange = itemCSVData.GetIntValue(completeID, "AT_RANGE");
                int resValue = Util.GetResMiddleValue();
                // Each resistance has 100 subtracted before rank calculation, so a RES_IMPACT of
                // 130 is passed as 30.
                int resImpact = itemCSVData.GetIntValue(completeID, "RES_IMPACT") - 100;
                int resHoly = itemCSVData.GetIntValue(completeID, "RES_HOLY") - 100;
                int resFire = itemCSVData.GetIntValue(completeID, "RES_FIRE") - 100;
                int resIce = itemCSVData.GetIntValue(completeID, "RES_ICE") - 100;
                int resLightning = itemCSVData.GetIntValue(completeID, "RES_LIGHTNING") - 100;

                rank = ClassSingleton<RankManager>.Instance.GetItemRank( completeType, hp, atk,def, dex, moveSpeed, atRange, 
                                                                        resImpact, resHoly, resFire, resIce, resLightning );
            }
            break;
        }

        _fixedData = new MaterialItemFixedData(id, name, srl, (Constant.ITEM_TYPE)itemType,  itemIconName, itemTypeName, 
                                               completeID, maxCount, needStructureLevel, rank );

        // The count is set only after fixed data exists.
        LiquidData.Count = itemServerData.Count;
    }

    private MaterialItemFixedData _fixedData;
    private MaterialItemLiquidData _liquidData;
}
