/*
 * Builds a window that lists the drawing pieces for one structure type, grouped by the item type
 * of the finished item each piece makes. Open stores the structure type and level from its param
 * and calls SetItemList. SetItemList sorts every piece row into complete, owned-but-short and
 * not-owned lists per item type, then SetCategoryList shows those types two to a row. Picking a
 * category in OnClickCategory merges that type's three lists into two-item rows for
 * ItemDrawingList, and ItemDrawingListItem hands each half to an ItemDrawing. ItemDrawing draws
 * one piece, decides whether combining is allowed, and either sends the combine request or opens
 * an info popup.
 */
using System.Collections.Generic;
using UnityEngine;


public class CompleteItemDrawingWindow : UIWindowBase
{
    [SerializeField] private UIPanel _panelProcessingList;
    [SerializeField] private ItemDrawingList _itemDrawingList;
    /// <summary>
    /// Category last shown by OnClickCategory; Reflash shows it again after rebuilding.
    /// </summary>
    private Constant.ITEM_TYPE _currentSelectItemType;

    /// <summary>
    /// Item types shown as categories. SetItemList appends any new type it finds and nothing here
    /// clears the list, so types gathered on an earlier Open stay listed.
    /// </summary>
    [SerializeField] private List<Constant.ITEM_TYPE> _producibleItemTypeList;
    [SerializeField] private ProduceEquipItemCategoryList _produceEquipItemCategoryList;
    [SerializeField] private GameObject _backBtn;

    private int _structureTypeID;
    private int _structureLevel;
    /// <summary>
    /// Per item type, the pieces that have no MaterialItem in the manager.
    /// </summary>
    private Dictionary<Constant.ITEM_TYPE, List<ItemDrawingData>> _dictListNotExistItemData = new Dictionary<Constant.ITEM_TYPE, List<ItemDrawingData>>();
    /// <summary>
    /// Per item type, the owned pieces whose count is still below MaxCount.
    /// </summary>
    private Dictionary<Constant.ITEM_TYPE, List<ItemDrawingData>> _dictListExistItemData = new Dictionary<Constant.ITEM_TYPE, List<ItemDrawingData>>();
    /// <summary>
    /// Per item type, the owned pieces whose count has reached MaxCount.
    /// </summary>
    private Dictionary<Constant.ITEM_TYPE, List<ItemDrawingData>> _dictListCompleteItemData = new Dictionary<Constant.ITEM_TYPE, List<ItemDrawingData>>();


    #region public 함수
    /// <summary>
    /// Rebuilds the rows for the current category while keeping the scroll state. The panel
    /// position, clip offset and child positions are captured before SetItemList and
    /// OnClickCategory replace the rows. They are then restored, and the list is rewrapped with
    /// them.
    /// </summary>
    public void Reflash()
    {
        Vector3 panelLocalPos = _panelProcessingList.cachedTransform.localPosition;
        Vector2 clipOffset = _panelProcessingList.clipOffset;
        _itemDrawingList.SaveChildLocalPos();

        SetItemList();
        OnClickCategory(_currentSelectItemType);

        _itemDrawingList.SetSavedPos();
        _panelProcessingList.clipOffset = clipOffset;
        _panelProcessingList.transform.localPosition = panelLocalPos;

        _itemDrawingList.WrapContent(true);       
    }

    /// <summary>
    /// Pairs the item types two per row for the category list. For example, types A, B and C give
    /// rows (A,B) and (C), and C's row has no ItemType2 assigned.
    /// </summary>
    public void SetCategoryList()
    {
        ProduceEquipItemCategoryListData data = null;
        List<ProduceEquipItemCategoryListData> listData = new List<ProduceEquipItemCategoryListData>();

        for (int i = 0; i < _producibleItemTypeList.Count; ++i)
        {
            // A null data means the next type starts a new row.
            if (data == null)
            {
                data = new ProduceEquipItemCategoryListData();
                data.ItemType1 = _producibleItemTypeList[i];
            }
            else
            {
                data.ItemType2 = _producibleItemTypeList[i];
                listData.Add(data);
                data = null;
            }
        }

        // Keeps the last half-filled row when the number of types is odd.
        if (data != null)
        {
            listData.Add(data);
        }

        _produceEquipItemCategoryList.SetData(listData);
    }
   
    /// <summary>
    /// Reads every piece row whose STRUCTURE_TYPE equals _structureTypeID and files it into one of
    /// the three dictionaries by ownership and count. The key is the ITEM_TYPE of the piece's
    /// COMPLETE_ID row in the item table. The dictionaries are cleared first, so each call reflects
    /// the current inventory. If the structure type name is missing, it logs and returns at once,
    /// leaving the dictionaries partly filled and the category list not rebuilt.
    /// </summary>
    public void SetItemList()
    {
        CSVData pieceCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
        CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
        CSVData structureTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        
        ItemDrawingListData data = null;
        List<ItemDrawingListData> listData = new List<ItemDrawingListData>();


        int[] pieceIDColumn = pieceCSVData.GetColumnInSameValueID("STRUCTURE_TYPE", _structureTypeID.ToString());

        _dictListNotExistItemData.Clear();
        _dictListExistItemData.Clear();
        _dictListCompleteItemData.Clear();

        for (int i = 0; i < pieceIDColumn.Length; ++i)
        {
            // A non-null MaterialItem means the player holds this piece; its fixed data supplies
            // the ID and the required level.
            MaterialItem materialItem = ClassSingleton<MaterialItemManager>.Instance.GetItem(pieceIDColumn[i]);
           
            if (materialItem != null)
            {
                ItemDrawingData itemDrawingData = new ItemDrawingData();

                itemDrawingData.MaterialItem = materialItem;
                itemDrawingData.ID = materialItem.FixedData.ID;
                itemDrawingData.CompleteID = pieceCSVData.GetIntValue(pieceIDColumn[i], "COMPLETE_ID");
                itemDrawingData.StructureLevel = _structureLevel;

                int itemType = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "ITEM_TYPE");

                // New item types are added so that a category exists for every finished-item type
                // of this structure.
                if (_producibleItemTypeList.Contains((Constant.ITEM_TYPE)itemType) == false)
                {
                    _producibleItemTypeList.Add((Constant.ITEM_TYPE)itemType);
                }

                itemDrawingData.StructureTypeName = Util.GetTextFromCSV(structureTypeCSVData, _structureTypeID, "TYPE_NAME_ID");

                if(string.IsNullOrEmpty(itemDrawingData.StructureTypeName))
                {
                    Debug.LogError("CompleteItemDrawingWindow.Open, dataid:" + _structureTypeID + ", key column:TYPE_NAME_ID");
                    return;
                }

                itemDrawingData.NeedStructureLevel = materialItem.FixedData.NeedStructureLevel;

                // A piece is complete when the held count reaches the maximum. For example,
                // MaxCount 10 with Count 10 goes to the complete list, while Count 9 goes to the
                // owned list.
                if (itemDrawingData.MaterialItem.FixedData.MaxCount <= itemDrawingData.MaterialItem.LiquidData.Count)
                {
                    List<ItemDrawingData> completeItemList;
                    if(_dictListCompleteItemData.TryGetValue((Constant.ITEM_TYPE)itemType, out completeItemList))
                    {
                        completeItemList.Add(itemDrawingData);
                    }
                    else
                    {
                        completeItemList = new List<ItemDrawingData>();
                        completeItemList.Add(itemDrawingData);
                        _dictListCompleteItemData.Add((Constant.ITEM_TYPE)itemType, completeItemList);
                    }
                }
                else
                {
                    List<ItemDrawingData> existItemList;
                    if (_dictListExistItemData.TryGetValue((Constant.ITEM_TYPE)itemType, out existItemList))
                    {
                        existItemList.Add(itemDrawingData);
                    }
                    else
                    {
                        existItemList = new List<ItemDrawingData>();
                        existItemList.Add(itemDrawingData);
                        _dictListExistItemData.Add((Constant.ITEM_TYPE)itemType, existItemList);
                    }
                }
                    
            }
            else
            {
                // For a piece that is not owned, the required level and count come from the piece
                // table instead of a MaterialItem.
                ItemDrawingData itemDrawingData = new ItemDrawingData();

                // ID is the piece row ID here, which ItemDrawing uses to read NAME_ID.
                itemDrawingData.ID = pieceIDColumn[i];
                itemDrawingData.CompleteID = pieceCSVData.GetIntValue(pieceIDColumn[i], "COMPLETE_ID");
                itemDrawingData.StructureLevel = _structureLevel;

                int itemType = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "ITEM_TYPE");

                if (_producibleItemTypeList.Contains((Constant.ITEM_TYPE)itemType) == false)
                {
                    _producibleItemTypeList.Add((Constant.ITEM_TYPE)itemType);
                }

                itemDrawingData.StructureTypeName = Util.GetTextFromCSV(structureTypeCSVData, _structureTypeID, "TYPE_NAME_ID");

                if (string.IsNullOrEmpty(itemDrawingData.StructureTypeName))
                {
                    Debug.LogError("CompleteItemDrawingWindow.Open 2, dataid:" + _structureTypeID + ", key column:TYPE_NAME_ID");
                    return;
                }

                itemDrawingData.NeedStructureLevel = pieceCSVData.GetIntValue(pieceIDColumn[i], "STRUCTURE_LEVEL_REQUIRED");
                itemDrawingData.MaxCount = pieceCSVData.GetIntValue(pieceIDColumn[i], "REQUIRE_NUMBER");

                Constant.ITEM_TYPE itemtype = (Constant.ITEM_TYPE)itemCSVData.GetIntValue(itemDrawingData.CompleteID, "ITEM_TYPE");
                int hp = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "HP");
                int atk = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "ATK");
                int dex = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "DEX");
                int def = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "DEF");
                int moveSpeed = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "MOVE_SPEED");
                int atRange = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "AT_RANGE");
                // Resistance columns are lowered by 100 before rating; for example, a RES_IMPACT
                // of 115 is passed as 15.
                int impact = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "RES_IMPACT") - 100;
                int holy = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "RES_HOLY") - 100;
                int fire = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "RES_FIRE") - 100;
                int ice = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "RES_ICE") - 100;
                int lightning = itemCSVData.GetIntValue(itemDrawingData.CompleteID, "RES_LIGHTNING") - 100;

                // The rank is computed from the finished item's stats because there is no
                // MaterialItem to take it from.
                itemDrawingData.Rank = ClassSingleton<RankManager>.Instance.GetItemRank(itemtype, hp, atk, def, dex, moveSpeed, atRange, impact, holy, fire, ice, lightning);

                List<ItemDrawingData> notExistItemList;
                if(_dictListNotExistItemData.TryGetValue((Constant.ITEM_TYPE)itemType, out notExistItemList))
                {
                    notExistItemList.Add(itemDrawingData);
                }
                else
                {
                    notExistItemList = new List<ItemDrawingData>();
                    notExistItemList.Add(itemDrawingData);
                    _dictListNotExistItemData.Add((Constant.ITEM_TYPE)itemType, notExistItemList);
                }
            }
        }


        // Category rows are rebuilt only after all item types have been gathered.
        SetCategoryList();
    }
    #endregion

    #region 버튼 이벤트
    /// <summary>
    /// Shows the pieces of one item type in a two-column list: complete pieces first, then owned
    /// ones, then not-owned ones. Pairing runs on across the three groups. With three complete and
    /// two owned pieces, the rows are (c1,c2), (c3,o1) and (o2, empty).
    /// </summary>
    public void OnClickCategory(Constant.ITEM_TYPE eType)
    {        
        _currentSelectItemType = eType;

        List<ItemDrawingData> notExistItemList = new List<ItemDrawingData>();
        List<ItemDrawingData> existItemList = new List<ItemDrawingData>();
        List<ItemDrawingData> completeItemList = new List<ItemDrawingData>();
        ItemDrawingListData data = null;
        List<ItemDrawingListData> listData = new List<ItemDrawingListData>();

        

        // TryGetValue overwrites each list with null when the type has no entry, which is why the
        // loops below check for null.
        _dictListNotExistItemData.TryGetValue(eType, out notExistItemList);
        _dictListExistItemData.TryGetValue(eType, out existItemList);
        _dictListCompleteItemData.TryGetValue(eType, out completeItemList);

        if (completeItemList != null)
        {
            for (int i = 0; i < completeItemList.Count; ++i)
            {
                if (data == null)
                {
                    data = new ItemDrawingListData();
                    data.Data1 = completeItemList[i];
                }
                else
                {
                    data.Data2 = completeItemList[i];
                    listData.Add(data);
                    data = null;
                }
            }
        }

        if (existItemList != null)
        {
            for (int i = 0; i < existItemList.Count; ++i)
            {
                if (data == null)
                {
                    data = new ItemDrawingListData();
                    data.Data1 = existItemList[i];
                }
                else
                {
                    data.Data2 = existItemList[i];
                    listData.Add(data);
                    data = null;
                }
            }
        }

        if (notExistItemList != null)
        {
            for (int i = 0; i < notExistItemList.Count; ++i)
            {
                if (data == null)
                {
                    data = new ItemDrawingListData();
                    data.Data1 = notExistItemList[i];
                }
                else
                {
                    data.Data2 = notExistItemList[i];
                    listData.Add(data);
                    data = null;
                }
            }
        }

        // A leftover half row keeps its default Data2, whose ID of -1 makes ItemDrawing hide that
        // slot.
        if (data != null)
        {
            listData.Add(data);
        }                       

        // Switches from the category view to the item view and registers ClickBackBtn as the back
        // handler, so pressing back returns to the categories.
        NGUITools.SetActive(_itemDrawingList.gameObject, true);
        NGUITools.SetActive(_produceEquipItemCategoryList.gameObject, false);
        _itemDrawingList.SetData(listData);

        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
        NGUITools.SetActive(_backBtn, true);
    }

    /// <summary>
    /// Returns from the item view to the category view and hides the back button.
    /// </summary>
    public void ClickBackBtn()
    {
        NGUITools.SetActive(_itemDrawingList.gameObject, false);
        NGUITools.SetActive(_produceEquipItemCategoryList.gameObject, true);
        NGUITools.SetActive(_backBtn, false);
    }
    #endregion

    #region 창 Open, Close 관련 함수
    /// <summary>
    /// param must be a CompleteItemDrawingWindowParam; with any other type, the as cast yields null
    /// and reading its fields throws. The window opens on the category view, with ClickCloseBtn
    /// registered as the back handler.
    /// </summary>
    public override void Open(UIParam param)
    {
        // The disable panel turned on here is turned off again in Close.
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);

        int structureTypeID = (param as CompleteItemDrawingWindowParam).StructureTypeID;
        _structureTypeID = structureTypeID;

        int structureLevel = (param as CompleteItemDrawingWindowParam).StructureLevel;
        _structureLevel = structureLevel;
            
        NGUITools.SetActive(_itemDrawingList.gameObject, false);
        NGUITools.SetActive(_produceEquipItemCategoryList.gameObject, true);
        
        SetItemList();

        NGUITools.SetActive(_backBtn, false);
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, this.gameObject.name);
    }

    public override void Close()
    {
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
    }

    /// <summary>
    /// Removes ClickCloseBtn from the back handlers, then closes the window through UIManager.
    /// </summary>
    public void ClickCloseBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }
    #endregion
}

/// <summary>
/// Display data for one piece slot. The constructor defaults, ID -1 in particular, make an unfilled
/// slot hide itself in ItemDrawing.SetData. MaxCount and Rank are filled only for pieces that have
/// no MaterialItem.
/// </summary>
public class ItemDrawingData
{
    public ItemDrawingData()
    {
        ID = -1;
        CompleteID = -1;
        MaxCount = 0;
        StructureTypeName = string.Empty;
        StructureLevel = -1;
        Rank = Constant.COMMON_RANK.CR_NONE;
        NeedStructureLevel = 0;
        MaterialItem = null;
    }

    public int ID
    {
        get;
        set;
    }

    public int CompleteID
    {
        get;
        set;
    }

    public int MaxCount
    {
        get;
        set;
    }

    public string StructureTypeName
    {
        get;
        set;
    }

    public int StructureLevel
    {
        get;
        set;
    }

    public Constant.COMMON_RANK Rank
    {
        get;
        set;
    }

    public int NeedStructureLevel
    {
        get;
        set;
    }

    public MaterialItem MaterialItem
    {
        get;
        set;
    }
}

/// <summary>
/// One piece slot in the list. SetData draws it and records in _errorCode whether combining is
/// allowed, and ClickItemDrawing checks that before sending a request.
/// </summary>
public class ItemDrawing : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UITexture _itemIconTexture;
    [SerializeField] private UILabel _countLabel;
    [SerializeField] private UISprite _rankSprite;
    [SerializeField] private GameObject _disable;
    [SerializeField] private UILabel _needStructureLevelLabel;

    private ItemDrawingData _data;
    /// <summary>
    /// Outcome of the checks in SetData; only SUCCESS lets ClickItemDrawing send the combine
    /// request.
    /// </summary>
    private Constant.ErrorCode _errorCode;

    #region public 함수
    public void SetData(ItemDrawingData data)
    {
        _data = data;

        // An ID of zero or below marks an empty half of a row, as with the default
        // ItemDrawingData.
        if (_data.ID <= 0)
        {
            NGUITools.SetActive(gameObject, false);
        }
        
        else
        {
            NGUITools.SetActive(gameObject, true);

            if (_data.MaterialItem != null)
            {
                _nameLabel.text = _data.MaterialItem.FixedData.Name;
                _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(_data.MaterialItem.FixedData.ItemIconAsset, _data.MaterialItem.FixedData.ItemIconName);
                _rankSprite.spriteName = Constants.EnumToString(_data.MaterialItem.FixedData.Rank);

                // The count uses the positive colour once it reaches MaxCount, and the [ffffff]
                // tag turns the "/max" part white. For example, 7 of 10 shows a negative-coloured
                // 7 followed by "/10".
                if (_data.MaterialItem.FixedData.MaxCount <= _data.MaterialItem.LiquidData.Count)
                {
                    _countLabel.text = string.Format("{0}{1}[ffffff]/{2}", Constants.ColorToHex(Constants.OVER_POSITIVE_COLOR), _data.MaterialItem.LiquidData.Count, _data.MaterialItem.FixedData.MaxCount);
                    _errorCode = Constant.ErrorCode.SUCCESS;
                }
                else
                {         
                    _countLabel.text = string.Format("{0}{1}[ffffff]/{2}", Constants.ColorToHex(Constants.NEGATIVE_COLOR), _data.MaterialItem.LiquidData.Count, _data.MaterialItem.FixedData.MaxCount);
                    _errorCode = Constant.ErrorCode.PIECE_NOT_ENOUGH_COUNT;
                }
            }
            else
            {
                // For a piece that is not owned, the name, icon and rank come from the piece and
                // item tables, and the held count is shown as 0.
                CSVData pieceCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
                CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
                string itemIconName = itemCSVData.GetStringValue(_data.CompleteID, "ICON");

                _nameLabel.stringId = pieceCSVData.GetIntValue(_data.ID, "NAME_ID");
                _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", itemIconName);
                _countLabel.text = string.Format("{0}0[ffffff]/{1}", Constants.ColorToHex(Constants.NEGATIVE_COLOR), _data.MaxCount);
                _rankSprite.spriteName = Constants.EnumToString(_data.Rank);
                _errorCode = Constant.ErrorCode.PIECE_NOT_ENOUGH_COUNT;
            }

            // The level check runs last, so a low structure level replaces even a SUCCESS from the
            // count check, covers the slot with _disable and names the needed level.
            if (_data.NeedStructureLevel <= _data.StructureLevel)
            {
                NGUITools.SetActive(_disable, false);
            }
            else
            {
                NGUITools.SetActive(_disable, true);
                _needStructureLevelLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_LEVLE), _data.StructureTypeName, _data.NeedStructureLevel);
                _errorCode = Constant.ErrorCode.PIECE_STRUCTURE_LEVEL_IS_LOW;
            }
            
        }
    }
    #endregion

    #region 버튼 이벤트
    /// <summary>
    /// Opens the item info popup for the finished item by building a temporary inventory item from
    /// the item table. It has serial -1, count 1, no reinforcement and a grade set to the computed
    /// rank. Only HP, ATK, DEF and DEX are copied into its stats.
    /// </summary>
    public void ClickInfoBtn()
    {
        CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");

        Constant.ITEM_TYPE itemtype = (Constant.ITEM_TYPE)itemCSVData.GetIntValue(_data.CompleteID, "ITEM_TYPE");
        int hp = itemCSVData.GetIntValue(_data.CompleteID, "HP");
        int atk = itemCSVData.GetIntValue(_data.CompleteID, "ATK");
        int dex = itemCSVData.GetIntValue(_data.CompleteID, "DEX");
        int def = itemCSVData.GetIntValue(_data.CompleteID, "DEF");
        int moveSpeed = itemCSVData.GetIntValue(_data.CompleteID, "MOVE_SPEED");
        int atRange = itemCSVData.GetIntValue(_data.CompleteID, "AT_RANGE");
        int impact = itemCSVData.GetIntValue(_data.CompleteID, "RES_IMPACT") - 100;
        int holy = itemCSVData.GetIntValue(_data.CompleteID, "RES_HOLY") - 100;
        int fire = itemCSVData.GetIntValue(_data.CompleteID, "RES_FIRE") - 100;
        int ice = itemCSVData.GetIntValue(_data.CompleteID, "RES_ICE") - 100;
        int lightning = itemCSVData.GetIntValue(_data.CompleteID, "RES_LIGHTNING") - 100;

        Constant.COMMON_RANK rank = ClassSingleton<RankManager>.Instance.GetItemRank(itemtype, hp, atk, def, dex, moveSpeed, atRange, impact, holy, fire, ice, lightning);

        CInventoryItem cInventoryItem = new CInventoryItem();
        cInventoryItem.ID = _data.CompleteID;
        cInventoryItem.Srl = -1;
        cInventoryItem.Count = 1;
        cInventoryItem.btGrade = (byte)rank;
        cInventoryItem.nReinforceCount = 0;
        // Stats are narrowed to short to fit the stat array.
        cInventoryItem.nrgStat[(int)STAT_ARG.SA_HP] = (short)hp;
        cInventoryItem.nrgStat[(int)STAT_ARG.SA_ATK] = (short)atk;
        cInventoryItem.nrgStat[(int)STAT_ARG.SA_DEF] = (short)def;
        cInventoryItem.nrgStat[(int)STAT_ARG.SA_DEX] = (short)dex;

        Item item = new Item();

        item.ImportServerData(cInventoryItem);

        ItemInfoPopupWindowParam param = new ItemInfoPopupWindowParam();
        param.Item = item;

        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, param);
    }

    /// <summary>
    /// Asks the server to combine this piece. SUCCESS is assigned only in the MaterialItem branch
    /// of SetData, when the count reached MaxCount and the level check did not override it.
    /// </summary>
    public void ClickItemDrawing()
    {
        if (_errorCode != Constant.ErrorCode.SUCCESS)
        {
            Constants.PopupErrorLineMSG(_errorCode);
            return;
        }
            
        
        // The request carries the piece's serial, and the loading popup opens only when SendPacket
        // reports that it sent.
        NetworkModule.OutPacket cOutPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_CombinePiece);

        cOutPacket.Encode8(_data.MaterialItem.FixedData.Srl);
        
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(cOutPacket) == true)
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }        
    }
    #endregion
}
