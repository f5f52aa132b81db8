/*
 * Shows one consumable item's next research step in a list row and starts that research when the
 * row's button is clicked. ImportData stores the row data and calls ApplyData. ApplyData reads the
 * item's level and level-to-research table from DevelopManager, the research and consume_item CSV
 * tables and the lord's resources. It then switches the row between "can develop", "lab level too
 * low" and "all complete". ApplyData leaves an error code and a resource shortfall in fields that
 * ClickDevleopBtn reads, so the row must be applied before a click is handled.
 */
using UnityEngine;

public class ConsumeItemDevelopmentListItem : MelmevoListItem<ConsumeItemDevelopmentListData>
{
    [SerializeField]
    private Development _development;
    [SerializeField]
    private UILabel _developLevelLabel;
    [SerializeField]
    private UILabel _timeLabel;
    [SerializeField]
    private GameObject _developCtrlContainer;
    [SerializeField]
    private UISprite _costSprite;
    [SerializeField]
    private UILabel _costLabel;
    [SerializeField]
    private GameObject _disableDevelopMSG;
    [SerializeField]
    private GameObject _developCompleteMSG;

    /// <summary>
    /// Result of the last affordability check in ApplyData; ClickDevleopBtn branches on it to buy
    /// resources, show an error line or start research.
    /// </summary>
    private Constant.ErrorCode _errorCode;

    /// <summary>
    /// Amount of the price's resource still missing, written only when ApplyData finds the lord
    /// short; e.g. a price of 1000 gold with 700 held gives 300.
    /// </summary>
    private int _requireCost = 0;
    public int RequireCost => _requireCost;

    /// <summary>
    /// Container whose RefleshDataList is registered as the refresh target when a resource purchase
    /// popup opens.
    /// </summary>
    [SerializeField]
    private ConsumeItemDevelopContainer _ParentContainer;

    #region MelmevoListItem

    /// <summary>
    /// Stores index and data through the base class, then redraws the whole row from the new data.
    /// </summary>
    public override void ImportData(int index, ConsumeItemDevelopmentListData data)
    {
        base.ImportData(index, data);

        ApplyData();
    }

    #endregion

    #region Method
    public void ApplyData()
    {
        if (_data != null)
        {
            _development.SetData(DevelopType.CONSUME_ITEM, _data.ID);

            CSVData research = CSVDataManager.Instance.GetData("research");
            CSVData consumeItem = CSVDataManager.Instance.GetData("consume_item");

            // Research row ID whose LAB_LEVEL_REQUIRED gates the next step; 0 means no gate, so
            // requirelabLevel stays 0.
            int _requireLabID = consumeItem.GetIntValue(_data.ID, "RESEARCH_LEVEL_REQUIRED");

            int curSkillLevel = DevelopManager.Instance.ConsumeItemDevelopLevelTable[_data.ID];
            int curAcademyLevel = DevelopManager.Instance.AcademyLevel;

            // The develop table lists research IDs by level, so a next step exists only while
            // level + 1 is a valid index. With 5 entries, level 3 reads entry 4, while level 4
            // falls to the completed branch.
            if (DevelopManager.Instance.ConsumeItemDevelopLevelTable[_data.ID] + 1 < DevelopManager.Instance.ConsumeItemDevelopTable[_data.ID].Count)
            {
                int requirelabLevel = 0;
                int id = DevelopManager.Instance.ConsumeItemDevelopTable[_data.ID][curSkillLevel + 1];

                if (_requireLabID != 0)
                {
                    requirelabLevel = research.GetIntValue(_requireLabID, "LAB_LEVEL_REQUIRED");
                }

                // Names the next research step, whether or not the lab level allows it.
                _developLevelLabel.stringId = research.GetIntValue(id, "NAME_ID");

                // 확장도서관 레벨체크
                if (requirelabLevel <= curAcademyLevel)
                {
                    NGUITools.SetActive(_developCtrlContainer, true);
                    NGUITools.SetActive(_disableDevelopMSG, false);
                    NGUITools.SetActive(_developCompleteMSG, false);

                    int cost = research.GetIntValue(id, "PRICE");
                    Constant.RESOURCE_TYPE resourcetype = (Constant.RESOURCE_TYPE)research.GetIntValue(id, "PRICE_TYPE");

                    // Only food, gold and mana stone are checked here. Any other price type leaves
                    // _errorCode, _requireCost and the label color as earlier calls set them.
                    switch (resourcetype)
                    {
                        case Constant.RESOURCE_TYPE.RT_FOOD:
                            if (cost <= LordManager.Instance.Food)
                            {
                                _costLabel.color = Color.white;
                                _errorCode = Constant.ErrorCode.SUCCESS;
                            }
                            else
                            {
                                _costLabel.color = Constants.NEGATIVE_COLOR;
                                _errorCode = Constant.ErrorCode.NOT_ENOUGH_FOOD;
                                _requireCost = cost - (int)UserManager.UniqueInstance.UserInfo.Food;
                            }
                            break;

                        case Constant.RESOURCE_TYPE.RT_GOLD:
                            if (cost <= LordManager.Instance.Gold)
                            {
                                _costLabel.color = Color.white;
                                _errorCode = Constant.ErrorCode.SUCCESS;
                            }
                            else
                            {
                                _costLabel.color = Constants.NEGATIVE_COLOR;
                                _errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
                                _requireCost = cost - (int)UserManager.UniqueInstance.UserInfo.Gold;
                            }
                            break;

                        case Constant.RESOURCE_TYPE.RT_MANASTONE:
                            if (cost <= LordManager.Instance.ManaStone)
                            {
                                _costLabel.color = Color.white;
                                _errorCode = Constant.ErrorCode.SUCCESS;
                            }
                            else
                            {
                                _costLabel.color = Constants.NEGATIVE_COLOR;
                                _errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
                                _requireCost = cost - (int)UserManager.UniqueInstance.UserInfo.ManaStone;
                            }
                            break;
                    }

                    _costSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourcetype);
                    _costLabel.text = Constants.ConvertCommaNnumber(cost);

                    TimeClass _timeCalc = new TimeClass();
                    // MAKE_TIME from the next step's research row is turned into display text by
                    // TimeClass.
                    _timeCalc.SetTime(research.GetIntValue(id, "MAKE_TIME"));
                    _timeLabel.text = _timeCalc.GetTime();
                }
                // 레벨 부족, 제작불가
                else
                {
                    NGUITools.SetActive(_developCtrlContainer, false);
                    NGUITools.SetActive(_disableDevelopMSG, true);
                    NGUITools.SetActive(_developCompleteMSG, false);
                }
            }
            // 연구가 모두 완료됨
            else
            {
                // At the final level the label names the research already reached, read at the
                // current level's index instead of the next.
                _developLevelLabel.stringId = research.GetIntValue(DevelopManager.Instance.ConsumeItemDevelopTable[_data.ID][curSkillLevel], "NAME_ID");

                NGUITools.SetActive(_developCtrlContainer, false);
                NGUITools.SetActive(_disableDevelopMSG, false);
                NGUITools.SetActive(_developCompleteMSG, true);
            }
        }
    }
    #endregion

    #region User Event
    public void ClickDevleopBtn()
    {
        // 개발 불가
        if (_errorCode != Constant.ErrorCode.SUCCESS)
        {
            // Only the three shortage codes lead to the purchase popup; any other code shows an
            // error line.
            if (_errorCode == Constant.ErrorCode.NOT_ENOUGH_FOOD || 
                _errorCode == Constant.ErrorCode.NOT_ENOUGH_GOLD || 
                _errorCode == Constant.ErrorCode.NOT_ENOUGH_MANA)
            {
                BuyResourceRaram param = new BuyResourceRaram();

                // Amount and ResourceType tell the popup what to buy; food, gold and mana map to
                // 1, 2 and 3.
                param.Amount = _requireCost;

                switch(_errorCode)
                {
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

                // The popup's OK callback re-enters this method, which branches again on the
                // stored _errorCode.
                param._delOK = new PacketHandler.OnBuyResourceWithCustomAction(ClickDevleopBtn);
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
                // The refresh target is cleared before the parent container's RefleshDataList is
                // set as the new one.
                LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
                LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = _ParentContainer.RefleshDataList;
            }
            else
            {
                Constants.PopupErrorLineMSG(_errorCode);
            }
        }
        // 개발 가능
        else
        {
            // Research ID of the step after the current level, the same entry ApplyData priced.
            int devID = DevelopManager.Instance.ConsumeItemDevelopTable[_data.ID][DevelopManager.Instance.ConsumeItemDevelopLevelTable[_data.ID] + 1];

            // 개발 시작 패킷 보냄
            NetworkModule.OutPacket sendPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ResearchStart);
            // Payload is the research ID written as a 4-byte value.
            sendPacket.Encode4(devID);

            // The loading popup opens only when SendPacket reports success.
            if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(sendPacket))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
    }
    #endregion
}
