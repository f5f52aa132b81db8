using System.Collections.Generic;

/// <summary>
/// The hero SQUAD_INFO shows: HeroList[Index] from a hero list, or HeroSrl when opened from the
/// inventory (bInventory).
/// </summary>
public class SquadInfoWindowParam : UIParam
{
	public bool bInventory = false;
	public List<Hero> HeroList = null;
	public int Index;
	public long HeroSrl;
}
