namespace Constant
{
	/// <summary>
	/// Column names of the "hero" table, read through ToString().
	/// </summary>
	public enum HERODATA
	{
		NAME_ID,
		CLASS,
		PORTRAIT,
	}
}
