/*
 * Rebuilds a saved battle for replay and applies its recorded events to the scene. Init must run
 * first. It takes the BattlePacketSaveManager and ReplayUI, loads effects and pools, and sizes the
 * per-group move flags. It binds the inherited damage, attack, die and heal delegates to
 * structure-aware handlers for siege or to unit-only handlers otherwise, then places both sides
 * from the saved per-group unit dictionaries. Placed units are kept per side in _controllerData by
 * serial, and siege buildings in _buildingController indexed by serial; the later event methods
 * look their target up there, and a unit serial that is not found is ignored. Running HP sums feed
 * the blue and red bars of ReplayUI, and SetGameEnd plays the result music and shows the saved
 * rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Works on fields and delegate slots inherited from BaseManager (_skillEffectManager,
/// _unitSetting, _poolList, _itemSkill, _unitHpBar, the ruin prefabs and the
/// SetUnitDamage/SetUnitAttack/SetDie/SetHeal delegates), so those are only ready after Init has
/// run.
/// </summary>
public class ReplayUnitControllerManager : BaseManager
{
    /// <summary>
    /// Number of group slots scanned in the second dimension of the saved unit dictionary array.
    /// UnitPlacement also uses it as a cap: it checks count &gt; 10 before incrementing, so one
    /// call places at most 11 non-structure units before it returns.
    /// </summary>
    private const int MAX_UNIT_COUNT = 10;
    /// <summary>
    /// Set in Init and read for the battle type, the saved per-group units and the end-of-battle
    /// results shown by SetGameEnd.
    /// </summary>
    private BattlePacketSaveManager _saveManager;

    [HideInInspector]
    public ReplayUI _replayUI;
    /// <summary>
    /// Indexed directly by a unit's serial (nUnitSrl), not by position. EnemyStructureSetting
    /// rebuilds it for siege, UnitPlacement fills the slots, and RemoveStructure sets a slot back
    /// to null when its building dies.
    /// </summary>
    public BuildingController[] _buildingController;
    /// <summary>
    /// One UnitControllerData per COMBAT_UNIT_GROUP value, indexed by the enum cast to int. The
    /// ally and enemy entries are replaced with fresh instances during placement, so references
    /// taken before Init do not see the placed units.
    /// </summary>
    public UnitControllerData[] _controllerData = new UnitControllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_MAX];

    [HideInInspector]
    protected GameObject _playerStartArrow;
    [HideInInspector]
    protected GameObject _enemyStartArrow;

    [HideInInspector]
    public MainCameraController _mainCameraController;

    /// <summary>
    /// Totals are the sum of each placed or pooled unit's first stat (nrgStat[0]) at setup. The
    /// current values start equal to them and then move by damage, heals, deaths and fallbacks
    /// through SetCountHPProgressBar.
    /// </summary>
    private float _totalPlayerHPCount = 0.0f;
    private float _totalEnemyHPCount = 0.0f;
    private float _curPlayerHPCount = 0.0f;
    private float _curEnemyHPCount = 0.0f;
    private int _playerTotalCount = 0;
    /// <summary>
    /// Stays 0 unless the monster table's TYPE column for the enemy's first unit or a building with
    /// data ID 9100–9199 sets it. The value 3 makes InitFieldUnit pass false to PlayBGM.
    /// </summary>
    private int _enemyRaceType = 0;

    /// <summary>
    /// Holds one flag per local group; Init creates five slots to match the cap of five local
    /// groups used when the controller lists are sized. UnitPlacement writes false for each ally
    /// group it places.
    /// </summary>
    [HideInInspector]
    private bool[] _yetMovedUnit;

    public ReplayUnitControllerManager()
    {
    }

    /// <summary>
    /// Only ally flags are stored; calls for the enemy side are accepted and ignored. Out-of-range
    /// groups are dropped here, e.g. group 5 with five slots or group -1 returns, whereas
    /// SetMovedUnit and GetMovedUnit index the array directly and throw on the same values.
    /// </summary>
    public void SetUnitMoveStart(bool ally, int group, bool moved)
    {
        if (ally == true)
        {
            if (_yetMovedUnit.Length <= group)
                return;
            if (group < 0)
                return;
            _yetMovedUnit[group] = moved;
        }
    }

    public void SetMovedUnit(int group, bool moved)
    {
        _yetMovedUnit[group] = moved;
    }

    /// <summary>
    /// Scans the hero list of the side picked through GetUserGroup (ally true maps to 1) for a hero
    /// whose server-side group (_netGroup) matches, and returns that hero's local group. Null hero
    /// slots are skipped, and -1 comes back when no hero matches, for instance after the group's
    /// hero was removed by RemoveUnit.
    /// </summary>
    public int NetGroupToLocalGroup(bool ally, int netGroup)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        for (int i = 0; i < _controllerData[(int)userGroup]._heroList.Length; i++)
        {
            if (_controllerData[(int)userGroup]._heroList[i] == null)
                continue;
            if (_controllerData[(int)userGroup]._heroList[i].attribute._netGroup == netGroup)
                return _controllerData[(int)userGroup]._heroList[i].attribute._group;
        }
        return -1;
    }

    public bool GetMovedUnit(int group)
    {
        return _yetMovedUnit[group];
    }

    /// <summary>
    /// The order here matters: the skill effect manager has to exist before
    /// UnitSetting.InitResource receives it, and InitFieldUnit comes last because placement needs
    /// _unitSetting, _skillEffectManager, the move flags and the delegates set up above.
    /// </summary>
    public void Init(BattlePacketSaveManager saveManager, ReplayUI replayUI)
    {
        _replayUI = replayUI;
        _saveManager = saveManager;

        _skillEffectManager = new SkillEffectManager(this, (Constant.BATTLE_TYPE)saveManager._battleType);
        _unitSetting = new UnitSetting();

        _unitSetting.InitResource(_skillEffectManager);
        PoolInit();
        // The health bar prefab is instantiated and then located with FindObjectOfType, so
        // _unitHpBar is whichever UnitHealthBar Unity finds in the scene after this instantiation.
        Instantiate<GameObject>(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "healthBar"));
        _unitHpBar = GameObject.FindObjectOfType<UnitHealthBar>();


        // Five slots, the same cap used for local groups in PlayerUnitInit and EnemyUnitInit.
        _yetMovedUnit = new bool[5];

        // Siege routes damage, attacks and deaths through handlers that treat the enemy side as
        // buildings in _buildingController; every other battle type uses the unit-only handlers.
        // Heals go through SetHealToAll in both cases, which does its own siege check.
        if (_saveManager._battleType == Constant.BATTLE_TYPE.BT_SIEGE)
        {
            // Ruin prefabs are only loaded for siege; SetDieToStructure picks among them by
            // building footprint and structure ID.
            _ruin2x2 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_2x2");
            _ruin3x3 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_3x3");
            _ruin4x4 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_4x4");
            _ruin5x5 = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_5x5");
            _ruin = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "ruins_wall");
           
            SetUnitDamage = new SetUnitDamageFuncction(SetUnitDamageToStructure);
            SetUnitAttack = new SetUnitAttackFunction(SetUnitAttackToStructure);
            SetDie = new SetDieFunction(SetDieToStructure);
            SetHeal = new SetHealFunction(SetHealToAll);
        }
        else
        {
            SetUnitDamage = new SetUnitDamageFuncction(SetUnitDamageToUnit);
            SetUnitAttack = new SetUnitAttackFunction(SetUnitAttackToUnit);
            SetDie = new SetDieFunction(SetDieToUnit);
            SetHeal = new SetHealFunction(SetHealToAll);
        }

        // Runs after the delegates are bound, so any handler reached during placement already
        // matches the battle type.
        InitFieldUnit(saveManager._dictUnitByGroup);
    }

    /**
     * 오브젝트로 Unit들을 배치
     */
    private void InitFieldUnit(Dictionary<int, CCombatUnit>[,] dictUnitByGroup)
    {
        // The player side is placed first. In siege the enemy side is built as structures;
        // otherwise enemy units are placed after reading the race type.
        PlayerUnitInit(dictUnitByGroup);
        switch (_saveManager._battleType)
        {
            case Constant.BATTLE_TYPE.BT_SIEGE:
                {
                    EnemyStructureSetting(dictUnitByGroup);
                }
                break;
            default:
                {
                    // This reads the enemy slot of group 0 directly and takes key 0 from it. A
                    // replay that reaches this branch must therefore have a non-null enemy group 0
                    // containing key 0, or the dictionary lookup fails before any enemy unit is
                    // placed.
                    Dictionary<int, CCombatUnit> items = dictUnitByGroup[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY, 0];
                    CSVData csv = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
                    // The TYPE column of monster_hero for the first enemy unit's data ID becomes
                    // _enemyRaceType. UnitPlacement can still override it to 3 when it meets a
                    // building with ID 9100–9199.
                    _enemyRaceType = csv.GetIntValue(items[0].nDataID, "TYPE");
                    EnemyUnitInit(dictUnitByGroup);
                }
                break;
        }

        // _enemyRaceType == 3 gives isHuman false; any other value gives true.
        PlayBGM(_enemyRaceType == 3 ? false : true);
        // Item skills and the HP bars are set up only after both sides are placed, because
        // placement is what fills the HP totals that SetInitHPProgressBar copies into the current
        // values.
        InitItemSkill();
        SetInitHPProgressBar();
    }


    /// <summary>
    /// Builds one item skill from the battle room's usable item in nSlot. Nothing is created, and
    /// the slot stays null, when the item entry is null, its ID is 0 or its ITEM_TYPE is 82.
    /// </summary>
    public void InitItemSkillSlot(int nSlot)
    {
        CSVData consumItemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

        if (GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[nSlot] != null)
        {
            int nItemID = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[nSlot].ID;
            if (nItemID != 0)
            {
                int nType = consumItemCSVData.GetIntValue(nItemID, "ITEM_TYPE");

                if (nType != 82)
                {
                    // The development level of this consumable, read from DevelopManager's table
                    // by item ID, replaces the last two digits of the skill ID below.
                    int plusInitEffFlag = ClassSingleton<DevelopManager>.Instance.ConsumeItemDevelopLevelTable[nItemID];
                    int skillID = consumItemCSVData.GetIntValue(nItemID, "SKILL");
                    // The ID is truncated to whole hundreds and the level is added back, e.g.
                    // SKILL 12301 with level 4 gives 12300 + 4 = 12304. A level of 100 or more
                    // would carry into the hundreds block.
                    skillID = ((skillID / 100) * 100) + plusInitEffFlag; //강화 포인트 찍혀있어서 99 없이 적용됨.
                    _itemSkill[nSlot] = new SkillInfo(skillID, _skillEffectManager);
                }
            }
        }
    }

    /**
     * 아이템 스킬 초기화
     */
    public void InitItemSkill()
    {
        // Two fresh slots each time, so calling this again drops any earlier item skills.
        // SetUseSkill(nID, slot, ...) reads _itemSkill[slot] without a null check, so it must only
        // be called for a slot that InitItemSkillSlot filled.
        _itemSkill = new SkillInfo[2];

        InitItemSkillSlot(0);
        InitItemSkillSlot(1);
    }

    /**
     * 사운드
     */
    private void PlayBGM(bool isHuman)
    {
        MonoSingleton<SoundManager>.UniqueInstance.PlayBattleBGM();
    }

    /**
     * 유닛 애니메이션 세팅 초기화
     */
    public void ResetAnimationSetting()
    {
        // Guarded so that it can be called before Init has created _unitSetting.
        if (_unitSetting != null)
            _unitSetting.ResetAnimationSetting();
    }

    /// <summary>
    /// Finds a structure ID for a level cap. For race 3 or 2 the start ID is first remapped: the
    /// structure's TYPE_ID selects a row of NPCstructure, and its UNDEAD_TYPE or MONSTER_TYPE value
    /// times 100 plus 1 becomes the new start, e.g. 47 gives 4701. Castle types return type * 100 +
    /// maxLevel. Other types return 0 if the first row already needs a castle level above maxLevel;
    /// otherwise the method walks consecutive IDs within the same hundred block.
    /// </summary>
    private int GetStructureMaxID(int startID, int maxLevel, int raceType)
    {
        int minID = startID;
        int maxID = startID;
        int castleLevel = 0;
        CSVData structureCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData npcStructureCSV = ClassSingleton<CSVDataManager>.Instance.GetData("NPCstructure");

        switch (raceType)
        {
            case 3:
                startID = npcStructureCSV.GetIntValue(structureCSV.GetIntValue(minID, "TYPE_ID"), "UNDEAD_TYPE") * 100 + 1;
                minID = startID;
                maxID = startID;
                break;
            case 2:
                startID = npcStructureCSV.GetIntValue(structureCSV.GetIntValue(minID, "TYPE_ID"), "MONSTER_TYPE") * 100 + 1;
                minID = startID;
                maxID = startID;
                break;
            case 0:
            case 1:
            default:
                break;
        }



        // The structure type is the ID's hundreds part, so STRUCTURE_TYPE values must match those
        // hundreds blocks, e.g. 4701 gives type 47.
        Constant.STRUCTURE_TYPE type = (Constant.STRUCTURE_TYPE)(startID / 100);
        if ((type == Constant.STRUCTURE_TYPE.STT_CASTLE || type == Constant.STRUCTURE_TYPE.STT_MONSTER_CASTLE || type == Constant.STRUCTURE_TYPE.STT_UNDEAD_CASTLE))
        {
            return (int)type * 100 + maxLevel;
        }

        castleLevel = structureCSV.GetIntValue(maxID, "CASTLE_LEVEL_REQUIRED");
        if (castleLevel > maxLevel)
            return 0;

        // Trace with rows 2101, 2102 and 2103 needing levels 1, 3 and 5, and 2104 returning -1.
        // With maxLevel 4 the walk steps to 2103, whose 5 >= 4, and returns 2103. With maxLevel 6
        // it reaches 2103, finds no next row and breaks, and minID is still the start ID 2101.
        while (true)
        {
            // Stops when maxID leaves the start ID's hundred block, e.g. 2199 + 1 = 2200.
            if ((maxID / 100) != (startID / 100))
                break;

            castleLevel = structureCSV.GetIntValue(maxID, "CASTLE_LEVEL_REQUIRED");
            if (castleLevel < 0)
                break;

            if (castleLevel >= maxLevel)
            {
                minID = maxID;
                break;
            }
            else
            {
                // A negative CASTLE_LEVEL_REQUIRED for the next ID is treated as "no such row" and
                // ends the walk.
                int test = structureCSV.GetIntValue(maxID + 1, "CASTLE_LEVEL_REQUIRED");
                if (test >= 0)
                    maxID += 1;
                else
                    break;
            }
        }

        return minID;
    }

    /// <summary>
    /// Links outer wall pieces into a chain ordered by world z. Each piece points to the one with
    /// the next lower z as its left neighbour and to the next higher z as its right neighbour; the
    /// first piece has no left link and the last has no right link. List.Sort is not stable, so
    /// pieces with equal z may be linked in either order.
    /// </summary>
    private void SetOutWall(List<BuildingController> outWalls)
    {
        //왼쪽 오른쪽 값을 정한다.
        outWalls.Sort((a, b) => { return a.transform.position.z.CompareTo(b.transform.position.z); });

        for (int i = 0; i < outWalls.Count; i++)
        {
            if (i >= 1)
                outWalls[i]._nextLeftWallBuilding = outWalls[i - 1];

            if (i < outWalls.Count - 1)
                outWalls[i]._nextRightWallBuilding = outWalls[i + 1];
        }
    }

    /// <summary>
    /// Turns a waiting flag into the start animation: it re-enables the child Animator that
    /// MakeFlag disabled, cross-fades to Flag_Go and destroys the flag three seconds later. The
    /// _flagList slot keeps the reference, which Unity reports as null once the object is
    /// destroyed, so the null checks in RemoveUnit still hold.
    /// </summary>
    private void StartFlag(bool ally, int group)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        if (_controllerData[(int)userGroup]._flagList[group] != null)
        {
            Animator anim = _controllerData[(int)userGroup]._flagList[group].transform.FindChild("CopsFlag").GetComponent<Animator>();

            anim.enabled = true;

            _controllerData[(int)userGroup]._flagList[group].GetComponent<Animation>().CrossFade("Flag_Go");
            Destroy(_controllerData[(int)userGroup]._flagList[group], 3.0f);
        }
    }

    /// <summary>
    /// Only units with data ID below 20000000 get a flag. The soldier TYPE of the player's own hero
    /// (looked up by nOriginSrl) picks a material; when the hero is not found, type stays 0 and the
    /// spearman material is used. A type outside 0–9 leaves mat null, and the prefab keeps its own
    /// material.
    /// </summary>
    private void MakeFlag(bool ally, int group, Vector3 position, Vector3 forward, CCombatUnit unit)
    {
        if (unit.nDataID < 20000000)
        {
            CHeroManager heroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            CHero hero = null;
            int type = 0;

            if (heroManager.dictHero.TryGetValue(unit.nOriginSrl, out hero))
            {
                CSVData csv = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
                type = csv.GetIntValue(hero.Soldier.ID, "TYPE");
            }

            Material mat = null;

            string matPath = "ArtAsset/Effect/CommonSourceMaterials";
            string matName = "CopsFlag";
            string side = ally == true ? "Blue" : "Red";

            switch (type)
            {
                case 0:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_0_Spearman");
                    break;
                case 1:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_1_Axeman");
                    break;
                case 2:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_2_Swordman");
                    break;
                case 3:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_3_Bowman");
                    break;
                case 4:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_4_Crossbowman");
                    break;
                case 5:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_5_Lancer");
                    break;
                case 6:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_6_Thief");
                    break;
                case 7:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_7_Giant");
                    break;
                case 8:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_8_Splash");
                    break;
                case 9:
                    mat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>(matPath, matName + side + "_9_Point");
                    break;
            }

            // The blue flag prefab is used for both sides; the red look comes only from the "Red"
            // material chosen above.
            GameObject flag = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "CopsFlagBlue");
            GameObject flagIns = (GameObject)Instantiate(flag, position, Quaternion.identity);
            Animator anim = flagIns.transform.FindChild("CopsFlag").GetComponent<Animator>();

            // The Animator stays off while the flag is waiting, so the legacy Animation component
            // plays Flag_Ready alone until StartFlag enables it.
            anim.enabled = false;

            // Starting Flag_Ready at a random point in its clip keeps several flags from waving in
            // step.
            flagIns.GetComponent<Animation>()["Flag_Ready"].time = UnityEngine.Random.Range(0, flagIns.GetComponent<Animation>()["Flag_Ready"].length);
            flagIns.GetComponent<Animation>().CrossFade("Flag_Ready");
            flagIns.layer = LayerMask.NameToLayer("Flag");

            if (mat != null)
            {
                SkinnedMeshRenderer renderer = flagIns.GetComponentInChildren<SkinnedMeshRenderer>();
                renderer.material = mat;
            }

            // Names the flag by side and group, e.g. "Blue2" for ally group 2.
            flagIns.name = side + group;
            flagIns.transform.forward = forward;

            Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
            // Only ally flags get a BoxCollider, sized around the flag banner. Both sides store
            // the flag in the slot for their group, so group must be below the length of that
            // side's flag list, which is at most five.
            if (ally == true)
            {
                BoxCollider collider = flagIns.AddComponent<BoxCollider>();
                collider.center = new Vector3(0, 5.79f, 0);
                collider.size = new Vector3(4.6f, 4.79f, 1f);

                _controllerData[(int)userGroup]._flagList[group] = flagIns;
            }
            else
            {
                _controllerData[(int)userGroup]._flagList[group] = flagIns;
            }
        }
    }

    /// <summary>
    /// The level becomes a two-digit suffix of the prefab name, e.g. level 3 loads
    /// "terrain_wall_lv03".
    /// </summary>
    private void BuildOutWall(int level)
    {
        Instantiate<GameObject>(
        MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "terrain_wall_lv" + level.ToString("D2")));
    }

    /// <summary>
    /// 건물 그리드 좌표를 월드 좌표로 변환한다.
    /// </summary>
    /// <param name="grid"> 건물 그리드 Y,X값 </param>
    /// <param name="tileSizeV"> 건물 그리드 세로 </param>
    /// <param name="tileSizeH"> 건물 그리드 가로 </param>
    private Vector3 ConvertGridToVector3(Vector2 grid, int tileSizeV, int tileSizeH)
    {
        Vector3 position = new Vector3((-grid.x + 54f - 1), 0.0f, (-grid.y + 54f - 1));


        position += new Vector3(-26.5f, 0.0f, -26.5f);

        // Trace with grid (x 10, y 20), tileSizeV 3 and tileSizeH 2: (43, 0, 33) becomes (16.5, 0,
        // 6.5) after the offset, then v = 6.5 - 1 = 5.5 and h = 16.5 - 0.5 = 16, giving (16, 0,
        // 5.5). A 1x1 building is not shifted.
        float v = position.z - (tileSizeV - 1) * 0.5f;
        float h = position.x - (tileSizeH - 1) * 0.5f;
        position = new Vector3(h, 0, v);


        return position;
    }

    /// <summary>
    /// 자원 얻을때 발생하는 이펙트
    /// </summary>
    /// <param name="type"></param>
    public void ResourceEffect(bool ally, int srl, Constant.RESOURCE_TYPE type)
    {
        //정해진 유닛으로 나갈 수 있도록
        Vector3 position = Vector3.zero;
        if (ally == true)
        {
            UnitController unit = _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY].GetController(srl);
            if (unit != null)
            {
                position = unit.transform.position;
            }
        }
        else
        {
            position = _buildingController[srl].transform.position;
        }

        switch (type)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                _skillEffectManager.PlayEffect("Battle_Bread", position, Vector3.zero, 3f);
                break;
            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                _skillEffectManager.PlayEffect("Battle_Manastone", position, Vector3.zero, 3f);
                break;
            case Constant.RESOURCE_TYPE.RT_GOLD:
                _skillEffectManager.PlayEffect("Battle_Gold", position, Vector3.zero, 3f);
                break;
            // RT_MAX plays both the bread and gold effects; resource types not listed here play
            // nothing.
            case Constant.RESOURCE_TYPE.RT_MAX:
                _skillEffectManager.PlayEffect("Battle_Bread", position, Vector3.zero, 3f);
                _skillEffectManager.PlayEffect("Battle_Gold", position, Vector3.zero, 3f);
                break;
        }
    }

    /// <summary>
    /// Builds the enemy side of a siege as buildings. Only buildings whose structure type has
    /// INCLUDE_WINPOINT "T" add their first stat to the enemy HP total, so other buildings never
    /// move the red bar at setup. The same column choice shows up again through _uiHpInclude in
    /// SetUnitDamageToStructure.
    /// </summary>
    private void EnemyStructureSetting(Dictionary<int, CCombatUnit>[,] dictUnitByGroup)
    {
        CSVData structTypeCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData structureCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        _totalEnemyHPCount = 0;
        // Starts empty, so buildings from any earlier setup are dropped; the resize below grows it
        // group by group.
        _buildingController = new BuildingController[0];

        // The enemy entry is replaced, but its group, hero and flag lists are not sized here as
        // they are in EnemyUnitInit.
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY] = new UnitControllerData();

        for (int i = 0; i < MAX_UNIT_COUNT; i++)
        {
            // Empty or null groups are skipped without resizing the building array.
            Dictionary<int, CCombatUnit> items = dictUnitByGroup[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY, i];

            if (items != null)
            {
                if (items.Count > 0)
                {
                    foreach (KeyValuePair<int, CCombatUnit> each in items)
                    {
                        int nStructType = structureCSV.GetIntValue(each.Value.nDataID, "TYPE_ID");
                        string includeWinPoint = structTypeCSV.GetStringValue(nStructType, "INCLUDE_WINPOINT");
                        if (includeWinPoint.Equals("T") == true)
                        {
                            _totalEnemyHPCount += each.Value.nrgStat[0];
                        }
                    }
                    // The array grows by this group's unit count and keeps earlier groups'
                    // buildings. UnitPlacement indexes it by nUnitSrl, so building serials must be
                    // below the total count.
                    Array.Resize(ref _buildingController, _buildingController.Length + items.Count);
                    UnitPlacement(items, i);
                }
            }
        }
    }

    private void StructureSetting(Dictionary<int, CCombatUnit> items)
    {
    }

    /**
     *  공격측
     */
    private void EnemyUnitInit(Dictionary<int, CCombatUnit>[,] dictUnitByGroup)
    {
        int groupCount = 0;
        int charCount = 0;

        Constant.COMBAT_UNIT_GROUP battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
        if (GSingleton<UserManager>.UniqueInstance.bIsPVPControl == true && !GSingleton<UserManager>.UniqueInstance.IsAttacker())
        {
            battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
        }
        if (GSingleton<UserManager>.UniqueInstance.bIsDefending == true)
        {
            battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
        }

        _totalEnemyHPCount = 0.0f;
        // Counts only non-empty groups whose first unit (key 0) is not a structure. Both list
        // arrays are capped at five, e.g. seven such groups still give five lists.
        for (int i = 0; i < MAX_UNIT_COUNT; i++)
        {
            Dictionary<int, CCombatUnit> items = dictUnitByGroup[(int)battleUserGroup, i];
            if (items != null && items.Count > 0)
            {
                if (items[0].bIsStructure != 1)
                {
                    groupCount++;
                    charCount += items.Count;
                }
            }
        }

        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY] = new UnitControllerData();
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY]._controllerList = new List<UnitController>[groupCount > 5 ? 5 : groupCount];
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY]._heroList = new UnitController[groupCount > 5 ? 5 : groupCount];
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY]._flagList = new GameObject[_controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY]._heroList.Length];

        for (int i = 0; i < _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY]._controllerList.Length; i++)
        {
            _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY]._controllerList[i] = new List<UnitController>();
        }

        // The slot index i is passed on as the local group, so groups below slot 5 must land at
        // indexes inside the lists sized above; that holds when the non-empty slots start at 0 and
        // follow one another without gaps.
        for (int i = 0; i < MAX_UNIT_COUNT; i++)
        {
            Dictionary<int, CCombatUnit> items = dictUnitByGroup[(int)battleUserGroup, i];
            if (items != null && items.Count > 0)
            {
                // Groups numbered 5 and up are not placed yet; they wait in _poolList until
                // SetUnitRespawn asks for their nGroup. Their HP still counts toward the total, so
                // the bar starts with the reinforcements included.
                if (items[0].nGroup < 5)
                {
                    foreach (KeyValuePair<int, CCombatUnit> each in items)
                    {
                        _totalEnemyHPCount += each.Value.nrgStat[0];
                    }
                    UnitPlacement(items, i);
                }
                else
                {
                    foreach (KeyValuePair<int, CCombatUnit> each in items)
                    {
                        _totalEnemyHPCount += each.Value.nrgStat[0];
                    }
                    UnitPool unitPool = new UnitPool();
                    unitPool.items = items;
                    _poolList[(int)Constant.COMBAT_UNIT_GROUP.CUG_ENEMY].Add(unitPool);
                }
            }
        }
    }

    /**
     * 수비측
     */
    private void PlayerUnitInit(Dictionary<int, CCombatUnit>[,] dictUnitByGroup)
    {
        int groupCount = 0;

        _playerTotalCount = 0;

        Constant.COMBAT_UNIT_GROUP battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
        if (GSingleton<UserManager>.UniqueInstance.bIsPVPControl == true && !GSingleton<UserManager>.UniqueInstance.IsAttacker())
        {
            battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
        }

        // Defending overrides the PVP choice above: a match battle reads the enemy slot, and any
        // other battle type reads the ally slot.
        if (GSingleton<UserManager>.UniqueInstance.bIsDefending == true)
        {
            if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH)
            {
                battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ENEMY; // 사전 설정된 대결에 한해서만 예외처리.
            }
            else
            {
                battleUserGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY; // 내 정보에 한해서 예외 처리.
            }
        }

        _totalPlayerHPCount = 0.0f;
        // Unlike the enemy side, any non-null group counts here, even an empty one or a group of
        // structures, and _playerTotalCount adds every unit in it, pooled units included.
        for (int i = 0; i < MAX_UNIT_COUNT; i++)
        {
            Dictionary<int, CCombatUnit> items = dictUnitByGroup[(int)battleUserGroup, i];
            if (items != null)
            {
                groupCount++;
                _playerTotalCount += items.Count;
            }
        }

        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY] = new UnitControllerData();
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY]._controllerList = new List<UnitController>[groupCount > 5 ? 5 : groupCount];
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY]._heroList = new UnitController[groupCount > 5 ? 5 : groupCount];
        _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY]._flagList = new GameObject[_controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY]._heroList.Length];

        for (int i = 0; i < _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY]._controllerList.Length; i++)
        {
            _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY]._controllerList[i] = new List<UnitController>();
        }

        // Same split as the enemy side: groups numbered below 5 are placed at local group i, the
        // rest are pooled for SetUnitRespawn.
        for (int i = 0; i < MAX_UNIT_COUNT; i++)
        {
            Dictionary<int, CCombatUnit> items = dictUnitByGroup[(int)battleUserGroup, i];
            if (items != null && items.Count > 0)
            {
                CCombatUnit castle = null;

                // Reads key 0, so every non-empty group must contain an entry with key 0.
                if (items[0].nGroup < 5)
                {
                    foreach (KeyValuePair<int, CCombatUnit> each in items)
                    {
                        _totalPlayerHPCount += each.Value.nrgStat[0];
                        if (each.Value.bHero == 1)
                        {
                            castle = each.Value;
                            break;
                        }
                    }

                    UnitPlacement(items, i);
                }
                else
                {
                    foreach (KeyValuePair<int, CCombatUnit> each in items)
                    {
                        _totalPlayerHPCount += each.Value.nrgStat[0];
                        if (each.Value.bHero == 1)
                        {
                            castle = each.Value;
                            break;
                        }
                    }
                    UnitPool unitPool = new UnitPool();
                    unitPool.items = items;
                    // The pooled slot's offset from 5 is kept, e.g. slot 7 gives portraitNumber 2.
                    // Only the player side records it.
                    unitPool.portraitNumber = i - 5;
                    _poolList[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY].Add(unitPool);
                }
            }
        }
    }

    /// <summary>
    /// Both bars start full: the current HP is set equal to the totals collected during placement.
    /// </summary>
    private void SetInitHPProgressBar()
    {
        _curPlayerHPCount = _totalPlayerHPCount;
        _curEnemyHPCount = _totalEnemyHPCount;
        _replayUI.SetBlueEnergy(_curPlayerHPCount, _totalPlayerHPCount);
        _replayUI.SetRedEnergy(_curEnemyHPCount, _totalEnemyHPCount);

    }

    /// <summary>
    /// Places a unit spawned by an item. Group -1 keeps it out of every local group list, and
    /// RemoveUnit checks for that value so it only clears the unit's controller entry.
    /// </summary>
    public void MakeItemUnit(CCombatUnit unit)
    {
        GameObject itemUnit = _unitSetting.MakeItemUnit(unit);

        if (itemUnit != null)
        {
            UnitController unitController = itemUnit.GetComponent<UnitController>();

            unitController._unitControllerManager = this;
            unitController.attribute._group = -1;

            if (unitController.attribute._normalAttackStartEffect != string.Empty)
            {
                _skillEffectManager.SkillAdd(unitController.attribute._normalAttackStartEffect, unitController.attribute._normalAttackStartSound);
            }

            if (unitController.attribute._normalAttackTargetEffect != string.Empty)
            {
                _skillEffectManager.SkillAdd(unitController.attribute._normalAttackTargetEffect, unitController.attribute._normalAttackTargetSound);
            }

            if (unitController.attribute._normalAttackPrefabs != string.Empty)
            {
                _skillEffectManager.SkillMissileAdd(unitController.attribute._normalAttackPrefabs, string.Empty, unitController.attribute._normalAttackTargetEffect);
            }

            itemUnit.transform.position = unit.vecPos;
            SetUnitForward(unit.bAlly, itemUnit);
            unitController.attribute._startForward = itemUnit.transform.forward;

            Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(unit.bAlly);
            // The unit's HP is passed as a negative amount, so the side's current HP rises, e.g.
            // 500 becomes 620 for a 120 HP unit. The total is not raised, so the current value can
            // exceed it.
            SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, -unit.nrgStat[0]);
            // Serials must be unique per side; a second Add with the same nUnitSrl would fail.
            _controllerData[(int)userGroup]._controllers.Add(unit.nUnitSrl, unitController);

             _skillEffectManager.PlayEffect("Summon", itemUnit.transform.position, unitController.attribute._unitSize, 2f);
        }
    }

    /// <summary>
    /// 유닛 초기 배치
    /// </summary>
    /// <param name="items"></param>
    private void UnitPlacement(Dictionary<int, CCombatUnit> items, int localGroup)
    {
        int count = 0;
        List<BuildingController> outWalls = new List<BuildingController>();
        int numberOfPrioritizedWalls = 100;

        foreach (KeyValuePair<int, CCombatUnit> each in items)
        {
            if (each.Value.bIsStructure == 1)
            {
                Vector3 position = each.Value.vecPos;
                GameObject makeBuilding = _unitSetting.MakeBuilding(each.Value.nDataID, position);
                BuildingController unit = makeBuilding.GetComponent<BuildingController>();
                Collider collider = makeBuilding.GetComponent<Collider>();

                // Building colliders are destroyed, so placed buildings are not hit by physics
                // queries such as taps.
                if (collider != null)
                    Destroy(collider);

                unit._unitControllerManager = this;
                unit._startPosition = position;
                makeBuilding.transform.position = position;
                if (each.Value.nDataID >= 9100 && each.Value.nDataID <= 9199) //와이배틀 강제 몬스터 지정
                {
                    _enemyRaceType = 3;
                }
                // The slot is the unit's serial, so the array must already be longer than every
                // building serial in the group; EnemyStructureSetting grows it before this call.
                _buildingController[each.Value.nUnitSrl] = unit;

                // Data IDs 100–299 are outer wall pieces; they are gathered here and linked into a
                // chain by SetOutWall after the loop.
                if (each.Value.nDataID >= 100 && each.Value.nDataID <= 299)
                {
                    numberOfPrioritizedWalls = Mathf.Min(each.Value.nDataID % 100, numberOfPrioritizedWalls);
                    outWalls.Add(unit);
                }

                _unitSetting.SetBuilding(_buildingController[each.Value.nUnitSrl].gameObject, each.Value);
                
                // An attack type of -1 means the building does not attack, so no attack effects
                // are registered for it.
                if (_buildingController[each.Value.nUnitSrl].attribute._attackType != -1)
                {
                    _skillEffectManager.SkillAdd(_buildingController[each.Value.nUnitSrl].attribute._normalAttackStartEffect, _buildingController[each.Value.nUnitSrl].attribute._normalAttackStartSound);
                    _skillEffectManager.SkillAdd(_buildingController[each.Value.nUnitSrl].attribute._normalAttackTargetEffect, _buildingController[each.Value.nUnitSrl].attribute._normalAttackTargetSound);
                    if (_buildingController[each.Value.nUnitSrl].attribute._attackPath != 0 && // NONE
                        _buildingController[each.Value.nUnitSrl].attribute._attackPath != 5) //DIRECT
                        _skillEffectManager.SkillMissileAdd(_buildingController[each.Value.nUnitSrl].attribute._normalAttackPrefabs, string.Empty, _buildingController[each.Value.nUnitSrl].attribute._normalAttackTargetEffect);
                }

                #region 바리캐이드 설정
                CSVData structureCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
                CSVData structTypeCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
                int nStructType = structureCSV.GetIntValue(each.Value.nDataID, "TYPE_ID");
                int nCategory = structTypeCSV.GetIntValue(nStructType, "CATEGORY");

                Constant.STRUCTURE_CATEGORY structCategory = Constant.STRUCTURE_CATEGORY.SC_NONE;

                structCategory = (Constant.STRUCTURE_CATEGORY)nCategory;
                // Traps other than structure type 70 start hidden with their box collider off;
                // SetActiveTraped shows them again when the replay fires them.
                if (structCategory == Constant.STRUCTURE_CATEGORY.SC_TRAP)
                {
                    if (nStructType != 70)
                    {
                        BoxCollider boxCollider = makeBuilding.GetComponentInChildren<BoxCollider>();
                        if (boxCollider != null)
                        {
                            boxCollider.enabled = false;
                        }

                        NGUITools.SetActive(makeBuilding, false);
                    }
                }
                #endregion
            }
            else
            {
                // Once more than MAX_UNIT_COUNT units have been placed this returns from the whole
                // method, so the wall linking at the end is skipped for that call as well.
                if (count > MAX_UNIT_COUNT)
                    return;

                count++;
                GameObject addUnit = _unitSetting.MakeUnit(each.Value);
                UnitController unit = addUnit.GetComponent<UnitController>();

                unit._unitControllerManager = this;
                unit.attribute._group = localGroup;

                if (unit.attribute._normalAttackStartEffect != string.Empty)
                {
                    _skillEffectManager.SkillAdd(unit.attribute._normalAttackStartEffect, unit.attribute._normalAttackStartSound);
                }

                if (unit.attribute._normalAttackTargetEffect != string.Empty)
                {
                    _skillEffectManager.SkillAdd(unit.attribute._normalAttackTargetEffect, unit.attribute._normalAttackTargetSound);
                }

                if (unit.attribute._normalAttackPrefabs != string.Empty)
                {
                    _skillEffectManager.SkillMissileAdd(unit.attribute._normalAttackPrefabs, string.Empty, unit.attribute._normalAttackTargetEffect);
                }

                addUnit.transform.position = each.Value.vecPos;
                SetUnitForward(each.Value.bAlly, addUnit);
                unit.attribute._startForward = addUnit.transform.forward;

                Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(each.Value.bAlly);
                // Ally units get the PlayerUnit layer and a box collider raised half a unit, which
                // the enemy side does not receive.
                if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
                {
                    unit.gameObject.layer = LayerMask.NameToLayer("PlayerUnit");
                    unit.gameObject.AddComponent<BoxCollider>();
                    (unit.GetComponent<Collider>() as BoxCollider).center = new Vector3(0, 0.5f, 0);

                    _controllerData[(int)userGroup]._controllers.Add(each.Value.nUnitSrl, unit);
                    _controllerData[(int)userGroup]._controllerList[localGroup].Add(unit);

                    if (each.Value.bHero == 1)
                    {
                        _controllerData[(int)userGroup]._heroList[localGroup] = unit;
                    }

                    // 부대 진행 설정
                    SetUnitMoveStart(true, localGroup, false);
                }
                else
                {
                    _controllerData[(int)userGroup]._controllers.Add(each.Value.nUnitSrl, unit);
                    _controllerData[(int)userGroup]._controllerList[localGroup].Add(unit);

                    if (each.Value.bHero == 1)
                    {
                        _controllerData[(int)userGroup]._heroList[localGroup] = unit;
                    }

                    // 부대 진행 설정
                    SetUnitMoveStart(false, localGroup, false);
                }

                _skillEffectManager.PlayEffect("Summon", addUnit.transform.position, unit.attribute._unitSize, 2f);
            }
        }

        // Reads key 0 again: the group is treated as a structure group when its first unit is one,
        // and then the outer walls are linked and the inner wall is made. EnemyStructureSetting
        // calls this once per structure group, so MakeInnerWall can run more than once per battle.
        if (items[0].bIsStructure == 1)
        {
            SetOutWall(outWalls);
            _unitSetting.MakeInnerWall();
        }
    }

    /// <summary>
    /// Match battles face -z, siege faces +x and adventure types face +z; any other battle type
    /// keeps the prefab's facing. Units whose ally value is not 1 are turned around, e.g. a siege
    /// enemy faces (-1, 0, 0).
    /// </summary>
    private void SetUnitForward(int ally, GameObject unit)
    {
        switch (_saveManager._battleType)
        {
            case Constant.BATTLE_TYPE.BT_MATCH:
                unit.transform.forward = new Vector3(0, 0, -1);
                break;
            case Constant.BATTLE_TYPE.BT_SIEGE:
                unit.transform.forward = new Vector3(1, 0, 0);
                break;
            case Constant.BATTLE_TYPE.BT_ADVENTURE_COLLECTING:
            case Constant.BATTLE_TYPE.BT_ADVENTURE_MELEE:
            case Constant.BATTLE_TYPE.BT_ADVENTURE_SURVIVAL:
            case Constant.BATTLE_TYPE.BT_ADVENTURE_ESCAPE:
            case Constant.BATTLE_TYPE.BT_ADVENTURE_RAIDBOSS:
                unit.transform.forward = new Vector3(0, 0, 1);
                break;
        }

        if (ally != 1)
            unit.transform.forward *= -1;
    }

    /// <summary>
    /// Maps isPlayer straight to the ally or enemy entry without GetUserGroup, unlike most lookups
    /// here. The group must be inside that side's list array.
    /// </summary>
    public List<UnitController> FindTeamGroup(bool isPlayer, int group)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = isPlayer ? Constant.COMBAT_UNIT_GROUP.CUG_ALLY : Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;
        return _controllerData[(int)userGroup]._controllerList[group];
    }

    /// <summary>
    /// Counts the soldiers of an ally group, leaving out the hero when the group still has one,
    /// e.g. six units with a hero gives 5 and without a hero gives 6. An out-of-range group logs a
    /// warning and gives 0, and any exception while reading the lists is logged and also gives 0.
    /// </summary>
    public int GetPlayerSoldierCount(int group)
    {
        Constant.COMBAT_UNIT_GROUP user = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
        try
        {
            if (0 <= group && group < _controllerData[(int)user]._heroList.Length)
            {
                if (_controllerData[(int)user]._heroList[group] == null)
                    return _controllerData[(int)user]._controllerList[group].Count;
                else
                    return _controllerData[(int)user]._controllerList[group].Count - 1;
            }
            else
            {
                Debug.LogWarning(group + "_" + _controllerData[(int)user]._heroList.Length);
                return 0;
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex + "_" + group + "_" + _controllerData[(int)user]._heroList.Length + "_" + _controllerData[(int)user]._controllerList.Length);
            return 0;
        }


    }

    /**
     * 서버 패킷으로 받은 유닛 이동 타겟 정보를 갱신
     */
    public void SetUnitRun(int unitID, bool ally, Vector3 curPosition, Vector3 nexPosition)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)group].GetController(unitID);
        if (unit != null) unit.SetRun(curPosition, nexPosition);
    }

    public void SetStopMove(int unitID, bool ally, Vector3 position)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)group].GetController(unitID);
        if (unit != null) unit.SetStopMove(position);
    }

    public void SetKnockback(int unitID, bool ally, Vector3 position)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)group].GetController(unitID);
        if (unit != null) unit.SetKnockback(position);
    }

    /// <summary>
    /// 스킬 제어가 실패.
    /// </summary>
    public void SetUseSkillStartCancel(bool ally, int unitID)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && group == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
        {
            if (_buildingController[unitID] != null)
            {
                _buildingController[unitID].SetSkillCancel();
                _skillEffectManager.PlayEffect("Dispell", _buildingController[unitID].transform.position, 2f, 2f);
            }
        }
        else
        {
            UnitController unit = _controllerData[(int)group].GetController(unitID);

            if (unit != null)
            {
                unit.SetSkillCancel();
                _skillEffectManager.PlayEffect("Dispell", unit.transform.position, 1f, 2f);
            }
        }
    }

    /// <summary>
    /// 숨겨진 함정 발동
    /// </summary>
    public void SetActiveTraped(bool ally, int unitID)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        BuildingController trap = _buildingController[unitID];

        if (trap != null)
        {
            NGUITools.SetActive(trap.gameObject, true);

            Animation anim = trap.GetComponentInChildren<Animation>();
            if (anim != null)
            {
                anim.Play("Attack");
            }
        }
    }

    /// <summary>
    /// 스킬 사용 선언
    /// </summary>
    /// <param name="unitID">유닛 Srl</param>
    /// <param name="ally">우리편인가</param>
    /// <param name="nCastingMilliSec">캐스팅 시간</param>
    /// <param name="nCoolMilliSec">캐스팅 후  스킬이 쿨타임 상황으로 변할 지</param>
    /// <param name="position">선언지 위치</param>
    public void SetUseSkillStart(int unitID, bool ally, long nCastingMilliSec, long nCoolMilliSec, Vector3 position)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && group == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
        {
            if (_buildingController[unitID] != null)
            {
                _buildingController[unitID].SetSkillStart(unitID, nCastingMilliSec, nCoolMilliSec, position);
            }
        }
        else
        {
            UnitController unit = _controllerData[(int)group].GetController(unitID);
            if (unit != null)
            {
                unit.SetSkillStart(unitID, nCastingMilliSec, nCoolMilliSec, position);
            }
        }


    }

    /// <summary>
    /// 스킬 사용
    /// </summary>
    /// <param name="slot">아이템 스킬 슬롯</param>
    /// <param name="position">사용지점</param>
    /// <param name="attackMessage">공격 메시지</param>
    public void SetUseSkill(int nID, int slot, Vector3 position, Constant.UNIT_COMBAT_MESSAGE attackMessage)
    {
        SkillInfo skill = _itemSkill[slot];
        if (skill._missile != string.Empty)
        {
            // Move method 3 passes an extra count of (id % 100) + 3, e.g. skill 12304 gives 7.
            if (skill._moveMethod == 3) // 연쇄 미사일 타입
            {
                _skillEffectManager.PlayEffect(Vector3.zero, position + Vector3.up, skill._missile, skill._moveMethod, (skill._id % 100) + 3, skill._moveSpeed, Vector3.zero, skill._cameraEffect, attackMessage);
            }
            else
            {
                // 미사일 타입
                _skillEffectManager.PlayEffect(Vector3.zero, position + Vector3.up, skill._missile, skill._moveMethod, skill._moveSpeed, Vector3.zero, skill._cameraEffect, attackMessage);
            }
        }
        else if (skill._zoneEffect != string.Empty)
        {
            _skillEffectManager.PlayEffect(skill._zoneEffect, position, Vector3.zero, 3f);            // 지속 스킬 (장판, 힐 등 효과가 해당 Zone에 존재하는 경우) 
        }

        // Bit 2 of the camera effect flags triggers the UI alpha effect twice, but only for move
        // methods 0 and 5.
        if ((skill._cameraEffect & 2) == 2)
        {
            if (skill._moveMethod == 0 || skill._moveMethod == 5)
            {
                StartAlpha(2);
            }
        }
    }


    /// <summary>
    /// Unit-cast skill. In siege an enemy caster is a building, and the building's SetSkill does
    /// not receive nSkillID; a unit receives it.
    /// </summary>
    public void SetUseSkill(int unitID, int nSkillID, bool ally, long nCoolMilliSec, Vector3 position, Constant.UNIT_COMBAT_MESSAGE attackMessage)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && group == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY)
        {
            if (_buildingController[unitID] != null)
            {
                _buildingController[unitID].SetSkill(unitID, nCoolMilliSec, position, attackMessage);
            }
        }
        else
        {
            UnitController unit = _controllerData[(int)group].GetController(unitID);
            if (unit != null)
            {
                unit.SetSkill(unitID, nSkillID, nCoolMilliSec, position, attackMessage);
            }
        }
    }

    /// <summary>
    /// 기본 스킬 쿨다운 재조정
    /// </summary>
    /// <param name="unitID">유닛 Srl</param>
    /// <param name="ally">우리편인가</param>
    /// <param name="nSkillID">공용 스킬 아이디</param>
    /// <param name="nCoolMilliSec">공용 스킬 쿨타임</param>
    public void AddSkillCooltime(int unitID, bool ally, int nSkillID, long nCoolMilliSec)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)group].GetController(unitID);
        if (unit != null)
        {
            unit.AddSkillCooltime(unitID, nSkillID, nCoolMilliSec);
        }
    }

    /// <summary>
    /// 버프 설정
    /// </summary>
    public void SetBuff(int srl, bool ally, int buffid)
    {
    }

    /// <summary>
    /// Brings in a pooled group. The first empty hero slot among local groups 0–4 becomes its local
    /// group, so that side's hero list must have five slots and one of them must be empty, e.g. one
    /// left free when RemoveUnit cleared a dead hero. The first pool entry whose first unit has
    /// nGroup equal to addGroup is placed there and taken out of the pool; when no entry matches,
    /// nothing happens.
    /// </summary>
    public void SetUnitRespawn(bool ally, int addGroup)
    {
        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        int localGroup = -1;
        for (int i = 0; i < 5; i++)
        {
            if (_controllerData[(int)group]._heroList[i] == null)
            {
                localGroup = i;
                break;
            }
        }
        for (int i = 0; i < _poolList[(int)group].Count; i++)
        {
            if (_poolList[(int)group][i].items[0].nGroup == addGroup)
            {
                UnitPlacement(_poolList[(int)group][i].items, localGroup);
                _poolList[(int)group].Remove(_poolList[(int)group][i]);
                break;
            }
        }
    }

    public void SetUnitChangeStart(int fallbackgroup, int addgroup)
    {
    }

    public void SetUnitChange(int fallbackgroup, int addgroup)
    {
    }

    /// <summary>
    /// Uses a fixed ally/enemy mapping without GetUserGroup, and plays the victory action on every
    /// unit still registered on that side.
    /// </summary>
    public void SetVictory(bool ally)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = ally == true ? Constant.COMBAT_UNIT_GROUP.CUG_ALLY : Constant.COMBAT_UNIT_GROUP.CUG_ENEMY;

        if (_controllerData[(int)userGroup] != null)
        {
            foreach (KeyValuePair<int, UnitController> each in _controllerData[(int)userGroup]._controllers)
            {
                if (each.Value != null)
                {
                    each.Value.SetVictory();
                }
            }
        }
    }

    /// <summary>
    /// 구조물 한테 공격
    /// </summary>
    public void SetUnitAttackToStructure(int unitID, bool ally, Vector3 attackPosition, int eAttackType, int targetID, bool targetAlly, Vector3 damagePosition, Constant.UNIT_COMBAT_MESSAGE attackType)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = Constant.COMBAT_UNIT_GROUP.CUG_ALLY;
        BaseController target = null;

        if (targetAlly == true)
        {
            target = _controllerData[(int)userGroup].GetController(targetID);
        }
        else
        {
            target = _buildingController[targetID];
        }

        if (ally == true)
        {
            UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
            if (unit != null)
            {
                unit.SetAttack(attackPosition, damagePosition, eAttackType, target, targetID, attackType);
            }
        }
        else
        {
            if (_buildingController[unitID] != null)
            {
                _buildingController[unitID].SetAttack(attackPosition, damagePosition, eAttackType, target, targetID, attackType);
            }
        }
    }

    /// <summary>
    /// Heals go to buildings for the enemy side in siege, and to unit controllers otherwise. The
    /// heal is passed as a negative amount, so it raises the bar.
    /// </summary>
    private void SetHealToAll(int unitID, bool ally, float heal, float hp, int skillID)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);

        if (!(GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE && userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ENEMY))
        {
            UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
            if (unit != null)
            {
                unit.SetHeal(heal, hp, skillID);
            }
        }
        else
        {
            if (_buildingController[unitID] != null)
            {
                _buildingController[unitID].SetHeal(heal, hp, skillID);
            }
        }

        // The heal is handed to the bar code with its sign flipped, e.g. a heal of 30 raises 400
        // to 430. The bar moves even when no unit or building with that serial was found.
        SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, -heal);
    }



    /// <summary>
    /// 구조물 한테 공격을 받았을 때
    /// </summary>
    private void SetUnitDamageToStructure(int unitID, bool ally, float hp, Vector3 position, bool damageMotion, int attackType, int skillID, int nAttackerSrl)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        Constant.COMBAT_UNIT_GROUP enemyGroup = userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY;

        if (ally == true)
        {
            float damageValue = 0;
            UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
            if (unit != null)
            {
                _unitHpBar.AddHPBar(unit);
                damageValue = unit.attribute._hp - hp;

                if (damageValue != 0.0f)
                {
                    // The attacker is first looked up among the other side's units; if none has
                    // that serial, the building with the attacker serial is used, which requires
                    // that serial to be a valid building index.
                    UnitController enemy = _controllerData[(int)enemyGroup].GetController(nAttackerSrl);

                    if (enemy != null)
                    {
                        unit.SetDamage(enemy, damageValue, hp, position, damageMotion, attackType, skillID);
                    }
                    else
                    {
                        unit.SetDamage(_buildingController[nAttackerSrl], damageValue, hp, position, damageMotion, attackType, skillID);
                    }
                }
            }
            SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, damageValue);
        }
        else
        {
            float damageValue = 0;

            if (_buildingController[unitID] != null)
            {
                _unitHpBar.AddHPBar(_buildingController[unitID]);
                damageValue = _buildingController[unitID].attribute._hp - hp;

                if (damageValue != 0.0f)
                {
                    UnitController enemy = _controllerData[(int)Constant.COMBAT_UNIT_GROUP.CUG_ALLY].GetController(nAttackerSrl);
                    _buildingController[unitID].SetDamage(enemy, damageValue, hp, position, damageMotion, attackType, skillID);
                }

                // Building damage moves the red bar only for buildings marked _uiHpInclude.
                if (_buildingController[unitID].attribute._uiHpInclude == true)
                {
                    SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, damageValue);
                }
            }
        }
    }

    /// <summary>
    /// Positive values lower the side's current HP and negative ones raise it. The stored value may
    /// go below zero; only the value shown on the bar is clamped at 0.
    /// </summary>
    private void SetCountHPProgressBar(bool isPlayer, float minusCount)
    {
        if (isPlayer == true)
        {
            _curPlayerHPCount -= minusCount;

            if (_replayUI != null)
            {
                _replayUI.SetBlueEnergy(Mathf.Max(0, _curPlayerHPCount), _totalPlayerHPCount);
            }
        }
        else
        {
            _curEnemyHPCount -= minusCount;
            
            if (_replayUI != null)
            {
                _replayUI.SetRedEnergy(Mathf.Max(0, _curEnemyHPCount), _totalEnemyHPCount);
            }
        }
    }

    /// <summary>
    /// The target is looked up on its own side; a missing target is passed to SetAttack as null,
    /// while a missing attacker drops the call.
    /// </summary>
    public void SetUnitAttackToUnit(int unitID, bool ally, Vector3 attackPosition, int eAttackType, int targetID, bool targetAlly, Vector3 damagePosition, Constant.UNIT_COMBAT_MESSAGE attackType)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        Constant.COMBAT_UNIT_GROUP targetGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(targetAlly == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)userGroup].GetController(unitID);

        if (unit != null)
        {
            UnitController target = _controllerData[(int)targetGroup].GetController(targetID);
            unit.SetAttack(attackPosition, damagePosition, eAttackType, target, targetID, attackType);
        }
    }

    /// <summary>
    /// 유닛 한테 공격을 받았을 때
    /// </summary>
    private void SetUnitDamageToUnit(int unitID, bool ally, float hp, Vector3 position, bool damageMotion, int attackType, int skillID, int nAttackerSrl)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        Constant.COMBAT_UNIT_GROUP enemyGroup = userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? Constant.COMBAT_UNIT_GROUP.CUG_ENEMY : Constant.COMBAT_UNIT_GROUP.CUG_ALLY;

        float damageValue = 0;
        UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
        if (unit != null)
        {
            _unitHpBar.AddHPBar(unit);
            damageValue = unit.attribute._hp - hp;

            if (damageValue != 0.0f)
            {
                UnitController enemy = _controllerData[(int)enemyGroup].GetController(nAttackerSrl);
                unit.SetDamage(enemy, damageValue, hp, position, damageMotion, attackType, skillID);
            }
        }

        SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, damageValue);
    }

    /// <summary>
    /// A retreating unit takes its remaining HP off the bar, as a death does, and is then removed
    /// from the side's lists.
    /// </summary>
    public void SetUnitFallBack(int srl, bool ally)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)userGroup].GetController(srl);
        if (unit != null)
        {
            SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, unit.attribute._hp);
            unit.SetFallBack();
            RemoveUnit(srl, ally);
        }
    }

    /// <summary>
    /// Applies or removes a buff. When skill_client gives the skill an ANIMATION_SPEED_MUL above 0,
    /// the attack animation speed is adjusted as well, with false for adding and true for removing.
    /// The move speed value is applied to units in both cases.
    /// </summary>
    public void SetUnitAttributeUpdate(bool isPlayer, int srl, int buffID, int skillID, Constant.COMBAT_BUFF_MESSAGE_TYPE buffType, float moveSpeed, bool isDispell, float fAttackCoolSecods)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(isPlayer == true ? (byte)1 : (byte)0);
        int nAnimationSpeedMul = 0;
        if (skillID > 0)
        {
            CSVData skillCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
            nAnimationSpeedMul = skillCSVData.GetIntValue(skillID, "ANIMATION_SPEED_MUL");
            if (nAnimationSpeedMul <= 0)
                nAnimationSpeedMul = 0;
        }

        if (buffType == Constant.COMBAT_BUFF_MESSAGE_TYPE.COMBAT_BUFF_MESSAGE_TYPE_ADD)
        {
            // In siege, enemy serials point into _buildingController. An enemy serial with no
            // building of that serial at its index falls through to the unit lookup.
            if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
            {
                // The building path needs the serial to be inside the array, the slot to be filled
                // and the building's own _srl to match the serial.
                if (isPlayer == false && _buildingController.Length > srl && _buildingController[srl] != null && _buildingController[srl].attribute._srl == srl)
                {
                    _buildingController[srl].AddBuff(skillID);
                }
                else
                {
                    UnitController unit = _controllerData[(int)userGroup].GetController(srl);
                    if (unit != null)
                    {
                        if (nAnimationSpeedMul > 0)
                            unit.SetAttackAnimSpeed(fAttackCoolSecods, false);
                        unit.SetAddSpeed(moveSpeed);
                        unit.AddBuff(skillID);
                    }
                }
            }
            else
            {
                UnitController unit = _controllerData[(int)userGroup].GetController(srl);
                if (unit != null)
                {
                    if (nAnimationSpeedMul > 0)
                        unit.SetAttackAnimSpeed(fAttackCoolSecods, false);
                    unit.SetAddSpeed(moveSpeed);
                    unit.AddBuff(skillID);
                }
            }
        }
        else if (buffType == Constant.COMBAT_BUFF_MESSAGE_TYPE.COMBAT_BUFF_MESSAGE_TYPE_REMOVE)
        {
            if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
            {
                if (isPlayer == false && _buildingController.Length > srl && _buildingController[srl] != null && _buildingController[srl].attribute._srl == srl)
                {
                    _buildingController[srl].RemoveBuff(skillID);

                    if (isDispell == true)
                    {
                        _skillEffectManager.PlayEffect("Dispell", _buildingController[srl].transform.position, 1f, 2f);
                    }
                }
                else
                {
                    UnitController unit = _controllerData[(int)userGroup].GetController(srl);
                    if (unit != null)
                    {
                        if (nAnimationSpeedMul > 0)
                            unit.SetAttackAnimSpeed(fAttackCoolSecods, true);
                        unit.SetAddSpeed(moveSpeed);
                        unit.RemoveBuff(skillID);

                        if (isDispell == true)
                        {
                            _skillEffectManager.PlayEffect("Dispell", unit.transform.position, 1f, 2f);
                        }
                    }
                }
            }
            else
            {
                UnitController unit = _controllerData[(int)userGroup].GetController(srl);
                if (unit != null)
                {
                    if (nAnimationSpeedMul > 0)
                        unit.SetAttackAnimSpeed(fAttackCoolSecods, true);
                    unit.SetAddSpeed(moveSpeed);
                    unit.RemoveBuff(skillID);

                    if (isDispell == true)
                    {
                        _skillEffectManager.PlayEffect("Dispell", unit.transform.position, 1f, 2f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 부서진 구조물 제거.
    /// </summary>
    /// <param name="unitID"></param>
    /// <param name="ally"></param>
    private void RemoveStructure(int unitID, bool ally)
    {
        if (ally == true)
        {

        }
        else
        {
            _buildingController[unitID] = null;
        }
    }

    /// <summary>
    ///  죽은 유닛 제거.
    /// </summary>
    /// <param name="unitID"></param>
    /// <param name="ally"></param>
    private void RemoveUnit(int unitID, bool ally)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
        if (unit != null)
        {
            if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
            {
                if (unit.attribute._group >= 0)
                {
                    List<UnitController> list = _controllerData[(int)userGroup]._controllerList[unit.attribute._group];
                    UnitController temp = list.Find((UnitController each) => { return each.attribute._srl == unitID; });

                    if (temp != null)
                        list.Remove(temp);
                }


                if (unit.attribute._isHero == true && _controllerData[(int)userGroup]._flagList.Length > unit.attribute._group)
                {
                    if (_controllerData[(int)userGroup]._flagList[unit.attribute._group] != null)
                    {
                        Destroy(_controllerData[(int)userGroup]._flagList[unit.attribute._group]);
                    }
                    _controllerData[(int)userGroup]._heroList[unit.attribute._group] = null;
                }

                _controllerData[(int)userGroup].RemoveController(unitID);
                unit = null;
            }
            else
            {
                // The enemy path checks group -1 first, which is used for item units, and only
                // touches group lists whose index is inside the list array.
                if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_MAX)
                    return;

                if (unit.attribute._group == -1)
                {
                    _controllerData[(int)userGroup].RemoveController(unitID);
                    unit = null;
                }
                else if (_controllerData[(int)userGroup]._controllerList.Length > unit.attribute._group && _controllerData[(int)userGroup]._controllerList[unit.attribute._group] != null)
                {
                    List<UnitController> list = _controllerData[(int)userGroup]._controllerList[unit.attribute._group];
                    UnitController temp = list.Find((UnitController each) => { return each.attribute._srl == unitID; });

                    if (temp != null)
                        list.Remove(temp);

                    if (unit.attribute._isHero == true && _controllerData[(int)userGroup]._flagList.Length > unit.attribute._group)
                    {
                        if (_controllerData[(int)userGroup]._flagList[unit.attribute._group] != null)
                        {
                            Destroy(_controllerData[(int)userGroup]._flagList[unit.attribute._group]);
                        }
                        _controllerData[(int)userGroup]._heroList[unit.attribute._group] = null;
                    }

                    _controllerData[(int)userGroup].RemoveController(unitID);
                    unit = null;
                }
            }
        }
    }

    /**
     * 유닛이 주거따. 
     */
    public void SetDieToUnit(int unitID, bool ally, int nSkillID, Vector3 attackPosition)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
        if (unit != null)
        {
            SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, unit.attribute._hp);
            unit.SetDie(nSkillID, attackPosition);
            RemoveUnit(unitID, ally);
        }
    }

    /**
     * 구조물이 주거따.
     */
    public void SetDieToStructure(int unitID, bool ally, int nSkillID, Vector3 attackPosition)
    {
        Constant.COMBAT_UNIT_GROUP userGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup(ally == true ? (byte)1 : (byte)0);
        if (userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY)
        {
            UnitController unit = _controllerData[(int)userGroup].GetController(unitID);
            if (unit != null)
            {
                SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, unit.attribute._hp);
                unit.SetDie(nSkillID, attackPosition);
                RemoveUnit(unitID, ally);
            }
        }
        else
        {
            if (_buildingController[unitID] != null)
            {
                _skillEffectManager.PlayEffect("Wreck_01", _buildingController[unitID].transform.position + Vector3.up * 0.5f, 1f, 3f);

                // Buildings in the wall or cross ID ranges do not take their remaining HP off the
                // bar here; every other building does, whatever its _uiHpInclude setting.
                if ((_buildingController[unitID]._structureID >= 100 && _buildingController[unitID]._structureID <= 299) ||
                     (_buildingController[unitID]._structureID >= 4801 && _buildingController[unitID]._structureID <= 4999) ||
                     (_buildingController[unitID]._structureID >= 80301 && _buildingController[unitID]._structureID <= 80410) ||
                     (_buildingController[unitID]._structureID >= 81301 && _buildingController[unitID]._structureID <= 81499) ||
                     (_buildingController[unitID]._structureID >= 90301 && _buildingController[unitID]._structureID <= 90499) ||
                     (_buildingController[unitID]._structureID >= 91301 && _buildingController[unitID]._structureID <= 91410))
                {
                    Instantiate(_ruin, _buildingController[unitID].transform.position, Quaternion.identity);
                }
                else if ((_buildingController[unitID]._structureID >= 4601 && _buildingController[unitID]._structureID <= 4799) ||
                         (_buildingController[unitID]._structureID >= 5001 && _buildingController[unitID]._structureID <= 5199) ||
                         (_buildingController[unitID]._structureID >= 81101 && _buildingController[unitID]._structureID <= 81299) ||
                         (_buildingController[unitID]._structureID >= 81501 && _buildingController[unitID]._structureID <= 81699) ||
                         (_buildingController[unitID]._structureID >= 91101 && _buildingController[unitID]._structureID <= 91210) ||
                         (_buildingController[unitID]._structureID >= 91501 && _buildingController[unitID]._structureID <= 91610))
                {
                    // Nothing is spawned when _ruin_cross is not set.
                    if (_ruin_cross != null && _buildingController[unitID] != null && _buildingController[unitID].transform != null)
                        Instantiate(_ruin_cross, _buildingController[unitID].transform.position, Quaternion.identity);
                }
                else
                {
                    SetCountHPProgressBar(userGroup == Constant.COMBAT_UNIT_GROUP.CUG_ALLY ? true : false, _buildingController[unitID].attribute._hp);
                }

                _buildingController[unitID].SetDie(nSkillID, attackPosition);

                // Only square footprints of width 2 to 5 get a ruin; other sizes get none here.
                if (_buildingController[unitID].width == _buildingController[unitID].height)
                {
                    if (_buildingController[unitID].width == 2)
                    {
                        Instantiate(_ruin2x2, _buildingController[unitID].transform.position, Quaternion.identity);
                    }
                    else if (_buildingController[unitID].width == 3)
                    {
                        Instantiate(_ruin3x3, _buildingController[unitID].transform.position, Quaternion.identity);
                    }
                    else if (_buildingController[unitID].width == 4)
                    {
                        Instantiate(_ruin4x4, _buildingController[unitID].transform.position, Quaternion.identity);
                    }
                    else if (_buildingController[unitID].width == 5)
                    {
                        Instantiate(_ruin5x5, _buildingController[unitID].transform.position, Quaternion.identity);
                    }
                }

                RemoveStructure(unitID, ally);
            }
        }
    }

    /// <summary>
    /// Forwards to ReplayUI when one is set; SetUseSkill calls this for item skills.
    /// </summary>
    public override void StartAlpha(int playCount)
    {
        if (_replayUI != null)
        {
            _replayUI.StartAlpha(playCount);
        }
    }

    /// <summary>
    /// 배틀 종료시 패배 / 승리 결정하고 대결에 승리하면 얻은 자원 표시
    /// </summary>
    public void SetGameEnd()
    {
        MonoSingleton<SoundManager>.UniqueInstance.BattleEnd();

        if (_saveManager._isVictory == true)
            MonoSingleton<SoundManager>.UniqueInstance.PlayBGM("Victory", false);
        else
            MonoSingleton<SoundManager>.UniqueInstance.PlayBGM("Lose", false);

        SetVictory(_saveManager._isVictory);
        _replayUI.SetGameResult(_saveManager._isVictory
            , _saveManager._startCount
            , _saveManager._gold
            , _saveManager._food
            , _saveManager._mana
            , _saveManager._fame
            , _saveManager._fightMoney
            , _saveManager._afterSoldier
            , _saveManager._beforeSoldier);

        _replayUI.SetBonusResource(_saveManager._bonusGold, _saveManager._bonusFood, _saveManager._bonusMana, _saveManager._fame);
    }
}
