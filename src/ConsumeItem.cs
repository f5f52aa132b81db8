/// <summary>
/// Defines a consumable item as three classes: fixed data set once in its constructor, liquid data
/// holding a mutable stack count, and ConsumeItem, which owns both plus a UnitStatus.
/// ConsumeItem.ImportServerData fills all three from a CInventoryItem. It looks up name, type,
/// icon, prefab, profile, speed, range and resistances in the "consume_item" and "item_type" CSV
/// tables. Resistances are stored relative to Util.GetResMiddleValue. The four stats are copied
/// from the server record, scaled up when DevelopManager reports a research level above zero.
/// ConsumeItemDefenceElemental repackages the stored resistances as a UnitDefenceElemental.
/// </summary>
public class ConsumeItemFixedData : UnitFixedData {
    public ConsumeItemFixedData(int id, string name, long srl, Constant.ITEM_TYPE itemType, string itemIconName, string itemTypeName, string modelPrefabName, string modelMatName, string profile, 
                                int moveSpeed, int atRange, int resImpact, int resHoly, int resFire, int resIce, int resLightning, Constant.ELEMENTAL_TYPE attackElementalType) : base(id, name) {
        _srl = srl;
        _itemType = itemType;
        _itemIconName = itemIconName;
        _itemTypeName = itemTypeName;
        _modelPrefabName = modelPrefabName;
        _modelMatName = modelMatName;
        _profile = profile;
        _moveSpeed = moveSpeed;
        _atRange = atRange;
        _resImpact = resImpact;
        _resHoly = resHoly;
        _resFire = resFire;
        _resIce = resIce;
        _resLightning = resLightning;
        _attackElementalType = attackElementalType;

    }

    /// <summary>
    /// The serial identifies one owned stack; ConsumeItemManager uses it as its dictionary key.
    /// </summary>
    public long Srl { get { return _srl; } }
    public Constant.ITEM_TYPE ItemType { get { return _itemType; } }
    public Constant.ELEMENTAL_TYPE AttackElementalType { get { return _attackElementalType; } }

    public string ItemIconName { get { return _itemIconName; } }
    public string ItemTypeName { get { return _itemTypeName; } }
    public string PrefabName { get { return _modelPrefabName; } }
    public string Profile { get { return _profile; } }

    public int MoveSpeed { get { return _moveSpeed; } }
    public int AtRange { get { return _atRange; } }
    public int ResImpact { get { return _resImpact; } }
    public int ResHoly { get { return _resHoly; } }
    public int ResFire { get { return _resFire; } }
    public int ResIce { get { return _resIce; } }
    public int ResLightning { get { return _resLightning; } }

    private long _srl;
    private Constant.ITEM_TYPE _itemType;
    private Constant.ELEMENTAL_TYPE _attackElementalType;

    /// <summary>
    /// Strings start empty rather than null, although the constructor overwrites all of them.
    /// </summary>
    private string _itemIconName = string.Empty;
    private string _itemTypeName = string.Empty;
    private string _modelPrefabName = string.Empty;
    private string _modelMatName = string.Empty;
    private string _profile = string.Empty;

    private int _moveSpeed;
    private int _atRange;

    private int _resImpact;
    private int _resHoly;
    private int _resFire;
    private int _resIce;
    private int _resLightning;
}

/// <summary>
/// Count is the stack size; ConsumeItemManager.RemoveItem decrements it until the last unit is
/// removed.
/// </summary>
public class ConsumeItemLiquidData : UnitLiquidData {
    public ConsumeItemLiquidData() {
        Count = 0;
    }

    public int Count { get; set; }
}

/// <summary>
/// _fixedData stays null until ImportServerData gets past all three text checks. Until then
/// FixedData returns null, and ConsumeItemDefenceElemental throws.
/// </summary>
public class ConsumeItem {
    public ConsumeItem() {
        _liquidData = new ConsumeItemLiquidData();
        _status = new UnitStatus();
    }

    public ConsumeItemFixedData FixedData { get { return _fixedData; } }
    public ConsumeItemLiquidData LiquidData { get { return _liquidData; } }
    public UnitStatus Status { get { return _status; } }

    /// <summary>
    /// Builds a new object on every read. Each slot index is the elemental enum value minus one.
    /// </summary>
    public UnitDefenceElemental ConsumeItemDefenceElemental { 
        get {
            UnitDefenceElemental unitDefenceElemental = new UnitDefenceElemental();

            unitDefenceElemental.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_IMPACT - 1] = _fixedData.ResImpact;
            unitDefenceElemental.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_HOLY - 1] = _fixedData.ResHoly;
            unitDefenceElemental.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_FIRE - 1] = _fixedData.ResFire;
            unitDefenceElemental.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_FROST - 1] = _fixedData.ResIce;
            unitDefenceElemental.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_LIGHTNING - 1] = _fixedData.ResLightning;

            return unitDefenceElemental;
        }
    }

    /// <summary>
    /// Every lookup is keyed by the server item ID, except the type name, which is keyed by the
    /// ITEM_TYPE value read from the CSV. A missing NAME_ID, TYPE_NAME_ID or PROFILE_ID text logs
    /// an error and returns early, leaving fixed data, count and status as they were.
    /// </summary>
    public void ImportServerData(CInventoryItem itemServerData) {
        CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
        CSVData itemTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");

        long srl = itemServerData.Srl;
        int id = itemServerData.ID;
        string name = Util.GetTextFromCSV(itemCSVData, itemServerData.ID, "NAME_ID");
        if (string.IsNullOrEmpty(name)) {
            UnityEngine.Debug.LogError("Item.ImportServerData 1, dataid:" + itemServerData.ID + ", key column:NAME_ID");
            return;
        }

        int itemType = itemCSVData.GetIntValue(itemServerData.ID, "ITEM_TYPE");
        string itemIconName = itemCSVData.GetStringValue(itemServerData.ID, "ICON");
        string itemTypeName = Util.GetTextFromCSV(itemTypeCSVData, itemType, "TYPE_NAME_ID");
        if (string.IsNullOrEmpty(itemTypeName)) {
            UnityEngine.Debug.LogError("Item.ImportServerData, dataid:" + itemType + ", key column:TYPE_NAME_ID");
            return;
        }

        string prefabName = itemCSVData.GetStringValue(itemServerData.ID, "ITEM_PREFAB");
        string matName = itemCSVData.GetStringValue(itemServerData.ID, "ITEM_MAT");
        string profile = Util.GetTextFromCSV(itemCSVData, itemServerData.ID, "PROFILE_ID");
        if (string.IsNullOrEmpty(profile)) {
            UnityEngine.Debug.LogError("Item.ImportServerData 1, dataid:" + itemServerData.ID + ", key column:PROFILE_ID");
            return;
        }

        // Each resistance is stored as the CSV value minus this middle value. For example, if it
        // returned 100, a RES_FIRE of 120 would be stored as 20 and one of 80 as -20.
        int resValue = Util.GetResMiddleValue();
        int moveSpeed = itemCSVData.GetIntValue(itemServerData.ID, "MOVE_SPEED");
        int atRange = itemCSVData.GetIntValue(itemServerData.ID, "AT_RANGE");
        int attackElementalType = itemCSVData.GetIntValue(itemServerData.ID, "ATTACK_ELEMENTAL_TYPE");
        int resImpact = itemCSVData.GetIntValue(itemServerData.ID, "RES_IMPACT") - resValue;
        int resHoly = itemCSVData.GetIntValue(itemServerData.ID, "RES_HOLY") - resValue;
        int resFire = itemCSVData.GetIntValue(itemServerData.ID, "RES_FIRE") - resValue;
        int resIce = itemCSVData.GetIntValue(itemServerData.ID, "RES_ICE") - resValue;
        int resLightning = itemCSVData.GetIntValue(itemServerData.ID, "RES_LIGHTNING") - resValue;

        _fixedData = new ConsumeItemFixedData(id, name, srl, (Constant.ITEM_TYPE)itemType,  itemIconName, itemTypeName, prefabName, matName, profile, moveSpeed, atRange,
                                              resImpact, resHoly, resFire, resIce, resLightning, (Constant.ELEMENTAL_TYPE)attackElementalType);

        // The count is set before the cubic remover check, so removers still carry their stack
        // size.
        LiquidData.Count = itemServerData.Count;

        // Cubic removers return here, so their UnitStatus keeps the values it had when
        // constructed.
        if ((Constant.ITEM_TYPE)itemType == Constant.ITEM_TYPE.IT_CUBIC_REMOVER) {
            return;
        }

        // 연구로 인해 증가하는 아이템 효율성 반영
        int developLevel = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[_fixedData.ID];

        // Only a research level above zero scales the stats; zero or below copies them unchanged.
        if (developLevel > 0) {
            CSVData developAmountCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
            // The CSV holds a percentage, so 20 becomes 0.2. With that value, an HP of 150 becomes
            // (int)(150 * 1.2) = 180. The int cast drops any fraction.
            float amountPercent = developAmountCSVData.GetFloatValue(developLevel, "CONSUMEITEM_AMOUNT_PERCENT") * 0.01f;

            _status.HP = (int)(itemServerData.nrgStat[(int)STAT_ARG.SA_HP] * (1 + amountPercent));
            _status.ATK = (int)(itemServerData.nrgStat[(int)STAT_ARG.SA_ATK] * (1 + amountPercent));
            _status.DEF = (int)(itemServerData.nrgStat[(int)STAT_ARG.SA_DEF] * (1 + amountPercent));
            _status.DEX = (int)(itemServerData.nrgStat[(int)STAT_ARG.SA_DEX] * (1 + amountPercent));
        } else {
            _status.HP = itemServerData.nrgStat[(int)STAT_ARG.SA_HP];
            _status.ATK = itemServerData.nrgStat[(int)STAT_ARG.SA_ATK];
            _status.DEF = itemServerData.nrgStat[(int)STAT_ARG.SA_DEF];
            _status.DEX = itemServerData.nrgStat[(int)STAT_ARG.SA_DEX];
        }
    }

    private ConsumeItemFixedData _fixedData;
    private ConsumeItemLiquidData _liquidData;
    private UnitStatus _status;
}
