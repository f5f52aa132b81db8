/*
 * Fills the anti-magic shield info panel. After the base setup it shows the charge count against a
 * maximum taken from the trap table, or a fixed "3 / 3" when the user has no matching structure.
 * It then writes the structure table's HP into both halves of the HP label.
 */
using UnityEngine;

public class AntiMagicShieldStateInfo : MagicSealTrapStateInfo
{
	[SerializeField]
	private UILabel _chargeCountLabel;
	
	public override void Init( BuildingObject targetBuilding )
	{
		base.Init(targetBuilding);

		CStructure data = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(targetBuilding._fixedData.Srl);

		if (data != null) {
			CSVData trapSize = ClassSingleton<CSVDataManager>.Instance.GetData("trap");
			int ID = 1;
			bool findOut = false;

			// Scans trap rows from ID 1 upward until an ID is missing, stopping at the first row
			// whose TRAP_ID equals this building's ID.
			for (;trapSize.ContainsID(ID);++ID) {
				if (trapSize.GetIntValue(ID, "TRAP_ID") == targetBuilding._fixedData.Id) {
					findOut = true;
					break;
				}
			}
			// With no matching row the method returns here, so the HP label below is not written
			// either.
			if (!findOut) {
				return;
			}
			int maxCount = trapSize.GetIntValue(ID, "MAX_COUNT");
			_chargeCountLabel.text = string.Format("{0} / {1}", data.ChargeCount,maxCount);
		} else {
			_chargeCountLabel.text = "3 / 3";
		}

		CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData ("structure");
		
		_hpValueLabel.text = string.Format("{0:N0} / {1:N0}", structureData.GetIntValue(targetBuilding._fixedData.Id, "HP"),structureData.GetIntValue(targetBuilding._fixedData.Id, "HP") );
	}
}
