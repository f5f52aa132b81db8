/*
 * Fills the header of an item info view: title, icon, rank, attack element and defence elements.
 * The public SetData for equipment shows the rank sprite and the equipment title. The one for
 * consumables hides the rank and uses the use-item title. Both pass the icon name, attack element,
 * defence elements and item type to the private SetData, which draws the shared part.
 */
using UnityEngine;

[System.Serializable]
class MainInfo
{
	[SerializeField]
	UILabel _titleLabel = null;
	[SerializeField]
	UITexture _itemIconTexture = null;
	[SerializeField]
	GameObject _attackElemental = null;
	[SerializeField]
 	UISprite _attackElementalSprite = null;
 	[SerializeField]
	UILabel _attackElementalLabel = null;
 	[SerializeField]
	GameObject _defenceElemental = null;
	[SerializeField]
 	UILabel[] _defenceElementalLabel = null;
	[SerializeField]
 	UILabel[] _defenceElementalValueLabel = null;
 	[SerializeField]
	UISprite _rankSprite = null;

	public void SetData( Item item )
	{
		NGUITools.SetActive( _rankSprite.gameObject, true );

		// 장비정보 + 아이템 일반 정보
		_titleLabel.text = ServiceText.GetSerivceText( ServiceText.eTextID.EQUIPMENT_INFO );

		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>( item.LiquidData.Rank );

		SetData( item.FixedData.ItemIconName, item.FixedData.AttackElementalType, item.ItemDefenceElemental, item.FixedData.ItemType );
	}
	public void SetData( ConsumeItem item )
	{
		NGUITools.SetActive( _rankSprite.gameObject, false );

		_titleLabel.text = ServiceText.GetSerivceText( ServiceText.eTextID.USE_ITEM_INFO );

		SetData( item.FixedData.ItemIconName, item.FixedData.AttackElementalType, item.ConsumeItemDefenceElemental, item.FixedData.ItemType );
	}

	void SetData( string itemIconName, Constant.ELEMENTAL_TYPE atkEleType, UnitDefenceElemental defenceElemental, Constant.ITEM_TYPE eType )
	{
		_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", itemIconName);
		
		bool bArmor = false;
		
		// With an attack element present, its sprite name, colour and name id are all looked up
		// using the element's enum value as the index.
		if( atkEleType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE )
		{
			NGUITools.SetActive( _attackElemental, true );

			_attackElementalSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>( atkEleType );
			_attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)atkEleType];

			_attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)atkEleType];
		}
		else
		{
			NGUITools.SetActive( _attackElemental, false );
		}

		// Armour items, and siege weapons as well, show the defence element block.
		bArmor = Util.IsArmorItem(eType);

		// 방어구나? 방어에리멘탈을 가진 아이템인가?
		if (eType == Constant.ITEM_TYPE.IT_SIEGEWEAPON)
			bArmor = true;

		if( bArmor )
		{
			NGUITools.SetActive( _defenceElemental, true );
			
			// Entry i of the defence list is drawn with entry i + 1 of the shared name and colour
			// lists. Both label arrays need at least as many entries as the defence list.
			for (int i = 0; i < defenceElemental.DefenceElementalList.Count; i++)
			{
				_defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];
				_defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i + 1];

				// A value of -5 shows as -5% in the negative colour, 5 shows as +5% in the
				// positive colour, and 0 shows as 0% in the default colour.
				if (defenceElemental.DefenceElementalList[i] != 0)
				{
					if (defenceElemental.DefenceElementalList[i] < 0)
					{
						_defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
						_defenceElementalValueLabel[i].text = string.Format("{0}%", defenceElemental.DefenceElementalList[i]);
					}
					else
					{
						_defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
						_defenceElementalValueLabel[i].text = string.Format("+{0}%", defenceElemental.DefenceElementalList[i]);
					}
				}
				else
				{
					_defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
					_defenceElementalValueLabel[i].text = string.Format("{0}%", defenceElemental.DefenceElementalList[i]);
				}
			}
		}
		else
		{
			NGUITools.SetActive( _defenceElemental, false );
		}
	}
}
