/*
 * Holds heroes decoded from packets, each with its own CSoldier, and a CHeroManager that indexes
 * them by serial. A hero's record is serial, ID, level, EXP, four stats, skill, reinforce count,
 * four equipment serials and grade, followed at once by its soldier's record. The manager replaces
 * its whole set on decode and later patches single heroes in place.
 */
using UnityEngine;

using NetworkModule;
using System.Collections.Generic;

public class CSoldier
{
    public int ID
    {
        get;
        set;
    }

    public short Level
    {
        get;
        set;
    }

    public long EXP
    {
        get;
        set;
    }

    public int CurrentCount
    {
        get;
        set;
    }

    public int MaxCount
    {
        get;
        set;
    }

    public short nReinforceCount;

    public short[] nrgStat = new short[4];

    public CSoldier()
    {
    }

    public void Decodefrom( InPacket iPacket )
	{
		this.ID = (int)iPacket.Decode4();
		this.Level = (short)iPacket.Decode2();
		this.EXP = (long)iPacket.Decode8();
		this.CurrentCount = (int)iPacket.Decode4();
		this.MaxCount = (int)iPacket.Decode4();
		for (int i = 0; i < 4; i++)
		{
			this.nrgStat[i] = (short)iPacket.Decode2();
		}
		this.nReinforceCount = (short)iPacket.Decode2();
	}

	/// <summary>
	/// Copies only the reinforce count and the four stats from the given soldier; ID, level, EXP
	/// and counts stay as they were.
	/// </summary>
	public void Reinforce( CSoldier pSoldier )
	{
		this.nReinforceCount = pSoldier.nReinforceCount;
		for (int i = 0; i < 4; i++)
		{
			nrgStat[i] = pSoldier.nrgStat[i];
		}
	}

	/// <summary>
	/// Copies every decoded field into this object, writing the stats into its existing array.
	/// </summary>
	public void Change( CSoldier pSoldier )
	{
		this.ID = pSoldier.ID;
		this.Level = pSoldier.Level;
		this.EXP = pSoldier.EXP;
		this.CurrentCount = pSoldier.CurrentCount;
		this.MaxCount = pSoldier.MaxCount;
		this.nReinforceCount = pSoldier.nReinforceCount;
		for (int i = 0; i < 4; i++)
		{
			nrgStat[i] = pSoldier.nrgStat[i];
		}
	}
}

public class CHero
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

    public short Level
    {
        get;
        set;
    }

    public long EXP
    {
        get;
        set;
    }

    public int nSkillID
    {
        get;
        set;
    }

    public byte btGrade
    {
        get;
        set;
    }

    public short nReinforceCount;

    public CSoldier Soldier = new CSoldier();

    public long[] EquipItem = new long[4];

    public short[] nrgStat = new short[4];

    public CHero()
    {
    }

    public void Decodefrom( InPacket iPacket )
	{
		Srl = (long)iPacket.Decode8();
		ID = (int)iPacket.Decode4();
		Level = (short)iPacket.Decode2();
		EXP = (long)iPacket.Decode8();

		for( int i = 0; i < 4; i++ )
		{
			nrgStat[i] = (short) iPacket.Decode2();
		}

		nSkillID = (int)iPacket.Decode4();
		nReinforceCount = (short)iPacket.Decode2();

		for( int i = 0; i < 4; i++ )
		{
			EquipItem[i] = (long)iPacket.Decode8();
		}

		btGrade = iPacket.Decode1();

		// The soldier record sits directly after the grade byte, so it is read as part of the same
		// hero.
		Soldier.Decodefrom( iPacket );
	}
}

public class CHeroManager
{
    public Dictionary<long, CHero> dictHero = new Dictionary<long, CHero>();

    public CHeroManager()
    {
    }

    public CHero GetHeroBySrl(long nSrl)
    {
        CHero pHero = null;
        // Returns null when no hero has that serial.
        this.dictHero.TryGetValue(nSrl, out pHero);

        return pHero;
    }

    public void Decodefrom(InPacket iPacket)
	{
		// Clearing first makes each decode a full replacement; a repeated serial within one packet
		// still makes Add throw.
		this.dictHero.Clear();

		int nCount = (int)iPacket.Decode4();

		for(int i = 0; i < nCount; i++)
		{
            CHero pHero = new CHero();
			pHero.Decodefrom(iPacket);
			this.dictHero.Add(pHero.Srl, pHero);
        }
	}

	public void UpdateHero( CHero pHero )
	{
		CHero pHeroManaged = null;
		// Serials not held are ignored; for held heroes only the reinforce count and stats change.
		if(this.dictHero.TryGetValue(pHero.Srl, out pHeroManaged))
		{
			pHeroManaged.nReinforceCount = pHero.nReinforceCount;
			for(int i = 0; i < 4; i++)
			{
				pHeroManaged.nrgStat[i] = pHero.nrgStat[i];
			}
		}
	}
}
