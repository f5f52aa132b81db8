/*
 * Grades heroes and items into COMMON_RANK tiers by comparing a weighted stat score with the
 * lowest and highest scores found in the hero and item CSV tables. The constructor creates empty
 * min/max records for job classes 0–5 and item types 1–19, and it sets the share of the span each
 * rank covers. Init must then run to fill those records from the CSV. GetHeroRank and GetItemRank
 * score the given stats with CalculateRankValue and place the score within the recorded span for
 * its class or type. Soldier also calls CalculateRankValue directly to store a rank score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankManager : ClassSingleton<RankManager>
{
	private const int HeroClassIDBegin = 0;
	private const int HeroClassIDEnd = 6;
	private const int ItemTypeIDBegin = 1;
	private const int ItemTypeIDEnd = 20;
	private const int CommonRankIDBegin = 1;
	private const int CommonRankIDEnd = 8;
	/// <summary>
	/// Resistances are passed in reduced by this value, and CalculateRankValue adds back five times
	/// it, once for each of the five resistances.
	/// </summary>
	private const int ResMiddleValue = 100;
	private const int HpRankWeight = 2;
	private const int AttackRankWeight = 80;
	private const int EtcRankWeight = 5;

	/// <summary>
	/// Holds the lowest and highest score seen for one class or item type, with the data ID of the
	/// row that produced each.
	/// </summary>
	private class MinMaxID
	{
		public MinMaxID ()
		{
			this.MinID = 0;
			this.MaxID = 0;
			this.MinValue = 0;
			this.MaxValue = 0;
		}

		public int MinID
		{
			get;
			set;
		}

		public int MaxID
		{
			get;
			set;
		}

		public int MinValue
		{
			get;
			set;
		}

		public int MaxValue
		{
			get;
			set;
		}
	}

	private Dictionary<Constant.JOB_CLASS, MinMaxID> _heroMinMaxTable;
	private Dictionary<Constant.ITEM_TYPE, MinMaxID> _itemMinMaxTable;
	/// <summary>
	/// Fraction of the min–max span given to each rank. The seven fractions add up to 1.0.
	/// </summary>
	private Dictionary<Constant.COMMON_RANK, float> _rankCheckTable;

	public RankManager ()
	{
		this._heroMinMaxTable = new Dictionary<Constant.JOB_CLASS, MinMaxID> ();
		this._itemMinMaxTable = new Dictionary<Constant.ITEM_TYPE, MinMaxID> ();
		this._rankCheckTable = new Dictionary<Constant.COMMON_RANK, float> ();

		// These loop bounds decide which keys exist. A class outside 0–5, whether in the min/max
		// scan or in GetHeroRank, makes the dictionary indexer throw KeyNotFoundException.
		for (int i = HeroClassIDBegin; i < HeroClassIDEnd; i++) 
		{
			this._heroMinMaxTable.Add ((Constant.JOB_CLASS)i, new MinMaxID ());
		}
		
		for (int i = ItemTypeIDBegin; i < ItemTypeIDEnd; i++) 
		{
			this._itemMinMaxTable.Add ((Constant.ITEM_TYPE)i, new MinMaxID ());
		}

		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_SS, 0.11f );
		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_S, 0.13f );
		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_A, 0.16f );
		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_B, 0.25f );
		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_C, 0.2f );
		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_D, 0.1f );
		this._rankCheckTable.Add ( Constant.COMMON_RANK.CR_E, 0.05f );
	}

	public void Init()
	{
		this.SetHeroMinMaxTable ();
		this.SetItemMinMaxTable ();
	}

	private void SetHeroMinMaxTable ()
	{
		CSVData heroCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("hero");

		// Each row's CLASS value picks the record, and FindID(i) gives the data ID used for that
		// same row's stat reads.
		string[] heroClassList = heroCSV.GetColumnValues ("CLASS");
		for (int i = 0; i < heroClassList.Length; i++) 
		{
			Constant.JOB_CLASS jobClass = (Constant.JOB_CLASS)Convert.ToInt32( heroClassList[i] );
			
			int dataID = heroCSV.FindID ( i );
			int hp = heroCSV.GetIntValue (dataID, "HP");
			int atk = heroCSV.GetIntValue (dataID, "ATK");
			int def = heroCSV.GetIntValue (dataID, "DEF");
			int dex = heroCSV.GetIntValue (dataID, "DEX");
			int moveSpeed = heroCSV.GetIntValue (dataID, "MOVE_SPEED");
			int atRange = heroCSV.GetIntValue (dataID, "AT_RANGE");
			int resImpact = heroCSV.GetIntValue (dataID, "RES_IMPACT") - ResMiddleValue;
			int resHoly = heroCSV.GetIntValue (dataID, "RES_HOLY") - ResMiddleValue;
			int resFire = heroCSV.GetIntValue (dataID, "RES_FIRE") - ResMiddleValue;
			int resIce = heroCSV.GetIntValue (dataID, "RES_ICE") - ResMiddleValue;
			int resLightning = heroCSV.GetIntValue (dataID, "RES_LIGHTNING") - ResMiddleValue;
			int rankValue = this.CalculateRankValue (hp, atk, def, dex, moveSpeed, atRange, resImpact, resHoly, resFire, resIce, resLightning);
			
			// min
			if ( this._heroMinMaxTable[jobClass].MinValue == 0 ) 
			{
				// A MinValue of 0 marks a record that has not been filled yet, so the first row of
				// a class sets both ends to its score. Each later row raises the max or, failing
				// that, lowers the min.
				this._heroMinMaxTable[jobClass].MinID = dataID;
				this._heroMinMaxTable[jobClass].MaxID = dataID;
				
				this._heroMinMaxTable[jobClass].MinValue = rankValue;
				this._heroMinMaxTable[jobClass].MaxValue = rankValue;
			} 
			else if ( this._heroMinMaxTable[jobClass].MaxValue < rankValue ) 
			{
				this._heroMinMaxTable[jobClass].MaxID = dataID;
				this._heroMinMaxTable[jobClass].MaxValue = rankValue;
			}
			else if ( rankValue < this._heroMinMaxTable [jobClass].MinValue ) 
			{
				this._heroMinMaxTable [jobClass].MinID = dataID;
				this._heroMinMaxTable [jobClass].MinValue = rankValue;
			}
		}
	}

	private void SetItemMinMaxTable ()
	{
		CSVData itemCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("item");

		string[] itemTypeList = itemCSV.GetColumnValues ("ITEM_TYPE");
		for (int i = 0; i < itemTypeList.Length; i++) 
		{
			Constant.ITEM_TYPE itemType = (Constant.ITEM_TYPE)Convert.ToInt32( itemTypeList[i] );
			// Item type 0 and types of 20 or more have no record, so those rows are skipped.
			if( (int)itemType == 0 || ItemTypeIDEnd <= (int)itemType )
			{
				continue;
			}

			int dataID = itemCSV.FindID ( i );
			int hp = itemCSV.GetIntValue (dataID, "HP");
			int atk = itemCSV.GetIntValue (dataID, "ATK");
			int def = itemCSV.GetIntValue (dataID, "DEF");
			int dex = itemCSV.GetIntValue (dataID, "DEX");
			int moveSpeed = itemCSV.GetIntValue (dataID, "MOVE_SPEED");
			int atRange = itemCSV.GetIntValue (dataID, "AT_RANGE");
			int resImpact = itemCSV.GetIntValue (dataID, "RES_IMPACT") - ResMiddleValue;
			int resHoly = itemCSV.GetIntValue (dataID, "RES_HOLY") - ResMiddleValue;
			int resFire = itemCSV.GetIntValue (dataID, "RES_FIRE") - ResMiddleValue;
			int resIce = itemCSV.GetIntValue (dataID, "RES_ICE") - ResMiddleValue;
			int resLightning = itemCSV.GetIntValue (dataID, "RES_LIGHTNING") - ResMiddleValue;
			int rankValue = this.CalculateRankValue (hp, atk, def, dex, moveSpeed, atRange, resImpact, resHoly, resFire, resIce, resLightning);

			// min
			if ( this._itemMinMaxTable[itemType].MinValue == 0 ) 
			{
				// Items are filled the same way as heroes, with a zero MinValue meaning the record
				// is not yet set.
				this._itemMinMaxTable[itemType].MinID = dataID;
				this._itemMinMaxTable[itemType].MaxID = dataID;
				
				this._itemMinMaxTable[itemType].MinValue = rankValue;
				this._itemMinMaxTable[itemType].MaxValue = rankValue;
			} 
			else if ( this._itemMinMaxTable[itemType].MaxValue < rankValue ) 
			{
				this._itemMinMaxTable[itemType].MaxID = dataID;
				this._itemMinMaxTable[itemType].MaxValue = rankValue;
			}
			else if ( rankValue < this._itemMinMaxTable [itemType].MinValue ) 
			{
				this._itemMinMaxTable [itemType].MinID = dataID;
				this._itemMinMaxTable [itemType].MinValue = rankValue;
			}
		}
	}

	/// <summary>
	/// Scores the given stats against the span recorded for the class. A score at or above the
	/// class maximum is CR_SS, and one at or below the minimum is CR_E. A score strictly between
	/// the two is placed by the band loop.
	/// </summary>
	public Constant.COMMON_RANK GetHeroRank (Constant.JOB_CLASS jobClass, int hp, int atk, int def, int dex, int moveSpeed, int atRange, int resImpact, int resHoly, int resFire, int resIce, int resLightning)
	{
		// CR_E is the default. It is also returned when a score between min and max falls in no
		// band, which can happen when the truncated band widths leave a gap at the bottom.
		Constant.COMMON_RANK rank = Constant.COMMON_RANK.CR_E;
		int rankValue = this.CalculateRankValue (hp, atk, def, dex, moveSpeed, atRange, resImpact, resHoly, resFire, resIce, resLightning);

		if (this._heroMinMaxTable [jobClass].MinValue < rankValue && rankValue < this._heroMinMaxTable [jobClass].MaxValue) 
		{
			int minRankValue = this._heroMinMaxTable [jobClass].MinValue;
			int maxRankValue = this._heroMinMaxTable [jobClass].MaxValue;
			int unit = maxRankValue - minRankValue;
			// Bands are cut from the top down. Pass i looks up the rank whose integer value is 8 −
			// i (7 down to 1), takes unit × that rank's fraction as the band width, and tests (max
			// − width, max]. For example, with min 1000, max 2000 and a fraction of 0.11, the
			// first band is (1890, 2000], and a lower score is tested against the next band, which
			// ends at 1890.
			for (int i = CommonRankIDBegin; i < CommonRankIDEnd; i++)
			{
				float range = unit * _rankCheckTable[(Constant.COMMON_RANK)(CommonRankIDEnd - i)];
				minRankValue = maxRankValue - (int)range;
				if ( minRankValue < rankValue && rankValue <= maxRankValue ) 
				{
					rank = (Constant.COMMON_RANK)(CommonRankIDEnd - i);
					break;
				}
				maxRankValue = minRankValue;
			} 
		} 
		else if ( this._heroMinMaxTable [jobClass].MaxValue <= rankValue) 
		{
			rank = Constant.COMMON_RANK.CR_SS;
		} 
		else if ( rankValue <= this._heroMinMaxTable [jobClass].MinValue ) 
		{
			rank = Constant.COMMON_RANK.CR_E;
		}

		return rank;
	}

	/// <summary>
	/// Grades an item the same way as GetHeroRank, using the record for its item type. A type
	/// outside 1–19 makes the indexer throw.
	/// </summary>
	public Constant.COMMON_RANK GetItemRank (Constant.ITEM_TYPE itemType, int hp, int atk, int def, int dex, int moveSpeed, int atRange, int resImpact, int resHoly, int resFire, int resIce, int resLightning)
	{
		Constant.COMMON_RANK rank = Constant.COMMON_RANK.CR_E;
		int rankValue = this.CalculateRankValue (hp, atk, def, dex, moveSpeed, atRange, resImpact, resHoly, resFire, resIce, resLightning);
		
		if (this._itemMinMaxTable [itemType].MinValue < rankValue && rankValue < this._itemMinMaxTable [itemType].MaxValue) 
		{
			int minRankValue = this._itemMinMaxTable [itemType].MinValue;
			int maxRankValue = this._itemMinMaxTable [itemType].MaxValue;
			int unit = maxRankValue - minRankValue;
			for (int i = CommonRankIDBegin; i < CommonRankIDEnd; i++)
			{
				float range = unit * _rankCheckTable[(Constant.COMMON_RANK)(CommonRankIDEnd - i)];
				minRankValue = maxRankValue - (int)range;
				if ( minRankValue < rankValue && rankValue <= maxRankValue ) 
				{
					rank = (Constant.COMMON_RANK)(CommonRankIDEnd - i);
					break;
				}
				maxRankValue = minRankValue;
			} 
		} 
		else if ( this._itemMinMaxTable [itemType].MaxValue <= rankValue) 
		{
			rank = Constant.COMMON_RANK.CR_SS;
		} 
		else if ( rankValue <= this._itemMinMaxTable [itemType].MinValue ) 
		{
			rank = Constant.COMMON_RANK.CR_E;
		}

		return rank;
	}

	// 방어력과 공격력은 직업.소속.레벨 무관하게 비교해야됨.
	public int CalculateRankValue (int hp, int atk, int def, int dex, int moveSpeed, int atRange, int resImpact, int resHoly, int resFire, int resIce, int resLightning)
	{
		// Weighted sum: HP × 2, plus 80 × (ATK + DEF + DEX), plus 5 × (move speed + range), plus
		// the five offset resistances with 500 added back. For HP 1000, ATK 50, DEF 30, DEX 20,
		// speed 10, range 2 and all resistances 0 after the offset, the result is 2000 + 8000 + 60
		// + 500 = 10560.
		return ((hp * HpRankWeight) +
                (AttackRankWeight * (atk + def + dex)) +
                (EtcRankWeight * (moveSpeed + atRange)) +
	            (resImpact + resHoly + resFire + resIce + resLightning + ResMiddleValue*5));
	}
}
