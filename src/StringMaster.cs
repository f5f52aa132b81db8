/// <summary>
/// String table ids of the mail menu. Those of the resource names are the ids
/// StringTable.TEXT_STRING_INDEX and ServiceText already name.
/// </summary>
public class StringMaster
{
	public enum STRING_ID
	{
		STRING_ID_MAIL_MENU_EXP						= (int)ServiceText.eTextID.LORD_EXP,
		STRING_ID_MAIL_MENU_FOOD					= (int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_FOOD,
		STRING_ID_MAIL_MENU_GOLD					= (int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_GOLD,
		STRING_ID_MAIL_MENU_MANASTONE				= (int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_MANASTONE,
		STRING_ID_MAIL_MENU_GEM						= (int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_GEM,
		STRING_ID_MAIL_MENU_FIGHT_MONEY				= (int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_FIGHT_MONEY,
		STRING_ID_MAIL_MENU_KEY						= (int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_ENTRY_TICKET,

		STRING_ID_MAIL_MENU_MESSAGE_ALARM			= 77101,	// "{0}" 선물 도착 알림 (format, {0} = what arrived)
		STRING_ID_MAIL_MENU_RANDOM_HERO_NAME		= 77102,	// 랜덤 영웅
		STRING_ID_MAIL_MENU_RANDOM_EQUIPITEM_NAME	= 77103,	// 랜덤 장비
		STRING_ID_MAIL_MENU_RANDOM_USE_ITEM_NAME	= 77104,	// 랜덤 소모품
		STRING_ID_MAIL_MENU_RANDOM_RUNE_NAME		= 77105,	// 랜덤 룬
	}
}
