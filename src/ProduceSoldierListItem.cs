/*
 * Fills one row of the soldier-production list and works out whether that hero's soldiers can be
 * made in the current building. ApplyData runs from ImportData and again from
 * ProduceSoldierList.ReflashData. It draws the portrait, counts, cost, make time and queued
 * counts, then hands the building-level and full-queue results to SetDisableState. That method
 * greys the button and writes the disable text. ErrorCode and RequireCost expose the outcome of
 * the last ApplyData. The count and level tests match ProduceSoldierListData.IsCreateAble, and
 * this class adds a resource check.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProduceSoldierListItem : MelmevoListItem<ProduceSoldierListData>
{
	#region private variable
	[SerializeField]
	private UIButton _produceSoldierListItemBtn;
	[SerializeField]
	private UITexture _portraitTexture;
	[SerializeField]
	private UILabel _levelLabel;
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UITexture _soldierIconTexture;
	[SerializeField]
	private UILabel _soldierCountLabel;
	[SerializeField]
	private UILabel _makeTimeLabel;
	[SerializeField]
	private UISprite _costTypeSprite;
	[SerializeField]
	private UILabel _costLabel;
	[SerializeField]
	private UILabel _currentBuildingProducingCountLabel;
	[SerializeField]
	private UILabel _anotherBuildingProducingCountLabel;
	[SerializeField]
	private UILabel _disableLabel;

	/// <summary>
	/// Set first by the cost check in ApplyData and then overwritten by any failing check in
	/// SetDisableState, so the last failing check wins. It is left unchanged when the price type is
	/// neither food nor mana stone.
	/// </summary>
	private Constant.ErrorCode _errorCode;
	/// <summary>
	/// Shortfall of the cost resource; it is written only when the cost is too high, so after a
	/// passing check it keeps its older value.
	/// </summary>
	private int _requireCost;
	#endregion
	
	#region public Property
	public long HeroSrl
	{
		get
		{
			return _data.HeroSrl;
		}
	}
	public Constant.ErrorCode ErrorCode
	{
		get
		{
			return _errorCode;
		}
	}
	public int RequireCost
	{
		get
		{
			return _requireCost;
		}
	}
	#endregion
	
	#region override method
	
	public override void ImportData(int index, ProduceSoldierListData data)
	{
		base.ImportData(index, data);
		
		ApplyData();
	}
	
	
	#endregion
	
	#region public method
	
	/// <summary>
	/// Does nothing while _data is null. The cost result is computed before SetDisableState runs,
	/// so the level, full-queue and research codes replace it.
	/// </summary>
	public void ApplyData()
	{
		// 부대원 데이터를 가져옴
		if(_data != null)
		{
			Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(_data.HeroSrl);

			CSVData soldierRefData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
			CSVData researchPercentRefData = ClassSingleton<CSVDataManager>.Instance.GetData("commander");

			CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
			List<CStructureMakedList> makedList = new List<CStructureMakedList>(structureManager.dictStructureMakedList.Values);
			// Every queue entry targeting this hero, across all buildings; the loop below splits
			// these into this building and the others.
			List<CStructureMakedList> temp = makedList.FindAll( obj => { return obj.TargetSrl == _data.HeroSrl; } );

			int makeTime = soldierRefData.GetIntValue(hero.Soldier.FixedData.ID, "MAKE_TIME");
			int requirStructureLevel = soldierRefData.GetIntValue(hero.Soldier.FixedData.ID, "STRUCTURE_LEVEL_REQUIRED");

			Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)soldierRefData.GetIntValue(hero.Soldier.FixedData.ID, "PRICE_TYPE");

			
			_portraitTexture.mainTexture = (Texture2D)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", hero.FixedData.MiniPortraitFile);

			_nameLabel.text = hero.FixedData.Name;
			_levelLabel.text = hero.LiquidData.Level.ToString();

			_soldierIconTexture.mainTexture = (Texture2D)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", hero.Soldier.FixedData.SoldierIconName);
			_soldierCountLabel.text = string.Format("{0}/{1}", hero.Soldier.LiquidData.CurrentCount, hero.Soldier.LiquidData.MaxCount);

			_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(type);
			// 초기화
			_costLabel.text = string.Empty;
			// The labels are cleared before they are filled, so a reused row shows no stale
			// values; the queued-count labels stay empty when nothing is queued.
			_makeTimeLabel.text = string.Empty;
			_currentBuildingProducingCountLabel.text = string.Empty;
			_anotherBuildingProducingCountLabel.text = string.Empty;
			

			int researchLevel = ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)hero.Soldier.FixedData.SoldierType];

			//연구 레벨테이블 데이터
			CSVData researchPercentData = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
			// Multiplier for the soldier amount. It stays 1.0 when the research level is 0 or
			// below; otherwise a SOLDIER_AMOUNT_PERCENT of 20 gives 20 * 0.01 + 1.0 = 1.2.
			float _researchSoldierAmountPercent = 1.0f;
			//연구를 안했을때는 -1
			if(researchLevel > 0)
				_researchSoldierAmountPercent = researchPercentData.GetFloatValue(researchLevel,	"SOLDIER_AMOUNT_PERCENT")* 0.01f + 1.0f;
			//영웅의 특성 고려해서 최대로 생산할 수 있는 병사 수 계산
			int currentMaxCount = hero.Soldier.GetRankValueByOrigin(_researchSoldierAmountPercent);


			// The cost starts from the boosted maximum count and is scaled by price type. Food
			// costs 10% floored, so 155 soldiers cost 15. Mana stone costs 5% floored, so 155 cost
			// 7. Any other type costs 0.
			int mineralCost = currentMaxCount;
			
			//자원 타입에 따라 비용을 다르게 계산함

			
			switch(type)
			{
			case Constant.RESOURCE_TYPE.RT_FOOD:	
				mineralCost = Mathf.FloorToInt( mineralCost * 0.1f); //비용 계산
				if(mineralCost <= ClassSingleton<LordManager>.Instance.Food)
				{
					_costLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_costLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_FOOD;
					// The shortfall uses UserInfo.Food, so RequireCost is the cost minus that
					// amount.
					_requireCost = mineralCost - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.Food;

				}
				break;
				
			case Constant.RESOURCE_TYPE.RT_MANASTONE:
				mineralCost = Mathf.FloorToInt( mineralCost * 0.05f); //비용 계산
				if(mineralCost <= ClassSingleton<LordManager>.Instance.ManaStone)
				{
					_costLabel.color = Color.white;
					_errorCode = Constant.ErrorCode.SUCCESS;
				}
				else
				{
					_costLabel.color = Constants.NEGATIVE_COLOR;
					_errorCode = Constant.ErrorCode.NOT_ENOUGH_MANA;
					// The shortfall uses UserInfo.ManaStone, so RequireCost is the cost minus that
					// amount.
					_requireCost = mineralCost - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.ManaStone;

				}
				break;
			default:
				mineralCost = 0;
				break;
			}
			_costLabel.text = Constants.ConvertCommaNnumber(mineralCost);


			int currentBuildingCount = 0;
			int anotherBuildingCount = 0;

			// Entries for the building open in ProduceBuildingWindowManager count as current and
			// all others as another; each adds its Param[1].
			for(int i = 0; i < temp.Count; i++)
			{
				if(temp[i].StructureSrl != ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingSrl)
				{
					anotherBuildingCount += temp[i].Param[1];
				}
				else
				{
					currentBuildingCount += temp[i].Param[1];
				}

			}

			// A count of 0 leaves the label empty from the reset above.
			if(currentBuildingCount >= 1)
			{
				_currentBuildingProducingCountLabel.text = string.Format("x{0}", currentBuildingCount);
			}
			if(anotherBuildingCount >= 1)
			{
				_anotherBuildingProducingCountLabel.text = string.Format("x{0}", anotherBuildingCount);
			}

			//현재 훈련장 레벨 가져옴 (훈련 시간 줄어드는 게 있어서)
			List<Structure> certainBuildingList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);
		   
			// Only the first structure in the returned list is used. Its level picks
			// TRAINING_TIME_FASTER_PERCENT from the commander table, so 20 gives a reduceRate of
			// 0.8 and a make time of 600 becomes 480.
			if(certainBuildingList.Count != 0)
			{
				//훈련 시간 계산
				float reduceRate = 1.0f - (researchPercentRefData.GetFloatValue(certainBuildingList[0].Level, "TRAINING_TIME_FASTER_PERCENT") * 0.01f);
				
				// The cast to int truncates, so 0.8 * 601 = 480.8 becomes 480.
				makeTime = (int)(makeTime * reduceRate);
			}
			
			TimeClass localMakeTime = new TimeClass();
			localMakeTime.SetTime(makeTime);
			_makeTimeLabel.text = localMakeTime.GetTime();
			
			
			// The same full test as IsCreateAble, using the counts from all buildings.
			bool isCountFull = (hero.Soldier.LiquidData.MaxCount - hero.Soldier.LiquidData.CurrentCount) <= (currentBuildingCount + anotherBuildingCount);
			
			
			SetDisableState(requirStructureLevel, isCountFull);
		}


	}
	
	/// <summary>
	/// Opens the soldier info popup for this row's hero, so data must have been imported first.
	/// </summary>
	public void ClickInfoBtn()
	{
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(_data.HeroSrl);
		
		SoldierInfoPopupWindowParam Param = new SoldierInfoPopupWindowParam();
		Param.Hero = hero;
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.SOLDIER_INFO, Param);
	}
	
	#endregion
	
	#region private method
	
	/// <summary>
	/// Resets the button colours and clears the text, then applies three checks in order: building
	/// level, full queue, missing research. Each failing check greys the button and overwrites
	/// _errorCode. When an earlier check has already written text, the later format string receives
	/// that text as {0} and the building level as {1}, so the messages are combined.
	/// </summary>
	private void SetDisableState(int buildingLevel, bool isProducingFullCount)
	{
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(_data.HeroSrl);
		_disableLabel.text = string.Empty;
		_produceSoldierListItemBtn.defaultColor = Color.white;
		_produceSoldierListItemBtn.hover = Color.white;
		_produceSoldierListItemBtn.pressed = Color.white;

		if(ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingLevel < buildingLevel)
		{
			_produceSoldierListItemBtn.defaultColor = Constants.DISABLE_COLOR;
			_produceSoldierListItemBtn.hover = Constants.DISABLE_COLOR;
			_produceSoldierListItemBtn.pressed = Constants.DISABLE_COLOR;
			
			_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_STRUCT_LEVEL), buildingLevel);
			
			_errorCode = Constant.ErrorCode.SOLDIER_STRUCTURE_LEVEL_TOO_LOW;
		}
		
		if(isProducingFullCount)
		{
			_produceSoldierListItemBtn.defaultColor = Constants.DISABLE_COLOR;
			_produceSoldierListItemBtn.hover = Constants.DISABLE_COLOR;
			_produceSoldierListItemBtn.pressed = Constants.DISABLE_COLOR;
			
			if(_disableLabel.text != string.Empty)
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.MAX_TRAINING_SOLDIER_COUNT), _disableLabel.text, buildingLevel);
			}
			else
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.MAX_TRAINING_SOLDIER_COUNT_MESSAGE), buildingLevel);
			}
			
			_errorCode = Constant.ErrorCode.SOLDIER_ALREADY_MAX_COUNT;
		}
		
		
		// A negative development level for the soldier type counts as research not done; 0 passes
		// here but gives no amount bonus in ApplyData.
		if(ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)hero.Soldier.FixedData.SoldierType] < 0)
		{
			_produceSoldierListItemBtn.defaultColor = Constants.DISABLE_COLOR;
			_produceSoldierListItemBtn.hover = Constants.DISABLE_COLOR;
			_produceSoldierListItemBtn.pressed = Constants.DISABLE_COLOR;
			
			if(_disableLabel.text != string.Empty)
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_RESEARCH), _disableLabel.text, buildingLevel);
			}
			else
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_RESEARCH_MESSAGE), buildingLevel);
			}
			
			_errorCode = Constant.ErrorCode.SOLDIER_UPGRADE_RESEARCH_NOT_COMPLETED;
		}
	}
	
	#endregion
}
