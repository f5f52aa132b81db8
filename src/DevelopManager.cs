/*
 * Builds per-unit lookup tables of development research from the research, soldier and
 * consume_item CSV tables and the user's research state. For soldier types 0 to 9 it stores the
 * related research IDs, the soldier IDs ordered by rank, and the highest research level reached;
 * for each consume item under item types 80 to 82 it stores research IDs and a level. Init needs
 * the CSV data and UserManager's research manager loaded. Renewal rebuilds every table and then
 * has each hero's soldier call ApplyDevelop.
 */
using System;
using System.Collections.Generic;

public class DevelopManager : ClassSingleton<DevelopManager>
{
	#region Constructor
	/// <summary>
    /// Constructor
    /// </summary>
    public DevelopManager()
    {
    }
	#endregion
	
	#region Field
	/// <summary>
	/// Soldier development table
	/// </summary>
	private Dictionary<int, List<int>> _soldierDevelopTable = null;
	
	/// <summary>
	/// Consume item development table
	/// </summary>
	private Dictionary<int, List<int>> _consumeItemDevelopTable = null;
	
	/// <summary>
	/// Soldier IDs of each type, sorted by ascending RANK.
	/// </summary>
	private Dictionary<int, List<int>> _soldierDevelopOrderTable = null;
	
	/// <summary>
	/// Highest research LEVEL reached per type: -1 when nothing applies, 0 when a base state exists
	/// but no research is counted.
	/// </summary>
	private Dictionary<int, int> _soldierDevelopLevelTable = null;
	
	private Dictionary<int, int> _consumeItemDevelopLevelTable = null;
	#endregion
	
	#region Properties
	public int AcademyLevel
	{
		get; set;
	}
	#endregion
	
	#region Module Method
	public void Init()
	{
		InitSoldierData();
		InitConsumeItemData();
	}
	#endregion
	
	#region Public Method
	public Dictionary<int, List<int>> SoldierDevelopTable
	{
		get
		{
			return _soldierDevelopTable;
		}
	}
	
	public Dictionary<int, List<int>> ConsumeItemDevelopTable
	{
		get
		{
			return _consumeItemDevelopTable;
		}
	}
	
	public Dictionary<int, List<int>> SoldierDevelopOrderTable
	{
		get
		{
			return _soldierDevelopOrderTable;
		}
	}
	
	public Dictionary<int, int> SoldierDevelopLevelTable
	{
		get
		{
			return _soldierDevelopLevelTable;
		}
	}
	
	public Dictionary<int, int> ConsumeItemDevelopLevelTable
	{
		get
		{
			return _consumeItemDevelopLevelTable;
		}
	}
	
	private void InitSoldierData()
	{
		// Each call replaces the dictionaries, so Renewal can rerun this without duplicate-key
		// errors from Add.
		_soldierDevelopTable = new Dictionary<int, List<int>>();
		_soldierDevelopLevelTable = new Dictionary<int, int>();
		_soldierDevelopOrderTable = new Dictionary<int, List<int>>();
		
		CResearchManager rManager = UserManager.UniqueInstance.ResearchManager;
		CSVData rCSVData = CSVDataManager.Instance.GetData("research");
		CSVData sCSVData = CSVDataManager.Instance.GetData("soldier");
		
		for ( int unitID = 0 ; unitID <= 9 ; ++unitID )
		{
			List<int> idOrder = new List<int>(sCSVData.GetColumnInSameValueID("TYPE", unitID.ToString()));
			int[] researchIDs = rCSVData.GetColumnInSameValueID("ITEM_TYPE", unitID.ToString());
			bool isHaveBaseState = false;
			
			// List.Sort is not stable, so soldiers with equal RANK may come out in any order.
			idOrder.Sort(delegate(int a, int b) {
				int aRank = sCSVData.GetIntValue(a, "RANK");
				int bRank = sCSVData.GetIntValue(b, "RANK");
				return aRank.CompareTo(bRank);
			});
			
			_soldierDevelopTable.Add( unitID , new List<int>(researchIDs));
			_soldierDevelopLevelTable.Add( unitID, -1);
			_soldierDevelopOrderTable.Add(unitID, idOrder);
			// A base state exists when any soldier of this type has RESEARCH_REQUIRED_ID 0; then 0
			// is prepended to the research list and the level starts at 0.
			for ( int i = 0 ; i < idOrder.Count ; ++i )
			{
				if ( 0 == sCSVData.GetIntValue( idOrder[i], "RESEARCH_REQUIRED_ID" ) )
				{
					isHaveBaseState = true;
					break;
				}
			}
			if ( true == isHaveBaseState )
			{
				_soldierDevelopTable[unitID].Insert(0, 0);
				_soldierDevelopLevelTable[unitID] = 0;
			}
			
			// Each research the user holds raises the level to its LEVEL if higher, except the one
			// whose ID matches pCurrentUpdate, which is left out. E.g. held research at levels 1
			// and 2 with the level-2 one in progress gives 1.
			if( null != rManager.dictResearch )
			{
				for ( int i = 0 ; i < researchIDs.Length ; ++i )
				{
					if( true == rManager.dictResearch.ContainsKey( researchIDs[i] ) )
					{
						// current research
						if( null != rManager.pCurrentUpdate )
						{
							if ( rManager.pCurrentUpdate.nID != researchIDs[i] )
							{
								int level = rCSVData.GetIntValue(researchIDs[i], "LEVEL");
								if ( _soldierDevelopLevelTable[unitID] < level )
								{
									_soldierDevelopLevelTable[unitID] = level;
								}
							}
						}
						// not current research
						else
						{
							int level = rCSVData.GetIntValue(researchIDs[i], "LEVEL");
							if ( _soldierDevelopLevelTable[unitID] < level )
							{
								_soldierDevelopLevelTable[unitID] = level;
							}
						}
					}
				}
			}
		}
	}
	
	private void InitConsumeItemData()
	{
		_consumeItemDevelopTable = new Dictionary<int, List<int>>();
		_consumeItemDevelopLevelTable = new Dictionary<int, int>();
		
		CResearchManager rManager = UserManager.UniqueInstance.ResearchManager;
		CSVData rCSVData = CSVDataManager.Instance.GetData("research");
		CSVData ciCSVData = CSVDataManager.Instance.GetData("consume_item");
		
		for ( int unitID = 80 ; unitID <= 82 ; ++unitID )
		{
			// Items whose ITEM_TYPE equals this type ID; research rows are then matched by the
			// item's own ID in their ITEM_TYPE column.
			int[] itemType = ciCSVData.GetColumnInSameValueID("ITEM_TYPE", unitID.ToString());
			for ( int j = 0 ; j < itemType.Length ; ++j )
			{
				int[] researchIDs = rCSVData.GetColumnInSameValueID("ITEM_TYPE", itemType[j].ToString());
				bool isHaveBaseState = false;
				
				// Dictionary.Add throws if the same item ID turns up twice across the three types.
				_consumeItemDevelopTable.Add( itemType[j] , new List<int>(researchIDs));
				_consumeItemDevelopLevelTable.Add( itemType[j], -1);
				// Here the base state comes from the item's own RESEARCH_LEVEL_REQUIRED being 0;
				// the level is then worked out the same way as for soldiers.
				if ( 0 == ciCSVData.GetIntValue( itemType[j], "RESEARCH_LEVEL_REQUIRED" ) )
				{
					isHaveBaseState = true;
				}
				if ( true == isHaveBaseState )
				{
					_consumeItemDevelopTable[itemType[j]].Insert(0, 0);
					_consumeItemDevelopLevelTable[itemType[j]] = 0;
				}
				
				if( null != rManager.dictResearch )
				{
					for ( int i = 0 ; i < researchIDs.Length ; ++i )
					{
						if( true == rManager.dictResearch.ContainsKey( researchIDs[i] ) )
						{
							// current research
							if( null != rManager.pCurrentUpdate )
							{
								if ( rManager.pCurrentUpdate.nID != researchIDs[i] )
								{
									int level = rCSVData.GetIntValue(researchIDs[i], "LEVEL");
									if ( _consumeItemDevelopLevelTable[itemType[j]] < level )
									{
										_consumeItemDevelopLevelTable[itemType[j]] = level;
									}
								}
							}
							// not current research
							else
							{
								int level = rCSVData.GetIntValue(researchIDs[i], "LEVEL");
								if ( _consumeItemDevelopLevelTable[itemType[j]] < level )
								{
									_consumeItemDevelopLevelTable[itemType[j]] = level;
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds both table sets from the current research state, then calls ApplyDevelop(null) on
	/// each hero's soldier.
	/// </summary>
	public void Renewal()
	{
		InitSoldierData();
		InitConsumeItemData();
		List<Hero> hList = ClassSingleton<HeroManager>.Instance.HeroList;
		for ( int i = 0 ; i < hList.Count ; ++i )
		{
			hList[i].Soldier.ApplyDevelop(null);
		}
	}
	#endregion
}
