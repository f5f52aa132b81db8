/*
 * Decides whether a hero's soldiers can be queued in the building now open in
 * ProduceBuildingWindowManager, and refreshes the rows of the soldier-production list.
 * IsCreateAble combines three tests: the building level against the soldier table, the hero's free
 * soldier room against what is already queued in any building, and a development level of at least
 * zero. ReflashData re-runs ApplyData on each child that has a ProduceSoldierListItem, so every
 * row is redrawn from current data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProduceSoldierListData
{
	/// <summary>
	/// -1 means no hero is assigned until HeroSrl is set.
	/// </summary>
	public ProduceSoldierListData()
	{
		HeroSrl = -1;
	}

	#region Public Property
	public long HeroSrl { get; set;} 
	#endregion

	#region public method
	public bool IsCreateAble()
	{
		Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(HeroSrl);

		CSVData soldierRefData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		int requirStructureLevel = soldierRefData.GetIntValue(hero.Soldier.FixedData.ID, "STRUCTURE_LEVEL_REQUIRED");

		CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
		List<CStructureMakedList> makedList = new List<CStructureMakedList>(structureManager.dictStructureMakedList.Values);
		// Queue entries for this hero in every building; the Param[1] of each entry is summed
		// below as its soldier count.
		List<CStructureMakedList> temp = makedList.FindAll( obj => { return obj.TargetSrl == HeroSrl; } );

		int currentBuildingCount = 0;
		int anotherBuildingCount = 0;
		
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

		// Example: MaxCount 100 and CurrentCount 70 leave room for 30, so 20 queued here plus 10
		// elsewhere makes 30 <= 30 and counts as full.
		bool isCountFull = (hero.Soldier.LiquidData.MaxCount - hero.Soldier.LiquidData.CurrentCount) <= (currentBuildingCount + anotherBuildingCount);
				                                        

		if( ClassSingleton<ProduceBuildingWindowManager>.Instance.CurrentBuildingLevel >= requirStructureLevel &&
			!isCountFull && ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)hero.Soldier.FixedData.SoldierType] >= 0 )
		{
			return true;
		}

		return false;
	}
	#endregion
}

public class ProduceSoldierList : MelmevoList<ProduceSoldierListData>
{
	#region public method
	public void ReflashData()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			ProduceSoldierListItem listItem = mChildren[i].gameObject.GetComponent<ProduceSoldierListItem>();

			if(listItem != null)
			{
				listItem.ApplyData();
			}

		}
	}
	#endregion
}
