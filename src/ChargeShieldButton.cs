/*
 * Recharges a trap-type building. It shows the recharge price in the building's price resource and
 * the charge count against its maximum, and sends the recharge request when allowed. Start reads
 * the price and maximum from the trap table and sets the first display. LateUpdate refreshes the
 * display every frame. OnButtonClick either sends the request or opens a resource purchase popup.
 * _isMaxcount is shared by all three: once it is true, refreshes stop and clicks are ignored.
 */
using UnityEngine;

public class ChargeShieldButton : MonoBehaviour
{
    private StructureFixedData _targetData;
    private BuildingObject _targetBuilding;

    [SerializeField]
    private UISprite _priceTypeSprite;
    [SerializeField]
    private UILabel _priceLabel;
    [SerializeField]
    private UILabel _countLable;
    [SerializeField]
    private UISprite _btnSprite;
    /// <summary>
    /// _price and _maxCount stay 0 when no trap row matches the building Id.
    /// </summary>
    private int _price;
    private bool _canReload;

    private int _maxCount;
    private bool _isMaxcount;


    /// <summary>
    /// Set from the PRICE_TYPE column of the structure_type row for this building's type. It
    /// chooses which LordManager amount CheckResoucre compares against.
    /// </summary>
    Constant.RESOURCE_TYPE resourecType;

    public void Start()
    {
        _targetData = transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()._targetBuilding.GetComponent<BuildingObject>()._fixedData;
        _targetBuilding = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);

        CSVData Typedata = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        resourecType = (Constant.RESOURCE_TYPE)Typedata.GetIntValue(_targetData.TypeID, "PRICE_TYPE");

        _priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourecType);

        CSVData trapdata = ClassSingleton<CSVDataManager>.Instance.GetData("trap");
        // Trap rows are walked from ID 1 up to the first missing ID, so rows after a gap in the
        // numbering are never read. The first row whose TRAP_ID equals the building Id is used.
        for (int i = 1; trapdata.ContainsID(i); ++i)
        {
            int trap_id = trapdata.GetIntValue(i, "TRAP_ID");
            if (_targetData.Id == trap_id)
            {
                _price = trapdata.GetIntValue(i, "RECHARGE");
                _maxCount = trapdata.GetIntValue(i, "MAX_COUNT");
                break;
            }
        }

        // A price of 0 ends setup here, leaving the count label, the price label and the button
        // look unchanged.
        if (_price == 0)
            return;

        CStructure structure = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(_targetData.Srl);
        if (structure != null)
        {
            // A full charge dims the sprite and every UIButton color to half alpha, and sets
            // _isMaxcount so later clicks are ignored.
            if (structure.ChargeCount == _maxCount)
            {
                _btnSprite.alpha = 0.5f;
                GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 1f, 0.5f);
                GetComponent<UIButton>().hover.a = 0.5f;
                GetComponent<UIButton>().pressed.a = 0.5f;
                _isMaxcount = true;
            }
            else
            {
                _btnSprite.alpha = 1f;
                GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 1f);
                GetComponent<UIButton>().hover.a = 1f;
                GetComponent<UIButton>().pressed.a = 1f;
                _isMaxcount = false;
            }
        }
        if (structure != null)
            _countLable.text = string.Format("{0} / {1}", structure.ChargeCount, _maxCount);

        if (!CheckResoucre())
        {
            _priceLabel.color = Constants.NEGATIVE_COLOR;
        }

        _priceLabel.text = _price.ToString("N0");
    }





    public void LateUpdate()
    {
        if (!CheckResoucre())
        {
            _priceLabel.color = Constants.NEGATIVE_COLOR;

        }

        // Once the maximum has been reached, the count label and the button look stay frozen for
        // the life of this component.
        if (_isMaxcount)
            return;
        
        CStructure structure = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(_targetData.Srl);
        if (structure != null)
        {
            if (structure.ChargeCount == _maxCount)
            {
                _btnSprite.alpha = 0.5f;
                GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 1f, 0.5f);
                GetComponent<UIButton>().hover.a = 0.5f;
                GetComponent<UIButton>().pressed.a = 0.5f;
                _isMaxcount = true;
            }
            else
            {
                _btnSprite.alpha = 1f;
                GetComponent<UIButton>().defaultColor = new Color(1f, 1f, 1f);
                GetComponent<UIButton>().hover.a = 1f;
                GetComponent<UIButton>().pressed.a = 1f;
                _isMaxcount = false;
            }
        }
        if (structure != null)
            _countLable.text = string.Format("{0} / {1}", structure.ChargeCount, _maxCount);
    }

    public void OnButtonClick()
    {
        if (_isMaxcount)
            return;

        BuildControl buildControl = FindObjectOfType<BuildControl>();

        if (!CheckResoucre()) //자원이 부족할 시 BuyResource
        {
            // current stays 0 for a resource type other than food, gold or mana stone, but
            // CheckResoucre returns true for those types, so this branch never runs with them.
            int current = 0;

            switch (resourecType)
            {
                case Constant.RESOURCE_TYPE.RT_FOOD:
                    current = (int)ClassSingleton<LordManager>.Instance.Food;
                    break;
                case Constant.RESOURCE_TYPE.RT_GOLD:
                    current = (int)ClassSingleton<LordManager>.Instance.Gold;
                    break;
                case Constant.RESOURCE_TYPE.RT_MANASTONE:
                    current = (int)ClassSingleton<LordManager>.Instance.ManaStone;
                    break;
            }

            BuyResourceRaram param = new BuyResourceRaram();
            param.TargetSrl = _targetData.Srl;
            param.ResourceType = (int)resourecType;
            // The popup asks to buy only the shortfall: a price of 500 with 320 gold gives 180.
            // OnButtonClick is passed as _delOK, so the popup can run this click again on OK.
            param.Amount = _price - current;
            param._delOK
            = OnButtonClick;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
			if(buildControl != null)
			{
				buildControl.DeselectBuilding();
			}
			return;
        }


        // With enough resources, the recharge request carries only the building serial, and the
        // building is deselected right after sending.
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_TrapRechargeRequest);

        packet.Encode8(_targetData.Srl);

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);

		if(buildControl != null)
		{
			buildControl.DeselectBuilding();
		}
	}

	/// <summary>
	/// Returns whether the current amount of the price resource covers _price. Types other than
	/// food, gold and mana stone always pass. Amounts are cast to int before the comparison.
	/// </summary>
	private bool CheckResoucre()
    {
        switch (resourecType)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                return _price <= (int)ClassSingleton<LordManager>.Instance.Food;

            case Constant.RESOURCE_TYPE.RT_GOLD:
                return _price <= (int)ClassSingleton<LordManager>.Instance.Gold;

            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                return _price <= (int)ClassSingleton<LordManager>.Instance.ManaStone;
        }
        return true;
    }
}
