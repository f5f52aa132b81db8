/*
 * Drives one tile of the equipment production list for an item id from the "item" table. SetData
 * stores the id, and ApplyData, which can be rerun on its own to refresh, reads the stats, derives
 * a rank value and price, and checks the price against the lord's resources. ApplyData then fills
 * the status labels and checks the building level. ErrorCode and RequireCost hold the outcome of
 * the last ApplyData for callers to read. ClickInfoBtn builds a temporary item from the same table
 * rows and opens the item info popup with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProduceEquipItem : MonoBehaviour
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
	private UILabel _makeTimeLabel;
	[SerializeField]
	private UISprite _costTypeSprite;
	[SerializeField]
	private UILabel _costLabel;
	[SerializeField]
	private GameObject _disable;
	[SerializeField]
	private UILabel _disableLabel;
	/// <summary>
	/// -1 means no item; ApplyData then hides the whole tile.
	/// </summary>
	private int			_itemId = -1;
	/// <summary>
	/// SUCCESS, a NOT_ENOUGH code for the price's resource, or ITEM_STRUCTURE_LEVEL_TOO_LOW, which
	/// SetDisableState writes last and so overrides the resource result.
	/// </summary>
	private Constant.ErrorCode _errorCode;
	/// <summary>
	/// Written only on a food, gold or mana stone shortfall; other outcomes keep the value from an
	/// earlier call, so it is meaningful only alongside those error codes.
	/// </summary>
	private int _requireCost;

	public int ItemID
	{
		get { return _itemId; }
	}

	public Constant.ErrorCode ErrorCode
	{
		get { return _errorCode; }
	}

	public int RequireCost
	{
		get { return _requireCost; }
	}

	public void SetData(int id)
	{
		_itemId = id;
		ApplyData();
	}

	public void ApplyData()
	{
		if (_itemId != -1)
		{
			NGUITools.SetActive(gameObject, true);
			// Every status label is hidden first so that SetStatus shows only those for nonzero
			// stats.
			for (var i = 0; i < _statusLabelList.Count; i++)
			{
				NGUITools.SetActive(_statusLabelList[i].gameObject, false);
			}

			var itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
			var hp = itemData.GetIntValue(_itemId, "HP");
			var atk = itemData.GetIntValue(_itemId, "ATK");
			var dex = itemData.GetIntValue(_itemId, "DEX");
			var def = itemData.GetIntValue(_itemId, "DEF");
			var moveSpeed = itemData.GetIntValue(_itemId, "MOVE_SPEED");
			var attackRange = itemData.GetIntValue(_itemId, "AT_RANGE");
			// Resistances are stored around a middle value; subtracting it makes them signed, so a
			// stored value equal to the middle value counts as 0.
			var resistance_Middle_Value = Util.GetResMiddleValue();
			var resistance_Impact = itemData.GetIntValue(_itemId, "RES_IMPACT") - resistance_Middle_Value;
			var resistance_Holy = itemData.GetIntValue(_itemId, "RES_HOLY") - resistance_Middle_Value;
			var resistance_Fire = itemData.GetIntValue(_itemId, "RES_FIRE") - resistance_Middle_Value;
			var resistance_Ice = itemData.GetIntValue(_itemId, "RES_ICE") - resistance_Middle_Value;
			var resistance_Lightning = itemData.GetIntValue(_itemId, "RES_LIGHTNING") - resistance_Middle_Value;
			var makeTime = itemData.GetIntValue(_itemId, "MAKE_TIME");
			var structLevel = itemData.GetIntValue(_itemId, "STRUCTURE_LEVEL_REQUIRED");
			var iconName = itemData.GetStringValue(_itemId, "ICON");
			var resourceType = (Constant.RESOURCE_TYPE)itemData.GetIntValue(_itemId, "PRICE_TYPE");
			var rank = Util.GetItemDataRank(_itemId);
			// This rank value built from all eleven stats is what the price at the next step is
			// derived from.
			var totalRankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue(hp, atk, def, dex, moveSpeed, attackRange, resistance_Impact, resistance_Holy, resistance_Fire, resistance_Ice, resistance_Lightning);
			_nameLabel.stringId = itemData.GetIntValue(_itemId, "NAME_ID");
			_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(rank);
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName);
			_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourceType);
			_makeTimeLabel.text = string.Empty;
			var itemPrice = Constants.CalculateItemPrice(totalRankValue, resourceType);
			// A resource type not listed below leaves _errorCode and the cost color as the
			// previous call left them.
			switch (resourceType)
			{
			case Constant.RESOURCE_TYPE.RT_FOOD:
				// Affordability reads LordManager, while the shortfall below subtracts
				// UserInfo.Food.
				if (itemPrice <= ClassSingleton<LordManager>.Instance.Food)
				{
					_costLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_costLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_FOOD;
					// For a price of 500 with 320 food, RequireCost becomes 180.
					_requireCost = itemPrice - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
				}
				break;
			case Constant.RESOURCE_TYPE.RT_GOLD:
				if (itemPrice <= ClassSingleton<LordManager>.Instance.Gold)
				{
					_costLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_costLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
					_requireCost = itemPrice - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.Gold;
				}
				break;
			case Constant.RESOURCE_TYPE.RT_MANASTONE:
				if (itemPrice <= ClassSingleton<LordManager>.Instance.ManaStone)
				{
					_costLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_costLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
					_requireCost = itemPrice - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.ManaStone;
				}
				break;
			case Constant.RESOURCE_TYPE.RT_FIGHT_MONEY:
				if (itemPrice <= ClassSingleton<LordManager>.Instance.FightMoney)
				{
					_costLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_costLabel.color = Constants.NEGATIVE_COLOR;
					// This branch sets no RequireCost.
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_FIGHT_MONEY;
				}
				break;
			}
			_costLabel.text = Constants.ConvertCommaNnumber(itemPrice);
			var time = new TimeClass();
			time.SetTime(makeTime);
			_makeTimeLabel.text = time.GetTime();
			SetStatus(hp, atk, def, dex);
			// Runs after the resource check so that a too-low building level replaces the resource
			// error code.
			SetDisableState(resourceType, itemPrice, structLevel);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void ClickInfoBtn()
	{
		var itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
		var itemType = (Constant.ITEM_TYPE)itemData.GetIntValue(_itemId, "ITEM_TYPE");
		var hp = itemData.GetIntValue(_itemId, "HP");
		var atk = itemData.GetIntValue(_itemId, "ATK");
		var dex = itemData.GetIntValue(_itemId, "DEX");
		var def = itemData.GetIntValue(_itemId, "DEF");
		var moveSpeed = itemData.GetIntValue(_itemId, "MOVE_SPEED");
		var attackRange = itemData.GetIntValue(_itemId, "AT_RANGE");
		// Here the resistances are offset by a literal 100, while ApplyData uses
		// Util.GetResMiddleValue().
		var resistance_Impact = itemData.GetIntValue(_itemId, "RES_IMPACT") - 100;
		var resistance_Holy = itemData.GetIntValue(_itemId, "RES_HOLY") - 100;
		var resistance_Fire = itemData.GetIntValue(_itemId, "RES_FIRE") - 100;
		var resistance_Ice = itemData.GetIntValue(_itemId, "RES_ICE") - 100;
		var resistance_Lightning = itemData.GetIntValue(_itemId, "RES_LIGHTNING") - 100;
		var itemRank = ClassSingleton<RankManager>.Instance.GetItemRank(itemType, hp, atk, def, dex, moveSpeed, attackRange,
			resistance_Impact, resistance_Holy, resistance_Fire, resistance_Ice, resistance_Lightning);
		// Builds an item the player does not own: serial -1, count 1, no reinforcement and only
		// four stats filled, then converts it with ImportServerData for the popup.
		CInventoryItem item = new CInventoryItem();
		item.ID = _itemId;
		item.Srl = -1;
		item.Count = 1;
		item.btGrade = (byte)itemRank;
		item.nReinforceCount = 0;
		item.nrgStat[(int)STAT_ARG.SA_HP] = (short)hp;
		item.nrgStat[(int)STAT_ARG.SA_ATK] = (short)atk;
		item.nrgStat[(int)STAT_ARG.SA_DEF] = (short)def;
		item.nrgStat[(int)STAT_ARG.SA_DEX] = (short)dex;
		var itemData1 = new Item();
		itemData1.ImportServerData(item);
		var param = new ItemInfoPopupWindowParam();
		param.Item = itemData1;
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, param);
	}

	/// <summary>
	/// Fills labels in the order HP, ATK, DEF, DEX, skipping zeros so shown labels pack from index
	/// 0; hp 0, atk 15, def -3, dex 0 gives "ATK+15" then "DEF-3". The list needs as many labels as
	/// there are nonzero stats.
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

	/// <summary>
	/// The overlay is cleared first so a reused tile drops its old state; it appears when the
	/// building is below the required level, e.g. required 5 with current 3.
	/// </summary>
	private void SetDisableState(Constant.RESOURCE_TYPE costType, int cost, int buildingLevel)
	{
		NGUITools.SetActive(_disable, false);
		_disableLabel.text = string.Empty;
		var currentBuildingLevel = ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingLevel;
		if (currentBuildingLevel < buildingLevel)
		{
			NGUITools.SetActive(_disable, true);
			_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_STRUCT_LEVEL), buildingLevel);
			_errorCode = Constant.ErrorCode.ITEM_STRUCTURE_LEVEL_TOO_LOW;
		}
	}

}
