/*
 * Offers one recharge for every earth, fire, holy, ice and wind trap at once, priced in gold.
 * Start gathers the traps, adds up each one's recharge cost and max count from the trap table, and
 * sets the button's look and price label. LateUpdate keeps the red shortage colour and the dimmed
 * full state current. OnButtonClick then either opens the resource purchase popup or sends one
 * recharge request per trap. The _isMaxcount flag, set in Start or LateUpdate, blocks both the
 * click and further per-frame checks.
 */
using UnityEngine;
using System.Collections.Generic;

using static PacketProtocol;

public class ReloadAllTrapButton : MonoBehaviour {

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

	private List<Structure> _trapList;

	public void Start()
	{
		List<Structure> list1 = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.TRAP_EARTH);
		List<Structure> list2 = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.TRAP_FIRE);
		List<Structure> list3 = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.TRAP_HOLY);
		List<Structure> list4 = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.TRAP_ICE);
		List<Structure> list5 = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.TRAP_WIND);

		// Null lists from the manager are skipped, so a missing trap type adds nothing to the
		// list.
		_trapList = new List<Structure>();
		if (list1 != null)
		{
			_trapList.AddRange(list1);
		}
		if (list2 != null)
		{
			_trapList.AddRange(list2);
		}
		if (list3 != null)
		{
			_trapList.AddRange(list3);
		}
		if (list4 != null)
		{
			_trapList.AddRange(list4);
		}
		if (list5 != null)
		{
			_trapList.AddRange(list5);
		}

		CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData trapData = ClassSingleton<CSVDataManager>.Instance.GetData("trap");

		// The price type is fixed to gold here and not read from the CSV, and CheckResoucre and
		// the purchase amount depend on that.
		resourecType = Constant.RESOURCE_TYPE.RT_GOLD;
		_priceTypeSprite.spriteName =  Constants.EnumToString<Constant.RESOURCE_TYPE>(resourecType);

		//読み込むトラップ総コストを計算する
		int priceCount = 0;
		int _totalMaxCount = 0;
		int nowCount = 0;
		bool isCharging = false;
		for(int i = 0; i < _trapList.Count; i++)
		{
			// Trap table rows are scanned from ID 1 upward and the scan stops at the first ID that
			// is not present.
			for(int j = 1; trapData.ContainsID(j); j++)
			{
				int trapId = trapData.GetIntValue(j, "TRAP_ID");
				if(trapId == _trapList[i].FixedData.Id)
				{
					CStructure _st= UserManager.UniqueInstance.StructureManager.GetStructure(_trapList[i].FixedData.Srl);
					// チャージ中のトラップがあった場合は全体の再チャージを不可にする.
					if (_st != null && _st.ChargeCount > 0)
					{
						// A trap that still holds charges adds nothing to the price or the max
						// count, and the button shows as full below.
						isCharging = true;
						break;
					}
					
					//再装填コストを加算.
					priceCount += trapData.GetIntValue(j, "RECHARGE");
					//罠最大装填数を加算.
					_totalMaxCount += trapData.GetIntValue(j, "MAX_COUNT");

					if (_st != null)
					{
						// Adds the trap's current charges, which are at most zero on this path.
						nowCount += _st.ChargeCount;
					}

					break;
				}
			}
		}

		//ビルドアウトラインのScriptを取得.
		_targetData = this.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>()
			._targetBuilding.GetComponent<BuildingObject>()._fixedData;
		// Takes the serial from the building that owns the panel two levels up. LateUpdate later
		// uses that serial as its gate.
		_targetBuilding = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);

		_price = priceCount;
		_maxCount = _totalMaxCount;
		// With a zero price and no trap holding charges the button keeps its prefab look and the
		// price label is never written.
		if(_price == 0 && !isCharging)
		{
			return;
		}
		//罠が満タンだったら匕数を上げない
		if(nowCount == _totalMaxCount || isCharging)
		{
			_btnSprite.alpha = 0.5f;
			GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 0.5f);
			GetComponent<UIButton>().hover.a = 0.5f;
			GetComponent<UIButton>().pressed.a = 0.5f;
			// Once set, this stops OnButtonClick and makes LateUpdate return right after its
			// colour check.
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

	//資源量足りてるかどうか判定する
		if(!CheckResoucre())
		{
			// Only a shortage turns the label red; nothing in this class sets it back.
			_priceLabel.color = Constants.NEGATIVE_COLOR;
		}
		_priceLabel.text = _price.ToString ("N0");

		//資源量足りてるかどうか判定する
		if(!CheckResoucre())
		{
			_priceLabel.color = Constants.NEGATIVE_COLOR;
		}
		_priceLabel.text = _price.ToString ("N0");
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
			BuyResourceRaram param = new BuyResourceRaram();
			param.TargetSrl = _targetData.Srl;
			param.ResourceType = (int)resourecType;
			// Gold is the only price type here. Example: a price of 1200 with 900 gold asks to buy
			// 300.
			param.Amount = _price - ClassSingleton<LordManager>.Instance.Gold;
			// Passes this method as the popup's OK callback.
			param._delOK = this.OnButtonClick;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);

			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
			if(control != null)
			{
				control.DeselectBuilding();
			}
			return;
		}

		// Each trap gets its own request carrying its serial; no request covers the whole group.
		for(int i = 0; i < _trapList.Count; i++)
		{
			//罠チャージをサーバーにリクエスト
			NetworkModule.OutPacket outpacket = new NetworkModule.OutPacket(ECLIENTINTER.CI_TrapRechargeRequest);
			outpacket.Encode8(_trapList[i].FixedData.Srl);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outpacket);
		}

		if(control != null)
		{
			control.DeselectBuilding();
		}
	}

	//罠表示を毎フレーム更新
	public void LateUpdate()
	{
		// This runs before the early return, so the red shortage colour is still applied after the
		// button is dimmed.
		if(!CheckResoucre())
		{
			_priceLabel.color = Constants.NEGATIVE_COLOR;
		}

		if (_isMaxcount) {
			return;
		}

		// The owning building's structure is only tested for null, as a gate on the refresh below.
		CStructure _st= UserManager.UniqueInstance.StructureManager.GetStructure(_targetData.Srl);
		// The traps' charges, summed: as in Start, a trap that holds any blocks the recharge of all.
		int nowCount = 0;
		for(int i = 0; i < _trapList.Count; i++)
		{
			CStructure trap = UserManager.UniqueInstance.StructureManager.GetStructure(_trapList[i].FixedData.Srl);
			if (trap != null)
			{
				nowCount += trap.ChargeCount;
			}
		}
		//罠が満タンだったら匕数を上げない
		if (_st != null)
		{
			// Any positive total dims the button. Because _isMaxcount then makes later frames
			// return early, the button does not brighten again while this component lives.
			if (nowCount == _maxCount || nowCount > 0)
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


	/// <summary>
	/// Compares the price with the held amount cast to int. Any resource type other than the three
	/// listed counts as affordable.
	/// </summary>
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
