/*
 * Shows one owned item in the sell list, or hides the tile when given null. SetData shows the
 * item's name, rank, icon, enchant count and nonzero stats, plus a sell price of 30% of the price
 * derived from the item's rank value. When the item is equipped, it also shows that hero's
 * portrait and level. ClickInfoBtn looks the item up again by the stored serial to open the info
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SellEquipItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private List<UILabel> _statusLabelList;
	[SerializeField]
	private UISprite _rankSprite;
	[SerializeField]
	private UILabel _enchantCountLabel;
	[SerializeField]
	private UISprite _costTypeSprite;
	[SerializeField]
	private UILabel _costLabel;
	[SerializeField]
	private GameObject _hero;
	[SerializeField]
	private UITexture _heroPortraitTexture;
	[SerializeField]
	private UILabel _heroLevelLabel;

	/// <summary>
	/// -1 until an item is set; SetData(null) hides the tile but keeps the last serial.
	/// </summary>
	private long _itemSrl = -1;

	public long ItemSrl
	{
		get { return _itemSrl; }
	}

	public void SetData(Item item)
	{
		if (null != item)
		{
			NGUITools.SetActive(gameObject, true);
			_itemSrl = item.FixedData.Srl;
			_nameLabel.text = item.FixedData.Name;
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.LiquidData.Rank);
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName);
			_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(item.FixedData.PriceType);
			if (0 != item.LiquidData.EnchantCount)
			{
				NGUITools.SetActive(_enchantCountLabel.gameObject, true);
				_enchantCountLabel.text = string.Format("+{0}", item.LiquidData.EnchantCount);
			}
			else
			{
				NGUITools.SetActive(_enchantCountLabel.gameObject, false);
			}
			for (var i = 0; i < _statusLabelList.Count; i++)
			{
				NGUITools.SetActive(_statusLabelList[i].gameObject, false);
			}
			// The sell price is floored, so a price of 1,005 sells for 301.
			var sellPrice = (int)System.Math.Floor(Constants.CalculateItemPrice(item.LiquidData.RankValue, item.FixedData.PriceType) * 0.3f);
			_costLabel.text = Constants.ConvertCommaNnumber(sellPrice);
			SetStatus(item.Status.HP, item.Status.ATK, item.Status.DEF, item.Status.DEX);
			NGUITools.SetActive(_hero, item.LiquidData.IsEquip);
			if (true == item.LiquidData.IsEquip)
			{
				// The hero is looked up by the equipping hero's serial to fill the portrait and
				// level.
				var heroData = ClassSingleton<HeroManager>.Instance.GetHero(item.LiquidData.EquipHeroSrl);
				_heroPortraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", heroData.FixedData.MiniPortraitFile);
				_heroLevelLabel.text = heroData.LiquidData.Level.ToString();
			}
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void ClickInfoBtn()
	{
		var param = new ItemInfoPopupWindowParam();
		// ItemManager is asked for the item by serial, so the popup reflects its current state.
		param.Item = ClassSingleton<ItemManager>.Instance.GetItem(_itemSrl);
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, param);
	}

	/// <summary>
	/// Packs nonzero stats into labels in the order HP, ATK, DEF, DEX; a negative value shows its
	/// own minus sign, e.g. "DEF-3".
	/// </summary>
	private void SetStatus(int hp, int atk, int def, int dex)
	{
		var labelIndex = 0;
		if (0 != hp)
		{
			NGUITools.SetActive(_statusLabelList[labelIndex].gameObject, true);
			if (0 < hp)
			{
				_statusLabelList[labelIndex].text = string.Format("HP+{0}", hp);
			}
			else
			{
				_statusLabelList[labelIndex].text = string.Format("HP{0}", hp);
			}
			labelIndex++;
		}
		if (0 != atk)
		{
			NGUITools.SetActive(_statusLabelList[labelIndex].gameObject, true);
			if (0 < atk)
			{
				_statusLabelList[labelIndex].text = string.Format("ATK+{0}", atk);
			}
			else
			{
				_statusLabelList[labelIndex].text = string.Format("ATK{0}", atk);
			}
			labelIndex++;
		}
		if (0 != def)
		{
			NGUITools.SetActive(_statusLabelList[labelIndex].gameObject, true);
			if (0 < def)
			{
				_statusLabelList[labelIndex].text = string.Format("DEF+{0}", def);
			}
			else
			{
				_statusLabelList[labelIndex].text = string.Format("DEF{0}", def);
			}
			labelIndex++;
		}
		if (0 != dex)
		{
			NGUITools.SetActive(_statusLabelList[labelIndex].gameObject, true);
			if (0 < dex)
			{
				_statusLabelList[labelIndex].text = string.Format("DEX+{0}", dex);
			}
			else
			{
				_statusLabelList[labelIndex].text = string.Format("DEX{0}", dex);
			}
			labelIndex++;
		}
	}

}
