/// <summary>
/// Slots of the stolen and bonus resource arrays of a PvP end packet (slot 0 unused, as in
/// RESOURCE_TYPE). RES_WOOD is the gold slot.
/// </summary>
public enum eRESOURCES
{
	RES_NONE	= 0,
	RES_FOOD	= 1,
	RES_WOOD	= 2,
	RES_MANA	= 3,
}
