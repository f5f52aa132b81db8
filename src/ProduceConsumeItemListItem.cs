/*
 * Renders one producible item row and keeps the outcome of its checks for the window. ImportData
 * stores the row's data and calls ApplyData. ApplyData reads the consume_item table, the research
 * level and the open building's production queue, and shows name, icon, time and cost. It sets
 * ErrorCode and RequireCost from the resource check. SetDisableState then applies building level,
 * count limit and research checks, any of which can replace that error code. ClickInfoBtn builds a
 * temporary item from table stats for the info popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Constant;

/// <summary>
/// ProduceConsumeItemList에 표시되는 아이템
/// </summary>
public class ProduceConsumeItemListItem : MelmevoListItem<ProduceConsumeItemListData>
{
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UITexture _itemIconTexture;
	[SerializeField] private UILabel _producingCountLabel;
	[SerializeField] private UILabel _makeTimeLabel;
	[SerializeField] private UISprite _costTypeSprite;
	[SerializeField] private UILabel _costLabel;

	[SerializeField] private GameObject _disable;	//아이템을 제작할 수 없는 조건이 되면 활성화 되는 오브젝트
	[SerializeField] private UILabel _disableLabel;	//아이템을 제작할 수 없는 조건이 되면 출력할 메세지

	/// <summary>
	/// SUCCESS, a resource shortage, or one of the three blocking codes set by SetDisableState;
	/// exposed through the ErrorCode property.
	/// </summary>
	private ErrorCode _errorCode;
	/// <summary>
	/// Written only on a food, gold or mana shortage, as price minus the user's stock; otherwise it
	/// keeps its previous value.
	/// </summary>
	private int _requireCost;

	public int ItemID { get { return _data.ItemID; } }
	public ErrorCode ErrorCode { get { return _errorCode; } }
	public int RequireCost { get { return _requireCost; } }

	public override void ImportData(int index, ProduceConsumeItemListData data)
	{
		base.ImportData(index, data);
		ApplyData();
	}

	public void ApplyData()
	{
		if(_data != null)
		{
			//CSV 정보 불러오기
			CSVData consumeItemCSV = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

			int makeTime = consumeItemCSV.GetIntValue(_data.ItemID, "MAKE_TIME");
			int structureLevelRequired = consumeItemCSV.GetIntValue(_data.ItemID, "STRUCTURE_LEVEL_REQUIRED");
			string iconName = consumeItemCSV.GetStringValue(_data.ItemID, "ICON");
			RESOURCE_TYPE priceType = (Constant.RESOURCE_TYPE)consumeItemCSV.GetIntValue(_data.ItemID, "PRICE_TYPE");

			// A level above 0 adds a +level suffix to the name and scales the price; a negative
			// level makes SetDisableState mark the item as not researched.
			int buildLevel = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[_data.ItemID];

			//UI 초기설정
			_nameLabel.stringId = consumeItemCSV.GetIntValue(_data.ItemID, "NAME_ID");
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName, false);
			_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(priceType);
			_makeTimeLabel.text = string.Empty;

			if(0 < buildLevel)
			{
				_nameLabel.text = string.Format("{0} +{1}", _nameLabel.text, buildLevel);
			}

			//현재 생산 중인   아이템 개수 확인
			int producingItemCount = 0;
			
			CStructureManager manager = GSingleton<UserManager>.UniqueInstance.StructureManager;
			List<CStructureMakedList> list = new List<CStructureMakedList>(manager.dictStructureMakedList.Values);
			// Only queue entries of the building currently open count; Param[0] is the entry's
			// item ID and Param[1] its amount.
			List<CStructureMakedList> rList = list.FindAll(obj => obj.StructureSrl == ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingSrl);
			
			if(rList != null)
			{
				for(int i = 0; i < rList.Count; i++)
				{
					if(rList[i].Param[0] == _data.ItemID)
					{
						// If several entries share this item ID, their counts are added.
						producingItemCount += rList[i].Param[1];
					}
				}   
			}

			// A single item shows no count label; two or more show as x2, x3 and so on.
			if(producingItemCount > 1)
			{
				_producingCountLabel.text = string.Format("x{0}", producingItemCount);
			}
			else
			{
				_producingCountLabel.text = string.Empty;
			}

			//시간 관련
			TimeClass time = new TimeClass();
			time.SetTime(makeTime);
			_makeTimeLabel.text = time.GetTime();

			//비용 관련
			_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(priceType);

			int productionPrice = consumeItemCSV.GetIntValue(_data.ItemID, "PRICE");
			if(0 < buildLevel)
			{
				CSVData cis = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
				float percent = cis.GetFloatValue(buildLevel, "CONSUMEITEM_COST_RISE_PERCENT");

				// The percent is a whole number, so a price of 200 with 150 percent gives 200 ×
				// 1.5 = 300, truncated to int.
				productionPrice = (int)decimal.Multiply(productionPrice, (decimal)(percent * 0.01f));
			}

			switch(priceType)
			{
				case Constant.RESOURCE_TYPE.RT_FOOD:
				{
					// The shortfall is price minus the user's amount, e.g. a price of 500 with 320
					// food stores 180.
					if(productionPrice <= ClassSingleton<LordManager>.Instance.Food)
					{
						_costLabel.color = Color.white;
						_errorCode = ErrorCode.SUCCESS;
					}
					else
					{
						_costLabel.color = Constants.NEGATIVE_COLOR;
						_errorCode = ErrorCode.NOT_ENOUGH_FOOD;
						_requireCost = productionPrice - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
					}
				}
				break;

				case Constant.RESOURCE_TYPE.RT_GOLD:
				{
					if(productionPrice <= ClassSingleton<LordManager>.Instance.Gold)
					{
						_costLabel.color = Color.white;
						_errorCode = ErrorCode.SUCCESS;
					}
					else
					{
						_costLabel.color = Constants.NEGATIVE_COLOR;
						_errorCode = ErrorCode.NOT_ENOUGH_GOLD;
						_requireCost = productionPrice - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.Gold;
					}
				}
				break;

				case Constant.RESOURCE_TYPE.RT_MANASTONE:
				{
					if(productionPrice <= ClassSingleton<LordManager>.Instance.ManaStone)
					{
						_costLabel.color = Color.white;
						_errorCode = ErrorCode.SUCCESS;
					}
					else
					{
						_costLabel.color = Constants.NEGATIVE_COLOR;
						_errorCode = ErrorCode.NOT_ENOUGH_MANA;
						_requireCost = productionPrice - (int)GSingleton<UserManager>.UniqueInstance.UserInfo.ManaStone;
					}
				}
				break;

				// A fight money shortage sets only the colour and error code; no shortfall is
				// stored.
				case Constant.RESOURCE_TYPE.RT_FIGHT_MONEY:
				{
					if(productionPrice <= ClassSingleton<LordManager>.Instance.FightMoney)
					{
						_costLabel.color = Color.white;
						_errorCode = ErrorCode.SUCCESS;
					}
					else
					{
						_costLabel.color = Constants.NEGATIVE_COLOR;
						_errorCode = ErrorCode.NOT_ENOUGH_FIGHT_MONEY;
					}
				}
				break;
			}

			_costLabel.text = Constants.ConvertCommaNnumber(productionPrice);

			//아이탬을 만드는 조건 판별하여 Disable 처리 하기
			SetDisableState(structureLevelRequired, producingItemCount);
		}

		return;
	}

	//정보 보기 버튼을 클릭했을 때
	public void ClickInfoBtn()
	{
		// Builds a temporary inventory item with Srl -1, count 1, grade 0 and no reinforcement, so
		// the info popup shows base table stats.
		CSVData consumeItemCSV = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

		//itemInfo 출력하기
		int defaultHP = consumeItemCSV.GetIntValue(_data.ItemID, "HP");
		int defaultAtk = consumeItemCSV.GetIntValue(_data.ItemID, "ATK");
		int defaultDex = consumeItemCSV.GetIntValue(_data.ItemID, "DEX");
		int defaultDef = consumeItemCSV.GetIntValue(_data.ItemID, "DEF");

		CInventoryItem inventoryItem = new CInventoryItem();

		inventoryItem.ID = _data.ItemID;
		inventoryItem.Srl = -1;
		inventoryItem.Count = 1;
		inventoryItem.btGrade = 0;
		inventoryItem.nReinforceCount = 0;

		// Stat slots go HP, ATK, DEF, DEX, unlike the read order above; each value is cast to
		// short.
		inventoryItem.nrgStat[0] = (short)defaultHP;
		inventoryItem.nrgStat[1] = (short)defaultAtk;
		inventoryItem.nrgStat[2] = (short)defaultDef;
		inventoryItem.nrgStat[3] = (short)defaultDex;

		ConsumeItem consumeItem = new ConsumeItem();
		consumeItem.ImportServerData(inventoryItem);

		ItemInfoPopupWindowParam param = new ItemInfoPopupWindowParam();
		param.ConsumeItem = consumeItem;

		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_INFO, param);
	}

	//건물의 레벨에 따라 생산 목록을 보이게 할지 Dicable 상태에서 처리 할지 판별하는 함수
	private void SetDisableState(int buildingLevel, int producingCount)
	{
		// Queued and held items both count against COUNT_LIMIT: with 2 queued, 3 held and a limit
		// of 5, the row is disabled.
		int totalItemCount = producingCount;

		List<ConsumeItem> consumeItemList = ClassSingleton<ConsumeItemManager>.Instance.ItemList;
		CSVData consumeItemCSV = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

		ConsumeItem consumeItem = consumeItemList.Find(obj => obj.FixedData.ID == _data.ItemID);
		int itemMaxCount = consumeItemCSV.GetIntValue(_data.ItemID, "COUNT_LIMIT");

		// Resets overlay and message before three checks; each failure turns the overlay on and
		// overwrites _errorCode, so research wins over count limit, which wins over building
		// level.
		NGUITools.SetActive(_disable, false);
		_disableLabel.text = string.Empty;

		//현재 보유 중인 아이템 개수 설정
		if(consumeItem != null)
		{
			// No held entry in ConsumeItemManager means only the queued count is used.
			totalItemCount += consumeItem.LiquidData.Count;
		}

		//아이템 제작 조건 검사
		//건물 레벨에 따른 조건 검사
		if(ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingLevel < buildingLevel)
		{
			NGUITools.SetActive(_disable, true);
			_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_STRUCT_LEVEL), buildingLevel);

			_errorCode = ErrorCode.ITEM_STRUCTURE_LEVEL_TOO_LOW;
		}

		//최대 개수 이상 보유 시
		if(itemMaxCount <= totalItemCount)
		{
			NGUITools.SetActive(_disable, true);

			// When an earlier check left a message, the combined format wraps it; otherwise the
			// plain message is used.
			if(_disableLabel.text != string.Empty)
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.REACH_MAX_COUNT_NEWLINE), _disableLabel.text);
			}
			else
			{
				_disableLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.REACH_MAX_COUNT);
			}

			_errorCode = ErrorCode.ITEM_CANT_CREATE_BECAUSE_COUNT_IS_OVER;
		}

		//연구가 되지 않을 시
		if(ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[_data.ItemID] < 0)
		{
			NGUITools.SetActive(_disable, true);

			if(_disableLabel.text != string.Empty)
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_RESEARCH), _disableLabel.text);
			}
			else
			{
				_disableLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_RESEARCH_MESSAGE), _disableLabel.text);
			}

			_errorCode = ErrorCode.ITEM_RESEARCH_NOT_COMPLETED;
		}

		return;
	}
}
