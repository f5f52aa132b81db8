/*
 * Draws one entry of the material reward list, picking a layout from the first filled field of
 * NewMaterialListData. Hero and item pieces use their own containers; runes, cubics and
 * consumables share the rune container's icon; lord experience shows a +amount label.
 */
using UnityEngine;

public class NewMaterialListItem : MelmevoListItem<NewMaterialListData>
{
	[SerializeField] private UILabel			_nameLabel					= null;

	[SerializeField] private GameObject			_heroSoulContainer			= null;
	[SerializeField] private GameObject			_itemDrawingContainer		= null;
	[SerializeField] private GameObject			_runeContainer				= null;
	[SerializeField] private GameObject			_lordExpContainer			= null;

	[SerializeField] private UITexture			_heroPortraitTexture		= null;
	[SerializeField] private UISprite			_heroRankSprite				= null;

	[SerializeField] private UITexture			_itemIconTexture			= null;
	[SerializeField] private UISprite			_itemRankSprite				= null;

	[SerializeField] private UITexture			_runeIconTexture			= null;

	[SerializeField] private UILabel			_lordExpLabel				= null;

	public override void ImportData (int index, NewMaterialListData data)
	{
		base.ImportData (index, data);

		if(this._data != null)
		{
			// All four containers are hidden first so only the one chosen below is visible,
			// whatever an earlier ImportData turned on.
			NGUITools.SetActive(this._heroSoulContainer, false);
			NGUITools.SetActive(this._itemDrawingContainer, false);
			NGUITools.SetActive(this._runeContainer, false);
			NGUITools.SetActive(this._lordExpContainer, false);

			// Fields are tested in a fixed order, and only the first non-null one is drawn.
			if(this._data.MaterialItem != null)
			{
				this._nameLabel.text			= this._data.MaterialItem.FixedData.Name;

				// Only hero pieces and item pieces get an icon; other material types show just the
				// name with every container hidden.
				switch(this._data.MaterialItem.FixedData.ItemType)
				{
				case Constant.ITEM_TYPE.IT_HERO_PIECE:
					NGUITools.SetActive(this._heroSoulContainer, true);
					// Material icons load from the asset path stored in the item data, while
					// runes, cubics and consumables use ArtAsset/UI/ItemIcon.
					this._heroPortraitTexture.mainTexture	= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(this._data.MaterialItem.FixedData.ItemIconAsset, this._data.MaterialItem.FixedData.ItemIconName, false);

					this._heroRankSprite.spriteName			= Constants.EnumToString(this._data.MaterialItem.FixedData.Rank);
					break;
				case Constant.ITEM_TYPE.IT_ITEM_PIECE:
					NGUITools.SetActive(this._itemDrawingContainer, true);
					this._itemIconTexture.mainTexture		= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>(this._data.MaterialItem.FixedData.ItemIconAsset, this._data.MaterialItem.FixedData.ItemIconName, false);
					
					this._itemRankSprite.spriteName			= Constants.EnumToString(this._data.MaterialItem.FixedData.Rank);
					break;
				}
			}
			else if(this._data.RuneItem != null)		// 룬
			{
				this._nameLabel.text						= this._data.RuneItem.FixedData.Name;

				NGUITools.SetActive(this._runeContainer, true);

				this._runeIconTexture.mainTexture			= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", this._data.RuneItem.FixedData.ItemIconName, false);
			}
			else if(this._data.CubicItem != null)		// 큐빅
			{
				this._nameLabel.text						= this._data.CubicItem.FixedData.Name;

				NGUITools.SetActive(this._runeContainer, true);

				// Cubics use CubicIconName rather than ItemIconName for their icon.
				Texture temp								= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/ItemIcon", this._data.CubicItem.FixedData.CubicIconName, false);
				this._runeIconTexture.mainTexture = temp;
			}
			else if(this._data.ConsumeItem != null)
			{
				this._nameLabel.text						= this._data.ConsumeItem.FixedData.Name;
				
				NGUITools.SetActive(this._runeContainer, true);

				Texture temp = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/ItemIcon", this._data.ConsumeItem.FixedData.ItemIconName, false);
				this._runeIconTexture.mainTexture = temp;
			}
			else if(0 < this._data.LordExp)
			{
				this._nameLabel.text						= ServiceText.GetSerivceText(ServiceText.eTextID.LORD_EXP);

				NGUITools.SetActive(this._lordExpContainer, true);
				this._lordExpLabel.text						= string.Format("+{0}", Constants.ConvertCommaNnumber(this._data.LordExp));
			}
		}
	}
}
