/*
 * Builds client-side structure objects from server data and keeps them in a serial-keyed registry.
 * Structure.ImportServerData looks up the structure's row and its type's row in two CSV tables and
 * packs the static values into a StructureFixedData. It then copies level, grid position and
 * timers from the server record. StructureManger stores structures by FixedData.Srl and hands out
 * new lists: all of them, those of one type ID, or those flagged as upgrading.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using NetworkModule;

//다른 클래스 참조하지 마세요 사용하는 측 에서 관리 & 갱신을 신경 써줘야한다
public class Structure
{
    /// <summary>
    /// Structure types (TYPE_ID) as plain ints for GetCertainTypeList; the same ids as
    /// Constant.STRUCTURE_TYPE.
    /// </summary>
    public static class BuildType
    {
        public const int INCOME_INN = (int)Constant.STRUCTURE_TYPE.STT_INN;
        public const int INCOME_COMMAND_CENTER = (int)Constant.STRUCTURE_TYPE.SOLDIER_CAMP;
    }

    private StructureFixedData _fixedData;
    private UnitStatus _Status;
    private int _level;

    public Vector2 _gridPos;

    public DateTime _UpgradeRemainTime;
    public DateTime _EffectRemainTime;

    public bool IsUpgrading
    {
        get;
        set;
    }

    public bool CanMove
    {
        get;
        set;
    }

    public bool IsEffect
    {
        get;
        set;
    }

    public StructureFixedData FixedData
    {
        get { return _fixedData; }
        set { _fixedData = value; }
    }

    public UnitStatus Status
    {
        get { return _Status; }
    }

    public int Level
    {
        get { return _level; }
    }

    /// <summary>
    /// A new structure has no FixedData until ImportServerData succeeds or the setter is used.
    /// </summary>
    public Structure() : base()
    {
        CanMove = false;
        _Status = new UnitStatus();
        _gridPos = Vector2.zero;
        _UpgradeRemainTime = new DateTime();
        _EffectRemainTime = new DateTime();
        IsUpgrading = false;
        IsEffect = false;
    }

    public void ImportServerData(CStructure structServerdata)
    {

        // The structure row is looked up by the server's data ID, and the type row by that row's
        // TYPE_ID.
        CSVData table_structure = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData table_structure_type = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

        long srl = structServerdata.Srl;
        int id = structServerdata.ID;
        int typeid = table_structure.GetIntValue(id, "TYPE_ID");
        int nameid = table_structure.GetIntValue(id, "NAME_ID");
        string name = Util.GetTextFromCSV(table_structure, id, "NAME_ID");
        // On an empty or missing name it logs and returns before anything is assigned. A fresh
        // Structure then keeps a null FixedData, level zero and position zero.
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError("Structure.ImportServerData 1, dataid:" + id + ", key column:NAME_ID");
            return;
        }
        string modeling_prefab = table_structure.GetStringValue(id, "MODELING_PREFAB");
        int price = table_structure.GetIntValue(id, "PRICE");
        int hp = table_structure.GetIntValue(id, "HP");
        int remove_price = table_structure.GetIntValue(id, "REMOVE_PRICE");
        int capacity = table_structure.GetIntValue(id, "CAPACITY");

        bool movable = table_structure_type.GetBoolValue(typeid, "MOVABLE");
        int categoryid = table_structure_type.GetIntValue(typeid, "CATEGORY");

        // The serial stored here is the server's Srl, which is the key StructureManger uses.
        _fixedData = new StructureFixedData(srl, name, nameid, modeling_prefab, id, typeid, categoryid, hp, remove_price, price, capacity, movable);
        _gridPos = new Vector2(structServerdata.GridPosition.nX,structServerdata.GridPosition.nY);
        _level = structServerdata.Level;

        _Status = new UnitStatus();
        _Status.ATK = table_structure.GetIntValue(id, "ATK");//내구도는 FixedData
        _UpgradeRemainTime = structServerdata.dtUpgradeRemainTime;
        _EffectRemainTime = structServerdata.dtEffectRemainTime;

        // IsUpgrading is only ever set to true here. A nonzero TargetStructureSrl marks an upgrade
        // unless the type ID is 9, and a re-import with a zero target leaves an earlier true in
        // place.
        if (structServerdata.TargetStructureSrl != 0 && typeid != 9)
        {
            IsUpgrading = true;
        }
    }
}

public class StructureManger : ClassSingleton<StructureManger>
{
    /// <summary>
    /// Keyed by FixedData.Srl and holds the same Structure objects callers pass in.
    /// </summary>
    private Dictionary<long, Structure> _structureList;

    public StructureManger() : base()
    {
        _structureList = new Dictionary<long, Structure>();
    }

    /// <summary>
    /// Ignores a null structure and a serial already present, so the first structure added for a
    /// serial stays. A structure whose FixedData is null throws NullReferenceException.
    /// </summary>
    public void AddStructure(Structure structure)
    {
        if (structure == null)
        {
            return;
        }

        if (_structureList.ContainsKey(structure.FixedData.Srl) == true)
        {
            return;
        }

        _structureList.Add(structure.FixedData.Srl, structure);
    }

    /// <summary>
    /// An unknown serial is ignored.
    /// </summary>
    public void RemoveStructure(long srl)
    {
        if (_structureList.ContainsKey(srl) == false)
        {
            return;
        }
        _structureList.Remove(srl);
    }

    /// <summary>
    /// Returns null for an unknown serial.
    /// </summary>
    public Structure GetStruct(long srl)
    {
        if (_structureList.ContainsKey(srl) == false)
        {
            return null;
        }
        Structure temp = _structureList[srl];
        return temp;
    }

    /// <summary>
    /// Returns a new list, so adding or removing entries leaves the registry unchanged, though the
    /// Structure objects are shared.
    /// </summary>
    public List<Structure> GetSturctList()
    {
        List<Structure> newlist = new List<Structure>();
        newlist.InsertRange(0, _structureList.Values);
        return newlist;
    }

    /// <summary>
    /// Linear scan comparing FixedData.TypeID with the argument, for example BuildType.INCOME_INN.
    /// Returns an empty list when nothing matches, ordered as the dictionary enumerates.
    /// </summary>
    public List<Structure> GetCertainTypeList(int ID)
    {
        List<Structure> newlist = new List<Structure>();

        foreach (KeyValuePair<long, Structure> st_pair in _structureList)
        {
            if (st_pair.Value.FixedData.TypeID == ID)
            {
                newlist.Add(st_pair.Value);
            }
        }
        return newlist;
    }

    /// <summary>
    /// Collects structures whose IsUpgrading flag is true into a new list.
    /// </summary>
    public List<Structure> GetUpGradingList()
    {
        List<Structure> newlist = new List<Structure>();

        foreach (KeyValuePair<long, Structure> st_pair in _structureList)
        {
            if (st_pair.Value.IsUpgrading == true)
            {
                newlist.Add(st_pair.Value);
            }
        }
        return newlist;
    }
}
