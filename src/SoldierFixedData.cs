/*
 * Immutable description of a soldier for one hero, created by Soldier.ImportServerData from a
 * soldier CSV row. The constructor copies its arguments, and the getters expose them to the stat,
 * rank and model code.
 */
using UnityEngine;

public class SoldierFixedData : UnitFixedData
{
	/// <summary>
	/// Holds the owning hero's serial, which Soldier.ImportServerData passes in and HeroSrl
	/// exposes. ApplyDevelop uses it to find the hero's soldier record.
	/// </summary>
	private long _srl;
	/// <summary>
	/// ST_MAX is the value only before the constructor body runs. The stored type indexes the
	/// develop tables in Soldier.ApplyDevelop.
	/// </summary>
	private Constant.SOLDIER_TYPE _soldierType = Constant.SOLDIER_TYPE.ST_MAX;
	private string _soldierIconName = string.Empty;
	private string _soldierTypeName = string.Empty;
	private string _modelPrefabName = string.Empty;
	private string _mySideMatName = string.Empty;
	private string _enemySideMatName = string.Empty;
	/// <summary>
	/// The horse names are empty for soldiers without USABLE_HORSE, because
	/// Soldier.ImportServerData reads them only for mounted soldiers.
	/// </summary>
	private string _horsePrefabName = string.Empty;
	private string _horseMatName = string.Empty;
	private string _mySideHorseMatName = string.Empty;
	private string _enemySideHorseMatName = string.Empty;
	private string _profile = string.Empty;
	private int _moveSpeed;
	private int _atRange;
	/// <summary>
	/// Resistances arrive already reduced by the middle value, which is the form passed to
	/// RankManager.CalculateRankValue and to UnitDefenceElemental.
	/// </summary>
	private int _resImpact;
	private int _resHoly;
	private int _resFire;
	private int _resIce;
	private int _resLightning;
	private Constant.ELEMENTAL_TYPE _attackElementalType;
	private bool _usableHorse;
	/// <summary>
	/// No argument is checked, so null or empty names are stored as given.
	/// </summary>
	public SoldierFixedData ( int id, string name, long srl, Constant.SOLDIER_TYPE type,
		string soldierIconName,
		string soldierTypeName,
		string modelPrefabName,
		string mySideMatName,
		string enemySideMatName,
		string horsePrefabName,
		string horseMatName,
		string myHorseMatName,
		string enemyHorseMatName,
		string profile,
		int moveSpeed,
		int atRange,
		int resImpact,
		int resHoly,
		int resFire,
		int resIce,
		int resLightning,
		Constant.ELEMENTAL_TYPE attackElementalType,
		bool usableHorse )
		: base ( id, name )
	{
		this._srl = srl;
		this._soldierType = type;
		
		this._soldierIconName = soldierIconName;
		this._soldierTypeName = soldierTypeName;
		this._modelPrefabName = modelPrefabName;
		this._mySideMatName = mySideMatName;
		this._enemySideMatName = enemySideMatName;
		
		this._horsePrefabName = horsePrefabName;
		this._horseMatName = horseMatName;
		this._mySideHorseMatName = myHorseMatName;
		this._enemySideHorseMatName = enemyHorseMatName;
		
		this._profile = profile;
		
		this._moveSpeed = moveSpeed;
		this._atRange = atRange;
		this._resImpact = resImpact;
		this._resHoly = resHoly;
		this._resFire = resFire;
		this._resIce = resIce;
		this._resLightning = resLightning;
		this._attackElementalType = attackElementalType;
		this._usableHorse = usableHorse;
	}

	public long HeroSrl
	{
		get
		{
			return this._srl;
		}
	}
	
	public Constant.SOLDIER_TYPE SoldierType
	{
		get
		{
			return this._soldierType;
		}
	}
	
	public string SoldierIconName
	{
		get
		{
			return this._soldierIconName;
		}
	}
	
	public string SoldierTypeName
	{
		get
		{
			return this._soldierTypeName;
		}
	}
	
	public string ModelPrefabName
	{
		get
		{
			return this._modelPrefabName;
		}
	}
	
	public string HorsePrefabName
	{
		get
		{
			return this._horsePrefabName;
		}
	}

	public string Profile
	{
		get
		{
			return this._profile;
		}
	}
	
	public int MoveSpeed
	{
		get
		{
			return this._moveSpeed;
		}
	}
	
	public int AtRange
	{
		get
		{
			return this._atRange;
		}
	}
	 
	public int ResImpact
	{
		get
		{
			return this._resImpact;
		}
	}
	
	public int ResHoly
	{
		get
		{
			return this._resHoly;
		}
	}
	
	public int ResFire
	{
		get
		{
			return this._resFire;
		}
	}
	
	public int ResIce
	{
		get
		{
			return this._resIce;
		}
	}
	
	public int ResLightning
	{
		get
		{
			return this._resLightning;
		}
	}

	/// <summary>
	/// Comes from ATTACK_ELEMENTAL_TYPE through an unchecked enum cast.
	/// </summary>
	public Constant.ELEMENTAL_TYPE AttackElementalType
	{
		get
		{
			return this._attackElementalType;
		}
	}

	/// <summary>
	/// Decides whether ExportModel loads and attaches a horse prefab.
	/// </summary>
	public bool UsableHorse
	{
		get
		{
			return this._usableHorse;
		}
	}
}
