/*
 * Builds the equipment production window for one building. A top panel shows the building's queued
 * items and their summed time. A lower panel lets the player browse item categories, then pick a
 * buyable item to produce or an owned item to sell. Open takes the building serial, fills the
 * queue panel and then calls Init, which sets up the category list on the produce tab. The
 * window's button handlers mostly forward to the two panels. Produce, cancel, boost and sell
 * requests are sent as packets and open a loading popup when sending succeeds; the queue panel's
 * full flag decides whether a produce request is sent.
 */
using UnityEngine;
using System.Collections.Generic;
using static PacketProtocol;
using NetworkModule;
using Constant;

/// <summary>
/// Holds the fixed set of queue slot widgets. SetProducingItem fills them for one building, and
/// Update recomputes the total time each frame when EquipItemProduceWindow.Update calls it.
/// </summary>
[System.Serializable]
class ProducingEquipItemPanel
{
    [SerializeField]
    List<ProducingEquipItem> _producingEquipItemList;
    [SerializeField]
    UILabel _totalProduceTimeLabel;
    [SerializeField]
    UILabel _gemLabel;
    [SerializeField]
    UIButton _makeBoostBtn;

    /// <summary>
    /// True once the building has at least as many queued entries as there are slot widgets. It
    /// keeps its last value until SetProducingItem runs again.
    /// </summary>
    bool _isProducingSlotFull;
    public bool IsProducingSlotFull { get { return _isProducingSlotFull; } }

    /// <summary>
    /// Created once in the constructor and reused by Update, which resets it before each SetTime.
    /// </summary>
    TimeClass _totalProduceTime;

    public ProducingEquipItemPanel()
    {
        _totalProduceTime = new TimeClass();
    }

    public void SetProducingItem(long buildingSrl)
    {
        // Clears every slot first, so slots past the new queue length show empty instead of stale
        // entries.
        for (int i = 0; i < _producingEquipItemList.Count; i++)
            _producingEquipItemList[i].SetItem(null);

        CStructureManager structureMgr = GSingleton<UserManager>.UniqueInstance.StructureManager;
        // Copies the dictionary values into a list so they can be filtered by building and sorted.
        List<CStructureMakedList> structureMakedList = new List<CStructureMakedList>(structureMgr.dictStructureMakedList.Values);
        List<CStructureMakedList> myMakedList = structureMakedList.FindAll(delegate(CStructureMakedList obj)
        {
            return obj.StructureSrl == buildingSrl;
        });

        if (myMakedList != null && myMakedList.Count > 0)
        {
            // Orders entries by serial so slot order does not depend on dictionary order; serials
            // 12, 7 and 9 fill slots 0, 1 and 2 as 7, 9 and 12.
            myMakedList.Sort(delegate(CStructureMakedList a, CStructureMakedList b)
            {
                return a.Srl.CompareTo(b.Srl);
            });

            _makeBoostBtn.isEnabled = true;
            // With 3 slot widgets, 3 or more entries make this true and 2 entries make it false.
            _isProducingSlotFull = (_producingEquipItemList.Count <= myMakedList.Count);

            for (int i = 0; i < myMakedList.Count; i++)
            {
                // Entries beyond the slot count are not shown.
                if (i < _producingEquipItemList.Count)
                    _producingEquipItemList[i].SetItem(myMakedList[i]);
            }
        }
        else
        {
            _makeBoostBtn.isEnabled = false;
            _gemLabel.text = "0";
            _isProducingSlotFull = false;
        }
    }

    /// <summary>
    /// Sums ElapsedMakeTime over every slot widget, empty ones included, and formats the total
    /// through TimeClass into the label.
    /// </summary>
    public void Update()
    {
        int sumTime = 0;
        for (int i = 0; i < _producingEquipItemList.Count; i++)
            sumTime += _producingEquipItemList[i].ElapsedMakeTime;

        _totalProduceTime.Reset();
        _totalProduceTime.SetTime(sumTime);
        _totalProduceTimeLabel.text = _totalProduceTime.GetTime();
    }
}

/// <summary>
/// A two-level browser: a category list first, then a list for the chosen category. The current tab
/// decides whether that second level shows producible items or owned items to sell.
/// </summary>
[System.Serializable]
class ProduceEquipItemPanel
{
    [SerializeField]
    UILabel _titleLabel;
    [SerializeField]
    GameObject _backBtn;
    [SerializeField]
    UILabel _produceTabLabel;
    [SerializeField]
    UISprite _produceTabSprite;
    [SerializeField]
    UILabel _sellTabLabel;
    [SerializeField]
    UISprite _sellTabSprite;
    [SerializeField]
    GameObject _produceEquipItemCategoryListBg;
    [SerializeField]
    GameObject _produceEquipItemListBg;
    [SerializeField]
    GameObject _sellEquipItemListBg;
    [SerializeField]
    UILabel _emptyTextLabel;
    /// <summary>
    /// The categories shown in the category list, in this order and paired two per row.
    /// </summary>
    [SerializeField]
    List<ITEM_TYPE> _producibleItemTypeList;
    [SerializeField]
    ProduceEquipItemCategoryList _produceEquipItemCategoryList;
    [SerializeField]
    ProduceEquipItemList _produceEquipItemList;
    [SerializeField]
    SellEquipItemList _sellEquipItemList;

    /// <summary>
    /// Decides which second-level list ClickProduceCategoryItem opens and which tab ClickBackBtn
    /// returns to.
    /// </summary>
    TabType _currentTabType;
    /// <summary>
    /// Reset to IT_NONE whenever SetCategoryList runs; the item list builders return early while it
    /// is IT_NONE.
    /// </summary>
    ITEM_TYPE _currentSelectItemType;

    /// <summary>
    /// SetProduceItemList returns here without changing the list, because SetCategoryList has just
    /// reset the selected type to IT_NONE.
    /// </summary>
    public void Init()
    {
        SetCategoryList();
        SetProduceItemList();
        ClickProduceTabBtn();
    }

    public TabType GetCurretTabType()
    {
        return _currentTabType;
    }

    /// <summary>
    /// Returns to the category level of the produce tab and unregisters the ClickBackBtn handler
    /// that ClickProduceCategoryItem registered with OptionManager.
    /// </summary>
    public void ClickProduceTabBtn()
    {
        _currentTabType = TabType.Produce;

        _produceTabLabel.color = Color.white;
        _produceTabSprite.color = Color.white;
        _sellTabLabel.color = Constants.DISABLE_COLOR;
        _sellTabSprite.color = Constants.DISABLE_COLOR;
        _titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SELECT_MAKE_EQUIPMENT);

        NGUITools.SetActive(_produceEquipItemCategoryListBg, true);
        NGUITools.SetActive(_produceEquipItemListBg, false);
        NGUITools.SetActive(_sellEquipItemListBg, false);
        NGUITools.SetActive(_backBtn, false);
        NGUITools.SetActive(_emptyTextLabel.gameObject, false);

        SetCategoryList();
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
    }

    /// <summary>
    /// Mirrors ClickProduceTabBtn for selling. Both tabs share the same category list widget; only
    /// the title, tab colours and later list differ.
    /// </summary>
    public void ClickSellTabBtn()
    {
        _currentTabType = TabType.Sell;

        _sellTabLabel.color = Color.white;
        _sellTabSprite.color = Color.white;
        _produceTabLabel.color = Constants.DISABLE_COLOR;
        _produceTabSprite.color = Constants.DISABLE_COLOR;
        _titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SELECT_SELL_EQUIPMENT);

        NGUITools.SetActive(_produceEquipItemCategoryListBg, true);
        NGUITools.SetActive(_produceEquipItemListBg, false);
        NGUITools.SetActive(_sellEquipItemListBg, false);
        NGUITools.SetActive(_backBtn, false);
        NGUITools.SetActive(_emptyTextLabel.gameObject, false);

        SetCategoryList();
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
    }

    /// <summary>
    /// Opens the second level for the chosen category and registers ClickBackBtn with OptionManager
    /// under the caller's GameObject name, so the back action leads to the category level.
    /// </summary>
    public void ClickProduceCategoryItem(ITEM_TYPE itemType, string gameobjectName)
    {
        _currentSelectItemType = itemType;

        NGUITools.SetActive(_backBtn, true);
        switch (_currentTabType)
        {
            case TabType.Produce:
                NGUITools.SetActive(_produceEquipItemCategoryListBg, false);
                NGUITools.SetActive(_produceEquipItemListBg, true);
                NGUITools.SetActive(_sellEquipItemListBg, false);
                SetProduceItemList();
                break;
            case TabType.Sell:
                NGUITools.SetActive(_produceEquipItemCategoryListBg, false);
                NGUITools.SetActive(_produceEquipItemListBg, false);
                NGUITools.SetActive(_sellEquipItemListBg, true);
                SetSellItemList();
                break;
        }

        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameobjectName);
    }

    /// <summary>
    /// Re-runs the current tab's handler, which hides the item lists, shows the categories and
    /// clears the selected type.
    /// </summary>
    public void ClickBackBtn()
    {
        switch (_currentTabType)
        {
            case TabType.Produce:
                ClickProduceTabBtn();
                break;
            case TabType.Sell:
                ClickSellTabBtn();
                break;
        }
    }

    /// <summary>
    /// Refreshes the existing produce list in place through ReflashData rather than rebuilding its
    /// rows.
    /// </summary>
    public void ReflashProduceItemList()
    {
        if (_currentTabType == TabType.Produce)
            _produceEquipItemList.ReflashData();
    }

    /// <summary>
    /// Rebuilds the sell list only on the sell tab. At the category level the selected type is
    /// IT_NONE, so SetSellItemList returns without changes.
    /// </summary>
    public void ReflashSellItemList()
    {
        if(_currentTabType == TabType.Sell)
            SetSellItemList();
    }

    /// <summary>
    /// Pairs categories two per row. Five types A to E give rows (A,B), (C,D) and (E) with
    /// ItemType2 left unset.
    /// </summary>
    void SetCategoryList()
    {
        _currentSelectItemType = ITEM_TYPE.IT_NONE;
        ProduceEquipItemCategoryListData data1 = null;
        List<ProduceEquipItemCategoryListData> rDataList = new List<ProduceEquipItemCategoryListData>();

        for (int i = 0; i < _producibleItemTypeList.Count; i++)
        {
            if (data1 == null)
            {
                data1 = new ProduceEquipItemCategoryListData();
                data1.ItemType1 = _producibleItemTypeList[i];
            }
            else
            {
                data1.ItemType2 = _producibleItemTypeList[i];
                rDataList.Add(data1);
                data1 = null;
            }
        }

        if (data1 != null)
            rDataList.Add(data1);

        _produceEquipItemCategoryList.SetData(rDataList, -1);
    }

    /// <summary>
    /// Takes the item IDs whose ITEM_TYPE column equals the selected type, keeps only those marked
    /// BUYABLE, and pairs them two per row. IDs 101 (buyable), 102 (not), 103 and 104 give rows
    /// (101,103) and (104).
    /// </summary>
    void SetProduceItemList()
    {
        ProduceEquipItemListData data1 = null;
        List<ProduceEquipItemListData> rDataList = new List<ProduceEquipItemListData>();

        CSVData item = ClassSingleton<CSVDataManager>.Instance.GetData("item");
        CSVData itemType = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
        int[] rProducibleParts = item.GetColumnInSameValueID("ITEM_TYPE", ((int)_currentSelectItemType).ToString());
        
        if (_currentSelectItemType == ITEM_TYPE.IT_NONE)
        {
            return;
        }

        string typeName = Util.GetTextFromCSV(itemType, (int)_currentSelectItemType, "TYPE_NAME_ID");
        // Without a type name, an error is logged and both the title and the list are left
        // unchanged.
        if (string.IsNullOrEmpty(typeName))
        {
            Debug.LogError("ProduceEquipItemPanel.SetProduceItemList 1, dataid:" + (int)_currentSelectItemType + ", key column:" + "TYPE_NAME_ID");
            return;
        }

        _titleLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOMETHING_MAKE_STRING), typeName);

        for (int i = 0; i < rProducibleParts.Length; i++)
        {
            bool buyable = item.GetBoolValue(rProducibleParts[i], "BUYABLE");

            if (buyable == true)
            {
                if (data1 == null)
                {
                    data1 = new ProduceEquipItemListData();
                    data1.ItemID1 = rProducibleParts[i];
                }
                else
                {
                    data1.ItemID2 = rProducibleParts[i];
                    rDataList.Add(data1);
                    data1 = null;
                }
            }
        }

        if (data1 != null)
            rDataList.Add(data1);

        _produceEquipItemList.SetData(rDataList, -1);
    }

    /// <summary>
    /// Lists the owned items of the selected type from ItemManager, two per row, and shows the
    /// empty label when there are none.
    /// </summary>
    void SetSellItemList()
    {
        SellEquipItemListData data1 = null;
        List<SellEquipItemListData> rDataList = new List<SellEquipItemListData>();

        List<Item> rItemList = ClassSingleton<ItemManager>.Instance.GetItemList(_currentSelectItemType);

        CSVData itemType = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");

        if (_currentSelectItemType == ITEM_TYPE.IT_NONE)
        {
            return;
        }

        string typeName = Util.GetTextFromCSV(itemType, (int)_currentSelectItemType, "TYPE_NAME_ID");
        if (string.IsNullOrEmpty(typeName))
        {
            Debug.LogError("ProduceEquipItemPanel.SetSellItemList 1, dataid:" + (int)_currentSelectItemType + ", key column:" + "TYPE_NAME_ID");
            return;
        }

        _titleLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SELL_STUFF), typeName);

        for (int i = 0; i < rItemList.Count; i++)
        {
            if (data1 == null)
            {
                data1 = new SellEquipItemListData();
                data1.Item1 = rItemList[i];
            }
            else
            {
                data1.Item2 = rItemList[i];
                rDataList.Add(data1);
                data1 = null;
            }
        }

        if (data1 != null)
            rDataList.Add(data1);

        _sellEquipItemList.SetData(rDataList, -1);
        NGUITools.SetActive(_emptyTextLabel.gameObject, rDataList.Count == 0 ? true : false);
    }
}

/// <summary>
/// The window for one production building. It ties the queue panel and the browse panel to that
/// building's serial and sends the server requests.
/// </summary>
public class EquipItemProduceWindow : UIWindowBase
{
    [SerializeField]
    ProducingEquipItemPanel _producingEquipItemPanel;
    [SerializeField]
    ProduceEquipItemPanel _produceEquipItemPanel;

    /// <summary>
    /// _callbackItemID and _callbackCost remember a produce request that stopped on a resource
    /// shortage, so BuyResourceCallback can replay it.
    /// </summary>
    int _callbackItemID;
    int _callbackCost;
    long _buildingSrl = -1;
    /// <summary>
    /// The item chosen in ClickSellEquipItem, kept until the player confirms; reset to -1 after a
    /// sell packet is sent.
    /// </summary>
    long _itemSrl = -1;

    /// <summary>
    /// param must be a ProduceBuildingWindowParam; otherwise the as-cast yields null and reading
    /// Srl throws. The building serial is stored before SetProducingItem reads it.
    /// </summary>
    public override void Open(UIParam param)
    {
        _buildingSrl = (param as ProduceBuildingWindowParam).Srl;

        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
        ClassSingleton<ProduceBuildingWindowManager>.Instance.SetBuildingInfoList(_buildingSrl);
        SetProducingItem();
        _produceEquipItemPanel.Init();

        // Registers ClickCloseBtn with OptionManager under this window's name; ClickCloseBtn
        // removes it again before closing.
        Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
    }

    /// <summary>
    /// Clears BasicUI's refresh target, which ClickProduceEquipItem may have pointed at
    /// RefreshProducintItem.
    /// </summary>
    public override void Close()
    {
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
        LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
    }

    public void ClickCloseBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }

    /// <summary>
    /// Drives the queue panel's total-time label once per frame.
    /// </summary>
    void Update()
    {
        _producingEquipItemPanel.Update();
    }

    public void ClickProduceTabBtn()
    {
        _produceEquipItemPanel.ClickProduceTabBtn();
    }

    public void ClickSellTabBtn()
    {
        _produceEquipItemPanel.ClickSellTabBtn();
    }

    public void ClickProduceCategoryItem(ITEM_TYPE itemType)
    {
        _produceEquipItemPanel.ClickProduceCategoryItem(itemType, gameObject.name);
    }

    public void ClickBackBtn()
    {
        _produceEquipItemPanel.ClickBackBtn();
    }

    /// <summary>
    /// Rebuilds the queue slots for the stored building, then refreshes the produce list if the
    /// produce tab is active.
    /// </summary>
    public void SetProducingItem()
    {
        _producingEquipItemPanel.SetProducingItem(_buildingSrl);
        _produceEquipItemPanel.ReflashProduceItemList();
    }

    public void ReflashSellItemList()
    {
        _produceEquipItemPanel.ReflashSellItemList();
    }

    public void RefreshProducintItem()
    {
        _produceEquipItemPanel.ReflashProduceItemList();
    }

    /// <summary>
    /// Opens the window type of the previous building that ProduceBuildingWindowManager reports and
    /// passes that building's serial; the list was set up in Open by SetBuildingInfoList.
    /// </summary>
    public void ClickPrevWindowBtn()
    {
        ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
        ProduceBuildingInfo buildingInfo = ClassSingleton<ProduceBuildingWindowManager>.Instance.PrevBuildingInfo;
        param.Srl = buildingInfo.Srl;
        LimitedSingleton<UIManager>.Instance.OpenWindow(buildingInfo.UIWindowType, param);
    }

    public void ClickNextWindowBtn()
    {
        ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
        ProduceBuildingInfo buildingInfo = ClassSingleton<ProduceBuildingWindowManager>.Instance.NextBuildingInfo;
        param.Srl = buildingInfo.Srl;
        LimitedSingleton<UIManager>.Instance.OpenWindow(buildingInfo.UIWindowType, param);
    }

    /// <summary>
    /// Replays the stored request with SUCCESS, so the create packet is sent directly, provided the
    /// queue is not full.
    /// </summary>
    public void BuyResourceCallback()
    {
        ClickProduceEquipItem(_callbackItemID, ErrorCode.SUCCESS, _callbackCost);
    }

    /// <summary>
    /// errorCode is the outcome the caller has already worked out for this item and cost. A full
    /// queue shows the line-full message before any case is checked. SUCCESS sends CI_CreateItem
    /// with the 8-byte building serial, then the 4-byte item ID. A food, gold or mana shortage
    /// opens the buy-resource popup, and any other code shows its error message.
    /// </summary>
    public void ClickProduceEquipItem(int itemID, ErrorCode errorCode, int cost)
    {
        if (_producingEquipItemPanel.IsProducingSlotFull == false)
        {
            if (errorCode == ErrorCode.SUCCESS)
            {
                OutPacket packet = new OutPacket(ECLIENTINTER.CI_CreateItem);
                packet.Encode8(_buildingSrl);
                packet.Encode4(itemID);
                if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
                {
                    LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
                }
            }
            else if (errorCode == ErrorCode.NOT_ENOUGH_FOOD || errorCode == ErrorCode.NOT_ENOUGH_GOLD || errorCode == ErrorCode.NOT_ENOUGH_MANA)
            {
                // The popup gets the shortfall amount as cost and a resource type of 1 for food, 2
                // for gold or 3 for mana. Its OK delegate is BuyResourceCallback.
                BuyResourceRaram param = new BuyResourceRaram();
                param.Amount = cost;
                switch (errorCode)
                {
                    case ErrorCode.NOT_ENOUGH_FOOD:
                        param.ResourceType = 1;
                        break;
                    case ErrorCode.NOT_ENOUGH_GOLD:
                        param.ResourceType = 2;
                        break;
                    case ErrorCode.NOT_ENOUGH_MANA:
                        param.ResourceType = 3;
                        break;
                }

                _callbackItemID = itemID;
                _callbackCost = cost;
                param._delOK = BuyResourceCallback;
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
                // Points BasicUI's refresh target at RefreshProducintItem; Close clears it.
                LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
                LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshProducintItem;
            }
            else
            {
                Constants.PopupErrorLineMSG(errorCode);
            }
        }
        else
        {
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.LINE_IS_FULL));
        }
    }

    /// <summary>
    /// Only stores the serial and asks for confirmation; the packet is sent by SellEquipItemYes
    /// when Yes is clicked.
    /// </summary>
    public void ClickSellEquipItem(long itemSrl)
    {
        _itemSrl = itemSrl;

        MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.SELL_WARRING_MESSAGE);
        param.FuncClickYesBtn = SellEquipItemYes;
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
    }

    /// <summary>
    /// -1 marks a slot without a queued entry, so nothing is sent. Otherwise the queue entry serial
    /// is sent as a cancel request.
    /// </summary>
    public void ClickProducingItem(long itemSrl)
    {
        if (itemSrl != -1)
        {
            OutPacket packet = new OutPacket(ECLIENTINTER.CI_CancelStructureMakedList);
            packet.Encode8(itemSrl);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
    }

    /// <summary>
    /// Sends the given queue entry serial as a boost request. Unlike ClickProducingItem, it does
    /// not check for -1.
    /// </summary>
    public void ClickMakeBoostBtn(long itemSrl)
    {
        OutPacket packet = new OutPacket(ECLIENTINTER.CI_BoostStructureMakedList);
        packet.Encode8(itemSrl);
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    public TabType GetTabType()
    {
        return _produceEquipItemPanel.GetCurretTabType();
    }

    /// <summary>
    /// Sends the serial stored by ClickSellEquipItem and clears it only when sending succeeds.
    /// </summary>
    void SellEquipItemYes()
    {
        OutPacket packet = new OutPacket(ECLIENTINTER.CI_SellItem);
        packet.Encode8(_itemSrl);
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            _itemSrl = -1;
        }
    }
}
