/*
 * Keeps the player's rune items indexed only by serial, with no per-type index. Removal drops the
 * whole entry regardless of Count or UsingCount. Lookups go either by serial or by data ID.
 */
using System.Collections.Generic;

public class RuneItemManager : ClassSingleton<RuneItemManager> {
    private Dictionary<long, RuneItem> _itemSrlTable;

    public RuneItemManager() {
        _itemSrlTable = new Dictionary<long, RuneItem>();
    }

    /// <summary>
    /// Returns a snapshot of all rune items.
    /// </summary>
    public List<RuneItem> ItemList { get { return new List<RuneItem>(_itemSrlTable.Values); } }

    public void AddItem(RuneItem item) {
        if( item == null ){
            return;
        }

        // An existing serial is ignored and the first item is kept.
        if( _itemSrlTable.ContainsKey( item.FixedData.Srl ) == true ) {
            return;
        }

        _itemSrlTable.Add( item.FixedData.Srl, item );
    }

    public void RemoveItem(long srl) {
        if( _itemSrlTable.ContainsKey( srl ) == false ) {
            return;
        }
         
        _itemSrlTable.Remove( srl );
    }

    public void RemoveItem(RuneItem item) {
        if( item != null ){
            RemoveItem(item.FixedData.Srl);
        }
    }

    public RuneItem GetItem(long srl) {
        RuneItem findItem = null;

        if (_itemSrlTable.ContainsKey(srl)) {
            findItem = _itemSrlTable[srl];
        }

        return findItem;
    }

    /// <summary>
    /// An int argument selects this overload and a long selects the serial lookup. It returns the
    /// first item with a matching data ID, or null.
    /// </summary>
    public RuneItem GetItem( int id ) {
        List<RuneItem> itemList = new List<RuneItem>( _itemSrlTable.Values );
        RuneItem findItem = itemList.Find( delegate(RuneItem obj){ return obj.FixedData.ID == id; } );
        return findItem;
    }
}
