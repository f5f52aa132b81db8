/*
 * Decodes combat rooms and their units. CCombatRoom.DecodeFrom clears its previous unit maps, then
 * reads the room serials and two unit lists, indexing each unit by serial and by group and group
 * index. It then reads four optional items behind one-byte flags and the per-resource amounts.
 * CCombatUnit.Decodefrom reads a variable-length record whose equipment block appears only for
 * non-structure heroes. Every read must stay in the sender's order or later fields shift.
 */
using UnityEngine;
using NetworkModule;
using Constant;

public class CCombatUnit
{
	public int				nCSN;
    public long				nOriginSrl;
	public int				nUnitSrl;
	public byte				bIsStructure;

	public int				nDataID;
	public int				nGroup;
    public int              nGroupIndex;
	public byte				bHero;
	public byte				bAlly;
	public byte				bSiege;
    public short			nLevel;
    public COMMON_RANK      eRank;

    public int				nSkillID;

    public int              nSoldierCount;                  //!< 현재 소유중인 병사 수
    public int              nMaxSoldierCount;               //!< 노선에 배치된 병사 수(=max)

    public Vector3			vecPos;
    public SIEGE_DIRECTION  eSiegeDirection;

    public int[]            nEquipItemID = new int[(int)EQUIP_PART.MAX];
    public int[]            nrgStat      = new int[(int)STAT_TYPE.MAX];

    // [pvp만 사용] 자원 파괴시 휙득 자원 종류
    private RESOURCE_TYPE  eResourceType;
    // [pvp만 사용] 자원 파괴시 휙득 자원 량
    private long           nResourceAmount;

    /// <summary>
    /// Reads a fixed header, the stat array and a trailer; only the equipment block below changes
    /// the record length.
    /// </summary>
    public void Decodefrom(InPacket iPacket)
    {
        nCSN = (int)iPacket.Decode4();
        nOriginSrl = (long)iPacket.Decode8();
        nUnitSrl = iPacket.Decode2();
        bIsStructure = iPacket.Decode1();
        bHero = iPacket.Decode1();
        bAlly = iPacket.Decode1();
        bSiege = iPacket.Decode1();

        nDataID = (int)iPacket.Decode4();
        nGroup = iPacket.Decode1();
        nGroupIndex = iPacket.Decode2();
        // Level arrives as one byte, so it ranges from 0 to 255 despite the short field.
        nLevel = (short)iPacket.Decode1();

        eRank = (COMMON_RANK)iPacket.Decode1();
        nSkillID = (int)iPacket.Decode4();
        nSoldierCount = iPacket.Decode1();
        nMaxSoldierCount = iPacket.Decode1();

		// Position is sent as signed 16-bit tenths. A raw 125 gives 12.5, and a raw 0xFFF6 read as
		// short gives -10 / 10 = -1.0. Height is always zero.
		vecPos.x = (short)iPacket.Decode2() / 10.0f;
		vecPos.y = 0f;
        vecPos.z = (short)iPacket.Decode2() / 10.0f;
		eSiegeDirection		= (SIEGE_DIRECTION)iPacket.Decode1();

		// Reads one 4-byte value for each STAT_TYPE entry below MAX, for every unit.
		for (int i = 0; i < (int)STAT_TYPE.MAX; ++i)
		{
            nrgStat[i] = (int)iPacket.Decode4();
        }

        // Equipment IDs are in the stream only for a unit that is not a structure and is a hero.
        // For any other unit nothing is read and every slot is set to zero.
        if( bIsStructure == 0 && bHero == (byte)1 )
        {
            for( int i = 0; i < (int)EQUIP_PART.MAX; ++i )
            {
                nEquipItemID[i] = (int)iPacket.Decode4();
            }
        }
        else
        {
            for (int i = 0; i < (int)EQUIP_PART.MAX; ++i)
            {
                nEquipItemID[i] = 0;
            }
        }
        
        // [pvp 만 사용]
        eResourceType	= (RESOURCE_TYPE)iPacket.Decode1();
        // These trailing resource fields are read for every unit, so they are always consumed to
        // keep the stream aligned.
        nResourceAmount = iPacket.Decode4();

    }
}


/// <summary>
/// Slots 0 and 1 of dictUnit hold one unit list each, keyed by nUnitSrl. The matching row of
/// dictUnitByGroup is keyed by group and then nGroupIndex. Both maps point to the same CCombatUnit
/// objects.
/// </summary>
public class CCombatRoom
{
	public long nRoomSrl;
    public long nBattleInfoSrl;
    public int nStageIndex;

	public bool bDoCombatPlaying;

    public CInventoryItem[] UsableItem = new CInventoryItem[2]; //양 진영 공용 아이템	
    
    public CInventoryItem[] UsableItemAway = new CInventoryItem[2]; //pvp 만 사용 원격지 부대 아이템 정보
    public long[] nrgResourceAmount = new long[(int)RESOURCE_TYPE.COUNT];

    public System.Collections.Generic.Dictionary<int, CCombatUnit>[] dictUnit = new System.Collections.Generic.Dictionary<int, CCombatUnit>[2];
    /// <summary>
    /// The second index is the unit's nGroup, so a group value at or above COMBAT_WING.MAX throws
    /// IndexOutOfRangeException during decoding.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, CCombatUnit>[,] dictUnitByGroup = new System.Collections.Generic.Dictionary<int, CCombatUnit>[2, (int)COMBAT_WING.MAX];

	/// <summary>
	/// Replaces all room state; calling it again discards the previous units and items.
	/// </summary>
	public void DecodeFrom(InPacket iPacket)
	{
        if (dictUnit[0] != null)
        {
            dictUnit[0].Clear();
        }

        if (dictUnit[1] != null)
        {
            dictUnit[1].Clear();
        }

        // Group maps are set to null here and recreated only when a unit of that group is decoded.
        // A group with no units stays null, so readers must check for null.
        for (int i = 0; i < (int)COMBAT_WING.MAX; ++i)
        {
            if (dictUnitByGroup[0, i] != null)
            {
                dictUnitByGroup[0, i].Clear();
                dictUnitByGroup[0, i] = null;
            }

            if (dictUnitByGroup[1, i] != null)
            {
                dictUnitByGroup[1, i].Clear();
                dictUnitByGroup[1, i] = null;
            }

        }

        nRoomSrl = (long)iPacket.Decode8();
        nBattleInfoSrl = (long)iPacket.Decode8();
        nStageIndex = (int)iPacket.Decode4();

        // The first list is a 4-byte count followed by that many unit records.
        dictUnit[0] = new System.Collections.Generic.Dictionary<int, CCombatUnit>();
        int nSize = (int)iPacket.Decode4();

        for (int i = 0; i < nSize; ++i)
		{
			CCombatUnit info = new CCombatUnit();
			info.Decodefrom(iPacket);

            if (dictUnitByGroup[0, info.nGroup] == null)
            {
                dictUnitByGroup[0, info.nGroup] = new System.Collections.Generic.Dictionary<int, CCombatUnit>();
            }
            // The unit enters the group map before the serial map. A duplicate group index, or a
            // duplicate serial on the same side, throws from Add, possibly after the group insert
            // has happened.
            dictUnitByGroup[0, info.nGroup].Add(info.nGroupIndex, info);
			dictUnit[0].Add(info.nUnitSrl, info);
		}

        // The second list is decoded the same way into slot 1.
        dictUnit[1] = new System.Collections.Generic.Dictionary<int, CCombatUnit>();
        nSize = (int)iPacket.Decode4();
		
		for (int i = 0; i < nSize; ++i)
		{
			CCombatUnit info = new CCombatUnit();
			info.Decodefrom(iPacket);

            if (dictUnitByGroup[1, info.nGroup] == null)
            {
                dictUnitByGroup[1, info.nGroup] = new System.Collections.Generic.Dictionary<int, CCombatUnit>();
            }
            dictUnitByGroup[1, info.nGroup].Add(info.nGroupIndex, info);
			dictUnit[1].Add(info.nUnitSrl, info);
		}

        // Each item slot starts with a one-byte flag. A value of 1 means an item record follows
        // and is decoded into a new CInventoryItem. Any other value means no bytes follow and the
        // slot becomes null.
        byte nFlag = iPacket.Decode1();
        if (nFlag == 1)
        {
            if (UsableItem[0] != null)
            {
                UsableItem[0] = null;
            }

            UsableItem[0] = new CInventoryItem();
            UsableItem[0].Decodefrom(iPacket);
        }
        else
        {
            if (UsableItem[0] != null)
            {
                UsableItem[0] = null;
            }
        }
        
        nFlag = iPacket.Decode1();
        if (nFlag == 1)
        {
            if (UsableItem[1] != null)
            {
                UsableItem[1] = null;
            }

            UsableItem[1] = new CInventoryItem();
            UsableItem[1].Decodefrom(iPacket);
        }
        else
        {
            if (UsableItem[1] != null)
            {
                UsableItem[1] = null;
            }
        }


        // [pvp 에서만 사용]
        nFlag = iPacket.Decode1();
        // The two away slots follow the same flag rule and come after both shared slots.
        if (nFlag == 1)
        {
            if (UsableItemAway[0] != null)
            {
                UsableItemAway[0] = null;
            }

            UsableItemAway[0] = new CInventoryItem();
            UsableItemAway[0].Decodefrom(iPacket);
        }
        else
        {
            if (UsableItemAway[0] != null)
            {
                UsableItemAway[0] = null;
            }
        }

        // [pvp 에서만 사용]
        nFlag = iPacket.Decode1();
        if (nFlag == 1)
        {
            if (UsableItemAway[1] != null)
            {
                UsableItemAway[1] = null;
            }

            UsableItemAway[1] = new CInventoryItem();
            UsableItemAway[1].Decodefrom(iPacket);
        }
        else
        {
            if (UsableItemAway[1] != null)
            {
                UsableItemAway[1] = null;
            }
        }

		// Per-resource amounts close the record; slots up to and including NONE are not written
		// and keep whatever they held.
		for (int eType = (int)RESOURCE_TYPE.NONE + 1; eType < (int)RESOURCE_TYPE.COUNT; ++eType)
		{
			nrgResourceAmount[eType] = (long)iPacket.Decode8();
		}
    }
}
