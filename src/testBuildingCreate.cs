/*
 * Builds a test territory from the starting_structure3 table. The constructor loads the needed CSV
 * tables, turns each row into a Structure with a sequential serial and level 1, and gives the lord
 * 10000 each of fame, food, gold and mana stone. SetStartbuildings must then be called to spawn a
 * building object for each structure, place it on the grid, and register it with StructureManger
 * and BuildingManger. StartStructData pairs a structure ID with a grid position.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestBuildingCreate: Singleton<TestBuildingCreate>
{
	#region Data
	const int GridSize = 42;

	List<Structure>	_structureList;

	#endregion

	public Vector3 startPoint = new Vector3(-20, 0, -20);
	
	/// <summary>
	/// Constructor
	/// </summary>
	/// 
	public TestBuildingCreate()
	{
		// Tables must be loaded before the GetData call below reads starting_structure3.
		ImoportCSVData();

		_structureList = new List<Structure>();

		// 리스트 초기화

		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("starting_structure3");


		List<string>[] csvValue = data.GetAllValues();

		int i = 1;
		foreach (List<string> item in csvValue)
		{
			Structure structure = new Structure();
			CStructure buildingUnitData = new CStructure();

			// Column 1 holds the structure ID and columns 2 and 3 the grid x and y; serials count
			// up from 1 in row order.
			buildingUnitData.Srl = i++;
			buildingUnitData.ID = System.Convert.ToInt32(item[1]);
			buildingUnitData.GridPosition.nX = System.Convert.ToInt16(item[2]);
			buildingUnitData.GridPosition.nY = System.Convert.ToInt16(item[3]);
			buildingUnitData.Level = 1;
			structure.ImportServerData(buildingUnitData);

			_structureList.Add(structure);
		}

		ClassSingleton<LordManager>.Instance.Fame = 10000;
		ClassSingleton<LordManager>.Instance.Food = 10000;
		ClassSingleton<LordManager>.Instance.Gold = 10000;
		ClassSingleton<LordManager>.Instance.ManaStone = 10000;
	}

	public void SetStartbuildings()
	{


		foreach (Structure item in _structureList)
		{

			GameObject obj = BuildingCreator.CreateBuilding(item.FixedData.Id);

			// Parenting under this object keeps the spawned buildings grouped together.
			obj.transform.parent = this.transform;

			Vector3 pos = ConvertGridToVector3(item._gridPos, obj.GetComponent<BuildingObject>());

			obj.transform.position = pos;
			
			ClassSingleton<StructureManger>.Instance.AddStructure(item);
			ClassSingleton<BuildingManger>.Instance.AddBuilding(obj.GetComponent<BuildingObject>());
		}


	}


	void ImoportCSVData()
	{
		if(ClassSingleton<CSVDataManager>.Instance.DataFolderPath.Length == 0)
		{
			// 패스가 지정되지 않으면 강제로 지정한다.
			ClassSingleton<CSVDataManager>.Instance.DataFolderPath = "Data/";
		}
		// 시작 구조물 데이터를 구성한다.
		CSVData data = null;
		
		// Each table is imported only when GetData returns null, so calling this again does not
		// reload tables that are already present.
		data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		if(data == null)
		{
			ClassSingleton<CSVDataManager>.Instance.ImportData("structure");
		}
		data = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		if(data == null)
		{
			ClassSingleton<CSVDataManager>.Instance.ImportData("structure_type");
		}
		data = ClassSingleton<CSVDataManager>.Instance.GetData("starting_structure3");
		if(data == null)
		{
			ClassSingleton<CSVDataManager>.Instance.ImportData("starting_structure3");
		}
	}

	Vector3 ConvertGridToVector3(Vector2 grid, BuildingObject obj)
	{
		// Grid axes are mirrored across the 42-cell field, then shifted by startPoint and by half
		// the building's extra tiles. For example, grid (0,0) with a 3x3 building gives (41,0,41),
		// then (21,0,21), then (20,0,20).
		Vector3 pos = new Vector3(-grid.x + 42 - 1,0,-grid.y + 42 - 1);

		pos += startPoint;

		float z = pos.z - (obj.TileSizeV - 1) * 0.5f;
		float x = pos.x - (obj.TileSizeH - 1) * 0.5f;

		pos = new Vector3(x, 0, z);

		return pos;
	}
}





public class StartStructData
{
	int _StructureID;

	Vector2 _Position;

	public StartStructData( int ID, int GridX, int GridY )
	{
		_StructureID = ID;
		_Position = new Vector2( GridX, GridY );
	}

	public int StructureID
	{
		get
		{
			return _StructureID;
		}
	}

	public Vector2 Position
	{
		get
		{
			return _Position;
		}
	}
}
