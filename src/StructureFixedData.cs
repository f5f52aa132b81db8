/*
 * Holds the table-derived values of one structure: serial, IDs, hit points, prices, capacity,
 * name, prefab name and movability. They are set once through the constructor and exposed through
 * properties; only Srl and Id can be changed later.
 */
using LitJson;
using Constant;

public class StructureFixedData
{
    private long _slr;
    private int _id;
    private int _typeId;
    private int _categoryId;
    private int _hp;
    private int _removePrice;
    private int _price;
    private int _capacity;
    private int _nameID;

    /// <summary>
    /// This default of true is always overwritten by the constructor's movable argument.
    /// </summary>
    private bool _canMove = true;

    private string _name = string.Empty;
    private string _modelPrefabName = string.Empty;


    /// <summary>
    /// Argument order differs from field order: name, name ID and prefab name come before id and
    /// type id, and movable is last. Callers must match this signature position by position.
    /// </summary>
    public StructureFixedData(long slr, string name, int nameID, string modelPrefabName, int id, int typeid, int categoryid, int hp, int RemovePrice, int price, int capacity, bool movable)
    {
        _slr = slr;
        _id = id;
        _typeId = typeid;
        _categoryId = categoryid;
        _hp = hp;
        _removePrice = RemovePrice;
        _price = price;
        _name = name;
        _nameID = nameID;

        _modelPrefabName = modelPrefabName;

        _capacity = capacity;
        _canMove = movable;
    }


    public long Srl
    {
        set { _slr = value; }
        get { return _slr; }
    }

    public int Id
    {
        set { _id = value; }
        get { return _id; }
    }

    public int Hp
    {
        get { return _hp; }
    }

    public int RemovePrice
    {
        get { return _removePrice; }
    }

    public int Price
    {
        get { return _price; }
    }

    public string Name
    {
        get { return _name; }
    }
    public int NameID
    {
        get { return _nameID; }
    }

    /// <summary>
    /// Returns the same string as FixedPrefabName.
    /// </summary>
    public string ModelPrefabname
    {
        get
        {
            string strRet = string.Empty;

            strRet = _modelPrefabName;

            return strRet;
        }
    }

    public string FixedPrefabName
    {
        get
        {
            return _modelPrefabName;
        }
    }

    public int TypeID
    {
        get { return _typeId; }
    }

    public int Capacity
    {
        get { return _capacity; }
    }

    public bool CanMove
    {
        get { return _canMove; }
    }

    public int Category
    {
        get { return _categoryId; }
    }
}
