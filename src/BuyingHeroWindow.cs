/*
 * Opens the inn shop. Open shows the lord's resource bars and counts, then turns every "inn_shop"
 * table row into a BuyingHeroData and packs the entries two per list row. Each entry takes the
 * level of the first structure of type 10 as its inn level, so that structure list must not be
 * empty. The back button handler is registered on open and removed when it is used, and it returns
 * to the hero employ window. The close button brings the base UI back before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyingHeroWindow : UIWindowBase
{
	[SerializeField] private UIProgressBar _foodProgress;
	[SerializeField] private UILabel _foodLabel;
	[SerializeField] private UIProgressBar _goldProgress;
	[SerializeField] private UILabel _goldLabel;
	[SerializeField] private UIProgressBar _manaStoneProgress;
	[SerializeField] private UILabel _manaStoneLabel;
	[SerializeField] private UILabel _fightMoneyLabel;
	[SerializeField] private UILabel _gemLabel;

	[SerializeField] private BuyingHeroList _buyingHeroList;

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
			// With MaxManaStone at zero the ratio would divide by zero, so the bar is set to empty
			// instead.
			_manaStoneProgress.value = 0f;
		}
		_manaStoneLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.ManaStone);

		_fightMoneyLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.FightMoney);
		_gemLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gem);

		List<Structure> structures = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(10);


		CSVData innShopData = ClassSingleton<CSVDataManager>.Instance.GetData("inn_shop");

		BuyingHeroListData listData = null;
		List<BuyingHeroListData> buyingheroes = new List<BuyingHeroListData>();

		// The loop uses id directly as the table row key, so rows are read as IDs 1 through Count.
		for (int id = 1; id <= innShopData.Count; ++id)
		{
			// A null listData starts a new row with this entry in Data1; otherwise the entry fills
			// Data2, the row is stored and listData resets. For example, 5 entries give rows
			// (1,2), (3,4) and (5, empty).
			if (listData == null)
			{
				listData = new BuyingHeroListData();
				
				listData.Data1.ID = id;
				listData.Data1.HeroID = innShopData.GetIntValue(listData.Data1.ID, "HERO_ID");
				listData.Data1.Cost = innShopData.GetIntValue(listData.Data1.ID, "PRICE");
				listData.Data1.NeedStructureLevel = innShopData.GetIntValue(listData.Data1.ID, "STRUCTURE_LEVEL_REQUIRED");
				listData.Data1.InnLevel = structures[0].Level;

			}
			else
			{
				listData.Data2.ID = id;
				listData.Data2.HeroID = innShopData.GetIntValue(listData.Data2.ID, "HERO_ID");
				listData.Data2.Cost = innShopData.GetIntValue(listData.Data2.ID, "PRICE");
				listData.Data2.NeedStructureLevel = innShopData.GetIntValue(listData.Data2.ID, "STRUCTURE_LEVEL_REQUIRED");
				listData.Data2.InnLevel = structures[0].Level;

				buyingheroes.Add(listData);

				listData = null;
			}
		}

		// With an odd count the last row is only half filled; its Data2 keeps ID -1, so BuyingHero
		// hides that slot.
		if(listData != null)
		{
			buyingheroes.Add(listData);
		}

		_buyingHeroList.SetData(buyingheroes);

		// ClickBackBtn removes this handler again before it switches windows.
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
