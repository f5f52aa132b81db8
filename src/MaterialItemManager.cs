/*
 * Holds the player's piece items, indexed by serial and, for hero and item pieces, by item type.
 * Unlike consume items, removal drops the whole entry regardless of Count. An item of another type
 * is still stored by serial but logged and left out of the type index. Lookups by data ID scan
 * every item.
 */
using System.Collections.Generic;

public class MaterialItemManager : ClassSingleton<MaterialItemManager> {
    private Dictionary<long, MaterialItem> _itemSrlTable;
    private Dictionary<Constant.ITEM_TYPE, List<MaterialItem>> _itemTypeItemTable;

    public MaterialItemManager() {
        _itemSrlTable = new Dictionary<long, MaterialItem>();
        _itemTypeItemTable = new Dictionary<Constant.ITEM_TYPE, List<MaterialItem>>();

        // Both bounds are inclusive; only these piece types get a type list.
        for (int itemTypeIndex = (int)Constant.ITEM_TYPE.IT_HERO_PIECE; itemTypeIndex <= (int)Constant.ITEM_TYPE.IT_ITEM_PIECE; ++itemTypeIndex){
            List<MaterialItem> temp = new List<MaterialItem>();
            _itemTypeItemTable.Add((Constant.ITEM_TYPE)itemTypeIndex, temp);
        }
    }

    public List<MaterialItem> ItemList { get { return new List<MaterialItem>(_itemSrlTable.Values); } }

    public void AddItem(MaterialItem item) {
        if (item == null) {
            return;
        }

        // An existing serial is ignored and the first item is kept.
        if (_itemSrlTable.ContainsKey(item.FixedData.Srl) == true) {
            return;
        }

        _itemSrlTable.Add( item.FixedData.Srl, item );

        // An item of another type stays in the serial table, so ItemList and GetItem still return
        // it, but GetItemList never does.
        if (_itemTypeItemTable.ContainsKey(item.FixedData.ItemType) == true) {
            _itemTypeItemTable[item.FixedData.ItemType].Add( item );
        } else {
            UnityEngine.Debug.LogError("item : " + item.FixedData.Srl + "_" + item.FixedData.ID + "_" + item.FixedData.ItemType);
        }
    }

    public void RemoveItem(long srl) {
        if( _itemSrlTable.ContainsKey( srl ) == false ) {
            return;
        }
        
        MaterialItem item = _itemSrlTable[srl];
        // No stack decrement happens here; the whole item goes at once.
        _itemSrlTable.Remove( srl );
        if (_itemTypeItemTable.ContainsKey(item.FixedData.ItemType) == true) {
            _itemTypeItemTable[ item.FixedData.ItemType ].Remove( item );
        }
    }

    public void RemoveItem(MaterialItem item) {
        if( item != null ){
            RemoveItem(item.FixedData.Srl);
        }
    }

    public MaterialItem GetItem(long srl) {
        MaterialItem findItem = null;

        if (_itemSrlTable.ContainsKey(srl)) {
            findItem = _itemSrlTable[srl];
        }

        return findItem;
    }

    /// <summary>
    /// An int argument selects this overload and a long selects the serial lookup. It returns the
    /// first item whose data ID matches, in the dictionary's value order, or null when none does.
    /// </summary>
    public MaterialItem GetItem( int id ) {
        List<MaterialItem> itemList = new List<MaterialItem>( _itemSrlTable.Values );
        MaterialItem findItem = itemList.Find( delegate(MaterialItem obj){ return obj.FixedData.ID == id; } );
        return findItem;
    }

    public List<MaterialItem> GetItemList(Constant.ITEM_TYPE itemType) {
        List<MaterialItem> findItemList = null;

        if (_itemTypeItemTable.ContainsKey(itemType)) {
            // Returns a copy, or null for a type with no list.
            findItemList = new List<MaterialItem>(_itemTypeItemTable[itemType]);
        }

        return findItemList;
    }
}
