/*
 * Fills an item information popup with the details of either an equipment item or a consumable,
 * using one serialized sub-container per kind of item. ItemInfoPopupWindow.Open first hides every
 * sub-container. A non-null Item then goes to the main info block and the equipment container;
 * otherwise the ConsumeItem goes to the main info block and to the siege weapon, scroll or potion
 * container chosen by its item type. Each container reads its numbers from CSV tables served by
 * CSVDataManager and writes them into NGUI labels and sprites. The window also keeps the equipment
 * item so UpdateCubicSlot can redraw its cubic buttons later, and it keeps ClickCloseBtn
 * registered as the back-button handler until it closes.
 */
using System;
using System.Collections.Generic;
using Constant;
using UnityEngine;

[Serializable]
internal class EquipItemInfoSubContainer
{
	[SerializeField]
	private GameObject _equipItemInfoSubContainer;

	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private List<UISprite> _statusSpriteList;

	[SerializeField]
	private List<UILabel> _statusLabelList;

	[SerializeField]
	private List<UILabel> _statusValueLabelList;

	[SerializeField]
	private UISprite _costTypeSprite;

	[SerializeField]
	private UILabel _costLabel;

	[SerializeField]
	private UILabel _makeTimeLabel;

	[SerializeField]
	private UILabel _profileLabel;

	[SerializeField]
	private List<UIButton> _cubicButtonList;

	/// <summary>
	/// Activates the container and fills every field. Stats and price come from different sources:
	/// the shown stats use item.Status plus cubic bonuses, while the price uses the item's base
	/// values from the "item" CSV table.
	/// </summary>
	public void SetData(Item item)
	{
		NGUITools.SetActive(_equipItemInfoSubContainer, true);
		// An enchant count of zero or less shows the bare name; a count of 3 gives "Name +3".
		if (item.LiquidData.EnchantCount <= 0)
		{
			_nameLabel.text = $"{item.FixedData.Name}";
		}
		else
		{
			_nameLabel.text = $"{item.FixedData.Name} +{item.LiquidData.EnchantCount}";
		}
		// The cubic bonuses are added to the value returned by Clone rather than to item.Status
		// itself.
		UnitStatus unitStatus = item.Status.Clone();
		int slotIndex = 0;
		UnitStatus cubicStatus = GetCubicStatus(item);
		unitStatus.HP += cubicStatus.HP;
		unitStatus.ATK += cubicStatus.ATK;
		unitStatus.DEF += cubicStatus.DEF;
		unitStatus.DEX += cubicStatus.DEX;
		// Hides every status slot first, so slots filled for a previously shown item do not stay
		// visible when this item has fewer non-zero stats.
		for (int i = 0; i < _statusSpriteList.Count; i++)
		{
			NGUITools.SetActive(_statusSpriteList[i].gameObject, false);
		}
		// Only non-zero stats take a slot, packed in HP, ATK, DEF, DEX order. Example: HP 0, ATK
		// 50, DEF 0, DEX -3 fills slot 0 with ATK "+50" in the positive colour and slot 1 with DEX
		// in the negative colour, with no plus sign added.
		if (unitStatus.HP != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_HP);
			_statusLabelList[slotIndex].text = "HP";
			if (unitStatus.HP < 0)
			{
				_statusValueLabelList[slotIndex].color = Constants.NEGATIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"{Constants.ConvertCommaNnumber(unitStatus.HP)}";
			}
			else
			{
				_statusValueLabelList[slotIndex].color = Constants.POSITIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"+{Constants.ConvertCommaNnumber(unitStatus.HP)}";
			}
			slotIndex++;
		}
		if (unitStatus.ATK != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_ATK);
			_statusLabelList[slotIndex].text = "ATK";
			if (unitStatus.ATK < 0)
			{
				_statusValueLabelList[slotIndex].color = Constants.NEGATIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"{Constants.ConvertCommaNnumber(unitStatus.ATK)}";
			}
			else
			{
				_statusValueLabelList[slotIndex].color = Constants.POSITIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"+{Constants.ConvertCommaNnumber(unitStatus.ATK)}";
			}
			slotIndex++;
		}
		if (unitStatus.DEF != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEF);
			_statusLabelList[slotIndex].text = "DEF";
			if (unitStatus.DEF < 0)
			{
				_statusValueLabelList[slotIndex].color = Constants.NEGATIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"{Constants.ConvertCommaNnumber(unitStatus.DEF)}";
			}
			else
			{
				_statusValueLabelList[slotIndex].color = Constants.POSITIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"+{Constants.ConvertCommaNnumber(unitStatus.DEF)}";
			}
			slotIndex++;
		}
		if (unitStatus.DEX != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEX);
			_statusLabelList[slotIndex].text = "DEX";
			if (unitStatus.DEX < 0)
			{
				_statusValueLabelList[slotIndex].color = Constants.NEGATIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"{Constants.ConvertCommaNnumber(unitStatus.DEX)}";
			}
			else
			{
				_statusValueLabelList[slotIndex].color = Constants.POSITIVE_COLOR;
				_statusValueLabelList[slotIndex].text = $"+{Constants.ConvertCommaNnumber(unitStatus.DEX)}";
			}
			slotIndex++;
		}
		_profileLabel.text = item.FixedData.Profile;
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("item");
		int makeTime = data.GetIntValue(item.FixedData.ID, "MAKE_TIME");
		// A make time of zero or less shows "-" instead of a formatted duration.
		if (makeTime <= 0)
		{
			_makeTimeLabel.text = $"-";
		}
		else
		{
			TimeClass timeClass = new TimeClass();
			timeClass.SetTime(makeTime);
			_makeTimeLabel.text = timeClass.GetTime();
		}
		// The PRICE_TYPE column is cast to RESOURCE_TYPE; its enum name is used as the cost icon's
		// sprite name and as the currency for the price calculation.
		RESOURCE_TYPE priceType = (RESOURCE_TYPE)data.GetIntValue(item.FixedData.ID, "PRICE_TYPE");
		_costTypeSprite.spriteName = Constants.EnumToString<RESOURCE_TYPE>(priceType);
		int hp = data.GetIntValue(item.FixedData.ID, "HP");
		int atk = data.GetIntValue(item.FixedData.ID, "ATK");
		int dex = data.GetIntValue(item.FixedData.ID, "DEX");
		int def = data.GetIntValue(item.FixedData.ID, "DEF");
		int moveSpeed = data.GetIntValue(item.FixedData.ID, "MOVE_SPEED");
		int attackRange = data.GetIntValue(item.FixedData.ID, "AT_RANGE");
		// Each resistance is taken relative to the shared middle value, so a resistance equal to
		// it counts as zero in the rank. If the middle value were 50, a RES_FIRE of 60 would pass
		// 10.
		int resMiddleValue = Util.GetResMiddleValue();
		int resImpact = data.GetIntValue(item.FixedData.ID, "RES_IMPACT") - resMiddleValue;
		int resHoly = data.GetIntValue(item.FixedData.ID, "RES_HOLY") - resMiddleValue;
		int resFire = data.GetIntValue(item.FixedData.ID, "RES_FIRE") - resMiddleValue;
		int resIce = data.GetIntValue(item.FixedData.ID, "RES_ICE") - resMiddleValue;
		int resLightning = data.GetIntValue(item.FixedData.ID, "RES_LIGHTNING") - resMiddleValue;
		// The rank value comes only from the CSV base columns, so enchant level and cubic bonuses
		// do not change the displayed price.
		int rankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue(hp, atk, def, dex, moveSpeed, attackRange, resImpact, resHoly, resFire, resIce, resLightning);
		int price = Constants.CalculateItemPrice(rankValue, priceType);
		_costLabel.text = Constants.ConvertCommaNnumber(price);
		// Same slot refresh as SetCubicSlot: hide every button, then show the first CubicCount
		// buttons. Buttons without an OpenCubicListButton are shown but receive no data.
		for (int j = 0; j < _cubicButtonList.Count; j++)
		{
			NGUITools.SetActive(_cubicButtonList[j].gameObject, false);
		}
		for (int k = 0; k < item.LiquidData.CubicCount; k++)
		{
			NGUITools.SetActive(_cubicButtonList[k].gameObject, true);
			if (_cubicButtonList[k].GetComponent<OpenCubicListButton>() != null)
			{
				_cubicButtonList[k].GetComponent<OpenCubicListButton>().SetData(item, k);
			}
		}
	}

	/// <summary>
	/// Sums the status bonuses of the cubics equipped on the item, looked up by serial. Serials
	/// that CubicItemManager does not resolve are skipped.
	/// </summary>
	private UnitStatus GetCubicStatus(Item item)
	{
		UnitStatus result = new UnitStatus();
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("cubic_reinforcement");
		int reinforceValue = 0;
		foreach (long cubicSrl in item.GetEquippedCubicSrl)
		{
			CubicItem cubicItem = ClassSingleton<CubicItemManager>.Instance.GetItem(cubicSrl);
			if (cubicItem == null)
			{
				continue;
			}
			// Of the reinforcement rows grouped under this cubic's ID, only the first is read,
			// because of the break. Its column 4 is used only when it parses as an integer.
			Dictionary<int, List<string>> reinforcementRows = data.GetRowWithGroup("CUBIC_ID", cubicItem.FixedData.ID);
			foreach (KeyValuePair<int, List<string>> row in reinforcementRows)
			{
				if (int.TryParse(row.Value[4], out var _))
				{
					reinforceValue = Convert.ToInt32(row.Value[4]);
				}
				break;
			}
			// Only effect ID 1 adds status. EffectParam 0 to 3 selects HP, ATK, DEF or DEX, and
			// any other param adds nothing. A cubic with param 1 and a value of 20 adds 20 ATK.
			if (cubicItem.FixedData.EffectID == 1)
			{
				switch (cubicItem.FixedData.EffectParam)
				{
				case 0:
					result.HP += reinforceValue;
					break;
				case 1:
					result.ATK += reinforceValue;
					break;
				case 2:
					result.DEF += reinforceValue;
					break;
				case 3:
					result.DEX += reinforceValue;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Redraws only the cubic buttons, leaving names, stats and price as they are.
	/// ItemInfoPopupWindow.UpdateCubicSlot calls it with the stored item.
	/// </summary>
	public void SetCubicSlot(Item item)
	{
		for (int i = 0; i < _cubicButtonList.Count; i++)
		{
			NGUITools.SetActive(_cubicButtonList[i].gameObject, false);
		}
		for (int j = 0; j < item.LiquidData.CubicCount; j++)
		{
			NGUITools.SetActive(_cubicButtonList[j].gameObject, true);
			if (_cubicButtonList[j].GetComponent<OpenCubicListButton>() != null)
			{
				_cubicButtonList[j].GetComponent<OpenCubicListButton>().SetData(item, j);
			}
		}
	}

	/// <summary>
	/// Hides the container; it does not reset any of its labels.
	/// </summary>
	public void Close()
	{
		NGUITools.SetActive(_equipItemInfoSubContainer, false);
	}

	/// <summary>
	/// Returns null when the serial does not resolve to a cubic. Otherwise it returns the icon
	/// texture loaded from ArtAsset/UI/ItemIcon under the cubic's icon name.
	/// </summary>
	private Texture GetCubicTexture(long CublicSrl)
	{
		Texture result = null;
		CubicItem item = ClassSingleton<CubicItemManager>.Instance.GetItem(CublicSrl);
		if (item == null)
		{
			return result;
		}
		Texture asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/ItemIcon", item.FixedData.CubicIconName, false);
		return asset;
	}
}
[Serializable]
internal class SiegeWeaponInfoSubContainer
{
	[SerializeField]
	private GameObject _siegeWeaponInfoSubContainer;

	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private List<UILabel> _statusValueLabelList;

	[SerializeField]
	private UILabel _firstAttackBuildingLabel;

	[SerializeField]
	private UILabel _attackRangeLabel;

	[SerializeField]
	private UILabel _attackTypeLabel;

	[SerializeField]
	private UILabel _moveSpeedLabel;

	[SerializeField]
	private UISprite _costTypeSprite;

	[SerializeField]
	private UILabel _costLabel;

	[SerializeField]
	private UILabel _makeTimeLabel;

	[SerializeField]
	private UILabel _profileLabel;

	public void SetData(ConsumeItem item)
	{
		NGUITools.SetActive(_siegeWeaponInfoSubContainer, true);
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
		CSVData siegeData = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
		// The develop level for this item ID, from DevelopManager's table, drives both the "+N"
		// name suffix and the price scaling below.
		int developLevel = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[item.FixedData.ID];
		if (developLevel <= 0)
		{
			_nameLabel.text = $"{item.FixedData.Name}";
		}
		else
		{
			_nameLabel.text = $"{item.FixedData.Name} +{developLevel}";
		}
		UnitStatus status = item.Status;
		_statusValueLabelList[0].text = Constants.ConvertCommaNnumber(status.HP);
		_statusValueLabelList[1].text = Constants.ConvertCommaNnumber(status.ATK);
		_statusValueLabelList[2].text = Constants.ConvertCommaNnumber(status.DEF);
		_statusValueLabelList[3].text = Constants.ConvertCommaNnumber(status.DEX);
		int siegeAI = data.GetIntValue(item.FixedData.ID, "SIEGE_AI");
		// The SIEGE_AI column of consume_item selects a row in the AI_siege table. That row's
		// STRING_ID is given to the label as a string ID rather than as text.
		_firstAttackBuildingLabel.stringId = siegeData.GetIntValue(siegeAI, "STRING_ID");
		_attackRangeLabel.text = data.GetStringValue(item.FixedData.ID, "AT_RANGE");
		// IS_SPLASH picks between the wide-area and single-target service texts.
		if (data.GetBoolValue(item.FixedData.ID, "IS_SPLASH"))
		{
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA, null);
		}
		else
		{
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET, null);
		}
		_moveSpeedLabel.text = data.GetStringValue(item.FixedData.ID, "MOVE_SPEED");
		// The make time is always formatted; unlike the equipment container, zero does not become
		// "-".
		int makeTime = data.GetIntValue(item.FixedData.ID, "MAKE_TIME");
		TimeClass timeClass = new TimeClass();
		timeClass.SetTime(makeTime);
		_makeTimeLabel.text = timeClass.GetTime();
		_profileLabel.text = item.FixedData.Profile;
		RESOURCE_TYPE priceType = (RESOURCE_TYPE)data.GetIntValue(item.FixedData.ID, "PRICE_TYPE");
		_costTypeSprite.spriteName = Constants.EnumToString<RESOURCE_TYPE>(priceType);
		int price = data.GetIntValue(item.FixedData.ID, "PRICE");
		// For any non-zero develop level, the percent replaces the base price rather than adding
		// to it. A base price of 1000 with a percent of 120 gives 1000 × 1.2 = 1200. The product
		// is computed in decimal and truncated toward zero by the int cast.
		if (developLevel != 0)
		{
			CSVData researchData = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
			float costRisePercent = researchData.GetFloatValue(developLevel, "CONSUMEITEM_COST_RISE_PERCENT");
			price = (int)((decimal)price * (decimal)(costRisePercent * 0.01f));
		}
		_costLabel.text = Constants.ConvertCommaNnumber(price);
	}

	public void Close()
	{
		NGUITools.SetActive(_siegeWeaponInfoSubContainer, false);
	}
}
[Serializable]
internal class ScrollInfoSubContainer
{
	[SerializeField]
	private GameObject _scrollInfoSubContainer;

	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private List<UISprite> _statusSpriteList;

	[SerializeField]
	private List<UILabel> _statusLabelList;

	[SerializeField]
	private List<UILabel> _statusValueLabelList;

	[SerializeField]
	private UISprite _costTypeSprite;

	[SerializeField]
	private UILabel _costLabel;

	[SerializeField]
	private UILabel _makeTimeLabel;

	[SerializeField]
	private UILabel _profileLabel;

	public void SetData(ConsumeItem item)
	{
		NGUITools.SetActive(_scrollInfoSubContainer, true);
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
		int developLevel = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[item.FixedData.ID];
		if (developLevel <= 0)
		{
			_nameLabel.text = $"{item.FixedData.Name}";
		}
		else
		{
			_nameLabel.text = $"{item.FixedData.Name} +{developLevel}";
		}
		UnitStatus status = item.Status;
		int slotIndex = 0;
		// Hides all slots before packing, so slots from an earlier scroll do not remain visible.
		for (int i = 0; i < _statusSpriteList.Count; i++)
		{
			NGUITools.SetActive(_statusSpriteList[i].gameObject, false);
		}
		if (status.HP != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_HP);
			_statusLabelList[slotIndex].text = "HP";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.HP);
			slotIndex++;
		}
		if (status.ATK != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_ATK);
			_statusLabelList[slotIndex].text = "ATK";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.ATK);
			slotIndex++;
		}
		if (status.DEF != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEF);
			_statusLabelList[slotIndex].text = "DEF";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.DEF);
			slotIndex++;
		}
		if (status.DEX != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEX);
			_statusLabelList[slotIndex].text = "DEX";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.DEX);
			slotIndex++;
		}
		int makeTime = data.GetIntValue(item.FixedData.ID, "MAKE_TIME");
		TimeClass timeClass = new TimeClass();
		timeClass.SetTime(makeTime);
		_makeTimeLabel.text = timeClass.GetTime();
		_profileLabel.text = item.FixedData.Profile;
		RESOURCE_TYPE priceType = (RESOURCE_TYPE)data.GetIntValue(item.FixedData.ID, "PRICE_TYPE");
		_costTypeSprite.spriteName = Constants.EnumToString<RESOURCE_TYPE>(priceType);
		int price = data.GetIntValue(item.FixedData.ID, "PRICE");
		// Same scaling as the siege weapon price: any non-zero develop level replaces the base
		// price with the given percent of it.
		if (developLevel != 0)
		{
			CSVData researchData = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
			float costRisePercent = researchData.GetFloatValue(developLevel, "CONSUMEITEM_COST_RISE_PERCENT");
			price = (int)((decimal)price * (decimal)(costRisePercent * 0.01f));
		}
		_costLabel.text = Constants.ConvertCommaNnumber(price);
	}

	public void Close()
	{
		NGUITools.SetActive(_scrollInfoSubContainer, false);
	}
}
[Serializable]
internal class PotionInfoSubContainer
{
	[SerializeField]
	private GameObject _potionInfoSubContainer;

	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private List<UISprite> _statusSpriteList;

	[SerializeField]
	private List<UILabel> _statusLabelList;

	[SerializeField]
	private List<UILabel> _statusValueLabelList;

	[SerializeField]
	private UISprite _costTypeSprite;

	[SerializeField]
	private UILabel _costLabel;

	[SerializeField]
	private UILabel _makeTimeLabel;

	[SerializeField]
	private UILabel _profileLabel;

	public void SetData(ConsumeItem item)
	{
		NGUITools.SetActive(_potionInfoSubContainer, true);
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
		int developLevel = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[item.FixedData.ID];
		if (developLevel <= 0)
		{
			_nameLabel.text = $"{item.FixedData.Name}";
		}
		else
		{
			_nameLabel.text = $"{item.FixedData.Name} +{developLevel}";
		}
		UnitStatus status = item.Status;
		int slotIndex = 0;
		for (int i = 0; i < _statusSpriteList.Count; i++)
		{
			NGUITools.SetActive(_statusSpriteList[i].gameObject, false);
		}
		if (status.HP != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_HP);
			_statusLabelList[slotIndex].text = "HP";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.HP);
			slotIndex++;
		}
		if (status.ATK != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_ATK);
			_statusLabelList[slotIndex].text = "ATK";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.ATK);
			slotIndex++;
		}
		if (status.DEF != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEF);
			_statusLabelList[slotIndex].text = "DEF";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.DEF);
			slotIndex++;
		}
		if (status.DEX != 0)
		{
			NGUITools.SetActive(_statusSpriteList[slotIndex].gameObject, true);
			_statusSpriteList[slotIndex].spriteName = Constants.EnumToString<STAT_ARG>(STAT_ARG.SA_DEX);
			_statusLabelList[slotIndex].text = "DEX";
			_statusValueLabelList[slotIndex].text = Constants.ConvertCommaNnumber(status.DEX);
			slotIndex++;
		}
		int makeTime = data.GetIntValue(item.FixedData.ID, "MAKE_TIME");
		TimeClass timeClass = new TimeClass();
		timeClass.SetTime(makeTime);
		_makeTimeLabel.text = timeClass.GetTime();
		_profileLabel.text = item.FixedData.Profile;
		RESOURCE_TYPE priceType = (RESOURCE_TYPE)data.GetIntValue(item.FixedData.ID, "PRICE_TYPE");
		_costTypeSprite.spriteName = Constants.EnumToString<RESOURCE_TYPE>(priceType);
		int price = data.GetIntValue(item.FixedData.ID, "PRICE");
		// Unlike the scroll and siege weapon containers, the price is scaled only for a positive
		// develop level; a negative level leaves the base price unchanged.
		if (0 < developLevel)
		{
			CSVData researchData = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
			float costRisePercent = researchData.GetFloatValue(developLevel, "CONSUMEITEM_COST_RISE_PERCENT");
			price = (int)((decimal)price * (decimal)(costRisePercent * 0.01f));
		}
		_costLabel.text = Constants.ConvertCommaNnumber(price);
	}

	public void Close()
	{
		NGUITools.SetActive(_potionInfoSubContainer, false);
	}
}
/// <summary>
/// Popup that routes an item to the matching sub-container and closes through its close button or
/// the back button.
/// </summary>
public class ItemInfoPopupWindow : PopupUIWindowBase
{
	[SerializeField]
	private MainInfo _mainInfo;

	[SerializeField]
	private EquipItemInfoSubContainer _equipItemInfoSubContainer;

	[SerializeField]
	private SiegeWeaponInfoSubContainer _siegeWeaponInfoSubContainer;

	[SerializeField]
	private ScrollInfoSubContainer _scrollInfoSubContainer;

	[SerializeField]
	private PotionInfoSubContainer _potionInfoSubContainer;

	/// <summary>
	/// Assigned only when an equipment item is opened; opening a consumable leaves any earlier
	/// value in place.
	/// </summary>
	private Item _item;

	public override void Open(UIParam param)
	{
		// param must be an ItemInfoPopupWindowParam; any other type makes the "as" cast yield
		// null, and the Item access below throws.
		ItemInfoPopupWindowParam popupParam = param as ItemInfoPopupWindowParam;
		// Hiding all four containers first ensures that only the one chosen below is visible.
		_equipItemInfoSubContainer.Close();
		_siegeWeaponInfoSubContainer.Close();
		_scrollInfoSubContainer.Close();
		_potionInfoSubContainer.Close();
		if (popupParam.Item != null)
		{
			_item = popupParam.Item;
			_mainInfo.SetData(popupParam.Item);
			_equipItemInfoSubContainer.SetData(popupParam.Item);
		}
		else
		{
			_mainInfo.SetData(popupParam.ConsumeItem);
			// Item types other than these three fill only the main info block and leave every
			// sub-container hidden.
			switch (popupParam.ConsumeItem.FixedData.ItemType)
			{
			case ITEM_TYPE.IT_SIEGEWEAPON:
				_siegeWeaponInfoSubContainer.SetData(popupParam.ConsumeItem);
				break;
			case ITEM_TYPE.IT_SCROLL:
				_scrollInfoSubContainer.SetData(popupParam.ConsumeItem);
				break;
			case ITEM_TYPE.IT_POTION:
				_potionInfoSubContainer.SetData(popupParam.ConsumeItem);
				break;
			}
		}
		// Registered under this window's object name and removed again in ClickCloseBtn.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, base.gameObject.name);
	}

	public void UpdateCubicSlot()
	{
		_equipItemInfoSubContainer.SetCubicSlot(_item);
	}

	/// <summary>
	/// Intentionally empty; the back-handler cleanup happens in ClickCloseBtn instead.
	/// </summary>
	public override void Close()
	{
	}

	public void ClickCloseBtn()
	{
		// The back handler is removed before the window is closed, so it cannot fire for a popup
		// that has already closed.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}
}
