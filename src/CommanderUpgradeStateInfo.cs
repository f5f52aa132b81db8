/*
 * Commander building info. It shows HP with its gain from structure rows Id and Id + 1. It also
 * shows the training-speed percentage and the battle-key recharge time for the current and next
 * level, read from the commander table. Unlike HP, the two next-level values are shown as full
 * values, not as differences.
 */
using UnityEngine;

public class CommanderUpgradeStateInfo : MonoBehaviour 
{
	[SerializeField] private UILabel _hpLabel;
	
	[SerializeField] private UILabel _nextHpLabel;
	
	[SerializeField] private UILabel _trainingTimeLabel;
	
	[SerializeField] private UILabel _NextTrainingTimeLabel;
	
	[SerializeField] private UILabel _BattleKeyChargeTimeLabel;
	
	[SerializeField] private UILabel _NextBattleKeyChargeTimeLabel;
	
	public void Init(BuildingObject targetBuilding)
	{
		
		CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		
		CSVData commanderTable = ClassSingleton<CSVDataManager>.Instance.GetData("commander");

		int value = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "HP");
		
		int nextValue = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");
		
		_hpLabel.text = value.ToString("N0");
		
		_nextHpLabel.text = (nextValue == value ? string.Empty : string.Format(" +{0:N0}", (nextValue- value)));
	
		// The commander table is keyed by building level, not by structure Id: row _Level is now,
		// row _Level + 1 is after the upgrade.
		value = commanderTable.GetIntValue(targetBuilding._Level, "TRAINING_TIME_FASTER_PERCENT");
		
		nextValue = commanderTable.GetIntValue(targetBuilding._Level+1, "TRAINING_TIME_FASTER_PERCENT");
		
		_trainingTimeLabel.text = string.Format("{0}%", value);
		
		_NextTrainingTimeLabel.text = string.Format("{0}%", nextValue);
		
		TimeClass tClass = new TimeClass();
		
		// Minutes times 60 gives the seconds passed to SetTime, so 30 becomes 1800. The single
		// TimeClass is reused, so each GetTime must follow its own SetTime.
		tClass.SetTime(commanderTable.GetIntValue(targetBuilding._Level, "KEY_RECHARGE_MINUTES") * 60);
		
		_BattleKeyChargeTimeLabel.text = tClass.GetTime();
		
		tClass.SetTime(commanderTable.GetIntValue(targetBuilding._Level+1, "KEY_RECHARGE_MINUTES") * 60);
		
		_NextBattleKeyChargeTimeLabel.text = tClass.GetTime();
	}
}
