/*
 * Runs the equipment combine screen, which has two slots: a base item and a material item of the
 * same rank. Items come in through the public SetItem, which checks them and places them. The
 * private SetItem then updates the slot widgets. Once both slots are filled, it checks the fixed
 * mana-stone cost against the lord's balance and stores the result in _errorCode. ClickMixBtn
 * reads that stored code. It either sends a CI_ItemCombine packet with both item serials or opens
 * the resource-purchase popup for the shortfall. Open must run before any slot call, because it
 * rebuilds the two-entry _itemList that every other method indexes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
class EquipmentMixPanel
{
    [SerializeField]
    GameObject  _equipmentMixPanel;
    [SerializeField]
    UILabel     _manaStoneLabel;
    [SerializeField]
    UIButton    _mixBtn;
    [SerializeField]
    UILabel     _costManaStoneLabel;
    [SerializeField]
    GameObject  _mixExpect;
    [SerializeField]
    UISprite    _expectRankSprite;
    [SerializeField]
    UILabel     _classLabel;
    [SerializeField]
    GameObject  _questionMark;
    [SerializeField]
    List<EquipmentContainer>    _equipmentContainerList;
    [SerializeField]
    EquipmentListSubWindow  _equipmentListSubWindow;
    [SerializeField]
    GameObject  _enchantStartInfo;
    [SerializeField]
    GameObject  _sameInfo;
    /// <summary>
    /// Always has two entries while the panel is open, with null meaning an empty slot. It is
    /// created in Open, set to null in Close, and returned unchanged by GetItemList.
    /// </summary>
    List<Item>  _itemList;
    /// <summary>
    /// Holds the result of the last cost check in SetItem or RefreshButton, and ClickMixBtn acts on
    /// it. In this class only SUCCESS and NOT_ENOUGH_MANA are ever assigned.
    /// </summary>
    Constant.ErrorCode  _errorCode;
    /// <summary>
    /// The missing amount, not the full cost. For example, a cost of 1000 with 700 mana stones
    /// stores 300.
    /// </summary>
    int _requireCost;

    public void Open()
    {
        NGUITools.SetActive(_equipmentMixPanel, true);

        // Closes the equipment list subwindow, so reopening the panel never leaves a stale picker
        // over the empty slots.
        _equipmentListSubWindow.ClickCloseBtn();

        _itemList = new List<Item>();

        _manaStoneLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);

        // The two placeholders must exist before ExceptItem and SetItem index positions 0 and 1.
        _itemList.Add(null);
        _itemList.Add(null);

        // Clearing both slots through the normal path resets the container widgets, hides the mix
        // button and expectation, and shows the start hint.
        this.ExceptItem(MixEnchantPositionType.BASE);
        this.ExceptItem(MixEnchantPositionType.MATERIAL);
    }

    public void Close()
    {
        // After this, GetItemList returns null and any SetItem call would fail until Open runs
        // again.
        _itemList = null;

        NGUITools.SetActive(_equipmentMixPanel, false);
    }

    public List<Item> GetItemList()
    {
        return _itemList;
    }

    /// <summary>
    /// Ignores an item already in either slot, and does nothing when both slots are full. Index 0
    /// is treated as the base slot and index 1 as the material slot.
    /// </summary>
    public void SetItem(Item item)
    {
        if (!_itemList.Contains(item))
        {
            // The base slot is filled first if it is empty. It is also filled if the material slot
            // is empty or holds the same rank, so a lone material only accepts a base of its own
            // rank.
            if (_itemList[0] == null && (_itemList[1] == null || _itemList[1].LiquidData.Rank == item.LiquidData.Rank))
            {
                this.SetItem(MixEnchantPositionType.BASE, item);
            }
            else if (_itemList[0] == null || _itemList[1] == null)
            {
                // 같은 등급끼리만 합성 가능
                if ((_itemList[0] ?? _itemList[1]).LiquidData.Rank != item.LiquidData.Rank)
                {
                    // The null-coalescing check compares against whichever single slot is filled.
                    // On a rank mismatch only this message appears and neither slot changes.
                    MessagePopupWindowParam param = new MessagePopupWindowParam();
                    param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_SAME_RATE_ITEM_COMBINE);
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                }
                else
                {
                    // Reached when exactly one slot is filled with the same rank. If the base is
                    // filled, the item becomes the material.
                    this.SetItem(MixEnchantPositionType.MATERIAL, item);
                }
            }
        }
    }

    /// <summary>
    /// Clears the given slot through the private SetItem, which also hides the mix controls.
    /// </summary>
    public void ExceptItem(MixEnchantPositionType type)
    {
        this.SetItem(type, null);
    }

    /// <summary>
    /// Acts only on the code stored by the last cost check. Any other error code does nothing.
    /// </summary>
    public void ClickMixBtn()
    {
        // 서버 통신
        switch (_errorCode)
        {
            case Constant.ErrorCode.SUCCESS:
                {
                    NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ItemCombine);

                    // Serials are written base first, then material.
                    outPacket.Encode8(_itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl);
                    outPacket.Encode8(_itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.Srl);

                    // The loading popup opens only when SendPacket reports true. Otherwise the
                    // panel stays as it was.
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

                    // Maps the shortage code to the resource the purchase popup should offer.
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
                    // Passes this method to the popup as its _delOK delegate, so the same check
                    // can run again with the updated _errorCode.
                    param._delOK = ClickMixBtn;

                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
                    LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
                    // Registers RefreshButton as BasicUI's refresh target, replacing the null set
                    // just before.
                    LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshButton;
                }
                break;
        }
    }

    public void ClickEmptyEquipment()
    {
        // Opens the list with the current slots. The transcend panel passes false here instead of
        // true.
        _equipmentListSubWindow.Open(_itemList, true);
    }

    /// <summary>
    /// Puts the item into the slot, or clears the slot when the item is null, and then updates
    /// everything that depends on both slots.
    /// </summary>
    void SetItem(MixEnchantPositionType type, Item item)
    {
        if (item != null)
        {
            _itemList[(int)type] = item;
            _equipmentContainerList[(int)type].SetData(item);

            // The cost, expectation and type checks run only when both slots are filled.
            if (_itemList[(int)MixEnchantPositionType.BASE] != null &&
                _itemList[(int)MixEnchantPositionType.MATERIAL] != null)
            {
                NGUITools.SetActive(_mixBtn.gameObject, true);
                NGUITools.SetActive(_mixExpect, true);

                // Fixed cost. With 700 mana stones the label turns NEGATIVE_COLOR, _errorCode
                // becomes NOT_ENOUGH_MANA and _requireCost becomes 300.
                int mixCost = 1000;

                if (mixCost <= ClassSingleton<LordManager>.Instance.ManaStone)
                {
                    _costManaStoneLabel.color = Color.white;
                    _errorCode = Constant.ErrorCode.SUCCESS;
                }
                else
                {
                    _costManaStoneLabel.color = Constants.NEGATIVE_COLOR;
                    _errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
                    _requireCost = mixCost - (int)ClassSingleton<LordManager>.Instance.ManaStone;
                }
                // After the cost label, the expected-rank sprite is set to the COMMON_RANK whose
                // integer value is one above the base item's rank. It depends only on the base.
                _costManaStoneLabel.text = Constants.ConvertCommaNnumber(mixCost);

                // 강화 기대 등급은 재료에 상관 없이 하나뿐
                _expectRankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>((Constant.COMMON_RANK)((int)_itemList[(int)MixEnchantPositionType.BASE].LiquidData.Rank + 1));

                // 합성 종류를 잘못 골랐을 때 경고 문구 생성
                if (_itemList[(int)MixEnchantPositionType.BASE].FixedData.ItemType != _itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.ItemType)
                {
                    // When the two items differ in ItemType, a question mark replaces the class
                    // label.
                    NGUITools.SetActive(_questionMark, true);
                    NGUITools.SetActive(_classLabel.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(_questionMark, false);
                    NGUITools.SetActive(_classLabel.gameObject, true);

                    _classLabel.text = _itemList[(int)MixEnchantPositionType.BASE].FixedData.ItemTypeName;
                    
                    // _sameInfo is shown for identical IDs. It is hidden again only when a slot is
                    // cleared.
                    if (_itemList[(int)MixEnchantPositionType.BASE].FixedData.ID == _itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.ID)
                    {
                        NGUITools.SetActive(_sameInfo, true);
                    }
                }
            }
        }
        else
        {
            // Clearing either slot hides the mix button, expectation and same-item notice, even if
            // the other slot is still filled.
            _itemList[(int)type] = null;
            _equipmentContainerList[(int)type].SetData(null);

            NGUITools.SetActive(_mixBtn.gameObject, false);
            NGUITools.SetActive(_mixExpect, false);
            NGUITools.SetActive(_sameInfo, false);
        }

        // The start hint shows only when both slots are empty.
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
    /// Repeats the mana check from SetItem without touching the slots, and also refreshes the
    /// displayed mana balance. It is registered as BasicUI's refresh target after a purchase popup
    /// opens.
    /// </summary>
    public void RefreshButton()
    {
        int mixCost = 1000;

        if (mixCost <= ClassSingleton<LordManager>.Instance.ManaStone)
        {
            _costManaStoneLabel.color = Color.white;
            _errorCode = Constant.ErrorCode.SUCCESS;
        }
        else
        {
            _requireCost = mixCost - (int)ClassSingleton<LordManager>.Instance.ManaStone;
            _costManaStoneLabel.color = Constants.NEGATIVE_COLOR;
            _errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
        }
        _costManaStoneLabel.text = Constants.ConvertCommaNnumber(mixCost);
        _manaStoneLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);
    }
}
