/*
 * Holds one item's pictorial-book fields, which SetData fills from the item CSV row for the given
 * ID. Resistances are stored relative to Util.GetResMiddleValue, and ItemDefenceElemental packs
 * them into a UnitDefenceElemental indexed by elemental type minus one. The constructor creates
 * Status so that SetData can write its stats directly.
 */
using Constant;
using UnityEngine;

public class PictorialBookItemData
{
	private		int				_id;
	public int ID
	{
		get{ return _id; }
		set{ _id			= value; }
	}


	private		string			_name;
	public string Name
	{
		get{ return _name; }
		set{ _name			= value; }
	}


	private		Constant.ITEM_TYPE				_itemType;
	public Constant.ITEM_TYPE ItemType
	{
		get{ return _itemType; }
		set{ _itemType		= value; }
	}

	private		Constant.ELEMENTAL_TYPE			_attackElementalType;
	public Constant.ELEMENTAL_TYPE AttackElementalType
	{
		get{ return _attackElementalType; }
		set{ _attackElementalType			= value; }
	}

	private		string					_itemIconName;
	public string ItemIconName
	{
		get{ return _itemIconName; }
		set{ _itemIconName		= value; }
	}


	private		string					_profile;
	public string Profile
	{
		get{ return _profile; }
		set{ _profile			= value; }
	}


	private		int					_moveSpeed;
	public int MoveSpeed
	{
		get{ return _moveSpeed; }
		set{ _moveSpeed			= value; }
	}


	private		int					_atRange;
	public int AtRange
	{
		get{ return _atRange; }
		set{ _atRange			= value; }
	}


	/// <summary>
	/// The resistance fields hold values offset by SetData, not the raw CSV numbers.
	/// </summary>
	private		int					_resImpact;
	public int ResImpact
	{
		get{ return _resImpact; }
		set{ _resImpact			= value; }
	}

	private		int					_resHoly;
	public int ResHoly
	{
		get{ return _resHoly; }
		set{ _resHoly			= value; }
	}

	private		int					_resFire;
	public int ResFire
	{
		get{ return _resFire; }
		set{ _resFire			= value; }
	}

	private		int					_resIce;
	public int ResIce
	{
		get{ return _resIce; }
		set{ _resIce			= value; }
	}

	private		int					_resLightning;
	public int ResLightning
	{
		get{ return _resLightning; }
		set{ _resLightning			= value; }
	}


	private		Constant.COMMON_RANK					_rank;
	public Constant.COMMON_RANK Rank
	{
		get{ return _rank; }
		set{ _rank		= value; }
	}


	private		UnitStatus		_status;
	public UnitStatus Status
	{
		get{ return _status; }
		set{ _status	= value; }
	}
	// ------------------------------------------------------------------


	// ------------------------------------------------------------------
	// Constructor.
	// ------------------------------------------------------------------
	public PictorialBookItemData ()
	{
		Status		= new UnitStatus();
	}


	// ------------------------------------------------------------------
	// Public function.
	// ------------------------------------------------------------------
	public void SetData( int itemID )
	{
		CSVData item = ClassSingleton<CSVDataManager>.Instance.GetData( "item" );

		ID							= itemID;
		Name						= Util.GetTextFromCSV( item , ID , "NAME_ID" );
		// A missing name, or further down a missing profile, logs an error and returns early.
		// Every later field then keeps its earlier value: the constructor's Status and the type
		// defaults for the rest.
		if( string.IsNullOrEmpty( Name ) == true ) {
			Debug.LogError( "PictorialBookItemData.SetData 1, dataid:" + ID + ", key column:NAME_ID" );
			return;
		}

		ItemType					= ( Constant.ITEM_TYPE )item.GetIntValue( ID , "ITEM_TYPE" );

		ItemIconName				= item.GetStringValue( ID , "ICON" );

		Profile						= Util.GetTextFromCSV( item , ID , "PROFILE_ID" );
		if( string.IsNullOrEmpty( Profile ) == true ) {
			Debug.LogError( "PictorialBookItemData.SetData 1, dataid:" + ID + ", key column:PROFILE_ID" );
			return;
		}

		MoveSpeed					= item.GetIntValue( ID , "MOVE_SPEED" );
		AtRange						= item.GetIntValue( ID , "AT_RANGE" );

		// Each resistance is the CSV value minus the middle value, so with a middle of 100 a
		// stored 115 becomes 15 and a stored 90 becomes -10; the sign then decides positive or
		// negative display.
		int resMiddleValue			= Util.GetResMiddleValue();
		ResImpact					= item.GetIntValue( ID , "RES_IMPACT" ) - resMiddleValue;
		ResHoly						= item.GetIntValue( ID , "RES_HOLY" ) - resMiddleValue;
		ResFire						= item.GetIntValue( ID , "RES_FIRE" ) - resMiddleValue;
		ResIce						= item.GetIntValue( ID , "RES_ICE" ) - resMiddleValue;
		ResLightning				= item.GetIntValue( ID , "RES_LIGHTNING" ) - resMiddleValue;

		// The column value is cast straight to ELEMENTAL_TYPE, so a number with no matching enum
		// member still becomes that raw value.
		AttackElementalType			= ( Constant.ELEMENTAL_TYPE )item.GetIntValue( ID , "ATTACK_ELEMENTAL_TYPE" );

		Status.HP					= item.GetIntValue( ID , "HP" );
		Status.ATK					= item.GetIntValue( ID , "ATK" );
		Status.DEF					= item.GetIntValue( ID , "DEF" );
		Status.DEX					= item.GetIntValue( ID , "DEX" );

		// Rank comes from Util.GetItemDataRank on the item ID rather than from a column of this
		// CSV row.
		Rank						= Util.GetItemDataRank( itemID );
	}


	// ------------------------------------------------------------------
	// Public property.
	// custom get( readonly ) and set.
	// ------------------------------------------------------------------
	public UnitDefenceElemental ItemDefenceElemental
	{
		get
		{
			// A new UnitDefenceElemental is built on each get, and it receives copies of the int
			// resistances, so changing its list leaves these properties untouched.
			UnitDefenceElemental data			= new UnitDefenceElemental();

			// Each resistance goes to slot type - 1, and Ice lands in the FROST slot.
			data.DefenceElementalList[( int )( ELEMENTAL_TYPE.ELEMENTAL_TYPE_IMPACT ) - 1]			= this.ResImpact;
			data.DefenceElementalList[( int )( ELEMENTAL_TYPE.ELEMENTAL_TYPE_HOLY ) - 1]				= this.ResHoly;
			data.DefenceElementalList[( int )( ELEMENTAL_TYPE.ELEMENTAL_TYPE_FIRE ) - 1]				= this.ResFire;
			data.DefenceElementalList[( int )( ELEMENTAL_TYPE.ELEMENTAL_TYPE_FROST ) - 1]					= this.ResIce;
			data.DefenceElementalList[( int )( ELEMENTAL_TYPE.ELEMENTAL_TYPE_LIGHTNING ) - 1]			= this.ResLightning;

			return	data;
		}
	}
}
