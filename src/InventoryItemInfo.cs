/*
 * Keeps the inventory as items keyed by serial, decoded from a packet and then changed item by
 * item. Each item may hold up to four cubic item serials. After decoding, each cubic item that is
 * itself in the inventory is marked with the serial of the item holding it. The update and remove
 * methods change stored objects in place and ignore serials they don't hold, while InsertItem adds
 * them.
 */
using NetworkModule;
using System.Collections.Generic;

public class CInventoryItem
{
    public long Srl
    {
        get;
        set;
    }

    public int ID
    {
        get;
        set;
    }

    public int Count
    {
        get;
        set;
    }

    public short nReinforceCount;

    public byte btGrade;

    public long MakedSrl;

    public byte btCubicCount;

    public short[] nrgStat = new short[4];

    public long[] nrgCubicSrl = new long[4];

    public long nUseEquipItemSrl;

    public CInventoryItem()
    {
    }

    public void Decodefrom( InPacket iPacket )
	{
		this.Srl = (long)iPacket.Decode8();
		this.ID = (int)iPacket.Decode4();
		this.Count = (int)iPacket.Decode4();
		for (int i = 0; i < 4; i++)
		{
			nrgStat[i] = (short)iPacket.Decode2();
		}
		this.nReinforceCount = (short)iPacket.Decode2();
		this.btGrade = iPacket.Decode1();

		this.MakedSrl = (long)iPacket.Decode8();

		this.btCubicCount = iPacket.Decode1();
		for (int i = 0; i < 4; i++)
		{
			nrgCubicSrl[i] = (long)iPacket.Decode8();
		}
	}
}

/// <summary>
/// These subclasses add no members, and Decodefrom always builds the base CInventoryItem.
/// </summary>
public class CInventoryItemWeapon : CInventoryItem
{
    public CInventoryItemWeapon()
    {
    }
}

public class CInventoryItemArmor : CInventoryItem
{
    public CInventoryItemArmor()
    {
    }
}

public class CInventoryItemShield : CInventoryItem
{
    public CInventoryItemShield()
    {
    }
}

public class CInventoryItemHorse : CInventoryItem
{
    public CInventoryItemHorse()
    {
    }
}

public class CInventoryManager
{
    public Dictionary<long, CInventoryItem> dictItem = new Dictionary<long, CInventoryItem>();

    public CInventoryManager()
    {
    }

    public void Decodefrom(InPacket iPacket)
    {
        this.dictItem.Clear();

        int nCount = (int)iPacket.Decode4();

        for (int i = 0; i < nCount; i++)
        {
            CInventoryItem item = new CInventoryItem();
            item.Decodefrom(iPacket);
            this.dictItem.Add(item.Srl, item);
        }

        // Linking runs as a second pass so that a cubic item decoded after its holder is still
        // found. Serials of zero or less mark empty slots. For example, if item 100 lists cubic
        // serial 205 and item 205 is held, item 205 gets nUseEquipItemSrl 100; serials not held
        // are skipped.
        foreach (KeyValuePair<long, CInventoryItem> pairItem in this.dictItem)
        {
            for (int i = 0; i < 4; i++)
            {
                CInventoryItem pCubic = null;
                if (pairItem.Value.nrgCubicSrl[i] <= 0)
                    continue;

                if (this.dictItem.TryGetValue(pairItem.Value.nrgCubicSrl[i], out pCubic) == true)
                {
                    pCubic.nUseEquipItemSrl = pairItem.Value.Srl;
                }
            }
        }
    }

    /// <summary>
    /// Only the reinforce count and the four stats are copied.
    /// </summary>
    public void UpdateItem( CInventoryItem pItem )
	{
		CInventoryItem pItemManaged = null;
		if (this.dictItem.TryGetValue(pItem.Srl, out pItemManaged) == true)
		{
			pItemManaged.nReinforceCount = pItem.nReinforceCount;
			for (int i = 0; i < 4; i++ )
			{
				pItemManaged.nrgStat[i] = pItem.nrgStat[i];
			}
		}
	}

    public void UpdateCount(CInventoryItem pItem)
    {
        CInventoryItem pItemManaged = null;
        if (this.dictItem.TryGetValue(pItem.Srl, out pItemManaged) == true)
        {
            pItemManaged.Count = pItem.Count;
        }
    }

    /// <summary>
    /// For an existing serial the count is replaced by the new count, not added to; for a new
    /// serial the passed object itself is stored.
    /// </summary>
    public void InsertItem(CInventoryItem pItem)
    {
        CInventoryItem pItemManaged = null;
        if (this.dictItem.TryGetValue(pItem.Srl, out pItemManaged) == true)
        {
            pItemManaged.Count = pItem.Count;
        }
        else
        {
            this.dictItem.Add(pItem.Srl, pItem);
        }
    }

    public void Remove(long nSrl)
    {
        CInventoryItem pItemManaged = null;
        if (this.dictItem.TryGetValue(nSrl, out pItemManaged) == true)
        {
            // A count of 3 becomes 2; a count of 1, or of 0 and below, removes the entry outright.
            if (pItemManaged.Count > 1)
            {
                pItemManaged.Count--;
            }
            else
            {
                this.dictItem.Remove(nSrl);
            }
        }
    }

    public CInventoryItem GetItem(long nSrl)
    {
        CInventoryItem pItemManaged = null;
        if (this.dictItem.TryGetValue(nSrl, out pItemManaged) == true)
        {
            return pItemManaged;
        }

        return null;
    }
}
