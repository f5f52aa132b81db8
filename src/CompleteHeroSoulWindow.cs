/*
 * Lists the hero soul pieces so the player can combine them. SetHeroData gathers every "piece"
 * table ID whose ITEM_TYPE is 85. For each one it builds a HeroSoulData from the owned
 * MaterialItem if there is one, or from table values if not. Pieces whose owned count has reached
 * MaxCount are placed ahead of the rest, and all entries are packed two per list row. Open fills
 * the resource display and then calls SetHeroData, while Reflash rebuilds the list and restores
 * the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class CompleteHeroSoulWindow : UIWindowBase
{
	[SerializeField] private UIProgressBar _foodProgress;
	[SerializeField] private UILabel _foodLabel;
	[SerializeField] private UIProgressBar _goldProgress;
	[SerializeField] private UILabel _goldLabel;
	[SerializeField] private UIProgressBar _manaStoneProgress;
	[SerializeField] private UILabel _manaStoneLabel;
	[SerializeField] private UILabel _fightMoneyLabel;
	[SerializeField] private UILabel _gemLabel;

	//첫번째 스크롤
	[SerializeField] private UIPanel _panelProcessingList;
	[SerializeField] private HeroSoulList _heroSoulList;

	public void Reflash()
	{
		// The panel position and clip offset are saved before the rebuild and written back
		// afterwards, so the list keeps its scroll position after SetData.
		Vector3 pos = _panelProcessingList.cachedTransform.localPosition;
		Vector2 clipOffset = _panelProcessingList.clipOffset;

		SetHeroData();

		_panelProcessingList.clipOffset = clipOffset;
		_panelProcessingList.cachedTransform.localPosition = pos;
		_heroSoulList.WrapContent(false);
	}

	public void SetHeroData()
	{
		List<Structure> structures = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(10);
		
		CSVData pieceData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
		CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

		HeroSoulListData listData = null;
		List<HeroSoulListData> hereoSouls = new List<HeroSoulListData>();

		// This returns the IDs of all pieces whose ITEM_TYPE column matches the string "85".
		int[] hereoSoulPieces = pieceData.GetColumnInSameValueID("ITEM_TYPE", 85.ToString()) ;
		
		List<HeroSoulData> notCompletedList = new List<HeroSoulData>();
		List<HeroSoulData> completedList = new List<HeroSoulData>();
		
		for(int i = 0; i < hereoSoulPieces.Length; ++i)
		{
			MaterialItem materialItem = ClassSingleton<MaterialItemManager>.Instance.GetItem(hereoSoulPieces[i]);
			HeroSoulData data = new HeroSoulData();

			// Owned pieces take their ID and level requirement from the item. Pieces that are not
			// owned read COMPLETE_ID, STRUCTURE_LEVEL_REQUIRED, REQUIRE_NUMBER and the completed
			// hero's RANK from the tables, and their MaterialItem stays null.
			if(materialItem != null)
			{
				data.MaterialItem = materialItem;
				data.ID = materialItem.FixedData.ID;
				// structures[0] requires at least one structure of type 10.
				data.InnLevel = structures[0].Level;
				data.NeedStructureLevel = materialItem.FixedData.NeedStructureLevel;

				// A count exactly equal to MaxCount counts as complete.
				if(data.MaterialItem.FixedData.MaxCount <= data.MaterialItem.LiquidData.Count)
				{
					completedList.Add(data);
				}
				else
				{
					notCompletedList.Add(data);
				}
			}
			else
			{
				data.ID = hereoSoulPieces[i];
				data.CompleteID = pieceData.GetIntValue(hereoSoulPieces[i], "COMPLETE_ID");
				data.InnLevel = structures[0].Level;
				data.NeedStructureLevel = pieceData.GetIntValue(hereoSoulPieces[i], "STRUCTURE_LEVEL_REQUIRED");
				data.MaxCount = pieceData.GetIntValue(hereoSoulPieces[i], "REQUIRE_NUMBER");
				data.Rank = (Constant.COMMON_RANK)heroData.GetIntValue(data.CompleteID, "RANK");
				
				notCompletedList.Add(data);
			}
		}

		// listData carries over into the second loop, so with an odd number of completed pieces
		// the last one shares a row with the first unfinished piece. For example, 3 completed and
		// 2 unfinished give rows (c1,c2), (c3,n1) and (n2, empty).
		for (int i = 0; i < completedList.Count; ++i)
		{
			if(listData == null)
			{
				listData = new HeroSoulListData();
				listData.Data1 = completedList[i];
			}
			else
			{
				listData.Data2 = completedList[i];

				hereoSouls.Add(listData);
				
				listData = null;
			}
		}

		for(int i = 0; i < notCompletedList.Count; ++i)
		{
			if(listData == null)
			{
				listData = new HeroSoulListData();
				listData.Data1 = notCompletedList[i];
			}
			else
			{
				listData.Data2 = notCompletedList[i];

				hereoSouls.Add(listData);
				
				listData = null;
			}
		}
		
		// A half-filled last row keeps the default Data2 with ID -1, which HeroSoul hides.
		if(listData != null)
		{
			hereoSouls.Add(listData);
		}
		
		_heroSoulList.SetData(hereoSouls);
	}

	public override void Open(UIParam param)
	{
		// Food
		_foodProgress.value = (float)ClassSingleton<LordManager>.Instance.Food / (float)ClassSingleton<LordManager>.Instance.MaxFood;
		_foodLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Food);
		// Gold
		_goldProgress.value = (float)ClassSingleton<LordManager>.Instance.Gold / (float)ClassSingleton<LordManager>.Instance.MaxGold;
		_goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);
		// ManaStone
		if (ClassSingleton<LordManager>.Instance.MaxManaStone != 0)
		{
			_manaStoneProgress.value = (float)ClassSingleton<LordManager>.Instance.ManaStone / (float)ClassSingleton<LordManager>.Instance.MaxManaStone;
		}
		else
		{
			_manaStoneProgress.value = 0f;
		}
		_manaStoneLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);

		_fightMoneyLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.FightMoney);
		_gemLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gem);

		SetHeroData();

		// ClickBackBtn removes this handler before it returns to the hero employ window.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
	}

	public override void Close()
	{

	}

	public void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_EMPLOY);
	}
	
	public void ClickCloseBtn()
	{
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}
}
