/*
 * Builds and runs the client-side view of a battle. It spawns unit and building objects from the
 * combat room's per-group unit tables, then applies incoming combat events to the matching
 * controllers: movement, attacks, damage, heals, buffs, deaths and respawns. _controllerData holds
 * one UnitControllerData per side, with slot 0 filled by PlayerUnitInit and slot 1 by the enemy
 * setup. Each entry has a srl-keyed controller map, per-group controller lists, hero slots and
 * flags, while enemy buildings sit in _buildingController, indexed by unit srl. For structure
 * battles, InitStructure must run before InitFieldUnit, because the enemy structure setup reads
 * the buildings it created. Groups that are not placed at once are parked in _poolList and placed
 * later by respawn or unit change.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class UnitControllerManager : BaseManager
{
	/// <summary>
	/// Race type of the enemy side, read from the monster_hero TYPE column of the enemy's first
	/// unit or passed into InitStructure; InitFieldUnit hands the result of comparing it with 3 to
	/// PlayBGM.
	/// </summary>
	private int _enemyRaceType;

	/// <summary>
	/// Two sides, indexed by a COMBAT_UNIT_GROUP cast to int; each entry is replaced with a new
	/// UnitControllerData during setup, so references to an entry taken before InitFieldUnit point
	/// at an object that is no longer used here.
	/// </summary>
	public UnitControllerData[] _controllerData = new UnitControllerData[2];

	/// <summary>
	/// Structure srl to building controller, built by InitStructure for the TERRITORY, REVENGE,
	/// FRIEND and VISIT start types; EnemyPvpStructureSetting copies it into _buildingController
	/// and then clears and nulls it.
	/// </summary>
	private Dictionary<int, BuildingController> _buildControllerMap;

	/// <summary>
	/// Enemy buildings indexed by unit srl, or by stage key in NORMAL and HEROWAR starts; slots
	/// become null through RemoveStructure, so the handlers below null-check an entry before using
	/// it.
	/// </summary>
	public BuildingController[] _buildingController;

	[HideInInspector]
	protected GameObject _playerStartArrow;

	[HideInInspector]
	protected GameObject _enemyStartArrow;

	/// <summary>
	/// One moved flag per local group, five slots allocated in Init; SetUnitMoveStart
	/// bounds-checks, while SetMovedUnit and GetMovedUnit index directly and throw on a group
	/// outside 0 to 4.
	/// </summary>
	[HideInInspector]
	private bool[] _yetMovedUnit;

	/// <summary>
	/// Sum of stat 0 over enemy units or win-point structures, filled by ref in the enemy setup
	/// methods and passed to the HP progress bar; InitFieldUnit does not reset it before adding.
	/// </summary>
	private float _enemyTotalEnergy;

	/// <summary>
	/// Asks UserManager which side the ally flag maps to and records the flag only when that side
	/// is CUG_ALLY, so calls for the enemy side change nothing; an out-of-range group is ignored
	/// instead of throwing.
	/// </summary>
	public void SetUnitMoveStart(bool ally, int group, bool moved)
	{
		// The bool is turned into the byte 1 or 0 that GetUserGroup takes; the same conversion
		// starts most event handlers below.
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
		{
			if (group < _yetMovedUnit.Length && group >= 0)
			{
				_yetMovedUnit[group] = moved;
			}
		}
	}

	public void SetMovedUnit(int group, bool moved)
	{
		_yetMovedUnit[group] = moved;
	}

	/// <summary>
	/// Scans the side's hero slots for the hero whose _netGroup matches and returns that hero's
	/// local _group, skipping empty slots; -1 means no hero carries the net group. Example: if the
	/// hero in slot 2 has _netGroup 7, a netGroup of 7 returns that hero's _group.
	/// </summary>
	public int NetGroupToLocalGroup(bool ally, int netGroup)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		for (int i = 0; i < _controllerData[(int)userGroup]._heroList.Length; i++)
		{
			if (_controllerData[(int)userGroup]._heroList[i] != null && _controllerData[(int)userGroup]._heroList[i].attribute._netGroup == netGroup)
			{
				return _controllerData[(int)userGroup]._heroList[i].attribute._group;
			}
		}
		return -1;
	}

	public bool GetMovedUnit(int group)
	{
		return _yetMovedUnit[group];
	}

	/// <summary>
	/// One-time scene setup, reached from InitFieldUnit or InitStructure only while _unitSetting is
	/// null. It finds the BattleStageManager and UnitHealthBar in the scene, prepares the pools and
	/// allocates the five moved flags. In siege battles it also loads the ruin prefabs that
	/// SetDieToStructure spawns.
	/// </summary>
	private void Init()
	{
		_battleStageManager = Object.FindObjectOfType<BattleStageManager>();
		PoolInit();
		GameObject original = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "healthBar"));
		_unitHpBar = Object.FindObjectOfType<UnitHealthBar>();
		_yetMovedUnit = new bool[5];
		if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
		{
			_ruin2x2 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_2x2");
			_ruin3x3 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_3x3");
			_ruin4x4 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_4x4");
			_ruin5x5 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_5x5");
			_ruin = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_wall");
			_ruin_cross = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_wall_90");
			// The event delegates are bound once per battle type, so callers use one entry point
			// per event: siege battles route damage, attack and death through the structure-aware
			// handlers, other battles through the unit-only ones, and heals use SetHealToAll in
			// both cases.
			SetUnitDamage = SetUnitDamageToStructure;
			SetUnitAttack = SetUnitAttackToStructure;
			SetDie = SetDieToStructure;
			SetHeal = SetHealToAll;
		}
		else
		{
			SetUnitDamage = SetUnitDamageToUnit;
			SetUnitAttack = SetUnitAttackToUnit;
			SetDie = SetDieToUnit;
			SetHeal = SetHealToAll;
		}
	}

	/// <summary>
	/// Builds the item skill for one consume-item slot of the combat room. An empty slot, item ID
	/// 0, or an item whose ITEM_TYPE is 82 leaves _itemSkill[nSlot] untouched, which is null after
	/// InitItemSkill. Items of type 82 are spawned as units by MakeItemUnit instead.
	/// </summary>
	public void InitItemSkillSlot(int nSlot)
	{
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
		if (GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[nSlot] != null)
		{
			int ID = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[nSlot].ID;
			if (ID != 0 && data.GetIntValue(ID, "ITEM_TYPE") != 82)
			{
				int num = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[ID];
				int num2 = data.GetIntValue(ID, "SKILL");
				// The skill ID keeps the hundreds of the SKILL column and replaces the last two
				// digits with the develop level: SKILL 3405 at level 2 gives 3405 / 100 * 100 + 2
				// = 3402.
				num2 = num2 / 100 * 100 + num;
				_itemSkill[nSlot] = new SkillInfo(num2, _skillEffectManager);
			}
		}
	}

	/// <summary>
	/// Reallocates both item skill slots before filling them, so nothing from an earlier call
	/// survives; the item overload of SetUseSkill reads this array by slot and expects a filled
	/// entry.
	/// </summary>
	public void InitItemSkill()
	{
		_itemSkill = new SkillInfo[2];
		InitItemSkillSlot(0);
		InitItemSkillSlot(1);
	}

	/// <summary>
	/// Spawns both sides for the current battle and primes the HP bar. The first call runs Init and
	/// builds UnitSetting and SkillEffectManager; later calls reuse them. The player side goes
	/// first, then the enemy side by battle type. Siege battles bind structures, adventure melee
	/// pools every enemy group, and all other battles place or pool enemy units. Music, item skills
	/// and the initial progress bar follow.
	/// </summary>
	public void InitFieldUnit()
	{
		if (_unitSetting == null)
		{
			Init();
			_unitSetting = new UnitSetting();
			_skillEffectManager = new SkillEffectManager(this);
			// UnitSetting loads its resources against the skill effect manager, so the manager
			// must exist before InitResource runs.
			_unitSetting.InitResource(_skillEffectManager);
		}
		Dictionary<int, CCombatUnit>[,] dictUnitByGroup = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.dictUnitByGroup;
		float playerTotalEnergy = 0f;
		int playerTotalCount = 0;
		int enemyTotalCount = 0;
		// Player totals are locals that only feed the progress bar; the enemy total goes into
		// _enemyTotalEnergy.
		PlayerUnitInit(dictUnitByGroup, ref playerTotalEnergy, ref playerTotalCount);
		switch (GSingleton<UserManager>.UniqueInstance.BattleType)
		{
		case Constant.BATTLE_TYPE.BT_SIEGE:
			// TERRITORY, REVENGE and FRIEND starts resolve buildings through the srl map made by
			// InitStructure; any other siege start uses the buildings InitStructure already stored
			// in _buildingController.
			if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.TERRITORY || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.REVENGE || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.FRIEND)
			{
				EnemyPvpStructureSetting(dictUnitByGroup, ref _enemyTotalEnergy);
			}
			else
			{
				EnemyStructureSetting(dictUnitByGroup, ref _enemyTotalEnergy);
			}
			break;
		case Constant.BATTLE_TYPE.BT_ADVENTURE_MELEE:
		{
			Dictionary<int, CCombatUnit> dictionary2 = dictUnitByGroup[1, 0];
			CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
			// The race is read from key 0 of enemy group 0, so a null group or a missing key 0
			// throws before any enemy is set up.
			_enemyRaceType = data2.GetIntValue(dictionary2[0].nDataID, "TYPE");
			EnemyUnitInitAdventureMelee(dictUnitByGroup, ref _enemyTotalEnergy);
			break;
		}
		default:
		{
			Dictionary<int, CCombatUnit> dictionary = dictUnitByGroup[1, 0];
			CSVData data3 = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
			_enemyRaceType = data3.GetIntValue(dictionary[0].nDataID, "TYPE");
			EnemyUnitInit(dictUnitByGroup, ref _enemyTotalEnergy, ref enemyTotalCount);
			break;
		}
		}
		PlayBGM(_enemyRaceType != 3);
		InitItemSkill();
		// Runs after the enemy setup so that _enemyTotalEnergy already holds every enemy unit's
		// stat 0.
		_battleStageManager.SetInitHPProgressBar(playerTotalCount, playerTotalEnergy, _enemyTotalEnergy);
	}

	private void PlayBGM(bool isHuman)
	{
		MonoSingleton<SoundManager>.UniqueInstance.PlayBattleBGM();
	}

	/// <summary>
	/// Does nothing before the first InitFieldUnit or InitStructure, because _unitSetting is still
	/// null then.
	/// </summary>
	public void ResetAnimationSetting()
	{
		if (_unitSetting != null)
		{
			_unitSetting.ResetAnimationSetting();
		}
	}

	/// <summary>
	/// Spawns enemy buildings for a structure battle and wires them to this manager, choosing the
	/// source by battle start type. TERRITORY, REVENGE and FRIEND use the PVP opponent's structures
	/// and runes, keyed by srl. NORMAL uses the current stage's positions, and HEROWAR builds a
	/// layout from the herostage table through LoadCSV. VISIT uses the PVP structures like the
	/// first case but never hides traps. Structures with IDs 100 to 299 are collected and linked by
	/// SetOutWall before the inner walls are made; other start types spawn no buildings.
	/// </summary>
	public void InitStructure(int raceType)
	{
		if (_unitSetting == null)
		{
			Init();
			_skillEffectManager = new SkillEffectManager(this);
			_unitSetting = new UnitSetting();
			_unitSetting.InitResource(_skillEffectManager);
		}
		_enemyRaceType = raceType;
		List<BuildingController> list = new List<BuildingController>();
		int num = 100;
		if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.TERRITORY || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.REVENGE || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.FRIEND)
		{
			CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
			CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
			CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
			// A fresh map per call; Dictionary.Add throws ArgumentException if two structures
			// share a srl.
			_buildControllerMap = new Dictionary<int, BuildingController>();
			foreach (CStructure value in structureManager.dictStructure.Values)
			{
				int intValue = data.GetIntValue(value.ID, "TYPE_ID");
				int intValue2 = data2.GetIntValue(intValue, "VSIZE");
				int intValue3 = data2.GetIntValue(intValue, "HSIZE");
				int intValue4 = data2.GetIntValue(intValue, "CATEGORY");
				Constant.STRUCTURE_CATEGORY category = Constant.STRUCTURE_CATEGORY.SC_NONE;
				category = (Constant.STRUCTURE_CATEGORY)intValue4;
				// The position comes from the grid cell and the type's VSIZE and HSIZE footprint,
				// so a multi-tile building is centred over all of its cells.
				Vector3 vector = ConvertGridToVector3(new Vector2(value.GridPosition.nX, value.GridPosition.nY), intValue2, intValue3);
				GameObject gameObject = _unitSetting.MakeBuilding(value.ID, vector);
				// Every building goes on the EnemyUnit layer, and _startPosition is set to the
				// same point the object is moved to.
				gameObject.layer = LayerMask.NameToLayer("EnemyUnit");
				BuildingController component = gameObject.GetComponent<BuildingController>();
				component._unitControllerManager = this;
				component._startPosition = vector;
				gameObject.transform.position = vector;
				_buildControllerMap.Add((int)value.Srl, component);
				// IDs from 100 to 299 are gathered for SetOutWall, which links them to their
				// neighbours.
				if (value.ID >= 100 && value.ID <= 299)
				{
					num = Mathf.Min(value.ID % 100, num);
					list.Add(component);
				}
				// Traps other than type 70 start hidden with their box collider off;
				// SetActiveTraped shows them again and plays their Attack clip.
				if (category == Constant.STRUCTURE_CATEGORY.SC_TRAP && intValue != 70)
				{
					BoxCollider componentInChildren = gameObject.GetComponentInChildren<BoxCollider>();
					if (componentInChildren != null)
					{
						componentInChildren.enabled = false;
					}
					NGUITools.SetActive(gameObject, false);
				}
			}
			// Attaches the first slot ID of each rune to the structure it names; runes whose
			// structure srl is not in the map are skipped.
			foreach (KeyValuePair<long, RuneInfo> current in GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPRuneInfo.dictRune)
			{
				if (_buildControllerMap.ContainsKey((int)current.Value.nStructureSrl))
				{
					_unitSetting.AddRune(_buildControllerMap[(int)current.Value.nStructureSrl].transform, current.Value.nrgSlotID[0]);
				}
			}
		}
		else if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.NORMAL)
		{
			BattleInfo selectBattle = ClassSingleton<BattleInfoManager>.Instance.SelectBattle;
			BattleStageInfo battleStageInfo = selectBattle.m_mapStage[selectBattle.m_nCurrentIndex];
			Dictionary<long, int> mapEnemyStructureID = battleStageInfo.m_mapEnemyStructureID;
			Dictionary<long, Vector3> mapEnemyStructurePosition = battleStageInfo.m_mapEnemyStructurePosition;
			int count = mapEnemyStructureID.Count;
			// The array is sized by the entry count and indexed by each entry's key, so stage keys
			// must run from 0 to count - 1; any other key throws IndexOutOfRangeException.
			_buildingController = new BuildingController[count];
			foreach (KeyValuePair<long, int> item in mapEnemyStructureID)
			{
				Vector3 startPosition = mapEnemyStructurePosition[item.Key];
				GameObject gameObject2 = _unitSetting.MakeBuilding(item.Value, startPosition);
				gameObject2.layer = LayerMask.NameToLayer("EnemyUnit");
				BuildingController component2 = gameObject2.GetComponent<BuildingController>();
				component2._unitControllerManager = this;
				component2._startPosition = startPosition;
				gameObject2.transform.position = startPosition;
				_buildingController[(int)item.Key] = component2;
				if (item.Value >= 100 && item.Value <= 299)
				{
					num = Mathf.Min(item.Value % 100, num);
					list.Add(component2);
				}
			}
		}
		else if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.HEROWAR)
		{
			CSVData data3 = ClassSingleton<CSVDataManager>.Instance.GetData("herostage");
			// TERRITORY_GROUP selects the rows of the layout table, and ENEMY_LEVEL caps each
			// structure's level inside GetStructureMaxID.
			int intValue5 = data3.GetIntValue(ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "TERRITORY_GROUP");
			int intValue6 = data3.GetIntValue(ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "ENEMY_LEVEL");
			Dictionary<long, int> dictionary = new Dictionary<long, int>();
			Dictionary<long, Vector3> dictionary2 = new Dictionary<long, Vector3>();
			// LoadCSV fills both dictionaries with consecutive keys from 0, which lets the array
			// below be indexed by key; when the table or group is missing, both stay empty and no
			// building spawns.
			LoadCSV(intValue5, intValue6, raceType, ref dictionary, ref dictionary2);
			int count2 = dictionary.Count;
			_buildingController = new BuildingController[count2];
			foreach (KeyValuePair<long, int> item2 in dictionary)
			{
				Vector3 startPosition2 = dictionary2[item2.Key];
				GameObject gameObject3 = _unitSetting.MakeBuilding(item2.Value, startPosition2);
				gameObject3.layer = LayerMask.NameToLayer("EnemyUnit");
				BuildingController component3 = gameObject3.GetComponent<BuildingController>();
				component3._unitControllerManager = this;
				component3._startPosition = startPosition2;
				gameObject3.transform.position = startPosition2;
				_buildingController[(int)item2.Key] = component3;
				if (item2.Value >= 100 && item2.Value <= 299)
				{
					num = Mathf.Min(item2.Value % 100, num);
					list.Add(component3);
				}
			}
		}
		else if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.VISIT)
		{
			CStructureManager structureManager2 = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
			CSVData data4 = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
			CSVData data5 = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
			_buildControllerMap = new Dictionary<int, BuildingController>();
			// Same flow as the PVP case, except that the structure category is not read, so traps
			// stay visible with their colliders on.
			foreach (CStructure structure in structureManager2.dictStructure.Values)
			{
				int intValue7 = data4.GetIntValue(structure.ID, "TYPE_ID");
				int intValue8 = data5.GetIntValue(intValue7, "VSIZE");
				int intValue9 = data5.GetIntValue(intValue7, "HSIZE");
				Vector3 vector2 = ConvertGridToVector3(new Vector2(structure.GridPosition.nX, structure.GridPosition.nY), intValue8, intValue9);
				GameObject gameObject4 = _unitSetting.MakeBuilding(structure.ID, vector2);
				gameObject4.layer = LayerMask.NameToLayer("EnemyUnit");
				BuildingController component4 = gameObject4.GetComponent<BuildingController>();
				component4._unitControllerManager = this;
				component4._startPosition = vector2;
				gameObject4.transform.position = vector2;
				_buildControllerMap.Add((int)structure.Srl, component4);
				if (structure.ID >= 100 && structure.ID <= 299)
				{
					num = Mathf.Min(structure.ID % 100, num);
					list.Add(component4);
				}
			}
			foreach (KeyValuePair<long, RuneInfo> current3 in GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPRuneInfo.dictRune)
			{
				if (_buildControllerMap.ContainsKey((int)current3.Value.nStructureSrl))
				{
					_unitSetting.AddRune(_buildControllerMap[(int)current3.Value.nStructureSrl].transform, current3.Value.nrgSlotID[0]);
				}
			}
		}
		// Runs after every branch, including start types that spawned nothing, in which case
		// SetOutWall gets an empty list.
		SetOutWall(list);
		_unitSetting.MakeInnerWall();
	}

	/// <summary>
	/// Builds a HEROWAR layout from the starting_structure_battleTest_Lv1 table. Each row of the
	/// GROUP gives the structure ID in column 2 and grid x and y in columns 3 and 4. The ID's last
	/// digit is forced to 1, and the ID is raised to the highest level allowed by enemyLevel and
	/// race. Rows whose result is below 100, such as the 0 returned when even the base row needs a
	/// higher level, are skipped, and kept rows get consecutive keys from 0.
	/// </summary>
	private void LoadCSV(int territoryGroup, int enemyLevel, int raceType, ref Dictionary<long, int> structureID, ref Dictionary<long, Vector3> structurePosition)
	{
		int num3 = 0;
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("starting_structure_battleTest_Lv1");
		if (data == null)
		{
			Debug.Log("UnitControllerManager::LoadCSV, STARTING_STRUCTURE_BATTLE_FILENAME not exist");
			return;
		}
		Dictionary<int, List<string>> rowWithGroup = data.GetRowWithGroup("GROUP", territoryGroup);
		if (rowWithGroup.Count == 0)
		{
			Debug.Log("UnitControllerManager::LoadCSV, " + territoryGroup + " group not exist");
			return;
		}
		foreach (KeyValuePair<int, List<string>> item in rowWithGroup)
		{
			// Convert.ToInt32 throws FormatException on a non-numeric cell, which ends the whole
			// layout load.
			int id = System.Convert.ToInt32(item.Value[2]);
			// Example: 1234 / 10 * 10 + 1 = 1231, so every row starts the level walk from an ID
			// ending in 1.
			id = id / 10 * 10 + 1;
			int structureMaxID = GetStructureMaxID(id, enemyLevel, raceType);
			if (structureMaxID >= 100)
			{
				structureID.Add(num3, structureMaxID);
				structurePosition.Add(num3, ConvertGridToVector3(new Vector2(System.Convert.ToInt32(item.Value[3]), System.Convert.ToInt32(item.Value[4])), structureMaxID));
				num3++;
			}
		}
	}

	/// <summary>
	/// Converts a grid cell to a world position for a structure ID by looking up its footprint
	/// through the structure and structure_type tables, then applying the same math as the
	/// size-based overload below.
	/// </summary>
	private Vector3 ConvertGridToVector3(Vector2 grid, int id)
	{
		Vector3 vector = new Vector3(-26.5f, 0f, -26.5f);
		int num = 54;
		int num2 = 54;
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		int intValue = data.GetIntValue(id, "TYPE_ID");
		// The grid runs against the world axes: on a 54-cell side, cell 0 maps to 53 and cell 53
		// to 0 before the -26.5 shift.
		Vector3 start = new Vector3(0f - grid.x + (float)num - 1f, 0f, 0f - grid.y + (float)num2 - 1f);
		start += vector;
		float z = start.z - (float)(data2.GetIntValue(intValue, "VSIZE") - 1) * 0.5f;
		float x = start.x - (float)(data2.GetIntValue(intValue, "HSIZE") - 1) * 0.5f;
		start = new Vector3(x, 0f, z);
		return start;
	}

	/// <summary>
	/// Picks the highest level of a structure that a castle of level maxLevel allows. For race 3 or
	/// 2, the start ID is first swapped to the NPCstructure row's UNDEAD_TYPE or MONSTER_TYPE value
	/// times 100, plus 1. Castle types skip the table and return type * 100 + maxLevel. Otherwise
	/// the method returns 0 when the first row already needs more than maxLevel. If not, it walks
	/// consecutive IDs inside the same hundred until one meets maxLevel or the next row's
	/// requirement is negative.
	/// </summary>
	private int GetStructureMaxID(int startID, int maxLevel, int raceType)
	{
		int num = startID;
		int num2 = startID;
		int num3 = 0;
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("NPCstructure");
		switch (raceType)
		{
		case 3:
			startID = data2.GetIntValue(data.GetIntValue(num, "TYPE_ID"), "UNDEAD_TYPE") * 100 + 1;
			num = startID;
			num2 = startID;
			break;
		case 2:
			startID = data2.GetIntValue(data.GetIntValue(num, "TYPE_ID"), "MONSTER_TYPE") * 100 + 1;
			num = startID;
			num2 = startID;
			break;
		}
		// The structure type is the ID's hundreds, e.g. 4601 / 100 = 46, so a castle of type T at
		// maxLevel 7 returns T * 100 + 7.
		Constant.STRUCTURE_TYPE structureType = (Constant.STRUCTURE_TYPE)(startID / 100);
		if (structureType == Constant.STRUCTURE_TYPE.STT_CASTLE || structureType == Constant.STRUCTURE_TYPE.STT_MONSTER_CASTLE || structureType == Constant.STRUCTURE_TYPE.STT_UNDEAD_CASTLE)
		{
			return (int)structureType * 100 + maxLevel;
		}
		num3 = data.GetIntValue(num2, "CASTLE_LEVEL_REQUIRED");
		if (num3 > maxLevel)
		{
			return 0;
		}
		// Example with maxLevel 4 and rows 201 needing 1, 202 needing 3 and 203 needing 5: 201 and
		// 202 are below 4 and each has a next row, so the walk reaches 203, whose 5 >= 4 makes the
		// result 203. If the walk stops before any row reaches maxLevel, num still holds the start
		// ID.
		while (num2 / 100 == startID / 100)
		{
			num3 = data.GetIntValue(num2, "CASTLE_LEVEL_REQUIRED");
			// A negative CASTLE_LEVEL_REQUIRED is treated as the end of the run.
			if (num3 < 0)
			{
				break;
			}
			if (num3 >= maxLevel)
			{
				num = num2;
				break;
			}
			int intValue = data.GetIntValue(num2 + 1, "CASTLE_LEVEL_REQUIRED");
			if (intValue >= 0)
			{
				num2++;
				continue;
			}
			break;
		}
		return num;
	}

	/// <summary>
	/// Sorts the collected buildings by world z, ascending, and links each to its neighbours: index
	/// i gets i - 1 as its left wall building and i + 1 as its right one. With z values -5, 0 and
	/// 5, the first has only a right link, the middle one both links, and the last only a left
	/// link. An empty or one-item list links nothing.
	/// </summary>
	private void SetOutWall(List<BuildingController> outWalls)
	{
		outWalls.Sort(delegate(BuildingController first, BuildingController second)
		{
			Vector3 position = first.transform.position;
			return position.z.CompareTo(second.transform.position.z);
		});
		for (int i = 0; i < outWalls.Count; i++)
		{
			if (i >= 1)
			{
				outWalls[i]._nextLeftWallBuilding = outWalls[i - 1];
			}
			if (i < outWalls.Count - 1)
			{
				outWalls[i]._nextRightWallBuilding = outWalls[i + 1];
			}
		}
	}

	/// <summary>
	/// Releases a side's flag for a group: it turns on the Animator that MakeFlag switched off,
	/// crossfades to Flag_Go and destroys the flag after 3 seconds. The flag slot keeps the
	/// destroyed object, which Unity compares equal to null from then on.
	/// </summary>
	private void StartFlag(bool ally, int group)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (_controllerData[(int)userGroup]._flagList[group] != null)
		{
			_controllerData[(int)userGroup]._flagList[group].transform.FindChild("CopsFlag").GetComponent<Animator>().enabled = true;
			_controllerData[(int)userGroup]._flagList[group].GetComponent<Animation>().CrossFade("Flag_Go");
			Object.Destroy(_controllerData[(int)userGroup]._flagList[group], 3f);
		}
	}

	/// <summary>
	/// Spawns a standing flag for a group of a side at position, facing forward; units with an
	/// nDataID of 20000000 or more get no flag. The material comes from the hero's soldier TYPE, 0
	/// to 9, in a Blue or Red variant chosen by the ally flag. A hero missing from HeroManager
	/// falls back to TYPE 0, and any other TYPE keeps the prefab's own material.
	/// </summary>
	private void MakeFlag(bool ally, int group, Vector3 position, Vector3 forward, CCombatUnit unit)
	{
		if (unit.nDataID < 20000000)
		{
			CHeroManager heroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
			CHero value = null;
			int num = 0;
			if (heroManager.dictHero.TryGetValue(unit.nOriginSrl, out value))
			{
				CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
				num = data.GetIntValue(value.Soldier.ID, "TYPE");
			}
			string materialPath = "ArtAsset/Effect/CommonSourceMaterials";
			string materialName = "CopsFlag";
			string text = ally ? "Blue" : "Red";
			Material material = null;
			switch (num)
			{
			case 0:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_0_Spearman");
				break;
			case 1:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_1_Axeman");
				break;
			case 2:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_2_Swordman");
				break;
			case 3:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_3_Bowman");
				break;
			case 4:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_4_Crossbowman");
				break;
			case 5:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_5_Lancer");
				break;
			case 6:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_6_Thief");
				break;
			case 7:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_7_Giant");
				break;
			case 8:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_8_Splash");
				break;
			case 9:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_9_Point");
				break;
			}
			// Both sides instantiate the same CopsFlagBlue prefab; only the material swap tells
			// them apart.
			GameObject original = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "CopsFlagBlue");
			GameObject gameObject = Object.Instantiate(original, position, Quaternion.identity) as GameObject;
			Animator component = gameObject.transform.FindChild("CopsFlag").GetComponent<Animator>();
			component.enabled = false;
			// Starting Flag_Ready at a random time keeps several flags from waving in step; the
			// Animator stays off until StartFlag enables it.
			gameObject.GetComponent<Animation>()["Flag_Ready"].time = Random.Range(0f, gameObject.GetComponent<Animation>()["Flag_Ready"].length);
			gameObject.GetComponent<Animation>().CrossFade("Flag_Ready");
			gameObject.layer = LayerMask.NameToLayer("Flag");
			if (material != null)
			{
				SkinnedMeshRenderer componentInChildren = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
				componentInChildren.material = material;
			}
			gameObject.name = text + group;
			gameObject.transform.forward = forward;
			Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
			// Only a flag on the CUG_ALLY side gets the box collider that SelectFlag toggles,
			// while flags on both sides are stored in their own side's flag list.
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
			{
				BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
				boxCollider.center = new Vector3(0f, 5.79f, 0f);
				boxCollider.size = new Vector3(4.6f, 4.79f, 1f);
				_controllerData[(int)userGroup]._flagList[group] = gameObject;
			}
			else
			{
				_controllerData[(int)userGroup]._flagList[group] = gameObject;
			}
		}
	}

	/// <summary>
	/// Attaches a leader flag to a player hero. It works like MakeFlag but uses the CopsLeaderFlag
	/// prefab and always the Blue material set, and is parented to targetTm so it follows the unit.
	/// It always gets a box collider and is stored in slot 0's flag list. Units with an nDataID of
	/// 20000000 or more get none.
	/// </summary>
	private void SetCorpFlag(int group, Transform targetTm, Vector3 position, Vector3 forward, CCombatUnit unit)
	{
		if (unit.nDataID < 20000000)
		{
			CHeroManager heroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
			CHero value = null;
			int num = 0;
			if (heroManager.dictHero.TryGetValue(unit.nOriginSrl, out value))
			{
				CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
				num = data.GetIntValue(value.Soldier.ID, "TYPE");
			}
			string materialPath = "ArtAsset/Effect/CommonSourceMaterials";
			string materialName = "CopsFlag";
			string text = "Blue";
			Material material = null;
			switch (num)
			{
			case 0:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_0_Spearman");
				break;
			case 1:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_1_Axeman");
				break;
			case 2:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_2_Swordman");
				break;
			case 3:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_3_Bowman");
				break;
			case 4:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_4_Crossbowman");
				break;
			case 5:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_5_Lancer");
				break;
			case 6:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_6_Thief");
				break;
			case 7:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_7_Giant");
				break;
			case 8:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_8_Splash");
				break;
			case 9:
				material = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(materialPath, materialName + text + "_9_Point");
				break;
			}
			GameObject original = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "CopsLeaderFlag");
			GameObject gameObject = Object.Instantiate(original, position, Quaternion.identity) as GameObject;
			Animator component = gameObject.transform.FindChild("CopsFlag").GetComponent<Animator>();
			component.enabled = false;
			gameObject.GetComponent<Animation>()["Flag_Ready"].time = Random.Range(0f, gameObject.GetComponent<Animation>()["Flag_Ready"].length);
			gameObject.GetComponent<Animation>().CrossFade("Flag_Ready");
			gameObject.layer = LayerMask.NameToLayer("Flag");
			// Setting the parent after instantiation keeps the world position passed in, and from
			// then on the flag moves with the unit.
			gameObject.transform.parent = targetTm;
			if (material != null)
			{
				SkinnedMeshRenderer componentInChildren = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
				componentInChildren.material = material;
			}
			gameObject.name = text + group;
			gameObject.transform.forward = forward;
			BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 5.79f, 0f);
			boxCollider.size = new Vector3(4.6f, 4.79f, 1f);
			_controllerData[0]._flagList[group] = gameObject;
		}
	}

	/// <summary>
	/// Highlights the flag of groupIndex in slot 0. Every other flag is reset to scale 0.4 with its
	/// collider on, then the chosen one has its collider turned off and is tweened to scale 0.8
	/// over 0.4 s with easeInOutBack. A flag without a BoxCollider makes the enabled line throw, so
	/// this list should hold only flags built with one.
	/// </summary>
	public void SelectFlag(int groupIndex)
	{
		for (int i = 0; i < _controllerData[0]._flagList.Length; i++)
		{
			if (!(_controllerData[0]._flagList[i] == null))
			{
				_controllerData[0]._flagList[i].GetComponent<BoxCollider>().enabled = true;
				_controllerData[0]._flagList[i].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			}
		}
		if (!(_controllerData[0]._flagList[groupIndex] == null))
		{
			_controllerData[0]._flagList[groupIndex].GetComponent<BoxCollider>().enabled = false;
			iTween.ScaleTo(_controllerData[0]._flagList[groupIndex], iTween.Hash("x", 0.8f, "y", 0.8f, "z", 0.8f, "time", 0.4f, "easetype", "easeInOutBack"));
		}
	}

	/// <summary>
	/// Instantiates the wall terrain prefab named by the two-digit level at the prefab's own
	/// position; level 3 gives terrain_wall_lv03.
	/// </summary>
	private void BuildOutWall(int level)
	{
		Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "terrain_wall_lv" + level.ToString("D2")));
	}

	/// <summary>
	/// Turns a grid cell and a footprint into a world position, with y always 0. Example: cell (10,
	/// 20) with VSIZE 3 and HSIZE 2 gives x = -10 + 54 - 1 - 26.5 - (2 - 1) * 0.5 = 16.0 and z =
	/// -20 + 54 - 1 - 26.5 - (3 - 1) * 0.5 = 5.5.
	/// </summary>
	private Vector3 ConvertGridToVector3(Vector2 grid, int tileSizeV, int tileSizeH)
	{
		Vector3 start = new Vector3(0f - grid.x + 54f - 1f, 0f, 0f - grid.y + 54f - 1f);
		start += new Vector3(-26.5f, 0f, -26.5f);
		float z = start.z - (float)(tileSizeV - 1) * 0.5f;
		float x = start.x - (float)(tileSizeH - 1) * 0.5f;
		start = new Vector3(x, 0f, z);
		return start;
	}

	/// <summary>
	/// Plays the effect for a resource gain at a unit or a building. An ally srl that is not found
	/// leaves the effect at the world origin, while an enemy srl indexes _buildingController
	/// directly. RT_MAX plays both the bread and gold effects; other types play nothing.
	/// </summary>
	public void ResourceEffect(bool ally, int srl, Constant.RESOURCE_TYPE type)
	{
		Vector3 zero = Vector3.zero;
		if (ally)
		{
			UnitController controller = _controllerData[0].GetController(srl);
			if (controller != null)
			{
				zero = controller.transform.position;
			}
		}
		else
		{
			zero = _buildingController[srl].transform.position;
		}
		switch (type)
		{
		case Constant.RESOURCE_TYPE.RT_FOOD:
			_skillEffectManager.PlayEffect("Battle_Bread", zero, Vector3.zero, 3f);
			break;
		case Constant.RESOURCE_TYPE.RT_MANASTONE:
			_skillEffectManager.PlayEffect("Battle_Manastone", zero, Vector3.zero, 3f);
			break;
		case Constant.RESOURCE_TYPE.RT_GOLD:
			_skillEffectManager.PlayEffect("Battle_Gold", zero, Vector3.zero, 3f);
			break;
		case Constant.RESOURCE_TYPE.RT_MAX:
			_skillEffectManager.PlayEffect("Battle_Bread", zero, Vector3.zero, 3f);
			_skillEffectManager.PlayEffect("Battle_Gold", zero, Vector3.zero, 3f);
			break;
		}
	}

	/// <summary>
	/// Sets up the enemy side for adventure melee with five empty group slots and no units placed.
	/// Every non-empty enemy group goes to the pool, to appear only through SetUnitRespawn, and
	/// each unit's stat 0 is added to enemyTotalEnergy.
	/// </summary>
	private void EnemyUnitInitAdventureMelee(Dictionary<int, CCombatUnit>[,] dictUnitByGroup, ref float enemyTotalEnergy)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < 10; i++)
		{
			Dictionary<int, CCombatUnit> dictionary = dictUnitByGroup[1, i];
			if (dictionary != null && dictionary.Count > 0)
			{
				num++;
				num2 += dictionary.Count;
			}
		}
		_controllerData[1] = new UnitControllerData();
		_controllerData[1]._controllerList = new List<UnitController>[5];
		_controllerData[1]._heroList = new UnitController[5];
		_controllerData[1]._flagList = new GameObject[5];
		for (int j = 0; j < _controllerData[1]._controllerList.Length; j++)
		{
			_controllerData[1]._controllerList[j] = new List<UnitController>();
		}
		for (int k = 0; k < 10; k++)
		{
			Dictionary<int, CCombatUnit> dictionary2 = dictUnitByGroup[1, k];
			if (dictionary2 == null || dictionary2.Count <= 0)
			{
				continue;
			}
			foreach (KeyValuePair<int, CCombatUnit> item in dictionary2)
			{
				enemyTotalEnergy += item.Value.nrgStat[0];
			}
			UnitPool unitPool = new UnitPool();
			unitPool.items = dictionary2;
			_poolList[1].Add(unitPool);
		}
	}

	/// <summary>
	/// Registers the enemy side for a siege that does not start from a PVP map. Only structures
	/// whose structure_type INCLUDE_WINPOINT is T count toward enemyTotalEnergy, but every
	/// non-empty group is still placed. The new UnitControllerData gets no group lists or hero
	/// slots, so entries here are expected to go through the structure branch of UnitPlacement.
	/// </summary>
	private void EnemyStructureSetting(Dictionary<int, CCombatUnit>[,] dictUnitByGroup, ref float enemyTotalEnergy)
	{
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		_controllerData[1] = new UnitControllerData();
		for (int i = 0; i < 10; i++)
		{
			Dictionary<int, CCombatUnit> dictionary = dictUnitByGroup[1, i];
			if (dictionary != null && dictionary.Count > 0)
			{
				foreach (KeyValuePair<int, CCombatUnit> item in dictionary)
				{
					int intValue = data2.GetIntValue(item.Value.nDataID, "TYPE_ID");
					string stringValue = data.GetStringValue(intValue, "INCLUDE_WINPOINT");
					if (stringValue.Equals("T"))
					{
						enemyTotalEnergy += item.Value.nrgStat[0];
					}
				}
				UnitPlacement(dictionary, i);
			}
		}
	}

	/// <summary>
	/// Works like EnemyStructureSetting, but first binds each structure unit to the building
	/// InitStructure spawned: the array is sized by the map's count and filled at nUnitSrl from the
	/// map entry at nOriginSrl, which is where UnitPlacement looks. An unknown origin srl throws
	/// KeyNotFoundException, and an nUnitSrl at or past the count throws IndexOutOfRangeException.
	/// The map is cleared and dropped afterwards.
	/// </summary>
	private void EnemyPvpStructureSetting(Dictionary<int, CCombatUnit>[,] dictUnitByGroup, ref float enemyTotalEnergy)
	{
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		_controllerData[1] = new UnitControllerData();
		_buildingController = new BuildingController[_buildControllerMap.Count];
		for (int i = 0; i < 10; i++)
		{
			Dictionary<int, CCombatUnit> dictionary = dictUnitByGroup[1, i];
			if (dictionary == null || dictionary.Count <= 0)
			{
				continue;
			}
			foreach (KeyValuePair<int, CCombatUnit> item in dictionary)
			{
				int intValue = data2.GetIntValue(item.Value.nDataID, "TYPE_ID");
				string stringValue = data.GetStringValue(intValue, "INCLUDE_WINPOINT");
				if (stringValue.Equals("T"))
				{
					enemyTotalEnergy += item.Value.nrgStat[0];
				}
				_buildingController[item.Value.nUnitSrl] = _buildControllerMap[(int)item.Value.nOriginSrl];
			}
			UnitPlacement(dictionary, i);
		}
		_buildControllerMap.Clear();
		_buildControllerMap = null;
	}

	/// <summary>
	/// Sets up the enemy side in the remaining battle types. The source group flips to CUG_ALLY
	/// when this client controls the non-attacking PVP side or is defending, the mirror of
	/// PlayerUnitInit. Non-structure groups are counted to size at most five slots. Groups whose
	/// key-0 unit has nGroup under 5 are placed now and later ones are pooled for respawn; all
	/// units add stat 0 to enemyTotalEnergy.
	/// </summary>
	private void EnemyUnitInit(Dictionary<int, CCombatUnit>[,] dictUnitByGroup, ref float enemyTotalEnergy, ref int enemyTotalCount)
	{
		Constant.COMBAT_UNIT_GROUP unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
		if (GSingleton<UserManager>.UniqueInstance.bIsPVPControl && !GSingleton<UserManager>.UniqueInstance.IsAttacker())
		{
			unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		}
		if (GSingleton<UserManager>.UniqueInstance.bIsDefending)
		{
			unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		}
		int num = 0;
		for (int i = 0; i < 10; i++)
		{
			Dictionary<int, CCombatUnit> dictionary = dictUnitByGroup[(int)unitGroup, i];
			if (dictionary != null && dictionary.Count > 0 && dictionary[0].bIsStructure != 1)
			{
				num++;
				enemyTotalCount += dictionary.Count;
			}
		}
		_controllerData[1] = new UnitControllerData();
		// Example: seven counted groups give five slots, and three give three.
		_controllerData[1]._controllerList = new List<UnitController>[(num > 5) ? 5 : num];
		_controllerData[1]._heroList = new UnitController[(num > 5) ? 5 : num];
		_controllerData[1]._flagList = new GameObject[_controllerData[1]._heroList.Length];
		for (int j = 0; j < _controllerData[1]._controllerList.Length; j++)
		{
			_controllerData[1]._controllerList[j] = new List<UnitController>();
		}
		for (int k = 0; k < 10; k++)
		{
			Dictionary<int, CCombatUnit> dictionary2 = dictUnitByGroup[(int)unitGroup, k];
			if (dictionary2 != null && dictionary2.Count > 0)
			{
				// Structure groups are left out of the count above but are still placed here when
				// their nGroup is under 5.
				if (dictionary2[0].nGroup < 5)
				{
					foreach (KeyValuePair<int, CCombatUnit> item in dictionary2)
					{
						enemyTotalEnergy += item.Value.nrgStat[0];
					}
					UnitPlacement(dictionary2, k);
					continue;
				}
				foreach (KeyValuePair<int, CCombatUnit> item2 in dictionary2)
				{
					enemyTotalEnergy += item2.Value.nrgStat[0];
				}
				UnitPool unitPool = new UnitPool();
				unitPool.items = dictionary2;
				_poolList[1].Add(unitPool);
			}
		}
	}

	/// <summary>
	/// Sets up the player's side. The source group is CUG_ALLY, or CUG_ENEMY when this client
	/// controls the non-attacking PVP side or defends in a match battle. Every non-null group
	/// counts toward portraits and slots, even an empty one. Empty groups and those with nGroup
	/// under 5 are placed at once; the rest are pooled with a portrait number. Each group's hero,
	/// if any, is sent to its portrait.
	/// </summary>
	private void PlayerUnitInit(Dictionary<int, CCombatUnit>[,] dictUnitByGroup, ref float playerTotalEnergy, ref int playerTotalCount)
	{
		Constant.COMBAT_UNIT_GROUP unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		if (GSingleton<UserManager>.UniqueInstance.bIsPVPControl && !GSingleton<UserManager>.UniqueInstance.IsAttacker())
		{
			unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
		}
		if (GSingleton<UserManager>.UniqueInstance.bIsDefending)
		{
			if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH)
			{
				unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
			}
			else
			{
				unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
			}
		}
		int num = 0;
		for (int i = 0; i < 10; i++)
		{
			Dictionary<int, CCombatUnit> dictionary = dictUnitByGroup[(int)unitGroup, i];
			if (dictionary != null)
			{
				num++;
				playerTotalCount += dictionary.Count;
			}
		}
		// Example: seven groups make 5 active portraits and 2 reserve ones.
		_battleStageManager._battleUI.MakePortrait(Mathf.Min(num, 5), Mathf.Max(num - 5, 0));
		_controllerData[0] = new UnitControllerData();
		_controllerData[0]._controllerList = new List<UnitController>[(num > 5) ? 5 : num];
		_controllerData[0]._heroList = new UnitController[(num > 5) ? 5 : num];
		_controllerData[0]._flagList = new GameObject[_controllerData[0]._heroList.Length];
		for (int j = 0; j < _controllerData[0]._controllerList.Length; j++)
		{
			_controllerData[0]._controllerList[j] = new List<UnitController>();
		}
		for (int k = 0; k < 10; k++)
		{
			Dictionary<int, CCombatUnit> dictionary2 = dictUnitByGroup[(int)unitGroup, k];
			if (dictionary2 == null)
			{
				continue;
			}
			CCombatUnit heroUnit = null;
			if (dictionary2.Count == 0 || dictionary2[0].nGroup < 5)
			{
				foreach (KeyValuePair<int, CCombatUnit> item in dictionary2)
				{
					playerTotalEnergy += item.Value.nrgStat[0];
					if (item.Value.bHero == 1)
					{
						heroUnit = item.Value;
					}
				}
				UnitPlacement(dictionary2, k);
			}
			else
			{
				foreach (KeyValuePair<int, CCombatUnit> item2 in dictionary2)
				{
					playerTotalEnergy += item2.Value.nrgStat[0];
					if (item2.Value.bHero == 1)
					{
						heroUnit = item2.Value;
					}
				}
				UnitPool unitPool = new UnitPool();
				unitPool.items = dictionary2;
				// Pooled groups start at index 5, so k - 5 numbers them from 0: group 6 gets
				// portrait 1.
				unitPool.portraitNumber = k - 5;
				_poolList[0].Add(unitPool);
			}
			// heroUnit stays null when no unit in the group has bHero 1, and k may be 5 or more
			// here for pooled groups.
			_battleStageManager._battleUI.SetPortraitUI(k, heroUnit);
		}
	}

	/// <summary>
	/// Spawns a summoned item unit from a combat unit; a null object from UnitSetting ends the
	/// call. The unit gets _group -1, which RemoveUnit treats as outside every group, and is
	/// registered only in the side's srl map. Its stat 0 goes to that side's bar as a negative
	/// amount. Items of ITEM_TYPE 82 join the PlayerUnit layer with a box collider.
	/// </summary>
	public void MakeItemUnit(CCombatUnit unit)
	{
		GameObject gameObject = _unitSetting.MakeItemUnit(unit);
		if (!(gameObject != null))
		{
			return;
		}
		UnitController component = gameObject.GetComponent<UnitController>();
		component._unitControllerManager = this;
		component.attribute._group = -1;
		// Attack effects, sounds and missiles named by the unit are registered with the skill
		// effect manager before the unit can use them; empty names are skipped.
		if (component.attribute._normalAttackStartEffect != string.Empty)
		{
			_skillEffectManager.SkillAdd(component.attribute._normalAttackStartEffect, component.attribute._normalAttackStartSound);
		}
		if (component.attribute._normalAttackTargetEffect != string.Empty)
		{
			_skillEffectManager.SkillAdd(component.attribute._normalAttackTargetEffect, component.attribute._normalAttackTargetSound);
		}
		if (component.attribute._normalAttackPrefabs != string.Empty)
		{
			_skillEffectManager.SkillMissileAdd(component.attribute._normalAttackPrefabs, string.Empty, component.attribute._normalAttackTargetEffect);
		}
		gameObject.transform.position = unit.vecPos;
		SetUnitForward(unit.bAlly, gameObject, unit.eSiegeDirection);
		component.attribute._startForward = gameObject.transform.forward;
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(unit.bAlly);
		_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, 0f - unit.nrgStat[0]);
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
		int intValue = data.GetIntValue(unit.nDataID, "ITEM_TYPE");
		if (intValue == 82)
		{
			component.gameObject.layer = LayerMask.NameToLayer("PlayerUnit");
			component.gameObject.AddComponent<BoxCollider>();
		}
		Collider component2 = component.GetComponent<Collider>();
		if (component2 != null)
		{
			(component2 as BoxCollider).center = new Vector3(0f, 0.5f, 0f);
		}
		// Add throws ArgumentException if the srl is already in the side's map.
		_controllerData[(int)userGroup]._controllers.Add(unit.nUnitSrl, component);
		_skillEffectManager.PlayEffect("Summon", gameObject.transform.position, component.attribute._unitSize, 2f);
	}

	/// <summary>
	/// Creates or binds the objects for one group and files them under localGroup. Structure
	/// entries reuse the building at _buildingController[nUnitSrl] and apply the unit data. They
	/// also register attack effects unless _attackType is -1, with no missile for attack paths 0
	/// and 5. Other entries spawn a unit facing its side's direction and join the side's srl map
	/// and group list. A bHero unit also fills the hero slot and, on the player side, gets a leader
	/// flag.
	/// </summary>
	private void UnitPlacement(Dictionary<int, CCombatUnit> items, int localGroup)
	{
		foreach (KeyValuePair<int, CCombatUnit> item in items)
		{
			if (item.Value.bIsStructure == 1)
			{
				_unitSetting.SetBuilding(_buildingController[item.Value.nUnitSrl].gameObject, item.Value);
				if (_buildingController[item.Value.nUnitSrl].attribute._attackType == -1)
				{
					continue;
				}
				_skillEffectManager.SkillAdd(_buildingController[item.Value.nUnitSrl].attribute._normalAttackStartEffect, _buildingController[item.Value.nUnitSrl].attribute._normalAttackStartSound);
				_skillEffectManager.SkillAdd(_buildingController[item.Value.nUnitSrl].attribute._normalAttackTargetEffect, _buildingController[item.Value.nUnitSrl].attribute._normalAttackTargetSound);
				if (_buildingController[item.Value.nUnitSrl].attribute._attackPath != 0 && _buildingController[item.Value.nUnitSrl].attribute._attackPath != 5)
				{
					_skillEffectManager.SkillMissileAdd(_buildingController[item.Value.nUnitSrl].attribute._normalAttackPrefabs, string.Empty, _buildingController[item.Value.nUnitSrl].attribute._normalAttackTargetEffect);
				}
				continue;
			}
			GameObject gameObject = _unitSetting.MakeUnit(item.Value);
			UnitController component = gameObject.GetComponent<UnitController>();
			component._unitControllerManager = this;
			component.attribute._group = localGroup;
			if (component.attribute._normalAttackStartEffect != string.Empty)
			{
				_skillEffectManager.SkillAdd(component.attribute._normalAttackStartEffect, component.attribute._normalAttackStartSound);
			}
			if (component.attribute._normalAttackTargetEffect != string.Empty)
			{
				_skillEffectManager.SkillAdd(component.attribute._normalAttackTargetEffect, component.attribute._normalAttackTargetSound);
			}
			if (component.attribute._normalAttackPrefabs != string.Empty)
			{
				_skillEffectManager.SkillMissileAdd(component.attribute._normalAttackPrefabs, string.Empty, component.attribute._normalAttackTargetEffect);
			}
			gameObject.transform.position = item.Value.vecPos;
			SetUnitForward(item.Value.bAlly, gameObject, item.Value.eSiegeDirection);
			component.attribute._startForward = gameObject.transform.forward;
			Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(item.Value.bAlly);
			// Every player unit gets the PlayerUnit layer and a box collider raised 0.5 on y; on
			// the enemy side only heroes get a collider.
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
			{
				component.gameObject.layer = LayerMask.NameToLayer("PlayerUnit");
				component.gameObject.AddComponent<BoxCollider>();
				(component.GetComponent<Collider>() as BoxCollider).center = new Vector3(0f, 0.5f, 0f);
				_controllerData[(int)userGroup]._controllers.Add(item.Value.nUnitSrl, component);
				_controllerData[(int)userGroup]._controllerList[localGroup].Add(component);
				if (item.Value.bHero == 1)
				{
					_controllerData[(int)userGroup]._heroList[localGroup] = component;
					// The flag sits 0.6 above the head bone when the Biped head path exists, and
					// otherwise one unit behind the unit's root.
					Transform transform = component.transform.FindChild("Biped/Pelvis/Spine/Spine1/Neck/Head");
					if (transform == null)
					{
						SetCorpFlag(localGroup, component.transform, component.transform.position - component.transform.forward, component.transform.forward, item.Value);
					}
					else
					{
						SetCorpFlag(localGroup, component.transform, transform.position + new Vector3(0f, 0.6f, 0f), component.transform.forward, item.Value);
					}
				}
				// Marks the group as not yet moved; the enemy branch makes the same call, which
				// SetUnitMoveStart ignores because that side is not CUG_ALLY.
				SetUnitMoveStart(true, localGroup, false);
			}
			else
			{
				component.gameObject.layer = LayerMask.NameToLayer("EnemyUnit");
				if (item.Value.bHero == 1)
				{
					component.gameObject.AddComponent<BoxCollider>();
					(component.GetComponent<Collider>() as BoxCollider).center = new Vector3(0f, 0.5f, 0f);
				}
				_controllerData[(int)userGroup]._controllers.Add(item.Value.nUnitSrl, component);
				_controllerData[(int)userGroup]._controllerList[localGroup].Add(component);
				if (item.Value.bHero == 1)
				{
					_controllerData[(int)userGroup]._heroList[localGroup] = component;
				}
				SetUnitMoveStart(false, localGroup, false);
			}
			_skillEffectManager.PlayEffect("Summon", gameObject.transform.position, component.attribute._unitSize, 2f);
		}
	}

	/// <summary>
	/// Faces a unit by battle type. Match battles face -z, and sieges follow SIEGE_DIRECTION: 1
	/// faces -z, 3 faces +x, 7 faces -x, 9 faces +z and any other faces +x. The adventure types
	/// face +z, and other battle types keep the prefab's facing. Any ally value other than 1 then
	/// reverses the direction, so an enemy in a match ends up facing +z.
	/// </summary>
	private void SetUnitForward(int ally, GameObject unit, Constant.SIEGE_DIRECTION eSiegeDirection)
	{
		switch (GSingleton<UserManager>.UniqueInstance.BattleType)
		{
		case Constant.BATTLE_TYPE.BT_MATCH:
			unit.transform.forward = new Vector3(0f, 0f, -1f);
			break;
		case Constant.BATTLE_TYPE.BT_SIEGE:
			switch (eSiegeDirection)
			{
			case Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_1:
				unit.transform.forward = new Vector3(0f, 0f, -1f);
				break;
			case Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_3:
				unit.transform.forward = new Vector3(1f, 0f, 0f);
				break;
			case Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_7:
				unit.transform.forward = new Vector3(-1f, 0f, 0f);
				break;
			case Constant.SIEGE_DIRECTION.SIEGE_DIRECTION_9:
				unit.transform.forward = new Vector3(0f, 0f, 1f);
				break;
			default:
				unit.transform.forward = new Vector3(1f, 0f, 0f);
				break;
			}
			break;
		case Constant.BATTLE_TYPE.BT_ADVENTURE_COLLECTING:
			unit.transform.forward = new Vector3(0f, 0f, 1f);
			break;
		case Constant.BATTLE_TYPE.BT_ADVENTURE_MELEE:
			unit.transform.forward = new Vector3(0f, 0f, 1f);
			break;
		case Constant.BATTLE_TYPE.BT_ADVENTURE_SURVIVAL:
			unit.transform.forward = new Vector3(0f, 0f, 1f);
			break;
		case Constant.BATTLE_TYPE.BT_ADVENTURE_ESCAPE:
			unit.transform.forward = new Vector3(0f, 0f, 1f);
			break;
		case Constant.BATTLE_TYPE.BT_ADVENTURE_RAIDBOSS:
			unit.transform.forward = new Vector3(0f, 0f, 1f);
			break;
		}
		if (ally != 1)
		{
			unit.transform.forward *= -1f;
		}
	}

	/// <summary>
	/// Unlike most methods here, it does not ask UserManager for the side; isPlayer picks CUG_ALLY
	/// or CUG_ENEMY directly, and a group outside the list range throws.
	/// </summary>
	public List<UnitController> FindTeamGroup(bool isPlayer, int group)
	{
		Constant.COMBAT_UNIT_GROUP unitGroup = isPlayer ? Constant.COMBAT_UNIT_GROUP.CUG_ALLY : Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
		return _controllerData[(int)unitGroup]._controllerList[group];
	}

	/// <summary>
	/// Reads slot 0's srl map and returns null for an unknown srl.
	/// </summary>
	public UnitController FindControllerBySrl(bool isPlayer, int nSrl)
	{
		UnitController value;
		if (_controllerData[0]._controllers.TryGetValue(nSrl, out value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Counts the player's soldiers in a group. The group list includes the hero, so one is
	/// subtracted when the hero slot is filled: a list of 6 with a hero gives 5, without one 6. A
	/// group outside the hero-slot range logs the group and slot count and returns 0, and any
	/// exception is logged and also yields 0.
	/// </summary>
	public int GetPlayerSoldierCount(int group)
	{
		Constant.COMBAT_UNIT_GROUP unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		try
		{
			if (group >= 0 && group < _controllerData[(int)unitGroup]._heroList.Length)
			{
				if (_controllerData[(int)unitGroup]._heroList[group] == null)
				{
					return _controllerData[(int)unitGroup]._controllerList[group].Count;
				}
				return _controllerData[(int)unitGroup]._controllerList[group].Count - 1;
			}
			Debug.LogWarning(string.Concat(group, "_", _controllerData[(int)unitGroup]._heroList.Length));
			return 0;
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning(string.Concat(ex, "_", group, "_", _controllerData[(int)unitGroup]._heroList.Length, "_", _controllerData[(int)unitGroup]._controllerList.Length));
			return 0;
		}
	}

	/// <summary>
	/// Forwards a run command to the side's controller; an unknown unit ID is ignored, as in the
	/// other per-unit event handlers below.
	/// </summary>
	public void SetUnitRun(int unitID, bool ally, Vector3 curPosition, Vector3 nexPosition)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.SetRun(curPosition, nexPosition);
		}
	}

	public void SetStopMove(int unitID, bool ally, Vector3 position)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.SetStopMove(position);
			// When the stopped unit's ID matches the selected player group, the dash line and
			// click effects are stopped as well.
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY && unitID == _battleStageManager._selectPlayerGroup)
			{
				_skillEffectManager.StopEffect("DashLineEffect");
				_skillEffectManager.StopEffect("ClickEffect");
			}
		}
	}

	/// <summary>
	/// Same flow as SetStopMove, but the controller is knocked back to position.
	/// </summary>
	public void SetKnockback(int unitID, bool ally, Vector3 position)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.SetKnockback(position);
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY && unitID == _battleStageManager._selectPlayerGroup)
			{
				_skillEffectManager.StopEffect("DashLineEffect");
				_skillEffectManager.StopEffect("ClickEffect");
			}
		}
	}

	/// <summary>
	/// In sieges, enemy IDs refer to buildings, so a cancel for them goes to _buildingController
	/// and plays Dispell at scale 2, while units play it at scale 1. A null building slot is
	/// skipped, but an ID beyond the array throws.
	/// </summary>
	public void SetUseSkillStartCancel(bool ally, int unitID)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
		{
			if (_buildingController[unitID] != null)
			{
				_buildingController[unitID].SetSkillCancel();
				_skillEffectManager.PlayEffect("Dispell", _buildingController[unitID].transform.position, 2f, 2f);
			}
			return;
		}
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.SetSkillCancel();
			_skillEffectManager.PlayEffect("Dispell", controller.transform.position, 1f, 2f);
		}
	}

	/// <summary>
	/// Same siege split as the cancel: enemy buildings start the cast in siege battles, and units
	/// do everywhere else.
	/// </summary>
	public void SetUseSkillStart(int unitID, bool ally, long nCastingMilliSec, long nCoolMilliSec, Vector3 position)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
		{
			if (_buildingController[unitID] != null)
			{
				_buildingController[unitID].SetSkillStart(unitID, nCastingMilliSec, nCoolMilliSec, position);
			}
			return;
		}
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.SetSkillStart(unitID, nCastingMilliSec, nCoolMilliSec, position);
		}
	}

	/// <summary>
	/// Plays an item skill from _itemSkill[slot] at position. A missile is sent from the origin to
	/// one unit above position; moveMethod 3 also passes _id % 100 + 3, so skill 3402 gives 5.
	/// Without a missile, a zone effect plays for 3 s. When _cameraEffect has bit 2 set and
	/// moveMethod is 0 or 5, StartAlpha(2) runs.
	/// </summary>
	public void SetUseSkill(int nID, int slot, Vector3 position)
	{
		SkillInfo skillInfo = _itemSkill[slot];
		if (skillInfo._missile != string.Empty)
		{
			if (skillInfo._moveMethod == 3)
			{
				_skillEffectManager.PlayEffect(Vector3.zero, position + Vector3.up, skillInfo._missile, skillInfo._moveMethod, skillInfo._id % 100 + 3, skillInfo._moveSpeed, Vector3.zero, skillInfo._cameraEffect, Constant.UNIT_COMBAT_MESSAGE.UCM_ATTACK);
			}
			else
			{
				_skillEffectManager.PlayEffect(Vector3.zero, position + Vector3.up, skillInfo._missile, skillInfo._moveMethod, skillInfo._moveSpeed, Vector3.zero, skillInfo._cameraEffect, Constant.UNIT_COMBAT_MESSAGE.UCM_ATTACK);
			}
		}
		else if (skillInfo._zoneEffect != string.Empty)
		{
			_skillEffectManager.PlayEffect(skillInfo._zoneEffect, position, Vector3.zero, 3f);
		}
		if ((skillInfo._cameraEffect & 2) == 2 && (skillInfo._moveMethod == 0 || skillInfo._moveMethod == 5))
		{
			StartAlpha(2);
		}
	}

	/// <summary>
	/// In siege battles an enemy ID may be a unit or a building, so the unit map is tried first and
	/// then the building array with a bounds check; other cases reach units only.
	/// </summary>
	public void SetUseSkill(int unitID, int nSkillID, bool ally, long nCoolMilliSec, Vector3 position, Constant.UNIT_COMBAT_MESSAGE attackMessage)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
		{
			UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
			if (controller != null)
			{
				controller.SetSkill(unitID, nSkillID, nCoolMilliSec, position, attackMessage);
			}
			else if (_buildingController.Length > unitID && _buildingController[unitID] != null)
			{
				_buildingController[unitID].SetSkill(unitID, nCoolMilliSec, position, attackMessage);
			}
			return;
		}
		UnitController controller2 = _controllerData[(int)userGroup].GetController(unitID);
		if (controller2 != null)
		{
			controller2.SetSkill(unitID, nSkillID, nCoolMilliSec, position, attackMessage);
		}
	}

	public void SetUseSkillFail(int unitID, bool ally)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
		{
			if (_buildingController[unitID] != null)
			{
			}
			return;
		}
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.SetSkillFail(unitID);
		}
	}

	/// <summary>
	/// Adds cooldown to one skill of a unit; buildings are not looked up here.
	/// </summary>
	public void AddSkillCooltime(int unitID, bool ally, int nSkillID, long nCoolMilliSec)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			controller.AddSkillCooltime(unitID, nSkillID, nCoolMilliSec);
		}
	}

	/// <summary>
	/// Brings a pooled group into play for a side. The first of five hero slots with no hero
	/// becomes its local group; num stays -1 when all five are taken. The first pool entry whose
	/// key-0 unit has nGroup equal to addGroup is placed there and removed from the pool. For the
	/// player side, the camera also focuses on the new hero for 3 s and the portrait is swapped. No
	/// match in the pool changes nothing.
	/// </summary>
	public void SetUnitRespawn(bool ally, int addGroup)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		int num = -1;
		for (int i = 0; i < 5; i++)
		{
			if (_controllerData[(int)userGroup]._heroList[i] == null)
			{
				num = i;
				break;
			}
		}
		for (int j = 0; j < _poolList[(int)userGroup].Count; j++)
		{
			if (_poolList[(int)userGroup][j].items[0].nGroup == addGroup)
			{
				UnitPlacement(_poolList[(int)userGroup][j].items, num);
				if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
				{
					battleStageManager._battleUI.OnSkillCamera(_controllerData[(int)userGroup]._heroList[num].transform, 3f);
					_battleStageManager._battleUI.RespawnPortraitChange(num, _poolList[(int)userGroup][j].portraitNumber);
				}
				_poolList[(int)userGroup].Remove(_poolList[(int)userGroup][j]);
				break;
			}
		}
	}

	/// <summary>
	/// Swaps a player group for a pooled one. The first ally controller whose _netGroup equals
	/// fallbackgroup falls back, and its local group is remembered. A hero also has its hero slot
	/// and flag cleared; otherwise the soldier count drops. Its hp goes to the bar, and its map
	/// entry is set to null. The group list is then emptied, and the pooled group with nGroup
	/// addgroup is placed into the same local group, its flag selected and the portrait put into
	/// waiting.
	/// </summary>
	public void SetUnitChangeStart(int fallbackgroup, int addgroup)
	{
		Constant.COMBAT_UNIT_GROUP unitGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		int group = -1;
		foreach (KeyValuePair<int, UnitController> controller in _controllerData[(int)unitGroup]._controllers)
		{
			if (controller.Value != null && controller.Value.attribute._netGroup == fallbackgroup)
			{
				group = _controllerData[(int)unitGroup]._controllers[controller.Value.attribute._srl].attribute._group;
				_controllerData[(int)unitGroup]._controllers[controller.Value.attribute._srl].SetFallBack();
				if (_controllerData[(int)unitGroup]._controllers[controller.Value.attribute._srl].attribute._isHero)
				{
					_controllerData[(int)unitGroup]._heroList[group] = null;
					if (_controllerData[(int)unitGroup]._flagList[group] != null)
					{
						Object.Destroy(_controllerData[(int)unitGroup]._flagList[group]);
					}
				}
				else
				{
					_battleStageManager._battleUI.SetSoldierMinuseCount(group);
				}
				_battleStageManager.SetCountHPProgressBar(true, _controllerData[(int)unitGroup]._controllers[controller.Value.attribute._srl].attribute._hp);
				// The entry is set to null rather than removed, and the loop breaks straight
				// after, because the map is being enumerated and may not be iterated again once
				// changed.
				_controllerData[(int)unitGroup]._controllers[controller.Value.attribute._srl] = null;
				break;
			}
		}
		// If no controller matched, group is still -1 here and this indexing throws.
		_controllerData[(int)unitGroup]._controllerList[group].Clear();
		for (int i = 0; i < _poolList[(int)unitGroup].Count; i++)
		{
			if (_poolList[(int)unitGroup][i].items[0].nGroup == addgroup)
			{
				UnitPlacement(_poolList[(int)unitGroup][i].items, group);
				// The camera targets the hero placed into the group, so the pooled group must
				// contain a unit with bHero 1.
				battleStageManager._battleUI.OnSkillCamera(_controllerData[(int)unitGroup]._heroList[group].transform, 3f);
				_poolList[(int)unitGroup].Remove(_poolList[(int)unitGroup][i]);
				break;
			}
		}
		SelectFlag(group);
		_battleStageManager._battleUI.WaitPortraitChange(group);
	}

	/// <summary>
	/// Translates the local group to its hero's _netGroup before sending, so fallbackgroup must
	/// index a slot that holds a hero.
	/// </summary>
	public void SetUnitChange(int fallbackgroup, int addgroup)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		_battleStageManager.SendUnitChange(_controllerData[(int)userGroup]._heroList[fallbackgroup].attribute._netGroup, addgroup);
	}

	/// <summary>
	/// Plays the victory state on every remaining controller of one side, ally when IsWin and enemy
	/// otherwise. Entries set to null by SetUnitChangeStart are skipped, and a side not set up yet
	/// is ignored.
	/// </summary>
	public void SetVictory(bool IsWin)
	{
		Constant.COMBAT_UNIT_GROUP unitGroup = IsWin ? Constant.COMBAT_UNIT_GROUP.CUG_ALLY : Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
		if (_controllerData[(int)unitGroup] == null)
		{
			return;
		}
		foreach (KeyValuePair<int, UnitController> controller in _controllerData[(int)unitGroup]._controllers)
		{
			if (controller.Value != null)
			{
				controller.Value.SetVictory();
			}
		}
	}

	/// <summary>
	/// Siege attack routing, with the side fixed to CUG_ALLY rather than taken from UserManager. An
	/// ally target is an ally unit, and any other target is a building. The attacker is an ally
	/// unit, or a building when ally is false. A hit on an ally hero refreshes its HP on the stage
	/// UI.
	/// </summary>
	public void SetUnitAttackToStructure(int unitID, bool ally, Vector3 attackPosition, int eAttackType, int targetID, bool targetAlly, Vector3 damagePosition, Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		BaseController baseController = null;
		if (targetAlly)
		{
			baseController = _controllerData[(int)userGroup].GetController(targetID);
		}
		else
		{
			baseController = _buildingController[targetID];
		}
		if (ally)
		{
			UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
			if (controller != null)
			{
				controller.SetAttack(attackPosition, damagePosition, eAttackType, baseController, targetID, attackType);
			}
		}
		else if (_buildingController[unitID] != null)
		{
			_buildingController[unitID].SetAttack(attackPosition, damagePosition, eAttackType, baseController, targetID, attackType);
		}
		if (targetAlly && baseController != null && baseController.attribute._isHero)
		{
			_battleStageManager.SetHeroHP(baseController.attribute._group, baseController.attribute._hp, baseController.attribute._maxHp);
		}
	}

	/// <summary>
	/// Heals a unit, or in siege battles a building on the enemy side, then passes -heal to that
	/// side's bar. It refreshes the hero HP display when the healed ally unit is a hero.
	/// </summary>
	private void SetHealToAll(int unitID, bool ally, float heal, float hp, int skillID)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (GSingleton<UserManager>.UniqueInstance.BattleType != Constant.BATTLE_TYPE.BT_SIEGE || userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
		{
			UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
			if (controller != null)
			{
				controller.SetHeal(heal, hp, skillID);
			}
		}
		else if (_buildingController[unitID] != null)
		{
			_buildingController[unitID].SetHeal(heal, hp, skillID);
		}
		if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
		{
			// Heal is passed with the opposite sign to damage amounts.
			_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, 0f - heal);
		}
		else
		{
			_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, 0f - heal);
		}
		if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
		{
			UnitController controller2 = _controllerData[(int)userGroup].GetController(unitID);
			if (controller2 != null && controller2.attribute._isHero)
			{
				_battleStageManager.SetHeroHP(controller2.attribute._group, controller2.attribute._hp, controller2.attribute._maxHp);
			}
		}
	}

	/// <summary>
	/// Siege damage handler, where hp is the new hit points, so the damage is current hp minus hp:
	/// 120 down to 90 gives 30. An ally victim is a unit, attacked by an enemy unit or else by the
	/// building at nAttackerSrl. An enemy victim is a building attacked by a player unit. Zero
	/// damage skips the controller call but still reaches the bar, and buildings move the bar only
	/// when _uiHpInclude is set.
	/// </summary>
	private void SetUnitDamageToStructure(int unitID, bool ally, float hp, Vector3 position, bool damageMotion, int attackType, int skillID, int nAttackerSrl)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		Constant.COMBAT_UNIT_GROUP userGroup2 = (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY) ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		if (ally)
		{
			float num = 0f;
			UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
			if (controller != null)
			{
				_unitHpBar.AddHPBar(controller);
				num = controller.attribute._hp - hp;
				if (num != 0f)
				{
					UnitController controller2 = _controllerData[(int)userGroup2].GetController(nAttackerSrl);
					if (controller2 != null)
					{
						controller.SetDamage(controller2, num, hp, position, damageMotion, attackType, skillID);
					}
					else
					{
						controller.SetDamage(_buildingController[nAttackerSrl], num, hp, position, damageMotion, attackType, skillID);
					}
				}
			}
			// The defending view flips which side of the bar receives the amount; the same rule is
			// used by every bar update below.
			if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
			{
				_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, num);
			}
			else
			{
				_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, num);
			}
		}
		else
		{
			float num2 = 0f;
			if (_buildingController[unitID] != null)
			{
				_unitHpBar.AddHPBar(_buildingController[unitID]);
				num2 = _buildingController[unitID].attribute._hp - hp;
				if (num2 != 0f)
				{
					// The attacker is looked up in slot 0 only and may be null; it is passed on as
					// it is.
					UnitController controller3 = _controllerData[0].GetController(nAttackerSrl);
					_buildingController[unitID].SetDamage(controller3, num2, hp, position, damageMotion, attackType, skillID);
				}
				if (_buildingController[unitID].attribute._uiHpInclude)
				{
					if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
					{
						_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, num2);
					}
					else
					{
						_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, num2);
					}
				}
			}
		}
		if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
		{
			UnitController controller4 = _controllerData[(int)userGroup].GetController(unitID);
			if (controller4 != null && controller4.attribute._isHero)
			{
				_battleStageManager.SetHeroHP(controller4.attribute._group, controller4.attribute._hp, controller4.attribute._maxHp);
			}
		}
	}

	/// <summary>
	/// Non-siege attack: attacker and target are both looked up through UserManager's side mapping.
	/// An unknown target is passed on as null, while an unknown attacker ends the call.
	/// </summary>
	public void SetUnitAttackToUnit(int unitID, bool ally, Vector3 attackPosition, int eAttackType, int targetID, bool targetAlly, Vector3 damagePosition, Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		Constant.COMBAT_UNIT_GROUP userGroup2 = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(targetAlly ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			UnitController controller2 = _controllerData[(int)userGroup2].GetController(targetID);
			controller.SetAttack(attackPosition, damagePosition, eAttackType, controller2, targetID, attackType);
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY && unitID == _battleStageManager._selectPlayerGroup)
			{
				_skillEffectManager.StopEffect("DashLineEffect");
				_skillEffectManager.StopEffect("ClickEffect");
			}
		}
	}

	/// <summary>
	/// Non-siege damage with the same delta rule as SetUnitDamageToStructure; the attacker comes
	/// from the other side's map and may be null. An unknown victim still sends 0 to the bar.
	/// </summary>
	private void SetUnitDamageToUnit(int unitID, bool ally, float hp, Vector3 position, bool damageMotion, int attackType, int skillID, int nAttackerSrl)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		Constant.COMBAT_UNIT_GROUP userGroup2 = (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY) ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
		float num = 0f;
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			_unitHpBar.AddHPBar(controller);
			num = controller.attribute._hp - hp;
			if (num != 0f)
			{
				UnitController controller2 = _controllerData[(int)userGroup2].GetController(nAttackerSrl);
				controller.SetDamage(controller2, num, hp, position, damageMotion, attackType, skillID);
			}
		}
		if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
		{
			_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, num);
		}
		else
		{
			_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, num);
		}
		if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY && controller != null && controller.attribute._isHero)
		{
			_battleStageManager.SetHeroHP(controller.attribute._group, controller.attribute._hp, controller.attribute._maxHp);
		}
	}

	/// <summary>
	/// Indexes the side's srl map directly, so an unknown unitID throws KeyNotFoundException, while
	/// an entry set to null is skipped.
	/// </summary>
	public void SetUnitStun(bool ally, int unitID, float count)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (_controllerData[(int)userGroup]._controllers[unitID] != null)
		{
			_controllerData[(int)userGroup]._controllers[unitID].SetStun(count);
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY && unitID == _battleStageManager._selectPlayerGroup)
			{
				_skillEffectManager.StopEffect("DashLineEffect");
				_skillEffectManager.StopEffect("ClickEffect");
			}
		}
	}

	/// <summary>
	/// Shows a trap that InitStructure hid and plays its Attack clip when it has an Animation; a
	/// null slot does nothing.
	/// </summary>
	public void SetActiveTraped(bool ally, int unitID)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		BuildingController buildingController = _buildingController[unitID];
		if (!(buildingController != null))
		{
			return;
		}
		NGUITools.SetActive(buildingController.gameObject, true);
		Animation componentInChildren = buildingController.GetComponentInChildren<Animation>();
		if (componentInChildren != null)
		{
			componentInChildren.Play("Attack");
		}
	}

	/// <summary>
	/// Sends the unit's remaining hp to its side's bar, starts the fall-back motion, then
	/// unregisters it through RemoveUnit. RemoveUnit looks the controller up again, so it must run
	/// while the unit is still registered.
	/// </summary>
	public void SetUnitFallBack(int srl, bool ally)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(srl);
		if (controller != null)
		{
			if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
			{
				_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, controller.attribute._hp);
			}
			else
			{
				_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, controller.attribute._hp);
			}
			controller.SetFallBack();
			RemoveUnit(srl, ally);
		}
	}

	/// <summary>
	/// Applies a buff add or remove to a unit or, in siege battles, to an enemy building whose _srl
	/// matches srl. skill_client supplies ANIMATION_SPEED_MUL, where a positive value also changes
	/// attack animation speed. It also supplies IS_SILENCE, which turns the skill button off on add
	/// and back on on remove. Unit move speed is always refreshed. Removal can play Dispell.
	/// Message types other than add and remove are ignored, and a skillID of 0 or less reads no
	/// table.
	/// </summary>
	public void SetUnitAttributeUpdate(bool isPlayer, int srl, int buffID, int skillID, Constant.COMBAT_BUFF_MESSAGE_TYPE buffType, float moveSpeed, bool isDispell, float fAttackCoolSecods)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(isPlayer ? 1 : 0));
		int num = 0;
		bool flag = false;
		if (skillID > 0)
		{
			CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
			num = data.GetIntValue(skillID, "ANIMATION_SPEED_MUL");
			if (num <= 0)
			{
				num = 0;
			}
			flag = data.GetBoolValue(skillID, "IS_SILENCE");
		}
		if (buffType == Constant.COMBAT_BUFF_MESSAGE_TYPE.COMBAT_BUFF_MESSAGE_TYPE_ADD)
		{
			if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
			{
				// The building at index srl must carry the same _srl; otherwise the ID is tried as
				// a unit.
				if (!isPlayer && _buildingController.Length > srl && _buildingController[srl] != null && _buildingController[srl].attribute._srl == srl)
				{
					_buildingController[srl].AddBuff(skillID);
					return;
				}
				UnitController controller = _controllerData[(int)userGroup].GetController(srl);
				if (controller != null)
				{
					if (num > 0)
					{
						controller.SetAttackAnimSpeed(fAttackCoolSecods, false);
					}
					controller.SetAddSpeed(moveSpeed);
					controller.AddBuff(skillID);
					if (flag)
					{
						controller.SetSkillButtonCollide(false);
					}
				}
				return;
			}
			UnitController controller2 = _controllerData[(int)userGroup].GetController(srl);
			if (controller2 != null)
			{
				if (num > 0)
				{
					controller2.SetAttackAnimSpeed(fAttackCoolSecods, false);
				}
				controller2.SetAddSpeed(moveSpeed);
				controller2.AddBuff(skillID);
				if (flag)
				{
					controller2.SetSkillButtonCollide(false);
				}
			}
		}
		else
		{
			if (buffType != Constant.COMBAT_BUFF_MESSAGE_TYPE.COMBAT_BUFF_MESSAGE_TYPE_REMOVE)
			{
				return;
			}
			if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
			{
				if (!isPlayer && _buildingController.Length > srl && _buildingController[srl] != null && _buildingController[srl].attribute._srl == srl)
				{
					_buildingController[srl].RemoveBuff(skillID);
					if (isDispell)
					{
						_skillEffectManager.PlayEffect("Dispell", _buildingController[srl].transform.position, 1f, 2f);
					}
				}
				else
				{
					UnitController controller3 = _controllerData[(int)userGroup].GetController(srl);
					if (controller3 != null)
					{
						if (num > 0)
						{
							controller3.SetAttackAnimSpeed(fAttackCoolSecods, true);
						}
						controller3.SetAddSpeed(moveSpeed);
						controller3.RemoveBuff(skillID);
						if (isDispell)
						{
							_skillEffectManager.PlayEffect("Dispell", controller3.transform.position, 1f, 2f);
						}
						if (flag)
						{
							controller3.SetSkillButtonCollide(true);
						}
					}
				}
				return;
			}
			UnitController controller4 = _controllerData[(int)userGroup].GetController(srl);
			if (controller4 != null)
			{
				if (num > 0)
				{
					controller4.SetAttackAnimSpeed(fAttackCoolSecods, true);
				}
				controller4.SetAddSpeed(moveSpeed);
				controller4.RemoveBuff(skillID);
				Debug.Log("buff remove");
				if (isDispell)
				{
					_skillEffectManager.PlayEffect("Dispell", controller4.transform.position, 1f, 2f);
				}
				if (flag)
				{
					controller4.SetSkillButtonCollide(true);
				}
			}
		}
	}

	/// <summary>
	/// Only enemy buildings are removed, by nulling their slot, which the null checks in the
	/// handlers rely on.
	/// </summary>
	private void RemoveStructure(int unitID, bool ally)
	{
		if (!ally)
		{
			_buildingController[unitID] = null;
		}
	}

	/// <summary>
	/// Unregisters a unit after death or fall back. On the player side, a hero leaves its group
	/// list, loses its hero slot and flag, and shows zero HP; its portrait dies only when the
	/// player pool is empty. A non-hero lowers the soldier count instead. On the enemy side, item
	/// units with _group -1 are only removed from the map, while others also leave their group list
	/// and hero slot when the arrays cover the group.
	/// </summary>
	private void RemoveUnit(int unitID, bool ally)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (!(controller != null))
		{
			return;
		}
		if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
		{
			// Item units carry _group -1 and have no group list to leave.
			if (controller.attribute._group >= 0)
			{
				List<UnitController> list = _controllerData[(int)userGroup]._controllerList[controller.attribute._group];
				UnitController unitController = list.Find((UnitController each) => each.attribute._srl == unitID);
				if (unitController != null)
				{
					list.Remove(unitController);
				}
			}
			if (controller.attribute._isHero)
			{
				// The flag and hero arrays have the same length, so this one check keeps _group
				// inside both.
				if (_controllerData[(int)userGroup]._flagList.Length > controller.attribute._group)
				{
					if (_controllerData[(int)userGroup]._flagList[controller.attribute._group] != null)
					{
						Object.Destroy(_controllerData[(int)userGroup]._flagList[controller.attribute._group]);
					}
					_controllerData[(int)userGroup]._heroList[controller.attribute._group] = null;
				}
				_battleStageManager.SetHeroHP(controller.attribute._group, 0f, controller.attribute._maxHp);
				if (_poolList[0].Count <= 0)
				{
					_battleStageManager._battleUI.PortraitDie(controller.attribute._group);
				}
			}
			else
			{
				_battleStageManager._battleUI.SetSoldierMinuseCount(controller.attribute._group);
			}
			_controllerData[(int)userGroup].RemoveController(unitID);
			controller = null;
		}
		else
		{
			if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_MAX)
			{
				return;
			}
			if (controller.attribute._group == -1)
			{
				_controllerData[(int)userGroup].RemoveController(unitID);
				controller = null;
			}
			else if (_controllerData[(int)userGroup]._controllerList.Length > controller.attribute._group && _controllerData[(int)userGroup]._controllerList[controller.attribute._group] != null)
			{
				List<UnitController> list2 = _controllerData[(int)userGroup]._controllerList[controller.attribute._group];
				UnitController unitController2 = list2.Find((UnitController each) => each.attribute._srl == unitID);
				if (unitController2 != null)
				{
					list2.Remove(unitController2);
				}
				if (controller.attribute._isHero && _controllerData[(int)userGroup]._flagList.Length > controller.attribute._group)
				{
					if (_controllerData[(int)userGroup]._flagList[controller.attribute._group] != null)
					{
						Object.Destroy(_controllerData[(int)userGroup]._flagList[controller.attribute._group]);
					}
					_controllerData[(int)userGroup]._heroList[controller.attribute._group] = null;
				}
				_controllerData[(int)userGroup].RemoveController(unitID);
				controller = null;
			}
		}
	}

	/// <summary>
	/// Non-siege death: sends the unit's remaining hp to the bar, plays the death, then calls
	/// RemoveUnit, which must follow while the unit is still registered.
	/// </summary>
	public void SetDieToUnit(int unitID, bool ally, int nSkillID, Vector3 attackPosition)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
		if (controller != null)
		{
			if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
			{
				_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, controller.attribute._hp);
			}
			else
			{
				_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, controller.attribute._hp);
			}
			controller.SetDie(nSkillID, attackPosition);
			RemoveUnit(unitID, ally);
		}
	}

	/// <summary>
	/// Siege death. Player units die as in SetDieToUnit. For an enemy building, category 7 other
	/// than type 70 plays its Death clip and shows a Death child, and stays registered. Type 68
	/// also swaps to a ruin texture. Everything else plays Wreck_01, may leave a wall ruin by ID
	/// range, and goes through SetDie and RemoveStructure. Square footprints of width 2 to 5 also
	/// leave a matching ruin.
	/// </summary>
	public void SetDieToStructure(int unitID, bool ally, int nSkillID, Vector3 attackPosition)
	{
		Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
		if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
		{
			UnitController controller = _controllerData[(int)userGroup].GetController(unitID);
			if (controller != null)
			{
				if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
				{
					_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, controller.attribute._hp);
				}
				else
				{
					_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, controller.attribute._hp);
				}
				controller.SetDie(nSkillID, attackPosition);
				RemoveUnit(unitID, ally);
			}
		}
		else
		{
			if (!(_buildingController[unitID] != null))
			{
				return;
			}
			CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
			CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
			int intValue = data.GetIntValue(_buildingController[unitID]._structureID, "TYPE_ID");
			int intValue2 = data2.GetIntValue(intValue, "CATEGORY");
			if (intValue == 70 || intValue2 != 7)
			{
				_skillEffectManager.PlayEffect("Wreck_01", _buildingController[unitID].transform.position + Vector3.up * 0.5f, 1f, 3f);
				// IDs in these ranges get the ruins_wall prefab and those in the next set the
				// ruins_wall_90 one; only IDs in neither set are sent to the progress bar here.
				if ((_buildingController[unitID]._structureID >= 100 && _buildingController[unitID]._structureID <= 299) || (_buildingController[unitID]._structureID >= 4801 && _buildingController[unitID]._structureID <= 4999) || (_buildingController[unitID]._structureID >= 80301 && _buildingController[unitID]._structureID <= 80410) || (_buildingController[unitID]._structureID >= 81301 && _buildingController[unitID]._structureID <= 81499) || (_buildingController[unitID]._structureID >= 90301 && _buildingController[unitID]._structureID <= 90499) || (_buildingController[unitID]._structureID >= 91301 && _buildingController[unitID]._structureID <= 91410))
				{
					Object.Instantiate(_ruin, _buildingController[unitID].transform.position, Quaternion.identity);
				}
				else if ((_buildingController[unitID]._structureID >= 4601 && _buildingController[unitID]._structureID <= 4799) || (_buildingController[unitID]._structureID >= 5001 && _buildingController[unitID]._structureID <= 5199) || (_buildingController[unitID]._structureID >= 81101 && _buildingController[unitID]._structureID <= 81299) || (_buildingController[unitID]._structureID >= 81501 && _buildingController[unitID]._structureID <= 81699) || (_buildingController[unitID]._structureID >= 91101 && _buildingController[unitID]._structureID <= 91210) || (_buildingController[unitID]._structureID >= 91501 && _buildingController[unitID]._structureID <= 91610))
				{
					Object.Instantiate(_ruin_cross, _buildingController[unitID].transform.position, Quaternion.identity);
				}
				else if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
				{
					_battleStageManager.SetCountHPProgressBar(userGroup != Constant.COMBAT_UNIT_GROUP.CUG_ALLY, _buildingController[unitID].attribute._hp);
				}
				else
				{
					_battleStageManager.SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY, _buildingController[unitID].attribute._hp);
				}
			}
			// Only square footprints reach this block; outside the category 7 case the ruins_2x2
			// to ruins_5x5 prefab follows the width, and other widths leave no ruin.
			if (_buildingController[unitID].width == _buildingController[unitID].height)
			{
				if (intValue2 == 7 && intValue != 70)
				{
					Animation componentInChildren = _buildingController[unitID].GetComponentInChildren<Animation>();
					if (componentInChildren != null)
					{
						componentInChildren.Play("Death");
					}
					Transform transform = _buildingController[unitID].transform.FindChild("Death");
					if (transform != null)
					{
						NGUITools.SetActive(transform.gameObject, true);
					}
					if (intValue == 68)
					{
						SkinnedMeshRenderer componentInChildren2 = _buildingController[unitID].GetComponentInChildren<SkinnedMeshRenderer>();
						if (componentInChildren2 != null)
						{
							Material asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/building/territory01/source/material", "trap_bomb_ruin");
							if (asset != null)
							{
								// Reading materials gives the renderer its own material instances,
								// so the texture swap affects only this trap.
								Material material = Object.Instantiate(asset);
								componentInChildren2.materials[0].mainTexture = material.mainTexture;
							}
						}
					}
				}
				else if (_buildingController[unitID].width == 2)
				{
					Object.Instantiate(_ruin2x2, _buildingController[unitID].transform.position, Quaternion.identity);
				}
				else if (_buildingController[unitID].width == 3)
				{
					Object.Instantiate(_ruin3x3, _buildingController[unitID].transform.position, Quaternion.identity);
				}
				else if (_buildingController[unitID].width == 4)
				{
					Object.Instantiate(_ruin4x4, _buildingController[unitID].transform.position, Quaternion.identity);
				}
				else if (_buildingController[unitID].width == 5)
				{
					Object.Instantiate(_ruin5x5, _buildingController[unitID].transform.position, Quaternion.identity);
				}
			}
			// Category 7 buildings other than type 70 skip this step, so they keep their slot and
			// stay on the field after their Death clip.
			if (intValue == 70 || intValue2 != 7)
			{
				_buildingController[unitID].SetDie(nSkillID, attackPosition);
				RemoveStructure(unitID, ally);
			}
		}
	}
}
