using System.Collections.Generic;

/// <summary>
/// The hero whose soldiers SOLDIER_PREFERMENT promotes (HeroList[Index], or HeroSrl when HeroList
/// is null) and the soldier id they become.
/// </summary>
public class SoldierPrefermentWindowParm : UIParam
{
	public List<Hero> HeroList = null;
	public int Index;
	public long HeroSrl;
	public int SoldierPrefermentID;
}
