/*
 * Displays one obtained piece from the piece table, either as a hero soul (portrait and hero rank)
 * or as an item drawing (icon and a rank computed from stats). SetData reads the piece's name,
 * item type and COMPLETE_ID. It passes COMPLETE_ID to SetHeroSoul or SetItemDrawing, which look it
 * up in the hero or item table and show the matching widget group.
 */
using UnityEngine;

public class ObtainReward : MonoBehaviour
{
	[SerializeField]
	private GameObject _heroSoul;
	[SerializeField]
	private GameObject _itemDrawing;

	[SerializeField]
	private UITexture _portraitTexture;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private UISprite _heroRank;
	[SerializeField]
	private UISprite _itemRank;

	[SerializeField]
	private UILabel _soulNameLabel;
	[SerializeField]
	private UILabel _drawingNameLabel;

	public void SetData( int id )
	{
		CSVData pieceData = ClassSingleton<CSVDataManager>.Instance.GetData( "piece" );

		// COMPLETE_ID, not the piece id, is the key used in the hero or item table.
		int completeId = pieceData.GetIntValue( id, "COMPLETE_ID" );
		string itemName = Util.GetTextFromCSV( pieceData, id, "NAME_ID" );
		// A missing name stops here, before either widget group is toggled.
		if( string.IsNullOrEmpty( itemName ) )
		{
			Debug.LogError( "ObtainReward.SetData, dataid:" + id + ", key column:NAME_ID" );
			return;
		}
		Constant.ITEM_TYPE itemType = ( Constant.ITEM_TYPE )pieceData.GetIntValue( id, "ITEM_TYPE" );
		// Any other item type leaves both widget groups as they were.
		switch( itemType )
		{
			case Constant.ITEM_TYPE.IT_HERO_PIECE:
				SetHeroSoul( completeId, itemName );
				break;

			case Constant.ITEM_TYPE.IT_ITEM_PIECE:
				SetItemDrawing( completeId, itemName );
				break;
		}
	}

	private void SetHeroSoul( int id, string itemName )
	{
		NGUITools.SetActive( _heroSoul, true );
		NGUITools.SetActive( _itemDrawing, false );

		CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData( "hero" );

		Constant.COMMON_RANK heroRank = ( Constant.COMMON_RANK )heroData.GetIntValue( id, "RANK" );
		string portraitName = heroData.GetStringValue( id, "PORTRAIT" );

		_heroRank.spriteName = Constants.EnumToString<Constant.COMMON_RANK>( heroRank );
		// The portrait is loaded from the portraitui108 path by the hero's PORTRAIT name.
		_portraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>( "ArtAsset/UI/portraitui108", portraitName, false );
		_soulNameLabel.text = itemName;
	}

	private void SetItemDrawing( int id, string itemName )
	{
		NGUITools.SetActive( _heroSoul, false );
		NGUITools.SetActive( _itemDrawing, true );

		CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData( "item" );

		Constant.ITEM_TYPE itemType = ( Constant.ITEM_TYPE )itemData.GetIntValue( id, "ITEM_TYPE" );
		int itemHp = itemData.GetIntValue( id, "HP" );
		int itemAtk = itemData.GetIntValue( id, "ATK" );
		int itemDex = itemData.GetIntValue( id, "DEX" );
		int itemDef = itemData.GetIntValue( id, "DEF" );
		int itemMove = itemData.GetIntValue( id, "MOVE_SPEED" );
		int itemRange = itemData.GetIntValue( id, "AT_RANGE" );
		// Each resistance is passed as its table value minus 100, so 120 becomes 20 and 90 becomes
		// -10.
		int itemImpact = itemData.GetIntValue( id, "RES_IMPACT" ) - 100;
		int itemHoly = itemData.GetIntValue( id, "RES_HOLY" ) - 100;
		int itemFire = itemData.GetIntValue( id, "RES_FIRE" ) - 100;
		int itemIce = itemData.GetIntValue( id, "RES_ICE" ) - 100;
		int itemLightning = itemData.GetIntValue( id, "RES_LIGHTNING" ) - 100;
		string itemIcon = itemData.GetStringValue( id, "ICON" );

		// The argument order differs from the read order: DEF is passed before DEX.
		Constant.COMMON_RANK itemRank = ClassSingleton<RankManager>.Instance.GetItemRank( itemType, itemHp, itemAtk, itemDef, itemDex, itemMove, itemRange,
																				itemImpact, itemHoly, itemFire, itemIce, itemLightning );
		_itemRank.spriteName = Constants.EnumToString<Constant.COMMON_RANK>( itemRank );
		_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>( "ArtAsset/UI/ItemIcon", itemIcon, false );
		_drawingNameLabel.text = itemName;
	}
}
