/*
 * Fills one item card in the equipment UI: name, icon, rank, enchant tag, up to four non-zero stat
 * lines, and an equip-state area whose content depends on three inspector flags. The same
 * component serves as the current-equipment card, a list entry, a material view and an enchant-mix
 * view. SetItem must run before ItemSrl or ClickInfoBtn, because both read the stored item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EquipItemSlot : MonoBehaviour 
{
	[SerializeField] private UILabel _itemNameLabel = null;
	[SerializeField] private UITexture _itemIconTexture = null;
	[SerializeField] private UISprite _rankSprite = null;
	[SerializeField] private UILabel _enchantCountLabel = null;
	[SerializeField] private UILabel _equipStateLabel = null;
	[SerializeField] private GameObject _equipHero = null;
	[SerializeField] private UITexture _portraitTexture = null;
	[SerializeField] private UILabel _levelLabel = null;
	[SerializeField] private List<UILabel> _statLabelList = null;
	[SerializeField] private bool _isMixEnchantInfo = false;
	[SerializeField] private bool _isCurrentEquip = false;
	[SerializeField] private bool _isMaterialItemInfo = false;
	
	public Int64 ItemSrl { get { return _item.FixedData.Srl; } }
	private Item _item = null;

	public void SetItem(Item item)
	{
		_item = item;
		_itemNameLabel.text = item.FixedData.Name;
		_itemIconTexture.mainTexture = AssetController.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName);
		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.LiquidData.Rank);
		if(item.LiquidData.EnchantCount != 0)
		{
			NGUITools.SetActive(_enchantCountLabel.gameObject, true);
			_enchantCountLabel.text = string.Format("(+{0})", item.LiquidData.EnchantCount); 
		}
		else
		{
			NGUITools.SetActive(_enchantCountLabel.gameObject, false);
		}
		
		// All stat labels start hidden, and each non-zero stat then takes the next label in a
		// fixed HP, ATK, DEF, DEX order. An item with only ATK and DEX uses labels 0 and 1, so the
		// list needs as many labels as the item has non-zero stats, up to four.
		for(int i=0; i<_statLabelList.Count; i++)
		{
			NGUITools.SetActive(_statLabelList[i].gameObject, false);
		}
		
		int statIndex = 0;
		if(item.Status.HP != 0)
		{
			NGUITools.SetActive(_statLabelList[statIndex].gameObject, true);
			// Positive values get an explicit plus and negatives already carry their minus, so 50
			// reads HP+50 and -5 reads HP-5.
			if(item.Status.HP > 0)
				_statLabelList[statIndex].text = "HP+"+item.Status.HP;
			else
				_statLabelList[statIndex].text = "HP"+item.Status.HP;
			statIndex++;
		}

		if(item.Status.ATK != 0)
		{
			NGUITools.SetActive(_statLabelList[statIndex].gameObject, true);
			if(item.Status.ATK > 0)
				_statLabelList[statIndex].text = "ATK+"+item.Status.ATK;
			else
				_statLabelList[statIndex].text = "ATK"+item.Status.ATK;
			statIndex++;
		}

		if(item.Status.DEF != 0)
		{
			NGUITools.SetActive(_statLabelList[statIndex].gameObject, true);
			if(item.Status.DEF > 0)
				_statLabelList[statIndex].text = "DEF+"+item.Status.DEF;
			else
				_statLabelList[statIndex].text = "DEF"+item.Status.DEF;
			statIndex++;
		}

		if(item.Status.DEX != 0)
		{
			NGUITools.SetActive(_statLabelList[statIndex].gameObject, true);
			if(item.Status.DEX > 0)
				_statLabelList[statIndex].text = "DEX+"+item.Status.DEX;
			else
				_statLabelList[statIndex].text = "DEX"+item.Status.DEX;
			statIndex++;
		}
		
		// The material view shows only the wearer's portrait and level, with no equip-state text.
		if(_isMaterialItemInfo == true)
		{
			if(item.LiquidData.IsEquip == true)
			{
				NGUITools.SetActive(_equipHero, true);
				// The wearer is looked up by Srl for its mini portrait and level.
				Hero equipHero = ClassSingleton<HeroManager>.Instance.GetHero(item.LiquidData.EquipHeroSrl);
				_portraitTexture.mainTexture = AssetController.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", equipHero.FixedData.MiniPortraitFile);
				_levelLabel.text = equipHero.LiquidData.Level.ToString();
			}
			else
			{
				NGUITools.SetActive(_equipHero, false);
			}
		}
		else if(_isMixEnchantInfo == false)
		{
			if(_isCurrentEquip == true)
			{
				NGUITools.SetActive(_equipHero, false);
				_equipStateLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.EQUIPING_STRING);
			}
			else
			{
				if(item.LiquidData.IsEquip == true)
				{
					NGUITools.SetActive(_equipHero, true);
					Hero equipHero = ClassSingleton<HeroManager>.Instance.GetHero(item.LiquidData.EquipHeroSrl);
					_portraitTexture.mainTexture = AssetController.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", equipHero.FixedData.MiniPortraitFile);
					_levelLabel.text = equipHero.LiquidData.Level.ToString();
					_equipStateLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.REPLACEMENT_STRING);
				}
				else
				{
					NGUITools.SetActive(_equipHero, false);
					_equipStateLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.EQUIP_STRING);
				}
			}
		}
	}

	/// <summary>
	/// Opens the item-info popup for the item last passed to SetItem.
	/// </summary>
	public void ClickInfoBtn()
	{
		ItemInfoPopupWindowParam param = new ItemInfoPopupWindowParam();
		param.Item = _item;
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, param);
	}
}
