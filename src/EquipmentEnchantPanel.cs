/*
 * Runs the two-slot enchant screen. The player fills a base slot and then a material slot. Once
 * both are filled, the panel shows the next enchant step, the gold cost and a success rate read
 * from the item_reinforce_success_percent table. _itemList holds the two slots and is handed to
 * the item picker so that placed items are left out there. ClickEnchantBtn either sends both
 * serials to the server or offers a resource purchase. Failures on the same base raise the shown
 * rate until that base is removed or the panel is reopened.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
internal class EquipmentEnchantPanel {
	[SerializeField]
	GameObject _equipmentEnchantPanel;

	[SerializeField]
	UILabel _goldLabel;

	[SerializeField]
	UIButton _enchantBtn;

	[SerializeField]
	UILabel _costGoldLabel;

	[SerializeField]
	GameObject _enchantChance;

	[SerializeField]
	UILabel _enchantChanceLabel;

	[SerializeField]
	UILabel _failBonusChance;

	[SerializeField]
	GameObject _sameMaterialBonusChance;

	[SerializeField]
	UILabel _enchantCountLabel;

	[SerializeField]
	List<EquipmentContainer> _equipmentContainerList;

	[SerializeField]
	EquipmentListSubWindow _equipmentListSubWindow;

	[SerializeField]
	GameObject _enchantStartInfo;

	/// <summary>
	/// Slot list indexed by MixEnchantPositionType, where an empty slot holds null; it exists only
	/// between Open and Close.
	/// </summary>
	List<Item> _itemList;

	/// <summary>
	/// Failed attempts counted on the base item whose serial is _failBaseSrl; each one adds 5
	/// percentage points to the shown rate.
	/// </summary>
	int _failCount;

	/// <summary>
	/// Serial of the base item that last failed, or -1 when there is none; removing that base asks
	/// for confirmation first.
	/// </summary>
	long _failBaseSrl = -1;

	/// <summary>
	/// Result of the last gold check, which ClickEnchantBtn reads to choose between sending the
	/// request and offering a purchase.
	/// </summary>
	Constant.ErrorCode _errorCode;

	/// <summary>
	/// Gold shortfall from the last failed check, passed on as the purchase amount; for example, a
	/// cost of 1,200 with 1,000 gold gives 200.
	/// </summary>
	int _requireCost;

	/// <summary>
	/// Resets the fail bonus, hides the picker and builds a fresh list. The two null entries must
	/// exist before ExceptItem indexes them, and because _failBaseSrl is already -1, both calls
	/// just clear the slots and their containers.
	/// </summary>
	public void Open() {
		_failBaseSrl = -1;
		_failCount = 0;
		NGUITools.SetActive(_equipmentEnchantPanel, true);
		NGUITools.SetActive(_failBonusChance.gameObject, false);
		_equipmentListSubWindow.ClickCloseBtn();
		_itemList = new List<Item>();
		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
		_itemList.Add(null);
		_itemList.Add(null);
		ExceptItem(MixEnchantPositionType.BASE);
		ExceptItem(MixEnchantPositionType.MATERIAL);
	}

	public void Close() {
		_itemList = null;
		NGUITools.SetActive(_equipmentEnchantPanel, false);
	}

	/// <summary>
	/// Returns the field itself, so callers see later slot changes; it is null after Close.
	/// </summary>
	public List<Item> GetItemList() {
		return _itemList;
	}

	/// <summary>
	/// Puts a clicked item in the first empty slot, ignoring items already in the list and doing
	/// nothing when both slots are full. Only the base slot is checked: rank CR_B or lower, or an
	/// enchant count of 5 or more, shows a message instead. The material slot takes any item.
	/// </summary>
	public void SetItem(Item item) {
		if (_itemList.Contains(item) == false) {
			if (_itemList[0] == null) {
				if (item.LiquidData.Rank <= Constant.COMMON_RANK.CR_B) {
					MessagePopupWindowParam param = new MessagePopupWindowParam();
					param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_REINFORCE_UNDER_C);
					LimitedSingleton<UIManager>.Instance.OpenPopupWindow (PopupUIWindow.MESSAGE, param);
					return;
				} else if (item.LiquidData.EnchantCount >= 5) {
					MessagePopupWindowParam param = new MessagePopupWindowParam();
					param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_REINFORCE);
					LimitedSingleton<UIManager>.Instance.OpenPopupWindow (PopupUIWindow.MESSAGE, param);
					return;
				} else {
					SetItem(MixEnchantPositionType.BASE, item);
				}
			} else if (_itemList[1] == null) {
				SetItem(MixEnchantPositionType.MATERIAL, item);
			}
		}
		return;
	}

	/// <summary>
	/// On SUCCESS, writes the base serial and then the material serial, and shows the loading popup
	/// only if the send returned true. On a shortage, it opens the purchase popup with this method
	/// as its OK callback, so confirming retries the enchant. Any other code does nothing.
	/// </summary>
	public void ClickEnchantBtn() {
		if (_errorCode == Constant.ErrorCode.SUCCESS) {
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ItemReinforce);
			packet.Encode8(_itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl);
			packet.Encode8 (_itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.Srl);

			if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet)) {
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup ();
			}
		} else if (_errorCode == Constant.ErrorCode.NOT_ENOUGH_FOOD || _errorCode == Constant.ErrorCode.NOT_ENOUGH_GOLD || _errorCode == Constant.ErrorCode.NOT_ENOUGH_MANA) {
			BuyResourceRaram param = new BuyResourceRaram();
			param.Amount = _requireCost;
			// Food, gold and mana map to resource types 1, 2 and 3.
			switch (_errorCode) {
			case Constant.ErrorCode.NOT_ENOUGH_FOOD:
				param.ResourceType = 1;
				break;
			case Constant.ErrorCode.NOT_ENOUGH_GOLD:
				param.ResourceType = 2;
				break;
			case Constant.ErrorCode.NOT_ENOUGH_MANA:
				param.ResourceType = 3;
				break;
			}
			param._delOK = ClickEnchantBtn;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
			// Registers RefreshButton with BasicUI, which recomputes the cost color, _errorCode
			// and the gold labels.
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshButton;
		}
	}

	/// <summary>
	/// Opens the picker in non-mix mode on the shared slot list, so items already placed are left
	/// out.
	/// </summary>
	public void ClickEmptyEquipment() {
		_equipmentListSubWindow.Open (_itemList, false);
	}

	/// <summary>
	/// Counts a failed attempt and shows the bonus, so three failures show 15. It then records the
	/// current base serial so that removing this base later warns first. The base slot must be
	/// filled here.
	/// </summary>
	public void EnchantFail() {
		NGUITools.SetActive(_failBonusChance.gameObject, true);
		_failCount++;
		_failBonusChance.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SHOW_FAIL_BONUS_CHANCE), _failCount * 5);
		_failBaseSrl = _itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl;
		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
	}

	/// <summary>
	/// Empties a slot. For a base that carries a fail bonus, it only opens a yes/no warning, and
	/// ExceptBase clears the slot if the player confirms; any other case is cleared at once.
	/// </summary>
	public void ExceptItem(MixEnchantPositionType type) {
		if (type == MixEnchantPositionType.BASE 
			&& _itemList[(int)MixEnchantPositionType.BASE] != null
			&& _failBaseSrl == _itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl) {
			MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam ();
			param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.WARNING_CHANGE_REINFORCE_MESSAGE);
			param.FuncClickYesBtn = ExceptBase;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow (PopupUIWindow.MESSAGE_YES_NO, param);
		} else {
			SetItem (type, null);	
		}
	}	

	/// <summary>
	/// Confirmed removal of the failed base: drops the bonus and forgets the serial before clearing
	/// the slot.
	/// </summary>
	void ExceptBase() {
		NGUITools.SetActive(_failBonusChance.gameObject, false);
		_failBaseSrl = -1;
		_failCount = 0;
		SetItem(MixEnchantPositionType.BASE, null);
	}

	/// <summary>
	/// A non-null item fills the slot and, when both slots are set, recomputes step, cost,
	/// same-item bonus and rate. Null clears the slot and hides the button, rate, step and bonus.
	/// In both cases, the start hint shows only when both slots are empty.
	/// </summary>
	void SetItem(MixEnchantPositionType type, Item item) {
		if (item != null) {
			_itemList[(int)type] = item;
			_equipmentContainerList[(int)type].SetData(item);
			if (_itemList[(int)MixEnchantPositionType.BASE] != null && _itemList[(int)MixEnchantPositionType.MATERIAL] != null) {
				NGUITools.SetActive(_enchantBtn.gameObject, true);
				NGUITools.SetActive(_enchantChance, true);
				NGUITools.SetActive(_enchantCountLabel.gameObject, true);
				// The shown step is the base's enchant count plus one, so a +2 base shows step 3.
				_enchantCountLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.LECTURE_STEP), _itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount+1);
				int requireCostGold = Constants.CalculateItemEnchantCost(_itemList[(int)MixEnchantPositionType.BASE].LiquidData.RankValue, _itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount);
				// Example: a cost of 800 with 1,000 gold gives SUCCESS and white text, while a
				// cost of 1,200 gives NOT_ENOUGH_GOLD and a _requireCost of 200.
				if (requireCostGold <= ClassSingleton<LordManager>.Instance.Gold) {
					_costGoldLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				} else {
					_requireCost = requireCostGold-(int)ClassSingleton<LordManager>.Instance.Gold;
					_costGoldLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
				}
				_costGoldLabel.text = Constants.ConvertCommaNnumber(requireCostGold);
				// Equal IDs (not serials) turn on the same-material bonus. The rate loop below
				// reads it through activeSelf, so this step must come first.
				if (_itemList[(int)MixEnchantPositionType.BASE].FixedData.ID != _itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.ID) {
					NGUITools.SetActive(_sameMaterialBonusChance, false);
				} else {
					NGUITools.SetActive(_sameMaterialBonusChance, true);
				}

				CSVData itemReinforceData = ClassSingleton<CSVDataManager>.Instance.GetData("item_reinforce_success_percent");
				// Rows whose TRY_TIMES equals the next step; the one whose BASE_RANK matches the
				// base rank gives the rate, read from the column named by the material rank's
				// integer value.
				int[] rowList = itemReinforceData.GetColumnInSameValueID("TRY_TIMES", (_itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount+1).ToString());

				for (int i = 0; i < rowList.Length; i++) {
					Constant.COMMON_RANK commonRank = (Constant.COMMON_RANK)itemReinforceData.GetIntValue(rowList[i], "BASE_RANK");
					if (commonRank == _itemList[(int)MixEnchantPositionType.BASE].LiquidData.Rank) {
						int rate = itemReinforceData.GetIntValue(rowList[i], ((int)_itemList[(int)MixEnchantPositionType.MATERIAL].LiquidData.Rank).ToString());
						// Example: a table value of 40 with equal IDs and two failures gives 40 +
						// 10 + 10 = 60%. If no row matches, the label keeps its earlier text.
						if (_sameMaterialBonusChance.activeSelf) {
							rate += 10;
						}
						if (_failCount != 0) {
							rate += _failCount * 5;
						}
						_enchantChanceLabel.text = string.Format("{0}%", rate);
					}
				}
			}
		} else {
			_itemList[(int)type] = null;
			_equipmentContainerList[(int)type].SetData(null);
			NGUITools.SetActive(_enchantBtn.gameObject, false);
			NGUITools.SetActive(_enchantChance, false);
			NGUITools.SetActive(_enchantCountLabel.gameObject, false);
			NGUITools.SetActive(_sameMaterialBonusChance, false);
		}
		if (_itemList[(int)MixEnchantPositionType.BASE] == null && _itemList[(int)MixEnchantPositionType.MATERIAL] == null) {
			NGUITools.SetActive(_enchantStartInfo, true);
		} else {
			NGUITools.SetActive(_enchantStartInfo, false);
		}
	}

	/// <summary>
	/// Repeats the gold check from SetItem without recomputing the rate, and refreshes the gold
	/// total; it reads the base slot, so a base item must be placed.
	/// </summary>
	public void RefreshButton() {
		int requireCostGold = Constants.CalculateItemEnchantCost(_itemList[(int)MixEnchantPositionType.BASE].LiquidData.RankValue, _itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount);
		if (requireCostGold <= ClassSingleton<LordManager>.Instance.Gold) {
			_costGoldLabel.color = Color.white;
			_errorCode = Constant.ErrorCode.SUCCESS;
		} else {
			_requireCost = requireCostGold - (int)ClassSingleton<LordManager>.Instance.Gold;
			_costGoldLabel.color = Constants.NEGATIVE_COLOR;
			_errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
		}
		_costGoldLabel.text = Constants.ConvertCommaNnumber(requireCostGold);
		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
	}
}
