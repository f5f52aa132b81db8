/*
 * Tracks equipment Items through three indexes: by serial, by usable job class and equip slot, and
 * by item type. AddItem puts an item into the class-and-slot list of each class in its
 * UsableClass. An item usable by two classes therefore appears in two such lists, and RemoveItem
 * takes it out of every one. Items here have no stack count, so removal always drops the whole
 * entry.
 */
using System.Collections.Generic;

public class ItemManager : ClassSingleton<ItemManager> {
    private Dictionary<long, Item> _itemSrlTable;
    private Dictionary<Constant.JOB_CLASS, Dictionary<Constant.EQUIP_SLOT, List<Item>>> _jobClassEquipSlotItemTable;
    private Dictionary<Constant.ITEM_TYPE, List<Item>> _itemTypeItemTable;

    public ItemManager() {
        _itemSrlTable = new Dictionary<long, Item>();
        _jobClassEquipSlotItemTable = new Dictionary<Constant.JOB_CLASS, Dictionary<Constant.EQUIP_SLOT, List<Item>>>();
        _itemTypeItemTable = new Dictionary< Constant.ITEM_TYPE, List<Item> >();

        // Both bounds are inclusive, so every class from JC_WARRIOR to JC_DWARF_WARRIOR gets a full set
        // of slot lists from ES_2H_WEAPON to ES_ACCESSORY.
        for(int jobClassIndex = (int)Constant.JOB_CLASS.JC_WARRIOR; jobClassIndex <= (int)Constant.JOB_CLASS.JC_DWARF_WARRIOR; ++jobClassIndex)
        {
            Dictionary<Constant.EQUIP_SLOT, List<Item>> temp = new Dictionary<Constant.EQUIP_SLOT, List<Item>>();
            for(int equipSlotIndex = (int)Constant.EQUIP_SLOT.ES_2H_WEAPON; equipSlotIndex <= (int)Constant.EQUIP_SLOT.ES_ACCESSORY; ++equipSlotIndex)
            {
                temp.Add( (Constant.EQUIP_SLOT)equipSlotIndex, new List<Item>() );
            }

            _jobClassEquipSlotItemTable.Add( (Constant.JOB_CLASS)jobClassIndex, temp );
        }

        // The upper bound is exclusive, so IT_MAX gets no list.
        for( int typeIndex=(int)Constant.ITEM_TYPE.IT_WEAPON; typeIndex<(int)Constant.ITEM_TYPE.IT_MAX; ++typeIndex )
        {
            _itemTypeItemTable.Add( (Constant.ITEM_TYPE)typeIndex, new List<Item>() );
        }
    }

    /// <summary>
    /// Returns a snapshot of all items by serial.
    /// </summary>
    public List<Item> ItemList { get { return new List<Item>( _itemSrlTable.Values ); } }

    public void AddItem(Item item) {
        if( item == null ){
            return;
        }

        // An existing serial is ignored and the first item is kept.
        if( _itemSrlTable.ContainsKey( item.FixedData.Srl ) == true ) {
            return;
        }

        _itemSrlTable.Add( item.FixedData.Srl, item );

        // Each class in UsableClass and the item's SlotType must have a list built by the
        // constructor, or the indexer throws.
        for(int i = 0; i < item.FixedData.UsableClass.Count; ++i) {
            _jobClassEquipSlotItemTable[item.FixedData.UsableClass[i]][item.FixedData.SlotType].Add( item );
        }
        _itemTypeItemTable[ item.FixedData.ItemType ].Add( item );
    }

    public void RemoveItem(long srl) {
        if( _itemSrlTable.ContainsKey( srl ) == false ) {
            return;
        }

        Item item = _itemSrlTable[srl];
        // Removing the serial entry first means a repeated call returns at the check above.
        _itemSrlTable.Remove( srl );

        for( int i = 0; i < item.FixedData.UsableClass.Count; ++i ) {
            _jobClassEquipSlotItemTable[ item.FixedData.UsableClass[i] ][ item.FixedData.SlotType ].Remove(item);
        }

        _itemTypeItemTable[ item.FixedData.ItemType ].Remove(item);
    }

    public void RemoveItem(Item item) {
        if( item != null ){
            RemoveItem( item.FixedData.Srl );
        }
    }

    public Item GetItem(long srl) {
        Item findItem = null;

        if (_itemSrlTable.ContainsKey(srl)) {
            findItem = _itemSrlTable[srl];
        }

        return findItem;
    }

    /// <summary>
    /// Returns a copy of the list, or null when the class or slot has no entry.
    /// </summary>
    public List<Item> GetItemList(Constant.JOB_CLASS usableClass, Constant.EQUIP_SLOT slotType) {
        List<Item> findItemList = null;

        if( _jobClassEquipSlotItemTable.ContainsKey(usableClass) && _jobClassEquipSlotItemTable[usableClass].ContainsKey(slotType)){
            findItemList = new List<Item>(_jobClassEquipSlotItemTable[usableClass][slotType]);
        }

        return findItemList;
    }

    public List<Item> GetItemList( Constant.ITEM_TYPE itemType ){
        List<Item> findItemList = null;

        if( _itemTypeItemTable.ContainsKey( itemType ) ){
            // Returns the stored list itself, not a copy, so any change a caller makes to it
            // changes this index.
            findItemList = _itemTypeItemTable[ itemType ];
        }

        return findItemList;
    }
}
