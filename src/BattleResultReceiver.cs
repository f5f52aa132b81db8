/*
 * Singleton that collects what a finished battle produced: end and win flags, new heroes, new
 * items split into equipment, material, rune, cubic and consume lists, hero updates keyed by
 * serial, and lord experience. Destroy is where the hero updates take effect: each updated hero's
 * server data is pushed into the matching hero in HeroManager, then the collections are emptied
 * and set to null before the base singleton teardown.
 */
using System.Collections.Generic;

public class BattleResultReceiver : ClassSingleton<BattleResultReceiver>
{
	#region Constructor
	/// <summary>
	/// Constructor.
	/// </summary>
	public BattleResultReceiver()
	{
		IsBattleEnd = false;
		IsBattleWin = false;
		NewHeroList = new List<CHero>();
		UpdateHeroTable = new Dictionary<long,CHero>();
		NewItemList = new List<CInventoryItem>();
		NewMaterialItemList = new List<CInventoryItem>();
		NewRuneItemList = new List<CInventoryItem>();
		NewCubicItemList = new List<CInventoryItem>();
		NewConsumeItemList = new List<CInventoryItem>();
		// -1 means no lord experience has been received; Destroy puts it back to this value.
		NewLordExp = -1;
	}
	#endregion

	#region Properties
	/// <summary>
	/// Is battle end?
	/// </summary>
	public bool IsBattleEnd
	{
		get; set;
	}
	
	/// <summary>
	/// If battle end, is priprietor win battle?
	/// </summary>
	public bool IsBattleWin
	{
		get; set;
	}
	
	public List<CHero> NewHeroList
	{
	    get; set;
	}
	
	public Dictionary<long,CHero> UpdateHeroTable
	{
		get; set;
	}
	
	public List<CInventoryItem> NewItemList
	{
		get; set;
	}
	
	public List<CInventoryItem> NewMaterialItemList
	{
		get; set;
	}
	
	public List<CInventoryItem> NewRuneItemList
	{
		get; set;
	}
	
	public List<CInventoryItem> NewCubicItemList
	{
		get; set;
	}
	
	public List<CInventoryItem> NewConsumeItemList
	{
		get; set;
	}
	
	public int NewLordExp
	{
		get; set;
	}
	
	public Constant.BATTLE_TYPE BattleType
	{
		get; set;
	}
	#endregion
	
	#region Public Method
	public override void Destroy ()
	{
		HeroManager heroManager = ClassSingleton<HeroManager>.Instance;
		// The values are copied to a list and each is applied by looking up the hero in
		// HeroManager by its serial, so the local hero with that serial is the one that changes.
		List<CHero> hList = new List<CHero>(UpdateHeroTable.Values);
		for (int i = 0 ; i < hList.Count ; ++i )
		{
			heroManager.GetHero(hList[i].Srl).UpdateServerData(hList[i]);
		}
		
		NewHeroList.Clear();
		UpdateHeroTable.Clear();
		NewItemList.Clear();
		NewMaterialItemList.Clear();
		NewRuneItemList.Clear();
		NewCubicItemList.Clear();
		
		NewHeroList = null;
		UpdateHeroTable = null;
		NewItemList = null;
		NewMaterialItemList = null;
		NewRuneItemList = null;
		NewCubicItemList = null;
		
		NewLordExp = -1;
		
		base.Destroy ();
	}
	#endregion
}
