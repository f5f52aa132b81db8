/*
 * One cell of the item pictorial-book grid. SetData builds the item's PictorialBookItemData, wires
 * up the click delegate and the scroll view, and shows the icon and rank. When no album record is
 * passed, it covers the cell with the disabled overlay. ClickItem then hands the built data to the
 * delegate.
 */
using UnityEngine;

public class ItemPictorialBookGridItem : MonoBehaviour {
	
	[SerializeField] UIDragScrollView		_uiDragScrollView;
	[SerializeField] UITexture				_portraitTexture;
	[SerializeField] UISprite				_rankSprite;
	[SerializeField] GameObject				_disable;

	private PictorialBookItemData			_data;

	private ClickItemPictorialBookGridItem	_funcClickItemPictorialBookGridItem;


	// ------------------------------------------------------------------
	// Public custom get( readonly ) and set.
	// ------------------------------------------------------------------
	public PictorialBookItemData Data
	{
		get{ return _data; }
	}

	public ClickItemPictorialBookGridItem FuncClickItemPictorialBookGridItem
	{
		set{ _funcClickItemPictorialBookGridItem		= value; }
	}


	// ------------------------------------------------------------------
	// Public function.
	// ------------------------------------------------------------------
	public void SetData( int itemID, ClickItemPictorialBookGridItem funcClickItemPictorialBookGridItem, UIScrollView scrollView, CItemAlbum itemData )
	{
		_data		= new PictorialBookItemData();

		_funcClickItemPictorialBookGridItem		= funcClickItemPictorialBookGridItem;

		// Assigning the grid's scroll view lets drags that start on this cell scroll the list.
		_uiDragScrollView.scrollView			= scrollView;			// 스크롤 관련 미리 셋업하기 위한 함수.

		_data.SetData( itemID );

		_portraitTexture.mainTexture			= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>( "ArtAsset/UI/ItemIcon", _data.ItemIconName );

		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>( _data.Rank );

		// A null album record shows the overlay, and any non-null record hides it.
		if( itemData != null ) {
			NGUITools.SetActive( _disable, false );
		}else{
			NGUITools.SetActive( _disable, true );
		}
	}


	public void ClickItem()
	{
		// Does nothing when no delegate was given.
		if( _funcClickItemPictorialBookGridItem != null ) {
			_funcClickItemPictorialBookGridItem( _data );
		}
	}
}
