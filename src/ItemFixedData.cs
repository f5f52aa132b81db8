/*
 * Holds an item's read-only values from its CSV row plus its server serial. All of them arrive
 * through one constructor and are exposed through getters. Usable-class strings are parsed into
 * job classes, and the model prefab folder is chosen from the slot type.
 */
using System;
using System.Collections.Generic;

public class ItemFixedData : UnitFixedData
{
	long _srl;

	List<Constant.JOB_CLASS> _usableClass;
	/// <summary>
	/// The constructor always overwrites this ES_MAX default, so SlotType never returns it.
	/// </summary>
	Constant.EQUIP_SLOT _slotType = Constant.EQUIP_SLOT.ES_MAX;

	Constant.ITEM_TYPE _itemType;

	Constant.RESOURCE_TYPE _priceType;
	
	string _itemIconName = string.Empty;
	string _itemTypeName = string.Empty;

	string _modelPrefabName = string.Empty;
	string _modelMatName = string.Empty;

	string _gender = string.Empty;
	string _profile = string.Empty;
									
	int _moveSpeed;
	int _atRange;

	/// <summary>
	/// These resistances arrive already reduced by the middle value in Item.ImportServerData, so
	/// zero means equal to that middle value and a negative means below it.
	/// </summary>
	int _resImpact;
	int _resHoly;
	int _resFire;
	int _resIce;
	int _resLightning;

	Constant.ELEMENTAL_TYPE _attackElementalType;

	bool _isBaseItem;

	public ItemFixedData(int id, string name, long srl, string[] usableClass, Constant.EQUIP_SLOT slotType, Constant.ITEM_TYPE itemType, Constant.RESOURCE_TYPE priceType,
	                     string itemIconName, string itemTypeName, string modelPrefabName, string modelMatName,
	                     string gender, string profile, 
	                     int moveSpeed, int atRange, int resImpact, int resHoly, int resFire, int resIce, int resLightning, Constant.ELEMENTAL_TYPE attackElementalType, bool isBaseItem) : base(id, name)
	{
		_srl = srl;

		_usableClass = new List<Constant.JOB_CLASS>();
		
		_slotType = slotType;

		_itemType = itemType;

		_priceType = priceType;

		_attackElementalType = attackElementalType;

		_itemIconName = itemIconName;
		_itemTypeName = itemTypeName;

		_modelPrefabName = modelPrefabName;
		_modelMatName = modelMatName;

		_gender = gender;
		_profile = profile;
		
		_moveSpeed = moveSpeed;
		_atRange = atRange;

		_resImpact = resImpact;
		_resHoly = resHoly;
		_resFire = resFire;
		_resIce = resIce;
		_resLightning = resLightning;

		_isBaseItem = isBaseItem;

		for ( int i = 0; i < usableClass.Length; ++i )
		{
			// Convert.ToInt32 throws a FormatException for any entry that is not a whole number,
			// which ends construction; any integer that parses is cast to JOB_CLASS as is.
			_usableClass.Add( (Constant.JOB_CLASS)Convert.ToInt32(usableClass[i]) );
		}
	}

	// 서버에서 사용하던 아이템 시리얼 번호.
	public long Srl
	{
		get{ return _srl; }
	}

	// 착용 가능한 영웅의 직업들.
	public List<Constant.JOB_CLASS> UsableClass
	{
		// Returns the stored list itself, so a caller's changes to it affect this item.
		get{ return _usableClass; }
	}

	// 슬롯 타입.
	public Constant.EQUIP_SLOT SlotType 
	{
		get{ return _slotType; }
	}

	// 아이템 타입.
	public Constant.ITEM_TYPE ItemType
	{
		get{ return _itemType; }
	}

	// 가격 타입.
	public Constant.RESOURCE_TYPE PriceType
	{
		get{ return _priceType; }
	}

	// 상성 속성 종류.
	public Constant.ELEMENTAL_TYPE AttackElementalType
	{
		get{ return _attackElementalType; }
	}

	// 아이템의 아이콘 이름.
	public string ItemIconName
	{
		get{ return _itemIconName; }
	}

	// 아이템의 타입 이름.
	public string ItemTypeName
	{
		get{ return _itemTypeName; }
	}

	// 프리팹 이름.
	public string PrefabName
	{
		get{ return _modelPrefabName; }
	}
	
	// 프리팹 패스.
	public string ModelPrefabPath
	{
		get
		{
			// Weapons and shields share one folder, so ES_SHIELD gives "Prefabs/Weapon", and any
			// slot not listed, including ES_MAX, yields an empty string.
			switch ( _slotType )
			{
			case Constant.EQUIP_SLOT.ES_WEAPON:
				return "Prefabs/Weapon";
				
			case Constant.EQUIP_SLOT.ES_ARMOR:
				return "Prefabs/Character/HeroArmor";
			
			case Constant.EQUIP_SLOT.ES_SHIELD:
				return "Prefabs/Weapon";
				
			case Constant.EQUIP_SLOT.ES_HORSE:
				return "Prefabs/Character/Horse";
			}

			return string.Empty;
		}
	}

	// 성별.
	public string Gender
	{
		get{ return _gender; }
	}

	// 프로파일.
	public string Profile
	{
		get{ return _profile; }
	}

	// 이동 속도.
	public int MoveSpeed
	{
		get{ return _moveSpeed; }
	}

	// 공격 거리.
	public int AtRange
	{
		get{ return _atRange; }
	}

	// 방어 상성(임패).
	public int ResImpact
	{
		get{ return _resImpact; }
	}

	// 방어 상성(신성).
	public int ResHoly
	{
		get{ return _resHoly; }
	}

	// 방어 상성(파이어).
	public int ResFire
	{
		get{ return _resFire; }
	}

	// 방어 상성(아이스).
	public int ResIce
	{
		get{ return _resIce; }
	}

	// 방어 상성(라이트닝).
	public int ResLightning
	{
		get{ return _resLightning; }
	}

	// 기본 아이템인지 여부.
	public bool IsBaseItem
	{
		get{ return _isBaseItem; }
	}
}
