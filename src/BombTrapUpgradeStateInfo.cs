/*
 * Extends the thorn-trap info. After the base Init runs, it replaces _skillInfoLabel with the
 * skill text of the next trap row, but only when a next row in the same trap family exists.
 * Otherwise the label keeps whatever the base set.
 */
using UnityEngine;

public class BombTrapUpgradeStateInfo : ThornTrapUpgradeStateInfo 
{
	public override void Init(BuildingObject targetBuilding)
	{
		base.Init(targetBuilding);

		CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		
		CSVData structrueTypeTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		
		CSVData attackTypeTable = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
		
		CSVData TrapTable = ClassSingleton<CSVDataManager>.Instance.GetData("trap");
		
		CSVData skillTable = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
		
		int i = 1;
		
		bool findID = false;
		
		// Scans trap rows from ID 1 upward until an ID is missing, looking for the row whose
		// TRAP_ID equals the structure Id. When found, i is that row; if none is found, the method
		// returns.
		for( ; TrapTable.ContainsID(i) ; i++)
		{
			if(TrapTable.GetIntValue(i, "TRAP_ID") == targetBuilding._fixedData.Id)
			{
				findID = true;
				break;
			}
		}
		if(!findID)
			return;
		
		// 트랩이 다음단계로 강화되지 안으면 다음단계 함정의ID와 비교한 값에서 100으로 나눈 값이 변화지 않아 같아짐.
		if(TrapTable.GetIntValue(i, "TRAP_ID") / 100 != TrapTable.GetIntValue(i+1, "TRAP_ID") / 100)
			return;
		
		int nextSkillID = TrapTable.GetIntValue(i+1, "USE_SKILL");
		
		_skillInfoLabel.text = Util.GetTextFromCSV(skillTable, nextSkillID, "POWER_INFO_ID");
	}


}
