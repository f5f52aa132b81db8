/*
 * Research selection panel inside the academy window. Open hooks the type list's selection
 * callback to SetDevelopmentType and restores the last selected type, or a new default
 * DevelopmentType on first open, so the choice survives a close and reopen. SetDevelopmentType
 * hides all three tree containers and shows one. For soldiers it shows a tree sized by how many
 * ids the order table holds for that soldier type. Otherwise it shows the consumable item tree
 * built from every consume_item row with a matching ITEM_TYPE. The info buttons open the soldier
 * or item detail panel for an id.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

[System.Serializable]
public class DevelopPanel 
{
	[SerializeField] private GameObject _developPanel = null;
	[SerializeField] private UILabel _nameLabel = null;
	[SerializeField] private DevelopmentTypeList _developmentTypeList = null;

	[SerializeField] private SoldierDevelopContainer _soldier3DevelopContainer = null;
	[SerializeField] private SoldierDevelopContainer _soldier4DevelopContainer = null;
	[SerializeField] private ConsumeItemDevelopContainer _consumeItemDevelopContainer = null;

	[SerializeField] private DevelopSoldierInfoPanel _developSoldierInfoPanel = null;
	[SerializeField] private DevelopItemInfoPanel _developItemInfoPanel = null;

	DevelopmentType _currentDevelopmentType = null;

	public void Open()
	{
		NGUITools.SetActive(_developPanel, true);
		// Reassigned on each Open; the list calls back into SetDevelopmentType when the player
		// picks a type.
		_developmentTypeList.FuncSetDevelopmentType = SetDevelopmentType;
		_developmentTypeList.Reposition();

		if(_currentDevelopmentType == null)
		{
			SetDevelopmentType(new DevelopmentType());
		}
		else
		{
			SetDevelopmentType(_currentDevelopmentType);
		}

		// Stores the level of the first structure returned for this type in DevelopManager; this
		// throws if the list is empty.
		List<Structure> academyList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(20);
		ClassSingleton<DevelopManager>.Instance.AcademyLevel = academyList[0].Level;
	}

	public void Close()
	{
		NGUITools.SetActive(_developPanel, false);
	}

	//병사 정보 창 표시를 위한 클릭한 버튼에 대한 정보 처리 
	public void ClickSoldierInfoBtn(int id)
	{
		_developSoldierInfoPanel.Open(id);
	}

	//소모 아이템 정보 창 표시를 위한 클릭한 버튼에 대한 정보 처리 
	public void ClickItemInfoBtn(int id)
	{
		_developItemInfoPanel.Open(id);
	}

	void SetDevelopmentType(DevelopmentType type)
	{
		_currentDevelopmentType = type;

		NGUITools.SetActive(_soldier3DevelopContainer.gameObject, false);
		NGUITools.SetActive(_soldier4DevelopContainer.gameObject, false);
		NGUITools.SetActive(_consumeItemDevelopContainer.gameObject, false);

		CSVData soldierCSVData = null;

		if(type.DevelopType == DevelopType.SOLDIER)
		{
			soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

			List<int> soldierIDList = ClassSingleton<DevelopManager>.Instance.SoldierDevelopOrderTable[(int)type.SoldierType];
			// Exactly three ids use the three-slot container; any other count goes to the
			// four-slot one.
			if(soldierIDList.Count == 3)
			{
				NGUITools.SetActive(_soldier3DevelopContainer.gameObject, true);
				_soldier3DevelopContainer.SetSoldierDevelopTree(type.SoldierType);
			}
			else
			{
				NGUITools.SetActive(_soldier4DevelopContainer.gameObject, true);
				_soldier4DevelopContainer.SetSoldierDevelopTree(type.SoldierType);
			}

			// The label shows the type name of the first soldier in the order table.
			_nameLabel.stringId = soldierCSVData.GetIntValue(soldierIDList[0], "TYPE_NAME_ID");
		}
		else
		{
			// In this branch the variable named soldierCSVData holds the consume_item table.
			soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
			CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");

			// Ids of all consume_item rows whose ITEM_TYPE column equals the selected item type,
			// compared as a string.
			int[] itemDevelopIDs = soldierCSVData.GetColumnInSameValueID("ITEM_TYPE", ((int)type.ItemType).ToString());
			List<int> itemIDs = new List<int>(itemDevelopIDs);

			NGUITools.SetActive(_consumeItemDevelopContainer.gameObject, true);
			_consumeItemDevelopContainer.SetConsumeItemDevelopTree(type.ItemType, itemIDs);
			_nameLabel.stringId = itemCSVData.GetIntValue((int)type.ItemType, "TYPE_NAME_ID");

		}

	}
}
