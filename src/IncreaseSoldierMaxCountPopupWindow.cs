/*
 * A popup that shows the soldier's current and next maximum count and the food cost of raising the
 * maximum by one. It then either sends the increase request or opens a resource purchase popup.
 * Open computes the cost and records the outcome in _errorCode and _requireCost, which
 * ClickIncreaseBtn branches on. While a purchase is pending, RefreshIncreaseBtn is the UI
 * controller's refresh target and recomputes the cost and food. Close clears that target. Open
 * registers ClickCloseBtn as the back-button handler, and ClickCloseBtn unregisters it.
 */
using UnityEngine;

public class IncreaseSoldierMaxCountPopupWindow : MonoBehaviour
{
	[SerializeField] private UILabel _currentSoldierCountLabel;
	[SerializeField] private UILabel _currentSoldierMaxCountLabel;
	[SerializeField] private UILabel _IncreaseSoldierCountLabel;
	[SerializeField] private UILabel _IncreaseSoldierMaxCountLabel;
	[SerializeField] private UILabel _foodLabel;
	[SerializeField] private UILabel _costLabel;
	
	private Hero _hero = null;
	/// <summary>
	/// SUCCESS when current food covers the cost and NOT_ENOUGH_FOOD otherwise; written by Open and
	/// RefreshIncreaseBtn.
	/// </summary>
	private Constant.ErrorCode _errorCode;
	/// <summary>
	/// Food shortfall; only written when food is short and only read in that case.
	/// </summary>
	private int _requireCost;
	
	public void Open (Hero hero)
	{
		NGUITools.SetActive(this.gameObject, true);
		
		_hero = hero;

		_currentSoldierCountLabel.text = _hero.Soldier.LiquidData.CurrentCount.ToString();
		_IncreaseSoldierCountLabel.text = _hero.Soldier.LiquidData.CurrentCount.ToString();

		_currentSoldierMaxCountLabel.text = string.Format("/{0}", _hero.Soldier.LiquidData.MaxCount);
		// The next maximum is MaxCount+1 preceded by the positive colour's hex string, e.g.
		// MaxCount 5 shows "/", the colour code, then "6".
		_IncreaseSoldierMaxCountLabel.text = string.Format("/{0}{1}", Constants.ColorToHex(Constants.POSITIVE_COLOR), _hero.Soldier.LiquidData.MaxCount+1);
		
		_foodLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Food);
		
		// cost 계산
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		int maxSoldier = soldierCSV.GetIntValue(hero.Soldier.FixedData.ID, "MAX_SOLDIER");
		
		CSVData increasePriceCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier_increaseMax_price_percent");
		// The column is chosen by the current maximum and the row by the soldier's MAX_SOLDIER.
		// With MaxCount 5, PRICE_PERCENT_5 is read and divided by 100.
		float percent = increasePriceCSV.GetFloatValue(maxSoldier, "PRICE_PERCENT_" + _hero.Soldier.LiquidData.MaxCount) * 0.01f;
		
		int currentDevelopLevel = ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)_hero.Soldier.FixedData.SoldierType];
		
		CSVData researchCSV = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
		// The multiplier stays 1 at develop level 0; otherwise it is 1 plus the research percent
		// over 100, e.g. 20 gives 1.2.
		float currentDevelopLevelPercent = 1f;
		
		if(currentDevelopLevel > 0)
			currentDevelopLevelPercent = (researchCSV.GetFloatValue(currentDevelopLevel, "SOLDIER_AMOUNT_PERCENT") * 0.01f) + 1f;
		
		int heroSoldierRank = _hero.Soldier.GetRankValueByOrigin(currentDevelopLevelPercent);
		
		// The cost is the rank value times the percent, truncated; rank 3000 at 15 percent gives
		// 450 food.
		int requireFood = (int)(heroSoldierRank * percent);
		
		if(requireFood <= (int)ClassSingleton<LordManager>.Instance.Food)
		{
			_costLabel.color = Color.white;
			_errorCode = Constant.ErrorCode.SUCCESS;
		}
		else
		{
			// For example, a cost of 450 with 300 food gives a shortfall of 150, which becomes the
			// purchase amount.
			_requireCost = requireFood - (int)ClassSingleton<LordManager>.Instance.Food;
			_costLabel.color = Constants.NEGATIVE_COLOR;
			_errorCode = Constant.ErrorCode.NOT_ENOUGH_FOOD;
		}
		// The cost label always shows the full cost, not the shortfall.
		_costLabel.text = Constants.ConvertCommaNnumber(requireFood);	
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, this.gameObject.name);
	}
	
	public void Close()
	{
		_hero = null;
		// Clears the refresh target set while a purchase was pending, so later UI refreshes stop
		// calling into this closed popup.
		Singleton<UIController>.Instance.TargetRefreshUI = null;
		NGUITools.SetActive(this.gameObject, false);
	}
	
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		Close();
	}
	
	public void ClickIncreaseBtn()
	{
		// Sends the hero's Srl as an 8-byte value. The loading popup only opens if SendPacket
		// returns true, but this popup closes either way.
		if(_errorCode == Constant.ErrorCode.SUCCESS)
		{
			var packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SoldierIncreaseMaxCount);
			packet.Encode8(_hero.FixedData.Srl);
			if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			ClickCloseBtn();
		}
		else if(_errorCode == Constant.ErrorCode.NOT_ENOUGH_FOOD)
		{
			// Asks the player to buy exactly the shortfall of resource type 1, with
			// ClickIncreaseBtn as the OK callback. Confirming therefore re-runs this method with
			// whatever state _errorCode holds by then.
			BuyResourceRaram buyResourceRaram = new BuyResourceRaram();
			buyResourceRaram.Amount = _requireCost;
			buyResourceRaram.ResourceType = 1;
			buyResourceRaram._delOK = ClickIncreaseBtn;

			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, buyResourceRaram);
			
			Singleton<UIController>.Instance.TargetRefreshUI = null;
			// RefreshIncreaseBtn becomes the refresh target, so food changes after the purchase
			// update this popup's cost state.
			Singleton<UIController>.Instance.TargetRefreshUI = RefreshIncreaseBtn;
		}
	}
	
	/// <summary>
	/// Recomputes the cost from the soldier's stored RankValue and the same percent column, without
	/// the develop-level factor Open applies. It then refreshes the cost text and colour,
	/// _errorCode, _requireCost and the food label.
	/// </summary>
	public void RefreshIncreaseBtn()
	{
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		int maxSoldier = soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "MAX_SOLDIER");
		
		CSVData increasePriceCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier_increaseMax_price_percent");
		float percent = increasePriceCSV.GetFloatValue(maxSoldier, "PRICE_PERCENT_" + _hero.Soldier.LiquidData.MaxCount) * 0.01f;
		
		int increaseMaxCount = (int)(_hero.Soldier.LiquidData.RankValue * percent);
		
		// Compares against the untruncated food value, while the shortfall below uses the
		// truncated one.
		if(increaseMaxCount <= ClassSingleton<LordManager>.Instance.Food)
		{
			_costLabel.color = Color.white;
			_errorCode = Constant.ErrorCode.SUCCESS;
		}
		else
		{
			_requireCost = increaseMaxCount - (int)ClassSingleton<LordManager>.Instance.Food;
			_costLabel.color = Constants.NEGATIVE_COLOR;
			_errorCode = Constant.ErrorCode.NOT_ENOUGH_FOOD;
		}
		
		_costLabel.text = Constants.ConvertCommaNnumber(increaseMaxCount);	
		_foodLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Food);
	}
}
