/*
 * Draws one item cell: name, icon, rank sprite, enchant count and nonzero stats. For an equipped
 * item, it also shows the wearing hero's portrait and level. SetData with null hides the cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentItem : MonoBehaviour {
	[SerializeField]
	GameObject _equipmentItem;

	[SerializeField]
	UILabel _itemNameLabel;

	[SerializeField]
	UITexture _itemIconTexture;

	[SerializeField]
	UISprite _rankSprite;

	[SerializeField]
	UILabel _enchantCountLabel;

	[SerializeField]
	List<UILabel> _statusLabelList;

	/// <summary>
	/// The item last passed to SetData, exposed through Item; it may be null.
	/// </summary>
	Item _item;

	[SerializeField] UITexture _heroPortraitTexture;
	[SerializeField] UILabel   _heroLevelLabel;

	public Item Item {
		get {
			return _item;
		}
	}

	public void SetData(Item item) {
		_item = item;
		if(_item != null) {
            NGUITools.SetActive(_equipmentItem, true);
            _itemNameLabel.text = _item.FixedData.Name;
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", _item.FixedData.ItemIconName, false);
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(_item.LiquidData.Rank);
			// The enchant count label shows only from +1 upward.
			if (_item.LiquidData.EnchantCount != 0) {
				NGUITools.SetActive(_enchantCountLabel.gameObject, true);
				_enchantCountLabel.text = string.Format("(+{0})", _item.LiquidData.EnchantCount);
			} else {
				NGUITools.SetActive(_enchantCountLabel.gameObject, false);
			}
			UnitStatus status = _item.Status;
			// All stat labels are hidden first, then nonzero stats fill them without gaps in the
			// order HP, ATK, DEF, DEX. Example: HP 0, ATK 12, DEF -3 and DEX 0 give ATK+12 in the
			// first label and DEF-3 in the second.
			for (int i = 0; i < _statusLabelList.Count; i++) {
				NGUITools.SetActive(_statusLabelList[i].gameObject, false);
			}
			int index = 0;
			if (status.HP != 0) {
				NGUITools.SetActive(_statusLabelList[index].gameObject, true);
				// Positive values get an explicit plus, while negative ones already carry their
				// minus sign.
				if (status.HP > 0) {
					_statusLabelList[index].text = string.Format("HP+{0}", status.HP);
				} else {
					_statusLabelList[index].text = string.Format("HP{0}", status.HP);
				}
				index++;
			}
			if (status.ATK != 0) {
				NGUITools.SetActive(_statusLabelList[index].gameObject, true);
				if (status.ATK > 0) {
					_statusLabelList[index].text = string.Format("ATK+{0}", status.ATK);
				} else {
					_statusLabelList[index].text = string.Format("ATK{0}", status.ATK);
				}
				index++;
			}
			if (status.DEF != 0) {
				NGUITools.SetActive(_statusLabelList[index].gameObject, true);
				if (status.DEF > 0) {
					_statusLabelList[index].text = string.Format("DEF+{0}", status.DEF);
				} else {
					_statusLabelList[index].text = string.Format("DEF{0}", status.DEF);
				}
				index++;
			}
			if (status.DEX != 0) {
				NGUITools.SetActive(_statusLabelList[index].gameObject, true);
				if (status.DEX > 0) {
					_statusLabelList[index].text = string.Format("DEX+{0}", status.DEX);
				} else {
					_statusLabelList[index].text = string.Format("DEX{0}", status.DEX);
				}
				index++;
			}

            // The portrait shows only for equipped items, and the hero is looked up by the serial
            // stored on the item.
            NGUITools.SetActive( _heroPortraitTexture.gameObject, item.LiquidData.IsEquip );
            if( item.LiquidData.IsEquip )
            {
                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero( item.LiquidData.EquipHeroSrl );
                _heroPortraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", hero.FixedData.MiniPortraitFile, false);
                _heroLevelLabel.text = hero.LiquidData.Level.ToString();
            }
        } else {
			NGUITools.SetActive(_equipmentItem, false);
		}
	}
}
