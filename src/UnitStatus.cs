/// <summary>
/// The four battle stats of a unit, building or item. Item and cubic stats are added onto a
/// copy (Clone) so the source stays as it was.
/// </summary>
public class UnitStatus
{
	public int HP;
	public int ATK;
	public int DEF;
	public int DEX;

	public UnitStatus Clone()
	{
		return (UnitStatus)MemberwiseClone();
	}
}
