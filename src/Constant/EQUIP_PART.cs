namespace Constant
{
	/// <summary>
	/// Equipment parts of a hero in a combat room; the same slots as EQUIP_SLOT and CHero.EquipItem
	/// (4). CCombatUnit reads MAX 4-byte item ids for a hero.
	/// </summary>
	public enum EQUIP_PART
	{
		WEAPON	= EQUIP_SLOT.ES_WEAPON,
		ARMOR	= EQUIP_SLOT.ES_ARMOR,
		SHIELD	= EQUIP_SLOT.ES_SHIELD,
		HORSE	= EQUIP_SLOT.ES_HORSE,

		MAX		= EQUIP_SLOT.ES_MAX,
	}
}
