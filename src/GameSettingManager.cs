/*
 * Fills the client-side managers from the server data in UserManager and from the CSV tables, and
 * tears them down again. InitManager runs the imports in a fixed order that later steps depend on.
 * Reset destroys the CSV data and each manager singleton that the imports fill.
 */
using System.Collections.Generic;

public class GameSettingManager : ClassSingleton<GameSettingManager>
{
	#region Constructor
	/// <summary>
    /// Constructor
    /// </summary>
    public GameSettingManager()
    {
    }
	
	#endregion
	
	#region Module Method
    /// <summary>
    /// Order matters: Hero.ImportServerData reads base items from BaseItemManager, rank values from
    /// RankManager and equipped items from ItemManager, so ranks, base items and items are imported
    /// before heroes; ImportLordData also sets the selected deck index, which sends a packet.
    /// </summary>
    public void InitManager()
    {
        // 계급 설정 임포트
		ImportRankData();
		
		// 기획 기본 지급 아이템 임포트
		ImportBaseItemData();
		
		// 유저 정보 임포트
		ImportLordData();
		
		// 유닛 개발 임포트
		ImportDevelopData();
		
		// 장비 정보 임포트
		ImportItemData();
		
		// 영웅 정보 임포트
		ImportHeroData();
		
		// 덱 정보 임포트
		ImportDeckData();
		
		// 구조물 정보 임포트
		ImportStructureData();
		
	}
	
	/// <summary>
	/// Destroys the CSV data first and then each manager filled by InitManager; GameSettingManager
	/// itself is not destroyed.
	/// </summary>
	public void Reset()
	{
		// Destory CSV Datas
		ClassSingleton<CSVDataManager>.Instance.Destroy();
		
		// Destory rank manager
		ClassSingleton<RankManager>.Instance.Destroy();
		
		// Destory initial item manager
		ClassSingleton<BaseItemManager>.Instance.Destroy();
		
		// Destroy lord manager
		ClassSingleton<LordManager>.Instance.Destroy();
		
		// Destroy deck manager
		ClassSingleton<DeckManager>.Instance.Destroy();
		
		// Destroy development manager
		ClassSingleton<DevelopManager>.Instance.Destroy();
		
		// Destory item manager
		ClassSingleton<ItemManager>.Instance.Destroy();
		
		// Destory consume item manager
		ClassSingleton<ConsumeItemManager>.Instance.Destroy();
		
		// Destory material item manager
		ClassSingleton<MaterialItemManager>.Instance.Destroy();
		
		// Destroy rune and cubic item managers (ImportItemData fills them with the others)
		ClassSingleton<RuneItemManager>.Instance.Destroy();
		ClassSingleton<CubicItemManager>.Instance.Destroy();
		
		// Destory hero manager
		ClassSingleton<HeroManager>.Instance.Destroy();
		
		// Destory structure manager
		ClassSingleton<StructureManger>.Instance.Destroy();
	}
	#endregion
	
	#region Local Methods(Init)
    /// <summary>
    /// Rank 설정 임포트
    /// </summary>
    private void ImportRankData()
    {
		RankManager.Instance.Init();
    }
	
	/// <summary>
	/// 기본 지급 아이템 CSV 로드
	/// </summary>
	private void ImportBaseItemData()
	{
		// Registers base equipment for job classes 0 to 5 from the class CSV row with the same
		// number, once for "M" and once for "F". Weapon, shield and horse come from shared
		// columns; only the armor column differs by gender.
		BaseItemManager bManager = ClassSingleton<BaseItemManager>.Instance;
		CSVData classCSVData = CSVDataManager.Instance.GetData("class");
		
		for( int i = 0 ; i < 6 ; ++i )
		{
			string genderStr = string.Empty;
			int itemID = -1;
			
			genderStr = "M";
			// put weapon slot
			itemID = classCSVData.GetIntValue(i, "BASIC_SLOT0");
			// The row index is cast straight to JOB_CLASS, so row numbers and enum values must
			// line up.
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_WEAPON,
								itemID );
			// put armor slot
			itemID = classCSVData.GetIntValue(i, "MALE_BASIC_SLOT1");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_ARMOR,
								itemID );
			// put shield slot
			itemID = classCSVData.GetIntValue(i, "BASIC_SLOT2");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_SHIELD,
								itemID );
			// put horse slot
			itemID = classCSVData.GetIntValue(i, "BASIC_SLOT3");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_HORSE,
								itemID );

			genderStr = "F";
			// put weapon slot
			itemID = classCSVData.GetIntValue(i, "BASIC_SLOT0");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_WEAPON,
								itemID );
			// put armor slot
			itemID = classCSVData.GetIntValue(i, "FEMALE_BASIC_SLOT1");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_ARMOR,
								itemID );
			// put shield slot
			itemID = classCSVData.GetIntValue(i, "BASIC_SLOT2");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_SHIELD,
								itemID );
			// put horse slot
			itemID = classCSVData.GetIntValue(i, "BASIC_SLOT3");
			bManager.ImportItem( (Constant.JOB_CLASS)i,
								genderStr,
								Constant.EQUIP_SLOT.ES_HORSE,
								itemID );
		}
	}

    /// <summary>
    /// 로드 데이터 임포트
    /// </summary>
    private void ImportLordData()
    {
        UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
        LordManager lManager = ClassSingleton<LordManager>.Instance;
		CStructureManager sManager = UserManager.UniqueInstance.StructureManager;

        lManager.CSN = userInfo.CSN;
        lManager.Name = userInfo.StrGameName;
        lManager.Level = userInfo.Level;
        lManager.Exp = userInfo.Exp;
        lManager.Fame = userInfo.Fame;
        lManager.Rank = userInfo.RankPoint;
        lManager.BeforeBattleFame = lManager.Fame; // set for calculateing pvp fame
        lManager.BeforeBattleRank = lManager.Rank; // set for calculateing pvp rank
        lManager.Food = userInfo.Food;
        lManager.Gold = userInfo.Gold;
        lManager.ManaStone = userInfo.ManaStone;
        lManager.Gem = userInfo.Gem;
        lManager.FightMoney = userInfo.FightMoney;
		lManager.CurrentHeroQuestIndex = userInfo.UnlockStageNum;
		
		CSVData structCSV = CSVDataManager.Instance.GetData( "structure" );
		// CastleLevel takes the level of the first structure whose CSV TYPE_ID is 28; dictionary
		// order decides which one if several match, and if none do, CastleLevel keeps its earlier
		// value.
		foreach ( CStructure str in sManager.dictStructure.Values )
		{
			if( 28 == structCSV.GetIntValue( str.ID , "TYPE_ID" ) )
			{
				lManager.CastleLevel = str.Level;
				break;
			}
		}
		
		// Going through the property setter also sends CI_CurrentDeckNumUpdate to the server
		// during import.
		ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = userInfo.CurrentSelectedDeckNum;
		
		Crittercism.SetUsername(lManager.Name);
    }

    /// <summary>
    /// 개발 값 임포트
    /// </summary>
    private void ImportDevelopData()
    {
        ClassSingleton<DevelopManager>.Instance.Init();
    }

    /// <summary>
    /// 장비 설정 임포트
    /// </summary>
    private void ImportItemData()
    {
        // Items are copied to a list first, then each is routed by ID into one of five managers.
        List<CInventoryItem> itemList = new List<CInventoryItem>(UserManager.UniqueInstance.InventoryManager.dictItem.Values);
        ItemManager itemManager = ClassSingleton<ItemManager>.Instance;
        ConsumeItemManager consumeItemManager = ClassSingleton<ConsumeItemManager>.Instance;
        MaterialItemManager materialItemManager = ClassSingleton<MaterialItemManager>.Instance;
		RuneItemManager runeItemManager = ClassSingleton<RuneItemManager>.Instance;
		CubicItemManager cubicItemManager = ClassSingleton<CubicItemManager>.Instance;

        for (int i = 0; i < itemList.Count; ++i)
        {
			// Thresholds are lower bounds checked from highest to lowest, so the order of the
			// branches sets the ranges: e.g. ID 65000000 fails the cubic test and lands in runes,
			// and any ID below 10080000 becomes equipment.
			if(70001000 <= itemList[i].ID)
			{
				CubicItem cubicItem = new CubicItem();
                cubicItem.ImportServerData(itemList[i]);
                cubicItemManager.AddItem(cubicItem);
				
				UnityEngine.Debug.Log("add cubic : " + cubicItem.FixedData.Srl);
			}
			else if (60000000 <= itemList[i].ID)
			{
				RuneItem rItem = new RuneItem();
                rItem.ImportServerData(itemList[i]);
                runeItemManager.AddItem(rItem);
			}
            else if (50000000 <= itemList[i].ID)
            {
                MaterialItem mItem = new MaterialItem();
                mItem.ImportServerData(itemList[i]);
                materialItemManager.AddItem(mItem);
            }
            else if (10080000 <= itemList[i].ID)
            {
                ConsumeItem cItem = new ConsumeItem();
                cItem.ImportServerData(itemList[i]);
                consumeItemManager.AddItem(cItem);
            }
            else
            {
                Item newItem = new Item();
                newItem.ImportServerData(itemList[i]);
                itemManager.AddItem(newItem);
            }
		}
    }

    /// <summary>
    /// 영웅 설정 임포트
    /// </summary>
    private void ImportHeroData()
    {
        CHeroManager cHeroManager = UserManager.UniqueInstance.HeroManager;
        HeroManager heroManager = ClassSingleton<HeroManager>.Instance;
		CTrainingManager trainingManager = UserManager.UniqueInstance.TrainingManager;

        foreach (CHero hero in cHeroManager.dictHero.Values)
        {
            Hero ProtoType = new Hero();
            ProtoType.ImportServerData(hero);
			// Heroes that have an entry in the training manager, keyed by hero serial, are flagged
			// as training.
			if ( true == trainingManager.dictTrainingByHero.ContainsKey( ProtoType.FixedData.Srl ) )
			{
				ProtoType.LiquidData.IsTraining = true;
			}
            heroManager.AddHero(ProtoType);
        }
    }

    /// <summary>
    /// 덱 설정 임포트
    /// </summary>
    private void ImportDeckData()
    {
        CDeckManager cDeckManager = UserManager.UniqueInstance.DeckManager;
        DeckManager deckManager = ClassSingleton<DeckManager>.Instance;

        // Server decks are copied by index into DeckManager's preallocated decks, so the server
        // may send no more than five decks of ten serials: GetDeck returns null past the last deck
        // and slots are written by position.
        for (int i = 0; i < cDeckManager.rgDeck.Length; ++i)
        {
            List<long> newDeck = deckManager.GetDeck(i);
            for (int j = 0; j < cDeckManager.rgDeck[i].nrgHeroSrl.Length; ++j)
            {
                newDeck[j] = cDeckManager.rgDeck[i].nrgHeroSrl[j];
            }
        }
    }
	
	/// <summary>
	/// 구조물 설정 임포트
	/// </summary>
	private void ImportStructureData()
	{
		CStructureManager sManager = UserManager.UniqueInstance.StructureManager;
        StructureManger itemManager = ClassSingleton<StructureManger>.Instance;
		
		// Each server structure becomes one Structure, converted with ImportServerData and added
		// to StructureManger.
		foreach( CStructure cs in sManager.dictStructure.Values )
		{
			Structure ns = new Structure();
			ns.ImportServerData(cs);
			itemManager.AddStructure(ns);
		}
	}
	#endregion
}
