/*
 * Client-side hero: fixed data read from the hero, class and skill CSV tables, changing level,
 * experience and rank data, four base stats, one item slot per EQUIP_SLOT value, and a soldier.
 * ImportServerData builds all of it from a server CHero and must run first, since the equip,
 * update, resistance and model methods read _fixedData; UpdateServerData later refreshes only the
 * changing parts. Equip and unequip calls refill a slot with the base item for the hero's class
 * and gender. ExportModel instantiates the armor, weapon, shield, horse and face prefabs and
 * assembles them into one scaled model.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero
{
	/// <summary>
	/// Null until ImportServerData gets past its text checks.
	/// </summary>
	HeroFixedData _fixedData;
	HeroLiquidData _liquidData;
	UnitStatus _status;

	List<ItemSlot> _itemSlotList;
	Soldier _soldier;

	public Hero()
	{
		_liquidData = new HeroLiquidData();
		_status = new UnitStatus();

		_itemSlotList = new List<ItemSlot>();
		
		// 장비 슬롯 추가하기.
		for (int i = 0; i < (int)Constant.EQUIP_SLOT.ES_MAX; i++)
		{
			// Slot list index equals the EQUIP_SLOT value; equip and unequip index it with the
			// item's SlotType.
			ItemSlot item = new ItemSlot();
			
			_itemSlotList.Add( item );
		}

		_soldier = new Soldier();
	}

	// 고정 데이터.
	public HeroFixedData FixedData
	{
		get{ return _fixedData; }
	}
	
	// 변동 데이터.
	public HeroLiquidData LiquidData
	{
		get{ return _liquidData; }
	}
	
	// 상태 값.
	public UnitStatus Status
	{
		get{ return _status; }
	}

	// 영웅의 모든 아이템의 스탯 합친 결과 얻기.
	public UnitStatus AllItemStatus
	{
		get
		{
			// A new status each call holding only the summed HP, ATK, DEF and DEX of equipped
			// items; the hero's own Status is not added.
			UnitStatus allItemStatus = new UnitStatus();

			for ( int i = 0; i < _itemSlotList.Count; ++i )
			{
				if ( _itemSlotList[i].Item != null )
				{
					allItemStatus.HP += _itemSlotList[i].Item.Status.HP;
					allItemStatus.ATK += _itemSlotList[i].Item.Status.ATK;
					allItemStatus.DEF += _itemSlotList[i].Item.Status.DEF;
					allItemStatus.DEX += _itemSlotList[i].Item.Status.DEX;
				}
			}

			return allItemStatus;
		}
	}

	// 영웅의 장비하고 있는 아이템들의 상성 방어력 얻기.
	public UnitDefenceElemental HeroDefenceElemental
	{
		get
		{
			// 영웅의 상성 방어력만 얻기 위해서.
			UnitDefenceElemental result = new UnitDefenceElemental();
			
			// Index order is impact, holy, fire, ice, lightning; each item's resistance adds onto
			// the hero's, e.g. hero fire -10 plus an item with fire 5 gives -5.
			result.DefenceElementalList[0] = _fixedData.ResImpact;
			result.DefenceElementalList[1] = _fixedData.ResHoly;
			result.DefenceElementalList[2] = _fixedData.ResFire;
			result.DefenceElementalList[3] = _fixedData.ResIce;
			result.DefenceElementalList[4] = _fixedData.ResLightning;

			for ( int i = 0; i < _itemSlotList.Count; ++i )
			{
				if ( _itemSlotList[i].Item != null )
				{
					result.DefenceElementalList[0] += _itemSlotList[i].Item.FixedData.ResImpact;
					result.DefenceElementalList[1] += _itemSlotList[i].Item.FixedData.ResHoly;
					result.DefenceElementalList[2] += _itemSlotList[i].Item.FixedData.ResFire;
					result.DefenceElementalList[3] += _itemSlotList[i].Item.FixedData.ResIce;
					result.DefenceElementalList[4] += _itemSlotList[i].Item.FixedData.ResLightning;
				}
			}
			
			return result;
		}
	}

	// 영웅의 아이템 슬롯 얻기.
	public List<ItemSlot> ItemSlotList
	{
		get{ return _itemSlotList; }
	}
	
	// 병사 얻기.
	public Soldier Soldier
	{
		get{ return _soldier; }
	}

	public void ImportServerData(CHero heroServerData)
	{
		CSVData heroCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
		CSVData classCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("class");
		CSVData skillCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
		
		long srl = heroServerData.Srl;
		int id = heroServerData.ID;
		string name = Util.GetTextFromCSV(heroCSVData, heroServerData.ID, "NAME_ID");
		// If the name, class name or profile text is missing, an error is logged and the method
		// returns before _fixedData, stats, slots or soldier are set.
		if(string.IsNullOrEmpty(name))
		{
			Debug.LogError("Hero.ImportServerData 1, dataid:" + heroServerData.ID + ", key column:" + "NAME_ID");
			return;
		}
		
		Constant.JOB_CLASS jobClass = (Constant.JOB_CLASS) heroCSVData.GetIntValue(heroServerData.ID, "CLASS");
		string jobClassName = Util.GetTextFromCSV(classCSVData, (int)jobClass, "NAME_ID");
		if(string.IsNullOrEmpty(jobClassName))
		{
			Debug.LogError("Hero.ImportServerData 1, dataid:" + (int)jobClass + ", key column:" + "NAME_ID");
			return;
		}
		
		string filePathFace = heroCSVData.GetStringValue(heroServerData.ID, "PORTRAIT");
		string facePerfabName = heroCSVData.GetStringValue(heroServerData.ID, "FACE_PREFAB");
		string faceMatFile = heroCSVData.GetStringValue(heroServerData.ID, "FACE_MAT");
		string bodyMatFile = heroCSVData.GetStringValue(heroServerData.ID, "BODY_MAT");
		
		string gender = heroCSVData.GetStringValue(heroServerData.ID, "GENDER");
		
		string profile = Util.GetTextFromCSV(heroCSVData, heroServerData.ID, "PROFILE_ID");
		if(string.IsNullOrEmpty(profile))
		{
			Debug.LogError("Hero.ImportServerData 1, dataid:" + heroServerData.ID + ", key column:" + "PROFILE_ID");
			return;
		}
		
		// 기준값.
		int standardAddValue = Util.GetResMiddleValue();
		
		int moveSpeed = heroCSVData.GetIntValue(heroServerData.ID, "MOVE_SPEED");
		int atRange = heroCSVData.GetIntValue(heroServerData.ID, "AT_RANGE");
		
		// Resistances are stored relative to Util.GetResMiddleValue: a CSV value equal to the
		// middle value becomes 0, and one 20 above it becomes 20.
		int resImpact = heroCSVData.GetIntValue(heroServerData.ID, "RES_IMPACT") - standardAddValue;
		int resHoly = heroCSVData.GetIntValue(heroServerData.ID, "RES_HOLY") - standardAddValue;
		int resFire = heroCSVData.GetIntValue(heroServerData.ID, "RES_FIRE") - standardAddValue;
		int resIce = heroCSVData.GetIntValue(heroServerData.ID, "RES_ICE") - standardAddValue;
		int resLightning = heroCSVData.GetIntValue(heroServerData.ID, "RES_LIGHTNING") - standardAddValue;
		
		int attackElementalType = heroCSVData.GetIntValue(heroServerData.ID, "ATTACK_ELEMENTAL_TYPE");
		
		// The skill ID steps up by one every ten levels through integer division, e.g. nSkillID
		// 300 at level 25 gives 302, whose ICON is then used.
		int skillID = heroServerData.nSkillID + heroServerData.Level / 10;
		string skillIconName = skillCSVData.GetStringValue(skillID, "ICON");				
		
		_fixedData = new HeroFixedData( id, name, srl, 
		                                   jobClass, jobClassName, 
		                                   filePathFace, facePerfabName, 
		                                   faceMatFile, bodyMatFile,
		                                   gender, profile, skillIconName, 
		                                   moveSpeed, atRange,                                    
		                                   resImpact, resHoly, resFire, resIce, resLightning, (Constant.ELEMENTAL_TYPE)attackElementalType);

		_liquidData.Level = heroServerData.Level;
		_liquidData.Exp = heroServerData.EXP;
		_liquidData.EnchantCount = heroServerData.nReinforceCount;
		_liquidData.SkillID = skillID;

		// 영웅의 장비 아이템들.
		for ( int heroEquipItemIndex = 0; heroEquipItemIndex < _itemSlotList.Count; ++heroEquipItemIndex )
		{
			// Slots are emptied and retyped first so the EquipItem calls below start from empty
			// slots rather than unequipping items from an earlier import.
			_itemSlotList[ heroEquipItemIndex ].Item = null;
			_itemSlotList[ heroEquipItemIndex ].UsableClass = _fixedData.JobClass;
			_itemSlotList[ heroEquipItemIndex ].SlotType = (Constant.EQUIP_SLOT)heroEquipItemIndex;
		}
		
		// A 0 serial means nothing is equipped, so the class and gender base item goes in instead;
		// each item lands in the slot given by its own SlotType, not by i.
		for ( int i = 0; i < heroServerData.EquipItem.Length; i++ )
		{
			// 장착하지 않았다면 기본 아이템 객체를 만들어서 장착하기. 
			if ( heroServerData.EquipItem[i] == 0 )
			{
				Item baseItem = ClassSingleton<BaseItemManager>.Instance.ExportItem( _fixedData.JobClass, _fixedData.Gender, (Constant.EQUIP_SLOT)i );
				this.EquipItem( baseItem );
			}
			else
			{
				// Looks the serial up in ItemManager, so items must be imported before heroes; a
				// serial for which ItemManager returns null leaves the slot empty.
				this.EquipItem( heroServerData.EquipItem[i] );
			}
		}

		// nrgStat holds HP, ATK, DEF, DEX in that order; RankValue below is computed from these
		// plus the movement, range and resistance fixed data.
		_status.HP 	= heroServerData.nrgStat[0];
		_status.ATK 	= heroServerData.nrgStat[1];
		_status.DEF 	= heroServerData.nrgStat[2];
		_status.DEX 	= heroServerData.nrgStat[3];

		_liquidData.Rank = (Constant.COMMON_RANK)heroServerData.btGrade;
		
		// 영웅 정보.
		_liquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue( _status.HP, _status.ATK, _status.DEF, _status.DEX,
		                                                                                    _fixedData.MoveSpeed,
		                                                                                    _fixedData.AtRange,
		                                                                                    _fixedData.ResImpact, _fixedData.ResHoly, _fixedData.ResFire, _fixedData.ResIce, _fixedData.ResLightning);
		
		// 병사 정보 가져오기.
		_soldier.ImportServerData( _fixedData.Srl, heroServerData.Soldier );
	}

	/// <summary>
	/// Refreshes level, experience, skill ID, stats, grade, rank value and soldier from a newer
	/// CHero; fixed data, enchant count and equipment are not touched, and ImportServerData must
	/// have run already.
	/// </summary>
	public void UpdateServerData(CHero heroServerData)
	{		
		_liquidData.Level = heroServerData.Level;
		_liquidData.Exp = heroServerData.EXP;
		_liquidData.SkillID = heroServerData.nSkillID + heroServerData.Level / 10;
		
		_status.HP 	= heroServerData.nrgStat[0];
		_status.ATK 	= heroServerData.nrgStat[1];
		_status.DEF 	= heroServerData.nrgStat[2];
		_status.DEX 	= heroServerData.nrgStat[3];
		
		_liquidData.Rank = (Constant.COMMON_RANK)heroServerData.btGrade;
		
		// 영웅 정보.
		_liquidData.RankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue( _status.HP, _status.ATK, _status.DEF, _status.DEX,
		                                                                                    _fixedData.MoveSpeed,
		                                                                                    _fixedData.AtRange,
		                                                                                    _fixedData.ResImpact, _fixedData.ResHoly, _fixedData.ResFire, _fixedData.ResIce, _fixedData.ResLightning);
		
		// 병사 정보 가져오기.
		_soldier.UpdateServerData( heroServerData.Soldier );
	}

	// 아이템 장착.
	public void EquipItem(long srl)
	{
		Item item = ClassSingleton<ItemManager>.Instance.GetItem( srl );
		
		this.EquipItem( item );
	}

	/// <summary>
	/// Null items are ignored. The slot's current item is unequipped first, which briefly puts the
	/// base item there, and then this item overwrites it and is marked as equipped by this hero.
	/// </summary>
	public void EquipItem(Item item)
	{
		if ( item != null )
		{
			this.UnequipItem( item.FixedData.SlotType );

			item.LiquidData.IsEquip = true;
			item.LiquidData.EquipHeroSrl = _fixedData.Srl;
			
			_itemSlotList[(int)item.FixedData.SlotType].Item = item;
		}
	}

	public void UnequipItem(Constant.EQUIP_SLOT slotType)
	{
		Item item = _itemSlotList[(int)slotType].Item;
		
		this.UnequipItem( item );
	}

	/// <summary>
	/// Acts only when the item is the very object in its slot. Base items and items recorded on
	/// another hero keep their equip flags.
	/// </summary>
	public void UnequipItem(Item item)
	{
		// 장착.
		if ( item != null && _itemSlotList[(int)item.FixedData.SlotType].Item != null && _itemSlotList[(int)item.FixedData.SlotType].Item == item )
		{
			// 원래 장착하고 있던 영웅 해제.
			if ( item.LiquidData.EquipHeroSrl == _fixedData.Srl && item.FixedData.IsBaseItem == false )
			{
				item.LiquidData.IsEquip = false;
				item.LiquidData.EquipHeroSrl = 0;
			}
			
			// The slot is cleared before the base item is equipped, so the nested EquipItem to
			// UnequipItem call finds it empty and the recursion stops there.
			_itemSlotList[(int)item.FixedData.SlotType].Item = null;
			
			this.EquipItem( ClassSingleton<BaseItemManager>.Instance.ExportItem( _fixedData.JobClass, _fixedData.Gender, item.FixedData.SlotType ) );
		}
	}

	/// <summary>
	/// Builds the scene model from the armor, weapon, shield and horse slot items, which must all
	/// be non-null; the armor prefab is the root, and the face, weapons and horse are parented
	/// under it.
	/// </summary>
	public HeroModel ExportModel()
	{
		GameObject model = null;
		GameObject weaponFront = null;
		GameObject weaponBack = null;
		GameObject fase = null;

		try
		{
			// A failure to load or instantiate the face is caught and logged, and the model is
			// then built without a face.
			fase = (GameObject) GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace", _fixedData.FacePrefabName, false));
		}
		catch
		{
			Debug.Log(string.Format("Hero face error : {0}{1}", "Prefabs/Character/HeroFace", _fixedData.FacePrefabName));
		}
		
		GameObject horse = null;
		
		// 몸통.
		GameObject bodyAsset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(_itemSlotList[(int)Constant.EQUIP_SLOT.ES_ARMOR].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_ARMOR].Item.FixedData.PrefabName, false);
		if ( bodyAsset == null)
			Debug.Log(string.Format("item model error : {0}{1}", _itemSlotList[(int)Constant.EQUIP_SLOT.ES_ARMOR].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_ARMOR].Item.FixedData.PrefabName));
		
		if ( bodyAsset != null )
		{
			model = (GameObject)GameObject.Instantiate(bodyAsset);
			
			// Materials are copied with new Material so the shader changes below leave the shared
			// asset materials alone.
			GameObject body = model.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
			
			List<Material> materialList = new List<Material>();
			
			for ( int i = 0; i < body.GetComponent<Renderer>().materials.Length; i++ )
				materialList.Add( new Material(body.GetComponent<Renderer>().materials[i]) );
			
			// With more than one material, the second is replaced by the hero's BODY_MAT material
			// from ArtAsset/Character/Hero/ArmorMaterials.
			if(materialList.Count != 1)
			{
				materialList[1] = new Material(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/Character/Hero/ArmorMaterials", _fixedData.BodyMatFile, false));
			}
			
			// Each material gets a rim-light shader: CharacterDiffuse becomes CharacterRimDiffuse
			// and every other shader becomes TransparentCutoutRimlight, with grey rim colour 0.6
			// and rim power 6; the face, weapon, shield and horse materials get the same treatment
			// below.
			for ( int i = 0; i < materialList.Count; i++ )
			{
				// 투명처리를 위해 갑옷만 Transparent Cutout Rimlight 쉐이더로 변경시킴.
				if(materialList[i].shader.name == "Guarneri/Mobile/CharacterDiffuse" )
				{
					materialList[i].shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
				}
				else
					materialList[i].shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
				
				materialList[i].SetColor("_RimColor",new Color(0.6f,0.6f,0.6f,0.6f));
				materialList[i].SetFloat("_RimPower",6);
			}
			
			// Assigning the array back is needed because Renderer.materials hands out a copy of
			// the array.
			body.GetComponent<Renderer>().materials = materialList.ToArray();
			
			// 얼굴.			
			if ( fase != null )
			{
				body = fase.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
				
				Material face = new Material(body.GetComponent<Renderer>().materials[0]);
				
				if(face.shader.name == "Guarneri/Mobile/CharacterDiffuse" )
				{
					face.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
				}
				else
					face.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
				
				face.SetColor("_RimColor",new Color(0.6f,0.6f,0.6f,0.6f));
				face.SetFloat("_RimPower",6);
				
				body.GetComponent<Renderer>().material = face;
			}
		}
		
		// 무기(무기, 방패) (앞)
		GameObject weaponFrontAsset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(_itemSlotList[(int)Constant.EQUIP_SLOT.ES_WEAPON].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_WEAPON].Item.FixedData.PrefabName, false);
		if ( weaponFrontAsset == null)
			Debug.Log(string.Format("item model error : {0}{1}", _itemSlotList[(int)Constant.EQUIP_SLOT.ES_WEAPON].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_WEAPON].Item.FixedData.PrefabName));
		
		if ( weaponFrontAsset != null )
		{
			weaponFront = (GameObject)GameObject.Instantiate(weaponFrontAsset);
			
			Material weaponFrontMaterial = new Material(weaponFront.GetComponent<Renderer>().materials[0]);
			
			if(weaponFrontMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse" )
			{
				weaponFrontMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
			}
			else
				weaponFrontMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
			
			weaponFrontMaterial.SetColor("_RimColor",new Color(0.6f,0.6f,0.6f,0.6f));
			weaponFrontMaterial.SetFloat("_RimPower",6);
			
			weaponFront.GetComponent<Renderer>().material = weaponFrontMaterial;
		}
		
		//무기(무기, 방패) (뒤)
		GameObject weaponBackAsset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(_itemSlotList[(int)Constant.EQUIP_SLOT.ES_SHIELD].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_SHIELD].Item.FixedData.PrefabName, false);
		if ( weaponBackAsset == null)
			Debug.Log(string.Format("item model error : {0}{1}", _itemSlotList[(int)Constant.EQUIP_SLOT.ES_SHIELD].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_SHIELD].Item.FixedData.PrefabName));
		
		if ( weaponBackAsset != null )
		{
			weaponBack = (GameObject)GameObject.Instantiate(weaponBackAsset);
			
			Material weaponBackMaterial = new Material(weaponBack.GetComponent<Renderer>().materials[0]);
			
			if(weaponBackMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse" )
			{
				weaponBackMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
			}
			else
				weaponBackMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
			
			weaponBackMaterial.SetColor("_RimColor",new Color(0.6f,0.6f,0.6f,0.6f));
			weaponBackMaterial.SetFloat("_RimPower",6);
			
			weaponBack.GetComponent<Renderer>().material = weaponBackMaterial;
		}
		
		//말
		GameObject horseAsset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(_itemSlotList[(int)Constant.EQUIP_SLOT.ES_HORSE].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_HORSE].Item.FixedData.PrefabName, false);
		if ( horseAsset == null)
			Debug.Log(string.Format("item model error : {0}{1}", _itemSlotList[(int)Constant.EQUIP_SLOT.ES_HORSE].Item.FixedData.ModelPrefabPath, _itemSlotList[(int)Constant.EQUIP_SLOT.ES_HORSE].Item.FixedData.PrefabName));
		
		if ( horseAsset != null )
		{
			horse = (GameObject)GameObject.Instantiate(horseAsset);
			// The horse material comes from its first SkinnedMeshRenderer child, while the weapons
			// use the renderer on their root object.
			GameObject horseModel = horse.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
			
			Material horseMaterial = new Material(horseModel.GetComponent<Renderer>().materials[0]);
			
			if(horseMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse" )
			{
				horseMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
			}
			else
				horseMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
			
			horseMaterial.SetColor("_RimColor",new Color(0.6f,0.6f,0.6f,0.6f));
			horseMaterial.SetFloat("_RimPower",6);
			
			horseModel.GetComponent<Renderer>().material = horseMaterial;
		}
		
		// put weapon
		switch(_fixedData.JobClass)
		{
		// Warrior, knight, wizard, cleric and dwarf warrior hold the front weapon in the
		// right-hand weapon bone, archers in the left; other classes leave it unparented.
		case Constant.JOB_CLASS.JC_WARRIOR:
		case Constant.JOB_CLASS.JC_KNIGHT:
		case Constant.JOB_CLASS.JC_WIZARD:
		case Constant.JOB_CLASS.JC_CLERIC:
		case Constant.JOB_CLASS.JC_DWARF_WARRIOR:
			if ( weaponFront != null )
				weaponFront.transform.parent = model.transform.FindChild("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
			break;
		case Constant.JOB_CLASS.JC_ARCHER:
			if ( weaponFront != null )
				weaponFront.transform.parent = model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
			break;
		}
		// Zeroing the local position and rotation snaps the weapon onto the bone's pivot.
		if ( weaponFront != null )
		{
			weaponFront.transform.localPosition = Vector3.zero;
			weaponFront.transform.localRotation = Quaternion.identity;
		}
		
		// The shield-slot item always goes on the left-hand weapon bone, the same bone an archer's
		// weapon uses.
		if ( weaponBack != null )
			weaponBack.transform.parent = model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
		
		if ( weaponBack != null )
		{
			weaponBack.transform.localPosition = Vector3.zero;
			weaponBack.transform.localRotation = Quaternion.identity;
		}
		
		if ( horse != null )
			horse.transform.parent = model.transform;
		
		if ( fase != null )
			fase.transform.parent = model.transform;
		
		model.transform.localPosition = Vector3.zero;
		model.transform.localRotation = Quaternion.identity;
		// A fixed uniform scale of 0.69697 is applied to the whole assembled model.
		model.transform.localScale = new Vector3(0.69697f, 0.69697f, 0.69697f);
		
		// Weapons are reachable only through the model hierarchy, since HeroModel holds just the
		// root, face and horse.
		HeroModel heroModel = new HeroModel();
		heroModel.Model = model;
		heroModel.Face = fase;
		heroModel.Horse = horse;
		return heroModel;
	}
}
