/// <summary>
/// The building the EQUIP_RUNE window works for: serial, type id and level.
/// </summary>
public class EquipRuneWindowParam : UIParam
{
	public long StructureSrl;
	public int StructureTypeID;
	public int StructureLevel;
}
