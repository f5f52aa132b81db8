/*
 * Singleton registry of cubic items keyed by serial. A lookup by serial is a direct dictionary
 * access, while a lookup by data ID scans every entry.
 */
using System.Collections.Generic;

public class CubicItemManager : ClassSingleton<CubicItemManager>
{
	private Dictionary<long, CubicItem> _itemSrlTable;

	public CubicItemManager ()
	{
		this._itemSrlTable = new Dictionary<long, CubicItem> ();
	}

	public List<CubicItem> ItemList
	{
		get
		{
			// Returns a new list copy of the values, so editing it leaves the table unchanged. Its
			// order follows the dictionary.
			return new List<CubicItem> ( this._itemSrlTable.Values );
		}
	}

	public void AddItem ( CubicItem item )
	{
		if ( item == null )
		{
			return;
		}

		// A second item with an already stored serial is ignored, and the first one is kept.
		if ( this._itemSrlTable.ContainsKey ( item.FixedData.Srl ) == false )
		{
			this._itemSrlTable.Add ( item.FixedData.Srl, item );
		}
	}

	public void RemoveItem ( long srl )
	{
		if ( this._itemSrlTable.ContainsKey (srl) == true )
		{
			this._itemSrlTable.Remove(srl);
		}
	}

	public void RemoveItem ( CubicItem item )
	{
		if ( item != null )
		{
			this.RemoveItem( item.FixedData.Srl );
		}
	}

	public CubicItem GetItem ( long srl )
	{
		CubicItem resultItem = null;

		if ( _itemSrlTable.ContainsKey ( srl ) == true )
		{
			resultItem = this._itemSrlTable[srl];
		}

		return resultItem;
	}

	public CubicItem GetItem ( int id )
	{
		List<CubicItem> result = new List<CubicItem> ( this._itemSrlTable.Values );
		// Returns the first item whose data ID matches, or null if none does.
		CubicItem item = result.Find ( delegate (CubicItem obj) {
			return obj.FixedData.ID == id;
		});

		return item;
	}
}
