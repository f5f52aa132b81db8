/*
 * Shows one soldier type's research tree and starts its next step. SetSoldierDevelopTree stores
 * the type and calls ApplyData, which fills each SoldierDevelopment entry. ApplyData then shows
 * the next step's name, cost and time, a locked message, or a completed message, and records
 * whether the player can pay in _errorCode and _requireCost. ClickDevelopBtn relies on the last
 * ApplyData. It opens a resource purchase popup, shows an error, or sends a research start packet.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoldierDevelopContainer : MonoBehaviour
{
	#region Variables	
	[SerializeField] List<SoldierDevelopment>	_soldierDevelopmentList;
	[SerializeField] UILabel _developLevelLabel;

	[SerializeField] GameObject _developCtrlContainer;
	[SerializeField] UISprite _costSprite;
	[SerializeField] UILabel _costLabel;
	[SerializeField] UILabel _timeLabel;
	
	[SerializeField] GameObject _disableDevelopMSG;
	[SerializeField] GameObject _developCompleteMSG;
	#endregion // Variables

	/// <summary>
	/// Assigned only when ApplyData shows a food, gold or mana stone price; in every other case it
	/// keeps its earlier value.
	/// </summary>
	Constant.ErrorCode	_errorCode;
	/// <summary>
	/// Holds the shortfall, which is the price minus the held amount, and is set only when the
	/// player is short. Example: price 1000 with 700 held gives 300.
	/// </summary>
	int _requireCost;
	
	/// <summary>
	/// ST_MAX means no type has been chosen yet; ApplyData returns early on it.
	/// </summary>
	Constant.SOLDIER_TYPE _soldierType = Constant.SOLDIER_TYPE.ST_MAX;

	
	#region Function
	public void SetSoldierDevelopTree(Constant.SOLDIER_TYPE soldierType)
	{
		_soldierType = soldierType;
		ApplyData();
	}
	
	public void ApplyData()
	{
		if (_soldierType == Constant.SOLDIER_TYPE.ST_MAX)
			return;
		
		CSVData researchDevelopCSV = ClassSingleton<CSVDataManager>.Instance.GetData("research");
		
		int developLevel = ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)_soldierType];
		List<int> developIdList = ClassSingleton<DevelopManager>.Instance.SoldierDevelopOrderTable[(int)_soldierType];
		// _soldierDevelopmentList needs at least as many entries as this type's order table.
		for (int i = 0; i < developIdList.Count; ++i)
		{
			_soldierDevelopmentList[i].SetData(developIdList[i]);
		}
		
		// The next step is at index developLevel + 1 of the develop table, the same index that
		// ClickDevelopBtn sends.
		if (developLevel + 1 < ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[(int)_soldierType].Count)
		{
			int researchId = ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[(int)_soldierType][developLevel + 1];
			int require_academyLevel = researchDevelopCSV.GetIntValue(researchId, "LAB_LEVEL_REQUIRED");
			_developLevelLabel.stringId = researchDevelopCSV.GetIntValue(researchId, "NAME_ID");
			
			if (require_academyLevel <= ClassSingleton<DevelopManager>.Instance.AcademyLevel)
			{
				// 레벨 별 개발 가능 유닛 설정
				NGUITools.SetActive (_developCtrlContainer, true);
				NGUITools.SetActive(_disableDevelopMSG, false);
				NGUITools.SetActive(_developCompleteMSG, false);
				
				int price = researchDevelopCSV.GetIntValue(researchId, "PRICE");
				
				Constant.RESOURCE_TYPE priceType = (Constant.RESOURCE_TYPE)researchDevelopCSV.GetIntValue(researchId, "PRICE_TYPE");
				// Price types other than these three leave the cost color and _errorCode
				// unchanged.
				switch( priceType )
				{
				case Constant.RESOURCE_TYPE.RT_FOOD:
					if ( price <= ClassSingleton<LordManager>.Instance.Food )
					{ 
						_costLabel.color = Color.white;
						_errorCode = Constant.ErrorCode.SUCCESS;
					}
					else
					{
						_costLabel.color = Constants.NEGATIVE_COLOR;	// 자원 부족할 때 경고 표시 붉은색								
						_errorCode = Constant.ErrorCode.NOT_ENOUGH_FOOD;
						_requireCost = price - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
					}
					break;
				case Constant.RESOURCE_TYPE.RT_GOLD:
					if ( price <= ClassSingleton<LordManager>.Instance.Gold )
					{
						_costLabel.color = Color.white;
						_errorCode = Constant.ErrorCode.SUCCESS;
					}
					else
					{
						_costLabel.color = Constants.NEGATIVE_COLOR;	// 자원 부족할 때 경고 표시 붉은색
						_errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;	
						_requireCost = price - (int)ClassSingleton<LordManager>.Instance.Gold;
					}		
					break;
				case Constant.RESOURCE_TYPE.RT_MANASTONE:
					if ( price <= ClassSingleton<LordManager>.Instance.ManaStone )
					{ 
						_costLabel.color = Color.white;
						_errorCode = Constant.ErrorCode.SUCCESS;
					} 
					else
					{ 
						_costLabel.color = Constants.NEGATIVE_COLOR;	// 자원 부족할 때 경고 표시 붉은색		
						_errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
						_requireCost = price - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.ManaStone;
					}
					break;
				}
				
				_costSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(priceType);
				_costLabel.text = Constants.ConvertCommaNnumber(price);
				
				TimeClass timeClass = new TimeClass();
				timeClass.SetTime(researchDevelopCSV.GetIntValue(researchId, "MAKE_TIME"));
				_timeLabel.text = timeClass.GetTime();
			}
			else
			{
				NGUITools.SetActive (_developCtrlContainer, false);
				// 레벨 별 개발 불가능 유닛 설정
				NGUITools.SetActive(_disableDevelopMSG, true);
				NGUITools.SetActive(_developCompleteMSG, false);
			}
		}
		else
		{
	// 최고 레벨의 단계
		_developLevelLabel.stringId = researchDevelopCSV.GetIntValue(ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[(int)_soldierType][developLevel], "NAME_ID");

		NGUITools.SetActive (_developCtrlContainer, false);
		NGUITools.SetActive(_disableDevelopMSG, false);
		NGUITools.SetActive(_developCompleteMSG, true);
		}
	}
	#endregion // Function
	
	
	#region UIButtonMessage - Function	
	public void ClickDevelopBtn()
	{
		if ( _errorCode != Constant.ErrorCode.SUCCESS)
		{
			if (_errorCode == Constant.ErrorCode.NOT_ENOUGH_FOOD || _errorCode == Constant.ErrorCode.NOT_ENOUGH_GOLD || _errorCode == Constant.ErrorCode.NOT_ENOUGH_MANA)
			{
				// Each shortage code maps to a ResourceType value of 1, 2 or 3 for the purchase
				// popup.
				BuyResourceRaram ram = new BuyResourceRaram();
				ram.Amount = _requireCost;
				switch( _errorCode )
				{
				case Constant.ErrorCode.NOT_ENOUGH_FOOD:
					ram.ResourceType = 1;
					break;
				case Constant.ErrorCode.NOT_ENOUGH_GOLD:
					ram.ResourceType = 2;
					break;
				case Constant.ErrorCode.NOT_ENOUGH_MANA:
					ram.ResourceType = 3;
					break;
				default:
					break;
				}
				// After a purchase, OK re-enters this method and TargetRefreshUI points at
				// ApplyData, which recomputes _errorCode.
				ram._delOK = ClickDevelopBtn;
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, ram);
				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = ApplyData;
			}
			else
				Constants.PopupErrorLineMSG(_errorCode);
		}
		else
		{
			// The loading popup opens only if SendPacket returns true.
			int researchId = ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[(int)_soldierType][ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)_soldierType] + 1];
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ResearchStart);
			packet.Encode4(researchId);
			if ( MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) )
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}
	}
	#endregion
}
