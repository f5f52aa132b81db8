/// <summary>
/// Base of the per-unit data read from the tables once (heroes, soldiers, items, runes, cubics):
/// the table row ID and the unit's name. Neither changes after creation.
/// </summary>
public class UnitFixedData
{
	public UnitFixedData(int id, string name)
	{
		_id = id;
		_name = name;
	}

	private int _id;
	public int ID
	{
		get { return _id; }
	}

	private string _name = string.Empty;
	public string Name
	{
		get { return _name; }
	}
}
