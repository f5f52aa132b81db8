/*
 * Immutable description of one cubic item, built by CubicItem.ImportServerData from the cubic_item
 * CSV row and the server serial. The constructor stores its arguments, the getters expose them,
 * and the item type is fixed to IT_CUBIC.
 */
using System.Collections.Generic;
using UnityEngine;
									
public class CubicFixedData : UnitFixedData
{
	private long _srl;
	private Constant.COMMON_RANK _rank;
	private bool _isReinforcemantAble;
	private List<int> _equipItemCategory;
	private CUBIC_EFFECT _cubicEffect;

	/// <summary>
	/// String and int fields start as empty and -1. The constructor does not assign _itemTypeName
	/// or _Category, so ItemTypeName returns the empty string.
	/// </summary>
	private string _cubicIconName = string.Empty;
	private string _itemTypeName = string.Empty;
	private int _Category = -1;
	private int _structureType = -1;
	private int _isStructureLevelRequire = -1;
	private int _effectID = -1;
	private int _effectParam1 = -1;
	private int _effectParam2 = -1;
	
	public CubicFixedData ( int id, string name, long srl, Constant.COMMON_RANK rank,
		string cubicIconName,
		List<int> itemCategoryList,
		bool reinforcemant,

		int structureType,
		int structureLevelRequire,
		int effectID,
		int param1,
		int param2
	)
		: base( id, name )
	{
		this._srl = srl;

		this._cubicIconName = cubicIconName;

		this._rank = rank;

		this._equipItemCategory = itemCategoryList;
		
		this._isReinforcemantAble = reinforcemant;

		this._structureType = structureType;
		this._isStructureLevelRequire = structureLevelRequire;
		this._effectID = effectID;
		// The enum cast accepts any int, so an effect ID that matches no CUBIC_EFFECT member is
		// kept as a raw value.
		this._cubicEffect = (CUBIC_EFFECT)effectID;
		this._effectParam1 = param1;
		this._effectParam2 = param2;
	}

	// get / set //
	public long Srl
	{
		get
		{
			return this._srl;
		}
	}

	public Constant.ITEM_TYPE ItemType
	{
		get
		{
			return Constant.ITEM_TYPE.IT_CUBIC;
		}
	}

	public string CubicIconName
	{
		get
		{
			return this._cubicIconName;
		}
	}

	public string ItemTypeName
	{
		get
		{
			return this._itemTypeName;
		}
	}

	public int NeedStructureLevel
	{
		get
		{
			return this._isStructureLevelRequire;
		}
	}

	/// <summary>
	/// Returns the same list instance that was given to the constructor, so changes a caller makes
	/// to it show up here.
	/// </summary>
	public List<int> EquipItemCategory
	{
		get
		{
			return this._equipItemCategory;
		}
	}

	public int EffectID
	{
		get
		{
			return this._effectID;
		}
	}

	/// <summary>
	/// Exposes only the first effect parameter.
	/// </summary>
	public int EffectParam
	{
		get
		{
			return this._effectParam1;
		}
	}

	public Constant.COMMON_RANK Rank
	{
		get { return _rank; }
	}
}
