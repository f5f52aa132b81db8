/*
 * Holds the player's consumable items, indexed both by serial and by item type; AddItem and
 * RemoveItem keep the two indexes in step. Removing by serial takes one unit off the stack and
 * drops the item from both indexes only when the last unit goes. The list getters return copies,
 * so callers cannot change the indexes through them.
 */
using System.Collections.Generic;

public class ConsumeItemManager : ClassSingleton<ConsumeItemManager> {
    private Dictionary<long, ConsumeItem> _itemSrlTable;
    private Dictionary<Constant.ITEM_TYPE, List<ConsumeItem>> _itemTypeItemTable;

    public ConsumeItemManager() {
        _itemSrlTable = new Dictionary<long, ConsumeItem>();
        _itemTypeItemTable = new Dictionary<Constant.ITEM_TYPE, List<ConsumeItem>>();

        // Both bounds are inclusive. Cubic removers get their own list below. AddItem relies on a
        // list existing for the item's type.
        for (int itemTypeIndex = (int)Constant.ITEM_TYPE.IT_CONSUME; itemTypeIndex <= (int)Constant.ITEM_TYPE.IT_HOLY_WATER; ++itemTypeIndex){
            List<ConsumeItem> temp = new List<ConsumeItem>();
            _itemTypeItemTable.Add((Constant.ITEM_TYPE)itemTypeIndex, temp);
        }

        List<ConsumeItem> climerTemp = new List<ConsumeItem>();
        _itemTypeItemTable.Add(Constant.ITEM_TYPE.IT_CUBIC_REMOVER, climerTemp);
    }

    /// <summary>
    /// Returns a snapshot; later adds or removes do not show up in it.
    /// </summary>
    public List<ConsumeItem> ItemList { get { return new List<ConsumeItem>(_itemSrlTable.Values); } }

    public void AddItem(ConsumeItem item) {
        if (item == null) {
            return;
        }

        // A second item with an existing serial is ignored; its count is not merged.
        if (_itemSrlTable.ContainsKey(item.FixedData.Srl) == true) {
            return;
        }

        _itemSrlTable.Add( item.FixedData.Srl, item );
        _itemTypeItemTable[ item.FixedData.ItemType ].Add( item );
    }

    public void RemoveItem(long srl) {
        if( _itemSrlTable.ContainsKey( srl ) == false ) {
            return;
        }
         
        ConsumeItem item = _itemSrlTable[srl];

        // A count of 3 becomes 2 and the item stays. A count of 1 or less removes it from both
        // indexes.
        if (item.LiquidData.Count > 1) {
            --item.LiquidData.Count;
        } else {
            _itemSrlTable.Remove( srl );
            _itemTypeItemTable[ item.FixedData.ItemType ].Remove( item );
        }
    }

    public void RemoveItem(ConsumeItem item) {
        if( item != null ){
            RemoveItem(item.FixedData.Srl);
        }
    }

    public ConsumeItem GetItem(long srl) {
        ConsumeItem findItem = null;

        if (_itemSrlTable.ContainsKey(srl)) {
            findItem = _itemSrlTable[srl];
        }

        return findItem;
    }

    public List<ConsumeItem> GetItemList(Constant.ITEM_TYPE itemType) {
        List<ConsumeItem> findItemList = null;

        if (_itemTypeItemTable.ContainsKey(itemType)) {
            // Returns a copy, or null for a type with no list.
            findItemList = new List<ConsumeItem>(_itemTypeItemTable[itemType]);
        }

        return findItemList;
    }
}
