/*
 * Runtime soldier attached to a hero. ImportServerData builds its fixed data from the soldier CSV
 * row and its counts from the server record. ApplyDevelop then computes two stat sets, raw server
 * stats in StatusOrigin and research-boosted stats in Status, and stores a rank score based on the
 * boosted ones. UpdateServerData refreshes level, exp and count, then re-runs ApplyDevelop using
 * the hero manager's copy of the soldier. ExportModel instantiates the character and horse prefabs
 * named in the fixed data, and FixedData stays null until an import succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Soldier
{
	private SoldierFixedData _fixedData;
	private SoldierLiquidData _liquidData;
	
	/// <summary>
	/// Holds stats after research bonuses, while _statusOrigin keeps the server values unscaled.
	/// </summary>
	private UnitStatus _status;
	private UnitStatus _statusOrigin;
	
	public Soldier ()
	{
		this._liquidData = new SoldierLiquidData ();
		
		this._status = new UnitStatus ();
		this._statusOrigin = new UnitStatus ();
	}
	
	public SoldierFixedData FixedData
	{
		get
		{
			return this._fixedData;
		}
	}
	
	public SoldierLiquidData LiquidData
	{
		get
		{
			return this._liquidData;
		}
	}
	
	public UnitStatus Status
	{
		get
		{
			return this._status;
		}
	}
	
	public UnitStatus StatusOrigin
	{
		get
		{
			return this._statusOrigin;
		}
	}

	public UnitDefenceElemental SoldierDefenceElemental
	{
		get
		{
			// Builds a new object on each read. Subtracting 1 turns each elemental type value into
			// a zero-based slot, and the stored values carry the middle-value offset taken at
			// import.
			UnitDefenceElemental ret = new UnitDefenceElemental();

			ret.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_IMPACT - 1] = this._fixedData.ResImpact;
			ret.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_HOLY - 1] = this._fixedData.ResHoly;
			ret.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_FIRE - 1] = this._fixedData.ResFire;
			ret.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_FROST - 1] = this._fixedData.ResIce;
			ret.DefenceElementalList[(int)Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_LIGHTNING - 1] = this._fixedData.ResLightning;

			return ret;
		}
	}

	/// <summary>
	/// heroSrl names the owning hero and is kept as HeroSrl, so that ApplyDevelop can later find
	/// the hero's server soldier record.
	/// </summary>
	public void ImportServerData ( long heroSrl, CSoldier soldierServerData )
	{
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("soldier");

		int id = soldierServerData.ID;
		string nameTextID = Util.GetTextFromCSV (soldierCSV, soldierServerData.ID, "NAME_ID");
		// NAME_ID, TYPE_NAME_ID and PROFILE_ID must each resolve to text. If any of them doesn't,
		// the import logs and returns before anything is stored.
		if (string.IsNullOrEmpty (nameTextID)) 
		{
			Debug.LogError ("Soldier.ImportServerData 1, dataid:" + soldierServerData.ID + ", key column:NAME_ID");
			return;
		}
		Constant.SOLDIER_TYPE type = (Constant.SOLDIER_TYPE)soldierCSV.GetIntValue (soldierServerData.ID, "TYPE");
		string soldierIconName = soldierCSV.GetStringValue (soldierServerData.ID, "ICON");
		string soldierTypeName = Util.GetTextFromCSV (soldierCSV, soldierServerData.ID, "TYPE_NAME_ID");
		if (string.IsNullOrEmpty (soldierTypeName)) 
		{
			Debug.LogError ("Soldier.ImportServerData 1, dataid:" + soldierServerData.ID + ", key column:TYPE_NAME_ID");
			return;
		}
		string modelPrefabName = soldierCSV.GetStringValue (soldierServerData.ID, "MODEL_PREFAB");
		string mySideMatName = soldierCSV.GetStringValue (soldierServerData.ID, "MY_SIDE_MAT");
		string enemySideMatName = soldierCSV.GetStringValue (soldierServerData.ID, "ENEMY_SIDE_MAT");
		string profile = Util.GetTextFromCSV (soldierCSV, soldierServerData.ID, "PROFILE_ID");
		if (string.IsNullOrEmpty (profile)) 
		{
			Debug.LogError ("Soldier.ImportServerData 1, dataid:" + soldierServerData.ID + ", key column:PROFILE_ID");
			return;
		}
		
		// Resistances are shifted down by Util's middle value, the form in which they are later
		// passed to CalculateRankValue.
		int resMiddleValue = Util.GetResMiddleValue();
		int moveSpeed = soldierCSV.GetIntValue (soldierServerData.ID, "MOVE_SPEED");
		int atRange = soldierCSV.GetIntValue (soldierServerData.ID, "AT_RANGE");
		int resImpact = soldierCSV.GetIntValue (soldierServerData.ID, "RES_IMPACT") - resMiddleValue;
		int resHoly = soldierCSV.GetIntValue (soldierServerData.ID, "RES_HOLY") - resMiddleValue;
		int resFire = soldierCSV.GetIntValue (soldierServerData.ID, "RES_FIRE") - resMiddleValue;
		int resIce = soldierCSV.GetIntValue (soldierServerData.ID, "RES_ICE") - resMiddleValue;
		int resLightning = soldierCSV.GetIntValue (soldierServerData.ID, "RES_LIGHTNING") - resMiddleValue;
		int attackElementalType = soldierCSV.GetIntValue (soldierServerData.ID, "ATTACK_ELEMENTAL_TYPE");

		bool usableHorse = soldierCSV.GetBoolValue (soldierServerData.ID, "USABLE_HORSE");

		// The horse names stay empty unless USABLE_HORSE is set, and ExportModel reads the horse
		// prefab name only in that case.
		string horsePrefabName = string.Empty;
		string horseMatName = string.Empty;
		string myHorseMatName = string.Empty;
		string enemyHorseMatName = string.Empty;
		if (usableHorse) 
		{
			horsePrefabName = soldierCSV.GetStringValue (soldierServerData.ID, "HORSE_PREFAB");
			horseMatName = soldierCSV.GetStringValue (soldierServerData.ID, "HORSE_MAT");
			myHorseMatName = soldierCSV.GetStringValue (soldierServerData.ID, "MY_HORSE_MAT");
			enemyHorseMatName = soldierCSV.GetStringValue (soldierServerData.ID, "ENEMY_HORSE_MAT");
		}

		this._fixedData = new SoldierFixedData (
			id,
			nameTextID,
			heroSrl,
			type,
			soldierIconName,
			soldierTypeName,
			modelPrefabName,
			mySideMatName,
			enemySideMatName,
			horsePrefabName,
			horseMatName,
			myHorseMatName,
			enemyHorseMatName,
			profile,
			moveSpeed,
			atRange,
			resImpact,
			resHoly,
			resFire,
			resIce,
			resLightning,
			(Constant.ELEMENTAL_TYPE)attackElementalType,
			usableHorse);
		// MaxCount is set only here; UpdateServerData leaves it as imported.
		this._liquidData.Level = soldierServerData.Level;
		this._liquidData.Exp = soldierServerData.EXP;
		this._liquidData.CurrentCount = soldierServerData.CurrentCount;
		this._liquidData.MaxCount = soldierServerData.MaxCount;
		
		// The record is passed straight in, so this develop pass does not depend on the hero
		// manager already holding this soldier.
		this.ApplyDevelop (soldierServerData);
	}

	public void UpdateServerData ( CSoldier soldierServerData )
	{
		this._liquidData.Level = soldierServerData.Level;
		this._liquidData.Exp = soldierServerData.EXP;
		this._liquidData.CurrentCount = soldierServerData.CurrentCount;
		
		// With null, ApplyDevelop fetches the soldier record from the hero manager by HeroSrl. If
		// the hero is not there, the stats and rank score stay as they were.
		this.ApplyDevelop ( null );
	}

	/// <summary>
	/// Recomputes the stats and the rank score from a server record, either the one given or the
	/// hero's current one. It reads FixedData, so it needs a completed import.
	/// </summary>
	public void ApplyDevelop ( CSoldier soldierServerData = null )
	{
		CHeroManager heroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;

		if (soldierServerData == null && heroManager.dictHero.ContainsKey (this._fixedData.HeroSrl)) 
		{
			soldierServerData = heroManager.dictHero[this._fixedData.HeroSrl].Soldier;
		}

		if (soldierServerData != null) 
		{
			CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("soldier");
			// The develop level and the research-ID list are both indexed by soldier type.
			int level = ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable [(int)this._fixedData.SoldierType];
			List<int> table = ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable [(int)this._fixedData.SoldierType];
			int requireResearchID = soldierCSV.GetIntValue(this._fixedData.ID, "RESEARCH_REQUIRED_ID");
			// If the soldier's required research sits at position i in its type's list, the level
			// is reduced by i. For example, develop level 5 with the research at index 2 gives 3,
			// and if the research is not found the level is unchanged.
			for (int i = 0; i < table.Count; i++) 
			{
				if( requireResearchID == table[i] )
				{
					level -= i;
					break;
				}
			}

			this._statusOrigin.HP = soldierServerData.nrgStat[(int)STAT_ARG.SA_HP];
			this._statusOrigin.ATK = soldierServerData.nrgStat[(int)STAT_ARG.SA_ATK];
			this._statusOrigin.DEF = soldierServerData.nrgStat[(int)STAT_ARG.SA_DEF];
			this._statusOrigin.DEX = soldierServerData.nrgStat[(int)STAT_ARG.SA_DEX];

			// Only a positive level adds a bonus. At zero or below the server stats are copied
			// unchanged and the develop level is recorded as 0.
			if (0 < level) 
			{
				// 현재조사 수치 정보 얻기.
				CSVData researchCSV = ClassSingleton<CSVDataManager>.Instance.GetData ("research_amount_percent");
				// The CSV percent becomes a fraction: 20 gives 0.2, so HP 500 becomes (int)(500 ×
				// 1.2) = 600, and the cast drops any fractional part.
				float researchPercent = researchCSV.GetFloatValue (level, "SOLDIER_AMOUNT_PERCENT") * 0.01f;
				this._status.HP = (int)(soldierServerData.nrgStat[(int)STAT_ARG.SA_HP] * (1 + researchPercent));
				this._status.ATK = (int)(soldierServerData.nrgStat[(int)STAT_ARG.SA_ATK] * (1 + researchPercent));
				this._status.DEF = (int)(soldierServerData.nrgStat[(int)STAT_ARG.SA_DEF] * (1 + researchPercent));
				this._status.DEX = (int)(soldierServerData.nrgStat[(int)STAT_ARG.SA_DEX] * (1 + researchPercent));
				this._liquidData.DevelopLevel = level;
			} else {
				this._status.HP = soldierServerData.nrgStat[(int)STAT_ARG.SA_HP];
				this._status.ATK = soldierServerData.nrgStat[(int)STAT_ARG.SA_ATK];
				this._status.DEF = soldierServerData.nrgStat[(int)STAT_ARG.SA_DEF];
				this._status.DEX = soldierServerData.nrgStat[(int)STAT_ARG.SA_DEX];
				this._liquidData.DevelopLevel = 0;
			}

			// ranking value
			this._liquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue (this._status.HP, this._status.ATK, this._status.DEF, this._status.DEX, this._fixedData.MoveSpeed, this._fixedData.AtRange, this._fixedData.ResImpact, this._fixedData.ResHoly, this._fixedData.ResFire, this._fixedData.ResIce, this._fixedData.ResLightning);
		}
	}

	/// <summary>
	/// Scores the raw server stats scaled by fPercent, which is a multiplier rather than a percent:
	/// 1.1 turns HP 500 into 550. Move speed, range and resistances are not scaled.
	/// </summary>
	public int GetRankValueByOrigin (float fPercent)
	{
		return ClassSingleton<RankManager>.Instance.CalculateRankValue (
				                                                                (int)(this._statusOrigin.HP * fPercent), 
				                                                                (int)(this._statusOrigin.ATK * fPercent), 
				                                                                (int)(this._statusOrigin.DEF * fPercent),
				                                                                (int)(this._statusOrigin.DEX * fPercent),
				                                                                this._fixedData.MoveSpeed, 
				                                                                this._fixedData.AtRange, 
				                                                                this._fixedData.ResImpact, 
				                                                                this._fixedData.ResHoly, 
				                                                                this._fixedData.ResFire, 
				                                                                this._fixedData.ResIce, 
				                                                                this._fixedData.ResLightning
				                                                                );
	}

	public SoldierModel ExportModel ()
	{
		SoldierModel soldierModel = new SoldierModel ();

		// load
		GameObject originPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject> ("Prefabs/Character/Soldier", this._fixedData.ModelPrefabName, false);
		if (originPrefab != null) 
		{
			soldierModel.Model = (GameObject)GameObject.Instantiate (originPrefab);
		}

		if ( this._fixedData.UsableHorse )
		{
			GameObject originHorsePrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject> ("Prefabs/Character/Horse", this._fixedData.HorsePrefabName, false);
			if (originHorsePrefab != null) 
			{
				soldierModel.Horse = (GameObject)GameObject.Instantiate (originHorsePrefab);
				
				// set hierachy and position
				if (soldierModel.Horse != null) 
				{
					// Setting the parent keeps the horse's world placement, and the reset of the
					// model's transform below then carries the horse along with it.
					soldierModel.Horse.transform.parent = soldierModel.Model.transform;
				}
			}
		}
		
		soldierModel.Model.transform.localPosition = Vector3.zero;
		soldierModel.Model.transform.localRotation = Quaternion.identity;
		soldierModel.Model.transform.localScale = Vector3.one;
		
		return soldierModel;
	}
}
