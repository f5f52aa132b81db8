namespace Constant
{
	/// <summary>
	/// Column names of the "soldier" table, read through ToString().
	/// </summary>
	public enum SOLDIERDATA
	{
		TYPE,
	}
}
