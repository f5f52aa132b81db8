/*
 * Drives the upgrade button on a building panel. Start shows the next level's price and its
 * resource icon, colours the price red when the player cannot pay, and sets the button state from
 * _isEnable. OnButtonClick opens the boost popup when every upgrade accelerator is busy, and
 * otherwise opens the upgrade window for the building. SetEnable can change _isEnable at any time,
 * and OnPress and OnHover re-apply the disabled state so the button's colour does not change while
 * it is disabled.
 */
using UnityEngine;

using static PacketProtocol;

public class UpgradeButtonNGUI : MonoBehaviour
{
	[SerializeField] private UISprite _priceTypeSprite = null;
	[SerializeField] private UILabel _upGradePriceLabel = null;
	
	//対象の情報
	private StructureFixedData _targetData;

	//建築物アップグレードが可能かどうか.
	private bool _isEnable = true;

	private void Start ()
	{
		//ビルドアウトラインのScriptを取得.
		if(_targetData == null)
		{
			BuildingFeatureEventsNGUI targetScript = FindObjectOfType<BuildingFeatureEventsNGUI>();
			_targetData = targetScript._targetBuilding.GetComponent<BuildingObject>()._fixedData;
		}

		CSVData _csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData _csvStructureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

		//アップグレードの値段を取得
		int fUpgradePrice = _csvStructureData.GetIntValue(_targetData.Id + 1, "PRICE");
		//値段タイプを取得
		Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)_csvData.GetIntValue(_targetData.TypeID, "PRICE_TYPE");

		// The icon is set even at max level, when no price is shown.
		_priceTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);

		//最大LevelでなければUPGRADE値段を表示,最大Levelの場合表示しない.
		if(fUpgradePrice != -1)
		{
			// The price comes from the next row, Id + 1, so Id 305 reads row 306. A price of -1
			// means no next level, and the label is left as it was.
			_upGradePriceLabel.text = fUpgradePrice.ToString("N0");

			int hasResourceNum = 0;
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
			if(fUpgradePrice > hasResourceNum)
			{
				// Example: a price of 800 with 600 held turns the label red. The button stays
				// usable either way.
				_upGradePriceLabel.color = new Color(0.92156863f, 0.24705882f, 0.06666667f);
			}
		}
		//Buttonが使用不可の場合，色を変える.
		if(!_isEnable)
		{
			// Start re-applies the state, because SetEnable may have been called before Start ran.
			GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
		}
		else
		{
			GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		}
	}
    

	private void Update ()
	{
		
	}

	//ボタンをクリックすると
	public void OnButtonClick()
	{
		if(!_isEnable)
		{
			return;
		}

		// Example: 2 accelerator buildings with 2 upgrades running shows the boost popup. With
		// none built, the count of 0 is never greater than the running upgrades, so the popup is
		// always shown.
		if(ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.ST.UPGRADE_ACCELERATE).Count 
			<= ClassSingleton<StructureManger>.Instance.GetUpGradingList().Count)
		{
			//調整建築がなくてまたはアップグレード可能な調整所数を超えた場合
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUILD_BOOST, null);
		}
		else
		{
			//建築物UPGRADEウィンドウをOpenさせる
			BuildingInfoParam param = new BuildingInfoParam();

			// The serial is looked up again because the building may be gone since Start.
			BuildingObject targetBuilding = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_targetData.Srl);
			
			//BuildingObjectがnullの場合戻る.
			if(targetBuilding == null)
			{
				return;
			}
			
			param.TargetBuilding = targetBuilding;

			LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUILDING_UPGARDE, param);
		}
	}

	//Buttonが使用可能・不可を設定する
	public void SetEnable(bool enable)
	{
		// Sets the flag and updates the button's colour state at once.
		_isEnable = enable;
		
		//Buttonが使用不可の場合，色を変える.
		if(!_isEnable)
		{
			GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
		}
		else
		{
			GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		}
	}

	//Buttonが使用できないときButtonをPressしても色を変えないようにする
	public void OnPress()
	{
		if(!_isEnable)
		{
			// Forces the Disabled look again after NGUI's own press handling.
			GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			return;
		}
	}


	//Buttonが使用できないときButtonをHoverしても色を変えないようにする
	public void OnHover()
	{
		if(!_isEnable)
		{
			GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			return;
		}
	}
}
