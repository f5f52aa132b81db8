/*
 * Builds an item from a server inventory record by joining it with rows from the item and
 * item_type CSV tables. Fixed values come from the CSV row for the record's ID. Enhancement count,
 * grade, the four stats, the cubic count and the cubic serials come from the server record.
 * ImportServerData must run before FixedData or ItemDefenceElemental is read, because the fixed
 * data stays null until then.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item
{
	ItemFixedData _fixedData;
	ItemLiquidData _liquidData;
	UnitStatus _status;
	/// <summary>
	/// Stays null until ImportServerData reaches its end, as does _fixedData.
	/// </summary>
	List<long>	_equippedCubicSrl;

	public Item()
	{
		_liquidData = new ItemLiquidData();
		_status = new UnitStatus();
	}

	// 고정 데이터.
	public ItemFixedData FixedData
	{
		get{ return _fixedData; }
	}
	
	// 변동 데이터.
	public ItemLiquidData LiquidData
	{
		get{ return _liquidData; }
	}
	
	// 상태 값.
	public UnitStatus Status
	{
		get{ return _status; }
	}

	public List<long> GetEquippedCubicSrl
	{
		get{ return _equippedCubicSrl;}
	}

	// 아이템 상성 방어력 얻기.
	public UnitDefenceElemental ItemDefenceElemental
	{
		get
		{
			UnitDefenceElemental result = new UnitDefenceElemental();

			// Slot order is impact, holy, fire, ice, lightning; the values are resistances already
			// offset by the middle value during import.
			result.DefenceElementalList[0] = _fixedData.ResImpact;
			result.DefenceElementalList[1] = _fixedData.ResHoly;
			result.DefenceElementalList[2] = _fixedData.ResFire;
			result.DefenceElementalList[3] = _fixedData.ResIce;
			result.DefenceElementalList[4] = _fixedData.ResLightning;

			return result;
		}
	}

	public void ImportServerData(CInventoryItem itemServerData)
	{
		CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
		CSVData itemTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
		
		long srl = itemServerData.Srl;
		int id = itemServerData.ID;
		string name = Util.GetTextFromCSV(itemCSVData, itemServerData.ID, "NAME_ID");
		// Import stops at the first missing name, type name or profile text, after logging; fields
		// set by an earlier import are left as they were.
		if(string.IsNullOrEmpty(name))
		{
			Debug.LogError("Item.ImportServerData 1, dataid:" + itemServerData.ID + ", key column:" + "NAME_ID");
			return;
		}

		string usableClass = itemCSVData.GetStringValue(itemServerData.ID, "USABLE_CLASS");
		// USABLE_CLASS holds job class numbers separated by semicolons, so "1;3" yields two
		// entries that ItemFixedData turns into job classes.
		string[] usableClassValue = usableClass.Split(';');
		int slotType = itemCSVData.GetIntValue(itemServerData.ID, "SLOT_TYPE");
		int itemType = itemCSVData.GetIntValue(itemServerData.ID, "ITEM_TYPE");
		string itemIconName = itemCSVData.GetStringValue(itemServerData.ID, "ICON");

		// The type name is looked up in item_type by the item's ITEM_TYPE value, not by the item
		// ID.
		string itemTypeName = Util.GetTextFromCSV(itemTypeCSVData, itemType, "TYPE_NAME_ID");
		if(string.IsNullOrEmpty(itemTypeName))
		{
			Debug.LogError("Item.ImportServerData, dataid:" + itemType + ", key column:" + "TYPE_NAME_ID");
			return;
		}

		string modelPrefabName = itemCSVData.GetStringValue(itemServerData.ID, "ITEM_PREFAB");
		string modelMatName = itemCSVData.GetStringValue(itemServerData.ID, "ITEM_MAT");

		string gender = itemCSVData.GetStringValue(itemServerData.ID, "GENDER");
		string profile = Util.GetTextFromCSV(itemCSVData, itemServerData.ID, "PROFILE_ID");
		if(string.IsNullOrEmpty(profile))
		{
			Debug.LogError("Item.ImportServerData 1, dataid:" + itemServerData.ID + ", key column:" + "PROFILE_ID");
			return;
		}

		// 기준값.
		int standardAddValue = Util.GetResMiddleValue();

		int moveSpeed = itemCSVData.GetIntValue(itemServerData.ID, "MOVE_SPEED");
		int atRange = itemCSVData.GetIntValue(itemServerData.ID, "AT_RANGE");

		int resImpact = itemCSVData.GetIntValue(itemServerData.ID, "RES_IMPACT") - standardAddValue;
		int resHoly = itemCSVData.GetIntValue(itemServerData.ID, "RES_HOLY") - standardAddValue;
		int resFire = itemCSVData.GetIntValue(itemServerData.ID, "RES_FIRE") - standardAddValue;
		int resIce = itemCSVData.GetIntValue(itemServerData.ID, "RES_ICE") - standardAddValue;
		int resLightning = itemCSVData.GetIntValue(itemServerData.ID, "RES_LIGHTNING") - standardAddValue;

		int attackElementalType = itemCSVData.GetIntValue(itemServerData.ID, "ATTACK_ELEMENTAL_TYPE");

		bool isBaseItem = itemCSVData.GetBoolValue(itemServerData.ID, "BASE_ITEM");

		Constant.RESOURCE_TYPE priceType = (Constant.RESOURCE_TYPE)itemCSVData.GetIntValue(itemServerData.ID, "PRICE_TYPE");

		_fixedData = new ItemFixedData( id, name, srl,
		                               usableClassValue, (Constant.EQUIP_SLOT)slotType, (Constant.ITEM_TYPE)itemType, priceType,
		                               itemIconName, itemTypeName, modelPrefabName, modelMatName, 
		                               gender, profile,
		                               moveSpeed, atRange, resImpact, resHoly, resFire, resIce, resLightning, (Constant.ELEMENTAL_TYPE)attackElementalType, isBaseItem
		                              );
		
		_liquidData.EnchantCount = itemServerData.nReinforceCount;

		// nrgStat is read by position (0 HP, 1 ATK, 2 DEF, 3 DEX), so it needs at least four
		// entries.
		_status.HP 	= itemServerData.nrgStat[0];
		_status.ATK 	= itemServerData.nrgStat[1];
		_status.DEF 	= itemServerData.nrgStat[2];
		_status.DEX 	= itemServerData.nrgStat[3];

		// Rank is copied from the server grade, while RankValue is recomputed from stats and fixed
		// data, so it must come after _fixedData and _status are set.
		_liquidData.Rank = (Constant.COMMON_RANK)itemServerData.btGrade;
		
		// 아이템 정보.
		_liquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue( _status.HP, _status.ATK, _status.DEF, _status.DEX,
		                                                                                    _fixedData.MoveSpeed,
		                                                                                    _fixedData.AtRange,
		                                                                                    _fixedData.ResImpact, _fixedData.ResHoly, _fixedData.ResFire, _fixedData.ResIce, _fixedData.ResLightning);

		_liquidData.CubicCount = itemServerData.btCubicCount;

		// Serials go into a fresh list that replaces the field, leaving any list a caller got
		// earlier unchanged.
		List<long> cubicSrl = new List<long>();
		for (int i = 0; i < itemServerData.nrgCubicSrl.Length; ++i)
		{
			cubicSrl.Add( itemServerData.nrgCubicSrl[i] );
		}

		_equippedCubicSrl = cubicSrl;
	}
}
