/*
 * Handles a two-click swap of siege weapons between deck slots. The first SelectItem call
 * remembers a slot; the second swaps the values of the two slots and clears the selection.
 * FuncToggleSelectable is called with true when a selection starts and with false when it ends.
 * SiegeWeaponList must be set before a second call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SiegePositionChangeManager : ClassSingleton<SiegePositionChangeManager>
{
	private ToggleSelectable			_funcToggleSelectable;
	private Dictionary< int, long >		_itemList;

	private int							_selectedDeckIndex = -1;

	public ToggleSelectable FuncToggleSelectable
	{
		get
		{
			return _funcToggleSelectable;
		}
		set
		{
			_funcToggleSelectable = value;
		}
	}

	public int SelectedItemIndex
	{
		get
		{
			return _selectedDeckIndex;
		}
		set
		{
			_selectedDeckIndex = value;
		}
	}

	public Dictionary< int, long > SiegeWeaponList
	{
		set
		{
			_itemList = value;
		}
	}

	public void SelectItem( int deckIndex )
	{
		if( _selectedDeckIndex != -1 )
		{
			// Picking the same slot again ends the selection without a swap. Both slots must be
			// keys in the dictionary, or the indexer throws.
			if( _selectedDeckIndex != deckIndex )
			{
				long temp = _itemList[_selectedDeckIndex];
				_itemList[_selectedDeckIndex] = _itemList[deckIndex];
				_itemList[deckIndex] = temp;
			}
			if( _funcToggleSelectable != null )
			{
				_funcToggleSelectable( false );
			}
			_selectedDeckIndex = -1;
		}
		else
		{
			_selectedDeckIndex = deckIndex;
			if( _funcToggleSelectable != null )
			{
				_funcToggleSelectable( true );
			}
		}
	}

	public long GetSelectItem()
	{
		if( _itemList == null || _itemList.Count == 0 || _selectedDeckIndex == -1 )
			return -1;

		return _itemList[_selectedDeckIndex];
	}
}
