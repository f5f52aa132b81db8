/// <summary>
/// Void callback type that receives a single int ID and returns nothing.
/// </summary>
public delegate void ClickHeroPictorialBookGridItem(int ID);
