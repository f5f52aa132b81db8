/*
 * Lets a category list child carry an item type, which is set in the inspector and read-only from
 * code.
 */
using UnityEngine;

public class ItemPictorialBookCategoryListItem : MonoBehaviour {

	[SerializeField]
	private Constant.ITEM_TYPE		_itemType;


	// ------------------------------------------------------------------
	// Public proprty.
	// custom get( readonly ) and set.
	// ------------------------------------------------------------------
	public Constant.ITEM_TYPE ItemType
	{
		get{ return _itemType; }
	}
}
