/*
 * Pairs a cubic's fixed description with its mutable state and builds both from one server
 * inventory record plus the cubic_item CSV row for that record's ID. ImportServerData must run
 * before FixedData is read, because the constructor creates only the liquid data.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubicItem
{
	private CubicFixedData _fixedData;
	private CubicLiquidData _liquidData;

	public CubicItem ()
	{
		this._liquidData = new CubicLiquidData ();
	}

	public CubicFixedData FixedData
	{
		get
		{
			return this._fixedData;
		}
	}

	public CubicLiquidData LiquidData
	{
		get
		{
			return this._liquidData;
		}
	}

	public void ImportServerData ( CInventoryItem itemServerData )
	{
		CSVData itemTypeCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("item_type");
		CSVData cubicItemCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("cubic_item");
		CSVData reinforcementCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("cubic_reinforcement");
		long srl = itemServerData.Srl;
		int id = itemServerData.ID;
		string nameTextID = Util.GetTextFromCSV (cubicItemCSV, itemServerData.ID, "NAME_ID");
		// Without a name text the import logs and stops, so any earlier fixed and liquid data stay
		// in place.
		if (string.IsNullOrEmpty (nameTextID)) {
			Debug.LogError ("RuneItem.ImportServerData 1, dataid:" + itemServerData.ID + ", key column:NAME_ID");
			return;
		}
		Constant.COMMON_RANK rank = (Constant.COMMON_RANK)cubicItemCSV.GetIntValue (itemServerData.ID, "GRADE");
		int itemType = cubicItemCSV.GetIntValue (itemServerData.ID, "ITEM_TYPE");
		
		int structureLevelRequire = cubicItemCSV.GetIntValue (itemServerData.ID, "STRUCTURE_LEVEL_REQUIRED");

		bool reinforcemant = cubicItemCSV.GetBoolValue (itemServerData.ID, "REINFORCEMENT_ABLE");

		string cabicIconName = cubicItemCSV.GetStringValue (itemServerData.ID, "ICON");

		int effectID = cubicItemCSV.GetIntValue (itemServerData.ID, "EFFECT_ID");

		// USEABLE_CATEGORY holds a semicolon-separated list, and entries that don't parse as int
		// are dropped. For example "1;3;x" yields [1, 3], and an empty cell yields an empty list.
		string[] array = cubicItemCSV.GetStringValue (itemServerData.ID, "USEABLE_CATEGORY").Split(';');
		List<int> templist = new List<int>();
		for (int i = 0; i < array.Length; i++) {
			int result;
			bool isSucceeded = int.TryParse (array[i], out result);
			if (isSucceeded) {
				int index = System.Convert.ToInt32 (array [i]);
				templist.Add (index);
			}
		}

		int param1 = cubicItemCSV.GetIntValue (itemServerData.ID, "EFFECT_PARAM1");
		int param2 = 0;

		// The structure type and the second effect parameter are both passed as 0, whatever the
		// CSV holds.
		this._fixedData = new CubicFixedData (
			id,
			nameTextID,
			srl,
			rank,
			cabicIconName,
			templist,
			reinforcemant,
			0,
			structureLevelRequire,
			effectID,
			param1, param2);
	

		// A fresh liquid object replaces the old one, so a reference taken from LiquidData before
		// the import no longer tracks this item.
		this._liquidData = new CubicLiquidData ();
		this._liquidData.Reinforcecount = itemServerData.nReinforceCount;
		this._liquidData.UseEquipItemSrl = itemServerData.nUseEquipItemSrl;
    }
}
