/*
 * Runs the transcend screen, where an SS-rank base with an enchant count from 5 to 9 is reinforced
 * using an SS-rank material. The public SetItem enforces these rules. The private SetItem shows
 * the gold cost, enchant step and success chance, the chance coming from the
 * item_reinforce_success_percent CSV data. ClickEnchantBtn sends CI_ItemReinforce or opens the
 * gold purchase popup. EnchantFail counts failures against the current base serial. Trying to
 * remove that base asks for confirmation, and confirming through ExceptBase resets the count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
class EquipmentTranscendPanel
{
    [SerializeField]
    GameObject                      _equipmentEnchantPanel;
    [SerializeField]
    UILabel                         _goldLabel;
    [SerializeField]
    UIButton                        _enchantBtn;
    [SerializeField]
    UILabel                         _costGoldLabel;
    [SerializeField]
    GameObject                      _enchantChance;
    [SerializeField]
    UILabel                         _enchantChanceLabel;
    [SerializeField]
    UILabel                         _failBonusChance;
    [SerializeField]
    GameObject                      _sameMaterialBonusChance;
    [SerializeField]
    UILabel                         _enchantCountLabel;
    [SerializeField]
    List<EquipmentContainer>        _equipmentContainerList;
    [SerializeField]
    EquipmentListSubWindow          _equipmentListSubWindow;
    [SerializeField]
    GameObject                      _enchantStartInfo;
    /// <summary>
    /// Two entries while open, with index 0 as base and index 1 as material. It is null after
    /// Close.
    /// </summary>
    List<Item>                      _itemList;
    /// <summary>
    /// Serial of the base that last failed, or -1 when there is none. Open and ExceptBase reset it.
    /// </summary>
    long                            _failBaseSrl = -1;
    /// <summary>
    /// Failures recorded since the last reset. Each one adds 5 percentage points to the displayed
    /// chance.
    /// </summary>
    int                             _failCount = 0;
    /// <summary>
    /// In this class only SUCCESS and NOT_ENOUGH_GOLD are assigned.
    /// </summary>
    Constant.ErrorCode              _errorCode;
    int _requireCost;

    public void Open()
    {
        NGUITools.SetActive(_equipmentEnchantPanel, true);
        // 실패 횟수 텍스트의 비활성화.
        NGUITools.SetActive(_failBonusChance.gameObject, false);
        // The failure streak never survives a reopen of the panel.
        _failBaseSrl = -1;
        _failCount = 0;

        _equipmentListSubWindow.ClickCloseBtn();

        _itemList = new List<Item>();

        _goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);

        _itemList.Add(null);
        _itemList.Add(null);

        this.ExceptItem(MixEnchantPositionType.BASE);
        this.ExceptItem(MixEnchantPositionType.MATERIAL);
    }

    public void Close()
    {
        _itemList = null;

        NGUITools.SetActive(_equipmentEnchantPanel, false);
    }

    public List<Item> GetItemList()
    {
        return _itemList;
    }

    public void SetItem(Item item)
    {
        // Items already placed are ignored, and nothing happens when both slots are full.
        if (!_itemList.Contains(item))
        {
            if (_itemList[0] == null)
            {
                // SS급 아닌 장비가 베이스
                if (item.LiquidData.Rank < Constant.COMMON_RANK.CR_SS)
                {
                    MessagePopupWindowParam param = new MessagePopupWindowParam();
                    param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.UNDER_SS_RATE_CAN_NOT_RISE_ABOVE);
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);

                    return;
                }
                // Only enchant counts from 5 to 9 are accepted. For example, 4 and 10 are both
                // rejected with the same message.
                if (item.LiquidData.EnchantCount < 5 ||
                    item.LiquidData.EnchantCount >= 10)
                {
                    MessagePopupWindowParam param = new MessagePopupWindowParam();
                    param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_RISE_ABOVE);
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);

                    return;
                }

                this.SetItem(MixEnchantPositionType.BASE, item);
            }
            else if (_itemList[1] == null)
            {
                // SS급 아닌 장비 재료
                if (item.LiquidData.Rank < Constant.COMMON_RANK.CR_SS)
                {
                    // A material below SS rank is refused with its own message, and the slot stays
                    // empty.
                    MessagePopupWindowParam param = new MessagePopupWindowParam();
                    param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.ONLY_SS_RATE_ITEM_RISE_ABOVE);
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);

                    return;
                }

                this.SetItem(MixEnchantPositionType.MATERIAL, item);
            }
        }
    }

    public void ExceptItem(MixEnchantPositionType type)
    {
        // The confirmation is needed only for the base slot, and only when its serial matches the
        // last failed one. Removing the material, or a base that never failed, clears the slot
        // directly.
        if (type == MixEnchantPositionType.BASE && 
            _itemList[(int)MixEnchantPositionType.BASE] != null && 
            _failBaseSrl == _itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl)
        {
            MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.WARRING_CHANGE_RISE_ABOVE_MESSAGE);
            // Choosing yes runs ExceptBase, which also resets the failure count. Otherwise the
            // base stays in place.
            param.FuncClickYesBtn = ExceptBase;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);

            return;
        }

        this.SetItem(type, null);
    }

    /// <summary>
    /// Same dispatch as the combine panel, but the packet is CI_ItemReinforce and the shortage is
    /// gold.
    /// </summary>
    public void ClickEnchantBtn()
    {
        // 서버 통신
        switch (_errorCode)
        {
            case Constant.ErrorCode.SUCCESS:
                {
                    NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ItemReinforce);

                    outPacket.Encode8(_itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl);
                    outPacket.Encode8(_itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.Srl);

                    bool isSuccess = MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);

                    if (isSuccess)
                    {
                        LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
                    }
                }
                break;
            case Constant.ErrorCode.NOT_ENOUGH_FOOD:
            case Constant.ErrorCode.NOT_ENOUGH_GOLD:
            case Constant.ErrorCode.NOT_ENOUGH_MANA:
                {
                    BuyResourceRaram param = new BuyResourceRaram();

                    param.Amount = _requireCost;

                    switch (_errorCode)
                    {
                        case Constant.ErrorCode.NOT_ENOUGH_FOOD:
                            param.ResourceType = (int)Constant.RESOURCE_TYPE.RT_FOOD;
                            break;
                        case Constant.ErrorCode.NOT_ENOUGH_GOLD:
                            param.ResourceType = (int)Constant.RESOURCE_TYPE.RT_GOLD;
                            break;
                        case Constant.ErrorCode.NOT_ENOUGH_MANA:
                            param.ResourceType = (int)Constant.RESOURCE_TYPE.RT_MANASTONE;
                            break;
                    }
                    // Hands this method to the purchase popup, and below registers RefreshButton
                    // as BasicUI's refresh target.
                    param._delOK = ClickEnchantBtn;

                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
                    LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
                    LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshButton;
                }
                break;
        }
    }
    
    public void ClickEmptyEquipment()
    {
        // Opens the list with false, where the combine panel passes true.
        _equipmentListSubWindow.Open(_itemList, false);
    }

    /// <summary>
    /// Reads the base slot, so it must be called while a base is placed.
    /// </summary>
    public void EnchantFail()
    {
        // 실패 횟수 텍스트의 활성화.
        NGUITools.SetActive(_failBonusChance.gameObject, true);
        // 이전에 실패한 값을 가지고 메세지 출력.
        _failCount++;
        // The bonus shown is five points per failure, so two failures display 10.
        _failBonusChance.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SHOW_FAIL_BONUS_CHANCE), _failCount * 5);
        // 실패한 장비의 식별자 기억.
        _failBaseSrl = _itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl;
    }

    /// <summary>
    /// Fills or clears a slot. With both slots filled, it recomputes the step label, gold cost,
    /// same-item bonus and success chance.
    /// </summary>
    void SetItem(MixEnchantPositionType type, Item item)
    {
        if (item != null)
        {
            _itemList[(int)type] = item;
            _equipmentContainerList[(int)type].SetData(item);

            if (_itemList[(int)MixEnchantPositionType.BASE] != null &&
                _itemList[(int)MixEnchantPositionType.MATERIAL] != null)
            {
                NGUITools.SetActive(_enchantBtn.gameObject, true);
                NGUITools.SetActive(_enchantChance, true);
                // The step label shows EnchantCount minus 4, so a base at +7 displays 3.
                NGUITools.SetActive(_enchantCountLabel.gameObject, true);
                // 손실방지 숫자 변경.
                _enchantCountLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.ABOVE_LECTURE_STEP), _itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount - 4);

                // Cost depends only on the base's RankValue and EnchantCount. The shortfall
                // against gold goes to _requireCost.
                int enchantCost = Constants.CalculateItemEnchantCost(_itemList[(int)MixEnchantPositionType.BASE].LiquidData.RankValue, _itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount);

                if (enchantCost <= ClassSingleton<LordManager>.Instance.Gold)
                {
                    _costGoldLabel.color = Color.white;
                    _errorCode = Constant.ErrorCode.SUCCESS;
                }
                else
                {
                    _costGoldLabel.color = Constants.NEGATIVE_COLOR;
                    _errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
                    _requireCost = enchantCost - (int)ClassSingleton<LordManager>.Instance.Gold;
                }
                _costGoldLabel.text = Constants.ConvertCommaNnumber(enchantCost);

                // An identical ID turns on the same-material bonus marker, and the chance
                // calculation below reads that marker.
                if (_itemList[(int)MixEnchantPositionType.BASE].FixedData.ID != _itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.ID)
                {
                    NGUITools.SetActive(_sameMaterialBonusChance, false);
                }
                else
                {
                    NGUITools.SetActive(_sameMaterialBonusChance, true);
                }

                CSVData failBonusCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_reinforce_success_percent");
                // Rows are selected for the next attempt number. A base at +6 looks up TRY_TIMES
                // "7".
                int[] bonusChanceRows = failBonusCSVData.GetColumnInSameValueID("TRY_TIMES", (_itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount+1).ToString());
                for (int i = 0; i < (int)bonusChanceRows.Length; ++i)
                {
                    // Among those rows, only the one whose BASE_RANK equals the base's rank sets
                    // the label. If no row matches, the label keeps its previous text.
                    Constant.COMMON_RANK row = (Constant.COMMON_RANK)failBonusCSVData.GetIntValue(bonusChanceRows[i], "BASE_RANK");
                    if (row == _itemList[(int)MixEnchantPositionType.BASE].LiquidData.Rank)
                    {
                        // The column name is the material's rank as an integer string. For
                        // example, table 30 with the same ID and two failures gives 30 + 10 + 10 =
                        // 50%.
                        int chance = failBonusCSVData.GetIntValue(bonusChanceRows[i], ((int)_itemList[(int)MixEnchantPositionType.MATERIAL].LiquidData.Rank).ToString());
                        if (_sameMaterialBonusChance.activeSelf == true)
                        {
                            chance += 10;
                        }
                        if (_failCount != 0)
                        {
                            chance += _failCount * 5;
                        }
                        _enchantChanceLabel.text = string.Format("{0}%", chance);
                    }
                }
            }
        }
        else
        {
            // Clearing either slot hides the enchant controls and the same-material marker. The
            // failure count stays unchanged.
            _itemList[(int)type] = null;
            _equipmentContainerList[(int)type].SetData(null);

            NGUITools.SetActive(_enchantBtn.gameObject, false);
            NGUITools.SetActive(_enchantChance, false);
            NGUITools.SetActive(_enchantCountLabel.gameObject, false);
            NGUITools.SetActive(_sameMaterialBonusChance, false);
        }

        if (_itemList[(int)MixEnchantPositionType.BASE] == null &&
            _itemList[(int)MixEnchantPositionType.MATERIAL] == null)
        {
            NGUITools.SetActive(_enchantStartInfo, true);
        }
        else
        {
            NGUITools.SetActive(_enchantStartInfo, false);
        }
    }

    /// <summary>
    /// Reads the base slot, so it assumes a base is placed. It repeats the gold check and refreshes
    /// the displayed gold balance.
    /// </summary>
    public void RefreshButton()
    {
        int enchantCost = Constants.CalculateItemEnchantCost(_itemList[(int)MixEnchantPositionType.BASE].LiquidData.RankValue, _itemList[(int)MixEnchantPositionType.BASE].LiquidData.EnchantCount);

        if (enchantCost <= ClassSingleton<LordManager>.Instance.Gold)
        {
            _costGoldLabel.color = Color.white;
            _errorCode = Constant.ErrorCode.SUCCESS;
        }
        else
        {
            _costGoldLabel.color = Constants.NEGATIVE_COLOR;
            _errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
            _requireCost = enchantCost - (int)ClassSingleton<LordManager>.Instance.Gold;
        }
        _costGoldLabel.text = Constants.ConvertCommaNnumber(enchantCost);
        _goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
    }

    // 손실방지 해제 버튼.
    void ExceptBase()
    {
        // 실패 횟수 초기화.
        NGUITools.SetActive(_failBonusChance.gameObject, false);
        // Clears the failure memory before removing the base, so a new base starts without bonus.
        _failBaseSrl = -1;
        _failCount = 0;

        SetItem(MixEnchantPositionType.BASE, null);
    }
}
