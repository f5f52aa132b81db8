/*
 * Category tab of the build menu. On Start it shows a badge with the count of new buildings in its
 * category. On click it collects the buildable first-row structure IDs of that category and hands
 * them to the parent window, or it opens the VIP list for categories outside 1 to 6.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingCategoryButtonNGUI : MonoBehaviour {
	[SerializeField]
	private BuildingWindow		_parentUI		= null;
	[SerializeField]
	private UILabel				newBuildingCount= null;

	public int 					_categoryID;							// 버튼 카테고리 (0:건축,1:무력,2:경제,3:행정,4:던전,5:상점) 

	void Start() {
		NGUITools.SetActive(newBuildingCount.gameObject, false);
		int count = ClassSingleton<BuildingManger>.Instance.ShowNewBuildingCount(_categoryID);
		// Category 0 never shows the badge.
		if (count > 0 && _categoryID != 0) {
			NGUITools.SetActive(newBuildingCount.gameObject, true);
			newBuildingCount.text = count.ToString();
		}
	}

	public void OpenBuildingList() {
		if (_parentUI == null) {
			return;
		}
		// Category 5 does nothing on click.
		if (this._categoryID == 5) {
			return;
		}

		List<int> IDList = new List<int>();
		List<int> structureIDList = new List<int>();
		if (this._categoryID >= 1 && this._categoryID <= 6) {
			CSVData structureType	= ClassSingleton<CSVDataManager>.Instance.GetData ("structure_type");
			CSVData structureData 	= ClassSingleton<CSVDataManager>.Instance.GetData ("structure");
			
			string[] id=structureData.GetColumnValues("ID");
			foreach(string key in id)
			{
				int ID = System.Convert.ToInt32(key);
				// Only IDs ending in 1 are considered, e.g. 1301 but not 1302.
				if( ID % 10 == 1 ){
					int typeID = structureData.GetIntValue(ID, "TYPE_ID");	
					int categoryID = structureType.GetIntValue(typeID, "CATEGORY");

					// Keeps one entry per type; a type is recorded only once it is added, so a
					// later row of a skipped type can still be taken.
					if(structureIDList.Contains(typeID))continue;

					List<Structure> structures = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28);
					// Castle level is worked out as in the build button: the first type 28
					// structure, minus one while it upgrades.
					int castleLevel = structures[0].Level;
					if (structures[0].IsUpgrading) {
						castleLevel--;
					}

					if ((structureData.GetIntValue(ID,"CASTLE_LEVEL_REQUIRED") > 0)
					    && structureData.GetIntValue(ID,"CASTLE_LEVEL_REQUIRED") > castleLevel) {
						continue;
					}

					// Category 7 is dropped when traps are off and is otherwise listed under
					// category 4.
					if (categoryID == 7 && !GSingleton<ContentsController>.UniqueInstance.bIsUseTrap) {
						continue;
					}
					if (categoryID == 7)
						categoryID = 4;
					
					if (_categoryID == categoryID && "T" == structureType.GetStringValue(typeID, "BUYABLE"))
					{
						IDList.Add(ID);
						structureIDList.Add(typeID);
					}
				}
			}
			_parentUI.OpenBuildingList(IDList);
		} else {
			_parentUI.OpenVIPList();
		}
	}
}
