/*
 * Runs the upgrade confirmation. Init, or ResetButton once Init has set the target, reads the next
 * level's price, price type and build time from the CSV. Both fill the labels and record whether
 * resources are short. OnClick needs those fields. It returns when every accelerator is busy,
 * opens the resource purchase popup on a shortage, and otherwise starts the upgrade locally, sends
 * the upgrade packet and closes the window. ResetButton is registered as the refresh callback so
 * the state can be rebuilt after a purchase.
 */
using UnityEngine;

using static PacketProtocol;

public class UpgradeConfirmButton : MonoBehaviour
{
	[SerializeField] private UISprite _priceTypeSprite = null;
	[SerializeField] private UILabel _upgradePriceLabel = null;
	[SerializeField] private UILabel _upgradeTimeLabel = null;

	//建築物
	private StructureFixedData _targetData;
	//資源量足りないかどうか
	private bool _isShortageResource;
	//アップグレードに必要資源の種類
	private int _resourceType;
	/// <summary>
	/// Holds the next level's price, or -1 at max level.
	/// </summary>
	private int _price;

	void Start ()
	{
	}
	
	
	/// <summary>
	/// Must be called before OnClick. Until then _targetData is null and ResetButton does nothing.
	/// </summary>
	public void Init (BuildingObject targetBuilding)
	{
		_targetData = targetBuilding._fixedData;
		CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData _csvStructureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		//アップグレードの値段を取得
		_price = _csvStructureData.GetIntValue(_targetData.Id + 1, "PRICE");
		//値段タイプを取得
		Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)_csvData.GetIntValue(_targetData.TypeID, "PRICE_TYPE");

		//アップグレード値段のタイプに対応しているアイコン画像を表示
		_priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);

		//最大LevelでなければUPGRADE値段を表示,最大Levelの場合表示しない(-1が入っている)
		if(_price != -1)
		{
			_upgradePriceLabel.text = _price.ToString("N0");

			//プレイヤーが持っている資源数
			int hasResourceNum = 0;
			//必要リソースの種別によるプレイヤーが所持しているリソースを取得
			_resourceType = (int)type;
			// Stores the type so OnClick can read the held amount again without the CSV.
			switch((int)type)
			{
			case (int)Constant.RESOURCE_TYPE.RT_FOOD:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Food;
				break;
			case (int)Constant.RESOURCE_TYPE.RT_GOLD:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Gold;
				break;
			case (int)Constant.RESOURCE_TYPE.RT_MANASTONE:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.ManaStone;
				break;
			}

			//資源量足りていない場合は赤色で表示する.
			if(_price > hasResourceNum)
			{
				// The shortage branch sets the label red, but only ResetButton sets it back to
				// white.
				_upgradePriceLabel.color = new Color(0.92156863f, 0.24705882f, 0.06666667f);
				// At max level neither branch runs, and the flag keeps its last value, false on a
				// fresh component.
				_isShortageResource = true;
			}
			else
			{
				_isShortageResource = false;
			}
		}

		//アップグレード時間の表示
		if(_upgradeTimeLabel != null)
		{
			//アップグレードかかる時間を取得
			int time = _csvStructureData.GetIntValue(_targetData.Id + 1, "BUILD_TIME");
			// The BUILD_TIME value from row Id + 1 is formatted by TimeClass.
			TimeClass tmpTime = new TimeClass();
			tmpTime.SetTime(time);
			//アップグレード時間を表示.
			_upgradeTimeLabel.text = tmpTime.GetTime();
		}
	}

	public void ResetButton()
	{
		// Guards the refresh callback from running before Init has set a target.
		if(_targetData == null)
		{
			return;
		}

		CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData _csvStructureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		//アップグレードの値段を取得
		_price = _csvStructureData.GetIntValue(_targetData.Id + 1, "PRICE");
		//値段タイプを取得
		Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)_csvData.GetIntValue(_targetData.TypeID, "PRICE_TYPE");

		//アップグレード値段のタイプに対応しているアイコン画像を表示
		_priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);

		//最大LevelでなければUPGRADE値段を表示,最大Levelの場合表示しない(-1が入っている)
		if(_price != -1)
		{
			_upgradePriceLabel.text = _price.ToString("N0");

			//プレイヤーが持っている資源数
			int hasResourceNum = 0;
			//必要リソースの種別によるプレイヤーが所持しているリソースを取得
			_resourceType = (int)type;
			switch((int)type)
			{
			case (int)Constant.RESOURCE_TYPE.RT_FOOD:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Food;
				break;
			case (int)Constant.RESOURCE_TYPE.RT_GOLD:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Gold;
				break;
			case (int)Constant.RESOURCE_TYPE.RT_MANASTONE:
				hasResourceNum = (int)ClassSingleton<LordManager>.Instance.ManaStone;
				break;
			}
			
			//資源量足りていない場合は赤色で表示する.
			if(_price > hasResourceNum)
			{
				_upgradePriceLabel.color = new Color(0.92156863f, 0.24705882f, 0.06666667f);
				_isShortageResource = true;
			}
			else
			{
				_upgradePriceLabel.color = Color.white;
				_isShortageResource = false;
			}
		}
		
		//アップグレード時間の表示
		if(_upgradeTimeLabel != null)
		{
			//アップグレードかかる時間を取得
			int time = _csvStructureData.GetIntValue(_targetData.Id + 1, "BUILD_TIME");
			TimeClass tmpTime = new TimeClass();
			tmpTime.SetTime(time);
			//アップグレード時間を表示.
			_upgradeTimeLabel.text = tmpTime.GetTime();
		}
	}
	
    //Upgrade Buttonを押した場合の処理.
	public void OnClick()
    {
		//調整建築がなくてまたはアップグレード可能な調整所数を超えた場合
       //アップグレードができないことになる
		if(ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.UPGRADE_ACCELERATE).Count <= ClassSingleton<StructureManger>.Instance.GetUpGradingList().Count)
		{
			
			// Returns silently, unlike UpgradeButtonNGUI, which opens the boost popup in the same
			// case.
			return;
		}

		//プレイヤーが持っている資源数
		int hasResourceNum = 0;
		// Read fresh here, because resources may have changed since Init.
		switch(_resourceType)
		{									
		case (int)Constant.RESOURCE_TYPE.RT_FOOD:
			hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Food;
			break;
		case (int)Constant.RESOURCE_TYPE.RT_GOLD:
			hasResourceNum = (int)ClassSingleton<LordManager>.Instance.Gold;
			break;
		case (int)Constant.RESOURCE_TYPE.RT_MANASTONE:
			hasResourceNum = (int)ClassSingleton<LordManager>.Instance.ManaStone;
			break;
		}
		//資源が足りない場合,資源購入画面をOpenさせる.
		if(_isShortageResource)
		{
			BuyResourceRaram param = new BuyResourceRaram();

			param.TargetSrl = _targetData.Srl;
			param.ResourceType = _resourceType;
			// Example: a price of 2000 with 1500 held asks to buy 500.
			param.Amount = _price - hasResourceNum;
			param._delOK = this.OnClick;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);

			// The callback is cleared and then replaced with ResetButton, so the labels and
			// shortage flag are rebuilt when the refresh happens.
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
			
			//タッチした指がボタンから離れたらResetする
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = new BasicUI.RefreshUI(this.ResetButton);
			return;
		}
		// The local upgrade runs before the packet is sent, and the window closes last.
		GameObject targetObject = GameObject.Find("BuildController");
		
		//UPGRADE関数呼び出し.
		targetObject.GetComponent<BuildControl>().BuildingUpgrade();
			
		//アップグレードOPCODEを送る.
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_UpgradeStructure);
		packet.Encode8(_targetData.Srl);
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
		
		//ウィンドウを閉じる (ビルドモードを終了)
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

}
