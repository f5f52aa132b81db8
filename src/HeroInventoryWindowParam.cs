/// <summary>
/// How the HERO_INVENTORY popup opens: its mode, title text id and the callback for a picked hero.
/// </summary>
public class HeroInventoryWindowParam : UIParam
{
	public HeroInventoryWindow.INVENTORY_OPEN_TYPE eOpenType;
	public int nTitleTextID;
	public HeroInventoryWindow.funcClickHeroDrawing _funcHeroDrawing = null;
	public HeroInventoryWindow.funcClickHeroEnchant _funcHeroEnchant = null;
	public HeroInventoryWindow.funcClickHeroTraining _funcHeroTraining = null;
}
