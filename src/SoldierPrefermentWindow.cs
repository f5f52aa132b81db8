/*
 * Shows a soldier class upgrade: the hero's current soldier beside a preview soldier built locally
 * from the soldier CSV row for the target class, with both models placed at scene anchors. The
 * upgrade price is checked against the lord's mana stone or food. Open reads its parameter and
 * builds the models before filling labels, since the preview soldier exists only after
 * CreateModel. The upgrade button either opens a resource purchase popup that calls it again, or
 * sends the class-change packet; back and completion both return to the squad info window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoldierPrefermentWindow : UIWindowBase
{
	[SerializeField] private UISprite _resourceSprite = null;
	[SerializeField] private UILabel _resourceLabel = null;
	[SerializeField] private UISprite _costSprite = null;
	[SerializeField] private UILabel _costLabel = null;
	[SerializeField] private UILabel _currentSoldierNameLabel = null;
	[SerializeField] private UILabel _currentSoldierLevelLabel = null;
	[SerializeField] private UILabel _nextSoldierNameLabel = null;
	[SerializeField] private UILabel _nextSoldierLevelLabel = null;
	[SerializeField] private SoldierInfo _currentSoldierInfo = null;
	[SerializeField] private SoldierInfo _nextSoldierInfo = null;
	/// <summary>
	/// Hero Srl used when no hero list was passed.
	/// </summary>
	public Int64 _heroSrl;

	private List<Hero> _heroList = null;
	private Soldier _currentSoldier = null;
	private Soldier _nextSoldier = null;
	/// <summary>
	/// Position in _heroList, handed back to the squad window on return.
	/// </summary>
	private int _currentIndex = -1;
	private int _soldierPrefermentID = -1;
	private List<SoldierModel> _modelList = null;

	/// <summary>
	/// Result of the last price check, stored as an error code's byte value; ClickPrefermentBtn
	/// branches on it.
	/// </summary>
	private System.Byte _errorCode;
	/// <summary>
	/// Shortfall from the last failed check; a price of 1000 with 600 food gives 400.
	/// </summary>
	private int _requireCost;

	public override void Open (UIParam param)
	{
		if(SceneMain.Instance != null)
		{
			SceneMain.Instance.TurnOnSoldierCamera();
		}
		
        var soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		_modelList = new List<SoldierModel>();
		_heroList = (param as SoldierPrefermentWindowParm).HeroList;
		_currentIndex = (param as SoldierPrefermentWindowParm).Index;
		_soldierPrefermentID = (param as SoldierPrefermentWindowParm).SoldierPrefermentID;
		_heroSrl = (param as SoldierPrefermentWindowParm).HeroSrl;
		
		if(_heroList != null) // 히어로 일람을 정상으로 가져왔다면 리스트를 이용, 아니라면 Srl에 바로 접근
			_currentSoldier = (_heroList[_currentIndex] as Hero).Soldier;
		else
		{
			Hero CurrentHero = ClassSingleton<HeroManager>.Instance.GetHero(_heroSrl);
			_currentSoldier = CurrentHero.Soldier;
		}
		// Must come after _currentSoldier is set, because the preview copies its level and its
		// model goes first in the list.
		CreateModel();

        Constant.RESOURCE_TYPE resourceType = (Constant.RESOURCE_TYPE)soldierData.GetIntValue(_soldierPrefermentID, "UPGRADE_PRICE_TYPE");
        int cost = soldierData.GetIntValue(_soldierPrefermentID, "UPGRADE_PRICE");

		_resourceSprite.spriteName = _costSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourceType);
		_costLabel.text = Constants.ConvertCommaNnumber(cost);
		// Only mana stone and food prices are compared with the lord's stock.
		if(resourceType == Constant.RESOURCE_TYPE.RT_MANASTONE)
		{
			_resourceLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);
			if(cost <= (int)ClassSingleton<LordManager>.Instance.ManaStone)
			{
				_costLabel.color = Color.white;
				_errorCode = (System.Byte)Constant.ErrorCode.SUCCESS;
			}
			else
			{
				_costLabel.color = Constants.NEGATIVE_COLOR;
				_errorCode = (System.Byte)Constant.ErrorCode.NOT_ENOUGH_MANA;
			    _requireCost = cost-(int)ClassSingleton<LordManager>.Instance.ManaStone;
			}
		}
		else if(resourceType == Constant.RESOURCE_TYPE.RT_FOOD)
		{
			_resourceLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Food);
			if(cost <= (int)ClassSingleton<LordManager>.Instance.Food)
			{
				_costLabel.color = Color.white;
				_errorCode = (System.Byte)Constant.ErrorCode.SUCCESS;
			}
			else
			{
				_costLabel.color = Constants.NEGATIVE_COLOR;
				_errorCode = (System.Byte)Constant.ErrorCode.NOT_ENOUGH_FOOD;
			    _requireCost = cost-(int)ClassSingleton<LordManager>.Instance.Food;
			}
		}

		_currentSoldierInfo.Open(_currentSoldier);
		_nextSoldierInfo.Open(_nextSoldier);
		// With develop level 2 this reads "Lv. Name +2".
		_currentSoldierNameLabel.text = "Lv. " + _currentSoldier.FixedData.Name + " +" + _currentSoldier.LiquidData.DevelopLevel;
		_currentSoldierLevelLabel.text = "Lv. " + _currentSoldier.LiquidData.Level;
		_nextSoldierNameLabel.text = "Lv. " + _nextSoldier.FixedData.Name + " +" + _nextSoldier.LiquidData.DevelopLevel;
		_nextSoldierLevelLabel.text = "Lv. " + _nextSoldier.LiquidData.Level;

		// Lets the back button return to the squad window; ClickBackBtn removes the registration.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
	}

	/// <summary>
	/// Destroys both soldier models and drops the references; Open builds a new list.
	/// </summary>
	public override void Close ()
	{
		_currentSoldier = null;
		_nextSoldier = null;
		_heroList = null;
		for( int i=0; i < _modelList.Count; i++)
		{
			Destroy(_modelList[i].Model);
		}
		_modelList.Clear();
		_modelList = null;
	}

	/// <summary>
	/// Returns to the squad info window at the same hero index; outside the main scene, the
	/// village's hero studio is reopened as well.
	/// </summary>
	public void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
		SquadInfoWindowParam param = new SquadInfoWindowParam();
		param.HeroList = _heroList;
		param.Index = _currentIndex;
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, param);
		if(SceneMain.Instance == null)
		{
			LimitedSingleton<VillageController>.Instance.OpenHeroInfoStudio();
		}
	}

	public void ClickPrefermentBtn()
	{
		// When resources are short, opens a purchase popup for the missing amount whose OK
		// callback calls this method again. The UI controller's refresh target is set to
		// RefreshPrefermentBtn so the price state can be rechecked after buying.
		if(_errorCode != (System.Byte)Constant.ErrorCode.SUCCESS)
		{
			if (_errorCode == (System.Byte)Constant.ErrorCode.NOT_ENOUGH_MANA ||
                _errorCode == (System.Byte)Constant.ErrorCode.NOT_ENOUGH_FOOD)
			{
				BuyResourceRaram param = new BuyResourceRaram();
                param.Amount = _requireCost;
				switch(_errorCode)
				{
                case (byte)Constant.ErrorCode.NOT_ENOUGH_FOOD:
					// Purchase popup codes: 1 food, 2 gold, 3 mana.
					param.ResourceType = 1;
					break;
                case (byte)Constant.ErrorCode.NOT_ENOUGH_GOLD:
					param.ResourceType = 2;
					break;
                case (byte)Constant.ErrorCode.NOT_ENOUGH_MANA:
					param.ResourceType = 3;
					break;
				}
                param._delOK = ClickPrefermentBtn;
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);

				Singleton<UIController>.Instance.TargetRefreshUI = null;
				Singleton<UIController>.Instance.TargetRefreshUI = RefreshPrefermentBtn;
			}
		}
		else
		{
			// Encodes the hero Srl as 8 bytes, then the target soldier ID as 4 bytes. The loading
			// popup shows only if the send was accepted.
			NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SoldierChangeClass);
			if(_heroList != null)
				outPacket.Encode8(_heroList[_currentIndex].FixedData.Srl);
			else
			{
				Hero CurrentHero = ClassSingleton<HeroManager>.Instance.GetHero(_heroSrl);
				outPacket.Encode8(CurrentHero.FixedData.Srl);
			}
			outPacket.Encode4(_soldierPrefermentID);

			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}

	/// <summary>
	/// Returns to the squad window first, then shows the completion message on top of it.
	/// </summary>
	public void CompleteSoldierPreferment()
	{
		ClickBackBtn();

		MessagePopupWindowParam param = new MessagePopupWindowParam();
		param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.BUILDUP_SOLDIER_END_MESSAGE);
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, param);
	}

	private void CreateModel()
	{
        var soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

		List<GameObject> positionList = null;
		
		// Anchors come from the main scene when present, otherwise from the village; anchor 0
		// takes the current soldier and anchor 1 the preview.
		if(LimitedSingleton<SceneMain>.Instance != null)
		{
			positionList = SceneMain.Instance.SoldierPositionList;
		}
		else
		{
			positionList = LimitedSingleton<VillageController>.Instance.SoldierPositionList;
		}

		var newSoldierData = new CSoldier();
		_nextSoldier = new Soldier();
		
		// Builds a one-soldier preview at the current soldier's level, with base stats from the
		// target class row.
		newSoldierData.ID = _soldierPrefermentID;
		newSoldierData.Level = (Int16)_currentSoldier.LiquidData.Level;
		newSoldierData.CurrentCount = 1;
		newSoldierData.MaxCount = 1;
		newSoldierData.nrgStat[0] = (Int16)soldierData.GetFloatValue(newSoldierData.ID, "HP");
		newSoldierData.nrgStat[1] = (Int16)soldierData.GetFloatValue(newSoldierData.ID, "ATK");
		newSoldierData.nrgStat[2] = (Int16)soldierData.GetFloatValue(newSoldierData.ID, "DEF");
		newSoldierData.nrgStat[3] = (Int16)soldierData.GetFloatValue(newSoldierData.ID, "DEX");

		var riseStatusList = new List<float>();
		riseStatusList.Add(soldierData.GetFloatValue(newSoldierData.ID, "RISE_HP"));
		riseStatusList.Add(soldierData.GetFloatValue(newSoldierData.ID, "RISE_ATK"));
		riseStatusList.Add(soldierData.GetFloatValue(newSoldierData.ID, "RISE_DEF"));
		riseStatusList.Add(soldierData.GetFloatValue(newSoldierData.ID, "RISE_DEX"));
		
		// For each level above 1, adds log10 of a random value between 10% and 100% of the RISE
		// column; the HP term is also multiplied by level+1. With RISE_HP 100 at level 3, the
		// steps i=1 and i=2 add 2 to 4 and 3 to 6 HP before each Int16 truncation, so the preview
		// varies between openings.
		for(int i=1; i<newSoldierData.Level; i++)
		{
			for(int j=0; j<4; j++)
			{
				newSoldierData.nrgStat[j] += (Int16)((Mathf.Log10(UnityEngine.Random.Range(riseStatusList[j]*0.1f, riseStatusList[j]))) * (j==0 ? (i+1) : 1) );
			}
		}
		
		_nextSoldier.ImportServerData(-1, newSoldierData);
		
		_modelList.Add(_currentSoldier.ExportModel());
		_modelList.Add(_nextSoldier.ExportModel());
		
		for( int i=0; i < _modelList.Count; i++)
		{
			_modelList[i].Model.transform.parent = positionList[i].transform;
			_modelList[i].Model.transform.localPosition = Vector3.zero;
			_modelList[i].Model.transform.localRotation = Quaternion.Euler(0, 200, 0);
		}
	}

	/// <summary>
	/// Repeats Open's price check, so a purchase made in the popup updates the labels and
	/// _errorCode.
	/// </summary>
	public void RefreshPrefermentBtn()
	{
        var soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

        Constant.RESOURCE_TYPE resourceType = (Constant.RESOURCE_TYPE)soldierData.GetIntValue(_soldierPrefermentID, "UPGRADE_PRICE_TYPE");
        int cost = soldierData.GetIntValue(_soldierPrefermentID, "UPGRADE_PRICE");
		
		_resourceSprite.spriteName = _costSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourceType);
		_costLabel.text = Constants.ConvertCommaNnumber(cost);
		if(resourceType == Constant.RESOURCE_TYPE.RT_MANASTONE)
		{
			_resourceLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);
			if(cost <= (int)ClassSingleton<LordManager>.Instance.ManaStone)
			{
				_costLabel.color = Color.white;
				_errorCode = (System.Byte)Constant.ErrorCode.SUCCESS;
			}
			else
			{
				_costLabel.color = Constants.NEGATIVE_COLOR;
				_errorCode = (System.Byte)Constant.ErrorCode.NOT_ENOUGH_MANA;
				_requireCost = cost-(int)ClassSingleton<LordManager>.Instance.ManaStone;
			}
		}
		else if(resourceType == Constant.RESOURCE_TYPE.RT_FOOD)
		{
			_resourceLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Food);
			if(cost <= (int)ClassSingleton<LordManager>.Instance.Food)
			{
				_costLabel.color = Color.white;
				_errorCode = (System.Byte)Constant.ErrorCode.SUCCESS;
			}
			else
			{
				_costLabel.color = Constants.NEGATIVE_COLOR;
				_errorCode = (System.Byte)Constant.ErrorCode.NOT_ENOUGH_FOOD;
				_requireCost = cost-(int)ClassSingleton<LordManager>.Instance.Food;
			}
		}
		
	}
}
