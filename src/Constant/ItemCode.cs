using System;


namespace Constant
{
    // Category
    public enum ITEM_CATEGORY
    {        
        // 장비 아이템
        IC_WEAPON,
        IC_ARMOR,
        IC_SHIELD,
        IC_HORSE,
        IC_BOOK,
        IC_ARROWHEAD,
		IC_RING,
		IC_POTION,
		IC_SCROLL,
		IC_SIEGEWEAPON,	
		/// <summary>
		/// IC_SPAWN_OBJECT is 10. Values 11-29 are unused.
		/// </summary>
		IC_SPAWN_OBJECT,

        // Hero Item
        IC_PIECE = 30,
        IC_RUNE,
        IC_CUBIC,
		IC_CUBIC_REMOVER,

        /// <summary>
        /// IC_MAX is 34, not the member count of 15. A loop from 0 to IC_MAX also visits 11-29.
        /// </summary>
        IC_MAX,
    };

    // Type
    public enum ITEM_TYPE
    {
        // TYPE의 상수값을 직업을 나타내도록 할 수 있음. 
        IT_NONE,
        IT_SWORD,
        IT_LANCE,
        IT_AXE,     // 3  
        IT_BOW,
        IT_STAFF,
        IT_SCEPTRE,
        IT_FENCERARMOR,
        IT_KNIGHTARMOR,
        IT_DWARFARMOR,
        IT_ROBE,
        IT_SOUTANE,
        IT_BOWERARMOR,
        IT_SHIELD,
        IT_HORSE,
        IT_BRACELET,
        IT_ARROWHEAD,       // 16
		IT_MAGIC_BOOK,      // 17
        IT_GLOVES,			// 18
		IT_RING,			// 19
		/// <summary>
		/// IT_MAX is 20 and bounds only types 0-19. Values from 80 up lie above it.
		/// </summary>
		IT_MAX,
		// 구분을 위해 강제 조정
		IT_POTION = 80,
		IT_SCROLL,
		IT_SIEGEWEAPON,
		/// <summary>
		/// Values 83-84 are skipped. The run that follows is 86-90.
		/// </summary>
		IT_HERO_PIECE = 85,
        IT_ITEM_PIECE,
        IT_RUNE,
		IT_SPAWN_OBJECT,
		IT_CUBIC,
		IT_CUBIC_REMOVER,

		// range names of ItemManager / ConsumeItemManager: first equipment type, and the
		// consumables IT_POTION to IT_SIEGEWEAPON
		IT_WEAPON = IT_SWORD,
		IT_CONSUME = IT_POTION,
		IT_HOLY_WATER = IT_SIEGEWEAPON,
    };
}
