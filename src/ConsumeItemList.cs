/*
 * Shows owned consume items in a list. Each row holds only an item serial and reads the name,
 * develop level, icon and count from the managers when drawn. ReflashData redraws the existing
 * rows in place without rebuilding the list.
 */
using UnityEngine;

public class ConsumeItemListData
{
    /// <summary>
    /// The serial stays -1 until the panel assigns a real one.
    /// </summary>
    public ConsumeItemListData()
    {
        ItemSrl = -1;       
    }

    public long ItemSrl
    {
        get;
        set;
    }       
}

public class ConsumeItemList : MelmevoList<ConsumeItemListData>
{
    #region public 함수
    /// <summary>
    /// Re-reads the managers for every current row, so counts and levels update without replacing
    /// the rows; children without a ConsumeItemListItem are skipped.
    /// </summary>
    public void ReflashData()
    {
        for (int i = 0; i < mChildren.Count; ++i )
        {
            ConsumeItemListItem item = mChildren[i].gameObject.GetComponent<ConsumeItemListItem>();

            if( item != null)
            {                
                item.ApplyData();
            }
        }
    }
    #endregion
}

public class ConsumeItemListItem : MelmevoListItem<ConsumeItemListData>
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UITexture _itemIconTexture;
    [SerializeField] private UILabel _itemCountLabel;
   
    #region public 함수
    /// <summary>
    /// Stores the row data through the base class, then draws it at once.
    /// </summary>
    public override void ImportData(int index, ConsumeItemListData data)
    {
        base.ImportData(index, data);
        ApplyData();
    }

    public void ApplyData()
    {
        if(_data != null)
        { 
            // If the item is no longer found by serial, the row keeps what it showed last.
            ConsumeItem item = ClassSingleton<ConsumeItemManager>.Instance.GetItem(_data.ItemSrl);
            if (item == null)
            {
                return;
            }
            int level = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[item.FixedData.ID];

            // A positive develop level is appended to the name; for example, level 2 shows "Name
            // +2".
            if (level > 0)
            {
                _nameLabel.text = string.Format("{0} +{1}", item.FixedData.Name, level);
            }
            else
            {
                _nameLabel.text = item.FixedData.Name;
            }

            _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon",  item.FixedData.ItemIconName);
            _itemCountLabel.text = string.Format("{0}/{1}", item.LiquidData.Count, 2);
        }
    }

    #endregion

    #region 버튼 이벤트
    public void ClickInfoBtn()
    {
        ItemInfoPopupWindowParam param = new ItemInfoPopupWindowParam();
        param.ConsumeItem = ClassSingleton<ConsumeItemManager>.Instance.GetItem(_data.ItemSrl);
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, param);
    }
    #endregion
}
