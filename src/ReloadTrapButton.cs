/*
 * Offers a recharge for the single trap whose panel holds this button. Start resolves the trap
 * from the panel two levels up and reads its price type from structure_type and its recharge price
 * and max count from the trap table. It then sets the icon, the dimmed or bright state and the
 * price label. LateUpdate re-checks the charge count each frame until the trap is full.
 * OnButtonClick opens the purchase popup on a shortage, and otherwise sends one recharge request
 * for this trap's serial.
 */
using UnityEngine;

using static PacketProtocol;

public class ReloadTrapButton : MonoBehaviour {

	private StructureFixedData _targetData;
	private BuildingObject _targetBuilding;
	
	[SerializeField] private UISprite _priceTypeSprite = null;
	[SerializeField] private UILabel _priceLabel = null;
	[SerializeField] private UISprite _btnSprite = null;
	private int _price;
	private bool _canReload;
	private int _maxCount;
	private bool _isMaxcount;
	private Constant.RESOURCE_TYPE resourecType;



	public void Start()
	{

		//ビルドアウトラインのScriptを取得.
		_targetData = this.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()
			._targetBuilding.GetComponent<BuildingObject>()._fixedData;
		_targetBuilding = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);

		// The price type comes from the structure_type row for the trap's TypeID, so it can be
		// food, gold or mana stone.
		CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

		//CSVから値を持ってくる
		resourecType = (Constant.RESOURCE_TYPE)_csvData.GetIntValue(_targetData.TypeID, "PRICE_TYPE");
		_priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourecType);

		CSVData trapData = ClassSingleton<CSVDataManager>.Instance.GetData("trap");

		// Rows are scanned from ID 1 until one is missing; the first row whose TRAP_ID matches
		// supplies both values.
		for(int i = 1; trapData.ContainsID(i); i++)
		{
			int buildingID = trapData.GetIntValue(i, "TRAP_ID");
			if( _targetData.Id == buildingID)
			{
				_price = trapData.GetIntValue(i, "RECHARGE");
				_maxCount = trapData.GetIntValue(i, "MAX_COUNT");
				break;
			}
		}
		if(_price == 0)
		{
			// A zero price, including when no row matched, leaves the label unset and _isMaxcount
			// false, so clicks still go through.
			return;
		}
		//罠が満タンだったら匕数を上げない
		CStructure _st= UserManager.UniqueInstance.StructureManager.GetStructure(_targetData.Srl);
		if (_st != null)
		{
			// Dims only when the charges exactly equal the max count. Example: with MAX_COUNT 4, 4
			// charges dims and 3 charges stays bright.
			if (_st.ChargeCount == _maxCount)
			{
				_btnSprite.alpha = 0.5f;
				GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 0.5f);
				GetComponent<UIButton>().hover.a = 0.5f;
				GetComponent<UIButton>().pressed.a = 0.5f;
				_isMaxcount = true;
			}
			else
			{
				_btnSprite.alpha = 1.0f;
				GetComponent<UIButton>().defaultColor = new Color(1, 1, 1);
				GetComponent<UIButton>().hover.a = 1.0f;
				GetComponent<UIButton>().pressed.a = 1.0f;
				_isMaxcount = false;
			}
		}

		//資源量足りてるかどうか判定する
		if(!CheckResoucre())
		{
			_priceLabel.color = Constants.NEGATIVE_COLOR;
		}
		_priceLabel.text = _price.ToString ("N0");
	}


	public void LateUpdate()
	{
		//資源量足りてるかどうか判定する
		if(!CheckResoucre())
		{
			_priceLabel.color = Constants.NEGATIVE_COLOR;
		}

		// While not full, the check below repeats every frame so the button can dim as charges
		// arrive. Once full, it stops checking.
		if (_isMaxcount) {
			return;
		}

		CStructure _st= UserManager.UniqueInstance.StructureManager.GetStructure(_targetData.Srl);
		//罠が満タンだったら匕数を上げない
		if (_st != null)
		{
			if (_st.ChargeCount == _maxCount)
			{
				_btnSprite.alpha = 0.5f;
				GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 0.5f);
				GetComponent<UIButton>().hover.a = 0.5f;
				GetComponent<UIButton>().pressed.a = 0.5f;
				_isMaxcount = true;
			}
			else
			{
				_btnSprite.alpha = 1.0f;
				GetComponent<UIButton>().defaultColor = new Color(1, 1, 1);
				GetComponent<UIButton>().hover.a = 1.0f;
				GetComponent<UIButton>().pressed.a = 1.0f;
				_isMaxcount = false;
			}
		}
	}

	public void OnButtonClick()
	{
		if (_isMaxcount) {
			return;
		}

		BuildControl control = FindObjectOfType<BuildControl>();

		//資源が足りない場合,資源購入画面をOpenさせる.
		if(!CheckResoucre())
		{
			// Stays 0 for any other resource type, though CheckResoucre treats such types as
			// affordable, so this branch is not reached for them.
			int hasResourceNum = 0;
			switch(resourecType)
			{
			case Constant.RESOURCE_TYPE.RT_FOOD:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Food;
				break;
			case Constant.RESOURCE_TYPE.RT_GOLD:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Gold;
				break;
			case Constant.RESOURCE_TYPE.RT_MANASTONE:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.ManaStone;
				break;
			}
			BuyResourceRaram param = new BuyResourceRaram();
			param.TargetSrl = _targetData.Srl;
			param.ResourceType = (int)resourecType;
			// Example: a price of 500 with 320 held asks to buy 180.
			param.Amount = _price - hasResourceNum;
			param._delOK = this.OnButtonClick;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);

			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
			if(control != null)
			{
				control.DeselectBuilding();
			}
			return;
		}


		//罠チャージをサーバーにリクエスト
		NetworkModule.OutPacket outpacket = new NetworkModule.OutPacket(ECLIENTINTER.CI_TrapRechargeRequest);
		// The request carries only the trap's serial. The client changes no trap state itself
		// here.
		outpacket.Encode8(_targetData.Srl);

		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outpacket);

		if(control != null)
		{
			control.DeselectBuilding();
		}
	}


	//資源量足りてるか判定
	private bool CheckResoucre()
	{
		switch(resourecType)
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
