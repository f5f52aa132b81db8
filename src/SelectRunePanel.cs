/*
 * Builds and shows the list of runes that can be fitted to a structure type. It collects every
 * rune ID whose STRUCTURE_TYPE column in the "rune" CSV equals the given type, and pairs them two
 * per row in the order returned. Each entry uses the player's RuneItem when RuneItemManager has
 * one and falls back to CSV values otherwise. Open registers Close as the back-button handler
 * under the given object name, and Close removes it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
class SelectRunePanel
{
	[SerializeField]
	private GameObject _selectRunePanel;
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private RuneList _runeList;

	public void Open(int structureTypeID, int structureLevel,string gameObjectName)
	{
		NGUITools.SetActive(_selectRunePanel, true);
		_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SELECT_RUNE);
		CSVData runeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
		CSVData structureTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		// Holds a half-filled row; null means the next rune starts a new row.
		RuneListData runeListData = null;
		List<RuneListData> runeList = new List<RuneListData>();
		// The type ID is compared as a string against the CSV column.
		int[] inSameValueID = runeCSVData.GetColumnInSameValueID("STRUCTURE_TYPE", structureTypeID.ToString());
		for (int i = 0; i < inSameValueID.Length; i++)
		{
			RuneItem runeItem = ClassSingleton<RuneItemManager>.Instance.GetItem(inSameValueID[i]);

			// Each rune fills Data1 first, then Data2, and the row is added once Data2 is filled.
			// Three IDs a, b, c give the rows (a, b) and (c, default), and the default Data2 hides
			// itself.
			if (runeListData == null)
			{
				runeListData = new RuneListData();
			
				if (runeItem != null)
				{
					runeListData.Data1.RuneItem = runeItem;

					runeListData.Data1.ID = runeItem.FixedData.ID;
					runeListData.Data1.StructureLevel = structureLevel;
					runeListData.Data1.StructureTypeName = Util.GetTextFromCSV(structureTypeCSVData,
																			structureTypeID,
																			CSVData.Key.TYPE_NAME_ID);

					// An empty type name logs and returns early. The panel is already active with
					// its title set, but its list is not refreshed and no back-button handler is
					// registered.
					if (string.IsNullOrEmpty(runeListData.Data1.StructureTypeName) == true)
					{
						Debug.LogError("SelectRunePanel.Open, dataid:" + structureTypeID + ", key column:" + CSVData.Key.TYPE_NAME_ID);
						return;
					}

					// For an owned rune, the required level comes from the item. MaxCount stays at
					// -1 because Rune shows the item's own MaxCount instead.
					runeListData.Data1.NeedStructureLevel = runeItem.FixedData.NeedStructureLevel;
				}
				else
				{
					runeListData.Data1.ID = inSameValueID[i];
					runeListData.Data1.StructureLevel = structureLevel;
					runeListData.Data1.StructureTypeName = Util.GetTextFromCSV(structureTypeCSVData,
																			structureTypeID,
																			CSVData.Key.TYPE_NAME_ID);

					if (string.IsNullOrEmpty(runeListData.Data1.StructureTypeName) == true)
					{
						Debug.LogError("SelectRunePanel.Open 2, dataid:" + structureTypeID + ", key column:" + CSVData.Key.TYPE_NAME_ID);
						return;
					}

					// For a rune the player does not own, both the required level and the count
					// limit come from the rune's CSV row.
					runeListData.Data1.NeedStructureLevel = runeCSVData.GetIntValue(inSameValueID[i], CSVData.Key.STRUCTURE_LEVEL_REQUIRED);
					runeListData.Data1.MaxCount = runeCSVData.GetIntValue(inSameValueID[i], CSVData.Key.COUNT_LIMIT);
				}
			}
			else
			{
				if (runeItem != null)
				{
					runeListData.Data2.RuneItem = runeItem;

					runeListData.Data2.ID = runeItem.FixedData.ID;
					runeListData.Data2.StructureLevel = structureLevel;
					runeListData.Data2.StructureTypeName = Util.GetTextFromCSV(structureTypeCSVData,
																			structureTypeID,
																			CSVData.Key.TYPE_NAME_ID);

					if (string.IsNullOrEmpty(runeListData.Data2.StructureTypeName) == true)
					{
						Debug.LogError("SelectRunePanel.Open 3, dataid:" + structureTypeID + ", key column:" + CSVData.Key.TYPE_NAME_ID);
						return;
					}

					runeListData.Data2.NeedStructureLevel = runeItem.FixedData.NeedStructureLevel;
				}
				else
				{
					runeListData.Data2.ID = inSameValueID[i];
					runeListData.Data2.StructureLevel = structureLevel;
					runeListData.Data2.StructureTypeName = Util.GetTextFromCSV(structureTypeCSVData,
																			structureTypeID,
																			CSVData.Key.TYPE_NAME_ID);

					if (string.IsNullOrEmpty(runeListData.Data2.StructureTypeName) == true)
					{
						Debug.LogError("SelectRunePanel.Open 4, dataid:" + structureTypeID + ", key column:" + CSVData.Key.TYPE_NAME_ID);
						return;
					}

					runeListData.Data2.NeedStructureLevel = runeCSVData.GetIntValue(inSameValueID[i], CSVData.Key.STRUCTURE_LEVEL_REQUIRED);
					runeListData.Data2.MaxCount = runeCSVData.GetIntValue(inSameValueID[i], CSVData.Key.COUNT_LIMIT);
				}

				runeList.Add(runeListData);
				runeListData = null;
			}
		}

		// With an odd number of runes, the last half-filled row is added here.
		if (runeListData != null)
		{
			runeList.Add(runeListData);
		}
		
		_runeList.SetData(runeList, -1);

		OptionManager.Instance.ImportFuncProcessingBackBtn(
			new ProcessingBackBtn(Close),
			gameObjectName);
	}

	public void Close()
	{
		OptionManager.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(Close));
		NGUITools.SetActive(_selectRunePanel, false);
	}
}
