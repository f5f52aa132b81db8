/*
 * Panel for one consume item type, with two lists: the buyable items that can be produced and the
 * items the player already owns. Init fills both lists. ReflashConsumeItemList refreshes them
 * after production changes, either rebuilding the owned list or only redrawing its rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class ProduceConsumeItemPanel
{
    [SerializeField] private UILabel _titleLabel;
    /// <summary>
    /// Item type set in the inspector. It selects the table rows and the owned items, and supplies
    /// the type name shown in both labels.
    /// </summary>
    [SerializeField] private Constant.ITEM_TYPE _producibleItemType;
    [SerializeField] private ProduceConsumeItemList _produceConsumeItemList;
    [SerializeField] private ConsumeItemList _consumeItemList;
    [SerializeField] private UILabel _consumeItemInfoLabel;

    #region public 함수
    public void Init()
    {
        SetProduceConsumeItemList();
        SetConsumeItemList();
    }

    private void SetProduceConsumeItemList()
    {
        ProduceConsumeItemListData data = null;
        List<ProduceConsumeItemListData> listData = new List<ProduceConsumeItemListData>();
                
        CSVData consumeItemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
        CSVData itemTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
        // Row IDs whose ITEM_TYPE column equals the panel's type, matched as a string.
        int[] itemIDColumn = consumeItemCSVData.GetColumnInSameValueID("ITEM_TYPE", ((int)_producibleItemType).ToString());

        string itemTypeName = Util.GetTextFromCSV(itemTypeCSVData, (int)_producibleItemType, "TYPE_NAME_ID");

        // A missing type name logs an error and stops before the title or the list is set.
        if (string.IsNullOrEmpty(itemTypeName))
        {
            Debug.LogError("ProduceConsumeItemPanel.SetProduceConsumeItemList 1, dataid:" + (int)_producibleItemType + ", key column:TYPE_NAME_ID");
            return;
        }

        _titleLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOMETHING_MAKE_STRING), itemTypeName);

        for (int i = 0; i < itemIDColumn.Length; ++i)
        {
            // Only rows flagged BUYABLE are offered for production.
            if(consumeItemCSVData.GetBoolValue(itemIDColumn[i], "BUYABLE") == true)
            {
                data = new ProduceConsumeItemListData();
                data.ItemID = itemIDColumn[i];
                listData.Add(data);
            }                        
        }

        _produceConsumeItemList.SetData(listData);
    }

    private void SetConsumeItemList()
    {
        ConsumeItemListData data = null;
        List<ConsumeItemListData> listData = new List<ConsumeItemListData>();

        // Owned items of this type; the info label shows the type name and how many are held.
        List<ConsumeItem> itemList = ClassSingleton<ConsumeItemManager>.Instance.GetItemList(_producibleItemType);
        CSVData itemTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
        string itemTypeName = Util.GetTextFromCSV(itemTypeCSVData, (int)_producibleItemType, "TYPE_NAME_ID");

        if (string.IsNullOrEmpty(itemTypeName))
        {
            Debug.LogError("ProduceConsumeItemPanel.SetConsumeItemList 1, dataid:" + (int)_producibleItemType + ", key column:TYPE_NAME_ID");
            return;
        }

       
        _consumeItemInfoLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.HAVE_STUFF_COUNT), itemTypeName, itemList.Count);

        for (int i = 0; i < itemList.Count; ++i)
        {            
            data = new ConsumeItemListData();
            data.ItemSrl = itemList[i].FixedData.Srl;
            listData.Add(data);           
        }

        _consumeItemList.SetData(listData);
    }
    #endregion

    /// <summary>
    /// Redraws the producible rows. When isUpdate is true, it redraws the owned rows in place.
    /// Otherwise it rebuilds the owned list and its count from the manager, which is needed when
    /// items were added or removed, since ReflashData only re-reads existing rows.
    /// </summary>
    public void ReflashConsumeItemList(bool isUpdate)
    {
        _produceConsumeItemList.ReflashData();

        if (isUpdate == true)
        {
            _consumeItemList.ReflashData();
        }
        else
        {
            SetConsumeItemList();
        }        
    }
}
