/*
 * A category strip built on NGUI's UIGrid that reports the item type of whichever child
 * UICenterOnChild centres, through the delegate set via FuncSetItemType.
 */
using UnityEngine;

public class ItemPictorialBookCategoryList : UIGrid {

	private SetItemType		_funcSetItemType;

	private GameObject		_currentItem;


	// ------------------------------------------------------------------
	// MonoBehaviour
	// ------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		UICenterOnChild centerOnChild			= base.gameObject.GetComponent<UICenterOnChild>();
		// Needs a UICenterOnChild on the same object, because GetComponent would otherwise return
		// null before onCenter is assigned.
		centerOnChild.onCenter					= CenterCallback;
	}

	// ------------------------------------------------------------------
	// Character Function.
	// ------------------------------------------------------------------
	public SetItemType FuncSetItemType
	{
		set{ _funcSetItemType		= value; }
	}


	// ==================================================================
	// Private function.
	// ==================================================================
	void CenterCallback( GameObject centeredObject )
	{
		// Fires only when the centred child changes. The child is recorded even when no delegate
		// is set, so a delegate assigned later waits for the next change.
		if( _currentItem != centeredObject )
		{
			_currentItem		= centeredObject;
	
			if( _funcSetItemType != null )
			{
				ItemPictorialBookCategoryListItem script			= _currentItem.GetComponent<ItemPictorialBookCategoryListItem>();
				_funcSetItemType( script.ItemType );
			}
		}
    }
}
