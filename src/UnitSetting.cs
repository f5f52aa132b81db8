/*
 * Builds the battle scene's game objects (heroes, soldiers, monsters, consumable item units and
 * buildings) from CSV table rows and prefab assets, and attaches configured UnitController or
 * BuildingController components. InitResource must run first: it stores the SkillEffectManager and
 * creates the name-keyed prefab and material caches that the Make methods fill on first use and
 * instantiate copies from. MakeUnit routes a CCombatUnit by its hero flag and data ID range to one
 * builder. Each builder instantiates and dresses the model, then MakeUnitInit fills a
 * UnitAttribute, with SetAttackType resolving attack effects and sounds and registering them with
 * the effect manager. Walls made by MakeBuilding are collected so MakeInnerWall can later swap
 * each wall's mesh for a variant matching its neighbours.
 */
using System.Collections.Generic;

using UnityEngine;

public class UnitSetting
{
    /// <summary>
    /// Set by InitResource and passed into every SkillInfo built here; it also receives the effect,
    /// missile and damage names registered by SetAttackType and SetBuilding.
    /// </summary>
    private SkillEffectManager _skillEffectManager;

    /// <summary>
    /// Prefab cache keyed by prefab name: the first request for a name loads the asset through
    /// AssetController and stores it, and later requests only Object.Instantiate a new copy. Armor,
    /// soldier, monster and consumable item prefabs all share this one dictionary, so one name
    /// requested from two folders maps to whichever was loaded first.
    /// </summary>
    private Dictionary<string, GameObject> _bodyModelList;
    /// <summary>
    /// Material cache keyed by material name, shared by hero armor, soldier and consumable item
    /// materials; an entry can hold null when the asset lookup returned nothing, which MakeSoldier
    /// checks for.
    /// </summary>
    private Dictionary<string, Material> _bodyMatList;
    private Dictionary<string, Material> _horseMatList;
    private Dictionary<string, GameObject> _faceModelList;
    private Dictionary<string, GameObject> _horseModelList;
    private Dictionary<string, GameObject> _weaponModelList;

    /// <summary>
    /// Hero marker templates loaded by InitResource; MakeUnitInit instantiates the blue one under
    /// heroes in the local player's group and the red one under all other heroes.
    /// </summary>
    private GameObject _heroMarkingBlueObject;

    private GameObject _heroMarkingRedObject;

    /// <summary>
    /// Every wall body made by MakeBuilding, in creation order, kept so MakeInnerWall can revisit
    /// them; InitResource resets it to an empty list.
    /// </summary>
    public List<GameObject> _innerWallList;

    public UnitSetting()
    {
    }

    public void ResetAnimationSetting()
    {
    }

    /// <summary>
    /// Builds a consumable item unit from its consume_item row (row key unit.nDataID): instantiates
    /// the cached item prefab, applies the ITEM_MAT material, fills a UnitAttribute with fixed size
    /// 2, resolves up to three skills (main, on-spawn, on-die), then adds a UnitController with
    /// sounds from the same row. Unlike MakeUnitInit, the player flag comes straight from bAlly ==
    /// 1 rather than from UserManager.
    /// </summary>
    public GameObject MakeItemUnit(CCombatUnit unit)
    {
        CSVData consumeItemData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

        int spawnSkillCodeID = consumeItemData.GetIntValue(unit.nDataID, "SKILL_ON_SPAWN");
        int dieSkillCodeID = consumeItemData.GetIntValue(unit.nDataID, "SKILL_ON_DIE");
        string modelPrefabName = consumeItemData.GetStringValue(unit.nDataID, "ITEM_PREFAB");
        string skinMaterialName = consumeItemData.GetStringValue(unit.nDataID, "ITEM_MAT");

        int attackTime = consumeItemData.GetIntValue(unit.nDataID, "ATTACK_TIME");

        // On a cache miss the prefab loads from Prefabs/Consume; the cached prefab itself is only
        // ever instantiated, never changed.
        if (!_bodyModelList.ContainsKey(modelPrefabName))
        {
            _bodyModelList.Add(modelPrefabName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Consume", modelPrefabName));
        }

        GameObject body = Object.Instantiate(_bodyModelList[modelPrefabName]);

        // The material lookup runs for any name; whether it is applied is decided just below.
        if (!_bodyMatList.ContainsKey(skinMaterialName))
        {
            _bodyMatList.Add(skinMaterialName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/ConsumeMaterials", skinMaterialName));
        }

        // Applying needs a non-empty name and affects only the first SkinnedMeshRenderer found in
        // the hierarchy; a model without one keeps its own material.
        if (!string.IsNullOrEmpty(skinMaterialName) && _bodyMatList.ContainsKey(skinMaterialName))
        {
            SkinnedMeshRenderer bodySkinnedMeshRenderer = body.transform.GetComponentInChildren<SkinnedMeshRenderer>();

            if (bodySkinnedMeshRenderer != null)
            {
                bodySkinnedMeshRenderer.sharedMaterial = _bodyMatList[skinMaterialName];
            }
        }

        UnitAttribute unitAttribute = new UnitAttribute();
        unitAttribute._srl = unit.nUnitSrl;
        unitAttribute._isPlayer = unit.bAlly == 1 ? true : false;
        unitAttribute._isHero = false;
        // HP and move speed are read from nrgStat at the indices given by the COMBAT_STAT enum
        // values.
        unitAttribute._hp = unitAttribute._maxHp = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_HP];
        // Item units get net group -1 and no heating target, whereas MakeUnitInit uses unit.nGroup
        // and the Pelvis bone.
        unitAttribute._netGroup = -1;
        unitAttribute._runSpeed = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_MOVE_SPEED];
        unitAttribute._heatingTarget = null;
        // FindTransform returns null when the model has no Fire_Dum node, which leaves the attack
        // target null.
        unitAttribute._attackTarget = FindTransform(body.transform, "Fire_Dum");
        unitAttribute._unitSize = 2;
        unitAttribute._level = unit.nLevel;

        // nSkillID 0 means no main skill; otherwise the same SkillInfo instance goes into both
        // _skillInfo and _skillInfoMain.
        if (unit.nSkillID != 0)
        {
            unitAttribute._skillInfo = unitAttribute._skillInfoMain = new SkillInfo(unit.nSkillID, _skillEffectManager);
            CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");

            string skillAnimationClipName = skillData.GetStringValue(unit.nSkillID, "Animation");

            int skillCheckFrame = -1;

            if (!string.IsNullOrEmpty(skillAnimationClipName))
            {
                // Only the Skill01 and Skill02 clip names map to a collision column; any other
                // name leaves skillCheckFrame at -1, so _skillFrame stays unset.
                switch (skillAnimationClipName)
                {
                    case "Skill01":
                        skillCheckFrame = consumeItemData.GetIntValue(unit.nDataID, "SKILL1_COLLISION");
                        break;
                    case "Skill02":
                        skillCheckFrame = consumeItemData.GetIntValue(unit.nDataID, "SKILL2_COLLISION");
                        break;
                    default:
                        break;
                }

                if (skillCheckFrame >= 0)
                {
                    // Converts the collision frame number to seconds within the clip by dividing
                    // the int by the clip's float frame rate, e.g. frame 12 at 30 fps gives 0.4.
                    // The body needs an Animation component holding the named clip.
                    unitAttribute._skillFrame = skillCheckFrame / body.GetComponent<Animation>().GetClip(skillAnimationClipName).frameRate;
                }
            }
        }

        // The on-spawn skill's collision columns are looked up in consume_item with the skill ID
        // as the row key, not the item's nDataID.
        if (spawnSkillCodeID > 0)
        {
            unitAttribute._skillInfoOnSpawn = new SkillInfo(spawnSkillCodeID, _skillEffectManager);

            CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");

            string skillAnimationClipName = skillData.GetStringValue(spawnSkillCodeID, "Animation");

            int skillCheckFrame = -1;

            if (!string.IsNullOrEmpty(skillAnimationClipName))
            {
                switch (skillAnimationClipName)
                {
                    case "Skill01":
                        skillCheckFrame = consumeItemData.GetIntValue(spawnSkillCodeID, "SKILL1_COLLISION");
                        break;
                    case "Skill02":
                        skillCheckFrame = consumeItemData.GetIntValue(spawnSkillCodeID, "SKILL2_COLLISION");
                        break;
                    default:
                        break;
                }

                // The spawn skill's timing is used only when the unit has no main skill, so a main
                // skill's _skillFrame always takes precedence.
                if (skillCheckFrame >= 0 && unit.nSkillID == 0)
                {
                    unitAttribute._skillFrame = skillCheckFrame / body.GetComponent<Animation>().GetClip(skillAnimationClipName).frameRate;
                }
            }
        }

        if (dieSkillCodeID > 0)
        {
            unitAttribute._skillInfoOnDie = new SkillInfo(dieSkillCodeID, _skillEffectManager);

            CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");

            string skillAnimationClipName = skillData.GetStringValue(dieSkillCodeID, "Animation");

            int skillCheckFrame = -1;

            if (!string.IsNullOrEmpty(skillAnimationClipName))
            {
                switch (skillAnimationClipName)
                {
                    case "Skill01":
                        skillCheckFrame = consumeItemData.GetIntValue(dieSkillCodeID, "SKILL1_COLLISION");
                        break;
                    case "Skill02":
                        skillCheckFrame = consumeItemData.GetIntValue(dieSkillCodeID, "SKILL2_COLLISION");
                        break;
                    default:
                        break;
                }

                // This block runs after the spawn block, so with no main skill and both on-spawn
                // and on-die frames set, the on-die value is the one kept.
                if (skillCheckFrame >= 0 && unit.nSkillID == 0)
                {
                    unitAttribute._skillFrame = skillCheckFrame / body.GetComponent<Animation>().GetClip(skillAnimationClipName).frameRate;
                }
            }
        }

        CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

        int attackCheckFrame = 0;
        // Normal attack collision frame; it is converted to seconds below only when the body has
        // an Animation component, which must then contain an Attack clip.
        attackCheckFrame = consumeItemData.GetIntValue(unit.nDataID, "ATTACK_COLLISION");
        int attackType = consumeItemData.GetIntValue(unit.nDataID, "ATTACK_TYPE");

        SetAttackType(unitAttribute, attackTypeData, attackType);

        Animation animation = body.GetComponent<Animation>();

        if (animation != null)
        {
            unitAttribute._attackFrame = attackCheckFrame / animation.GetClip("Attack").frameRate;
        }

        // Init gets no face or horse animation here; attackTime is the ATTACK_TIME value read from
        // the item row above.
        UnitController unitController = body.AddComponent<UnitController>();
        unitController.Init(unitAttribute, null, body != null ? animation : null, null, unit, attackTime);

        // Per-unit clips are loaded from Sound/BattleSound by the names in the item row's four
        // sound columns.
        unitController._attackSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", consumeItemData.GetStringValue(unit.nDataID, "ATTACK_SOUND"));
        unitController._hitSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", consumeItemData.GetStringValue(unit.nDataID, "HIT_SOUND"));
        unitController._deadSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", consumeItemData.GetStringValue(unit.nDataID, "DEAD_SOUND"));
        unitController._skillSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", consumeItemData.GetStringValue(unit.nDataID, "SKILL_SOUND"));

        if (unitController.attribute._skillInfo != null)
        {
            // Skill IDs 1300 through 1310 inclusive get the Aura_Sword battle effect prefab;
            // MakeUnitInit applies the same range.
            if (unitController.attribute._skillInfo._id >= 1300 && unitController.attribute._skillInfo._id <= 1310)
            {
                unitController._skillEffect = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", "Aura_Sword");
            }
        }

        return body;
    }

    /// <summary>
    /// Routes by hero flag, then data ID: heroes below 20000000 go to MakeHero and other heroes to
    /// MakeMonsterHero, while non-heroes below 30000000 go to MakeSoldier and the rest to
    /// MakeMonsterSoldier. For example, a non-hero with nDataID 25000000 is a soldier, but a hero
    /// with the same ID is a monster hero. MakeUnitInit repeats these thresholds to choose its data
    /// table, so the two places must change together.
    /// </summary>
    public GameObject MakeUnit(CCombatUnit unit)
    {
        if (unit.bHero == 1)
        {
            if (unit.nDataID < 20000000)
            {
                return MakeHero(unit);
            }
            else
            {
                return MakeMonsterHero(unit);
            }
        }
        else
        {
            if (unit.nDataID < 30000000)
            {
                return MakeSoldier(unit);
            }
            else
            {
                return MakeMonsterSoldier(unit);
            }
        }
    }

    /// <summary>
    /// Configures a building body made by MakeBuilding: it reads the BuildingController that
    /// MakeBuilding added, fills a UnitAttribute from the CCombatUnit and its structure row,
    /// registers resource effects and computes attack timing, then calls buildingController.Init. A
    /// body without a BuildingController leaves buildingController null at that final Init.
    /// </summary>
    public void SetBuilding(GameObject body, CCombatUnit unit)
    {
        BuildingController buildingController = body.GetComponent<BuildingController>();

        UnitAttribute unitAttribute = new UnitAttribute();
        unitAttribute._maxHp = unitAttribute._hp = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_HP];
        unitAttribute._srl = unit.nUnitSrl;
        unitAttribute._isPlayer = unit.bAlly == 1 ? true : false;
        unitAttribute._isHero = unit.bHero == 1 ? true : false;
        unitAttribute._hp = unitAttribute._maxHp = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_HP];
        unitAttribute._netGroup = unit.nGroup;
        unitAttribute._runSpeed = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_MOVE_SPEED];
        // Center_Dum and Fire_Dum are searched depth-first through the whole building hierarchy;
        // either can come back null.
        unitAttribute._heatingTarget = FindTransform(body.transform, "Center_Dum");
        unitAttribute._attackTarget = FindTransform(body.transform, "Fire_Dum");
        unitAttribute._level = unit.nLevel;
        unitAttribute._unitDataID = unit.nDataID;

        CSVData buildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
        CSVData structureTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

        // Buildings take their unit size from the EFFECT_SCALE column rather than a fixed value.
        unitAttribute._unitSize = buildingData.GetFloatValue(unit.nDataID, "EFFECT_SCALE");

        int attackType = buildingData.GetIntValue(unit.nDataID, "ATTACK_TYPE");

        SetAttackType(unitAttribute, attackTypeData, attackType);

        int structureType = buildingData.GetIntValue(unit.nDataID, "TYPE_ID");

        // Only the exact string T in the type's INCLUDE_WINPOINT column sets _uiHpInclude; any
        // other value, including empty, clears it.
        string areaBonus = structureTypeData.GetStringValue(structureType, "INCLUDE_WINPOINT");

        if (areaBonus.Equals("T") == true)
        {
            unitAttribute._uiHpInclude = true;
        }
        else
        {
            unitAttribute._uiHpInclude = false;
        }

        // Resource-producing structure types register their resource effect names with the effect
        // manager, and the combined bread-and-gold types register both names; other types register
        // nothing here.
        switch (structureType)
        {
            case (int)Constant.BUILDING_TYPE.BT_FIELD_BREAD:
            case (int)Constant.BUILDING_TYPE.BT_FOREST_BREAD:
            case (int)Constant.BUILDING_TYPE.BT_BASE_AREA_BREAD:
            case (int)Constant.BUILDING_TYPE.BT_SEA_BREAD:
                _skillEffectManager.EffectAdd("Battle_Bread", string.Empty, 20);
                break;
            case (int)Constant.BUILDING_TYPE.BT_MOUNTAIN_GOLD:
            case (int)Constant.BUILDING_TYPE.BT_FOREST_GOLD:
            case (int)Constant.BUILDING_TYPE.BT_BASE_AREA_GOLD:
            case (int)Constant.BUILDING_TYPE.BT_SEA_GOLD:
                _skillEffectManager.EffectAdd("Battle_Gold", string.Empty, 20);
                break;
            case (int)Constant.BUILDING_TYPE.BT_FIELD_MANASTONE:
            case (int)Constant.BUILDING_TYPE.BT_MOUNTAIN_MANASTONE:
                _skillEffectManager.EffectAdd("Battle_Manastone", string.Empty, 20);
                break;
            case (int)Constant.BUILDING_TYPE.BT_BASE_AREA_BREADGOLD:
            case (int)Constant.BUILDING_TYPE.BT_WINPOINT_BREADGOLD:
            case (int)Constant.BUILDING_TYPE.BT_CENTER_AREA_BREADGOLD:
                _skillEffectManager.EffectAdd("Battle_Gold", string.Empty, 20);
                _skillEffectManager.EffectAdd("Battle_Bread", string.Empty, 20);
                break;
        }

        // Takes the first Animation in the hierarchy, which can sit on a child object; that child
        // is where BuildingChildController is attached.
        Animation animation = body.GetComponentInChildren<Animation>();

        // With a skill, the attack collision frame sets both _attackFrame and _skillFrame and the
        // Attack clip must exist. Without a skill, the clip is checked first and a missing clip is
        // logged instead.
        if (unit.nSkillID != 0)
        {
            unitAttribute._skillInfo = new SkillInfo(unit.nSkillID, _skillEffectManager);

            if (animation != null)
            {
                BuildingChildController buildingAnimationEventHandler = animation.gameObject.AddComponent<BuildingChildController>();
                buildingAnimationEventHandler._buildingController = buildingController;

                int attackCheckFrame = buildingData.GetIntValue(unit.nDataID, "ATTACK_COLLISION");

                if (attackCheckFrame >= 0)
                {
                    unitAttribute._attackFrame = unitAttribute._skillFrame = attackCheckFrame / animation.GetClip("Attack").frameRate;
                }
            }
        }
        else
        {
            if (animation != null)
            {
                int attackCheckFrame = buildingData.GetIntValue(unit.nDataID, "ATTACK_COLLISION");

                // A value of -1 in ATTACK_COLLISION means no attack timing, while the skill branch
                // above accepts any value of 0 or more.
                if (attackCheckFrame != -1)
                {
                    AnimationClip ac = animation.GetClip("Attack");

                    if (ac != null)
                    {
                        unitAttribute._attackFrame = attackCheckFrame / ac.frameRate;
                    }
                    else
                    {
                        Debug.LogError(unit.nDataID + " have animation component. but it's not exist attack");
                    }
                }
            }
        }

        buildingController.Init(unitAttribute, animation);
    }

    /// <summary>
    /// Attaches a rune model to a building; runeID 0 means no rune. The prefab named in the rune
    /// row's PREFAB column always loads from the territory01 folder and sits at local origin under
    /// the parent's Fire_Dum node, or at scene root when no Fire_Dum is found.
    /// </summary>
    public void AddRune(Transform parentTransform, int runeID)
    {
        if (runeID != 0)
        {
            CSVData runeData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");

            string runeName = runeData.GetStringValue(runeID, "PREFAB");

            GameObject runeObject = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", runeName));
            runeObject.transform.parent = FindTransform(parentTransform, "Fire_Dum");
            runeObject.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Instantiates a structure model and adds a BuildingController that carries the structure ID
    /// and the footprint size from structure_type.
    /// </summary>
    public GameObject MakeBuilding(int id, Vector3 position)
    {
        CSVData buildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData sizeData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

        string modelPrefabName = buildingData.GetStringValue(id, "MODELING_PREFAB");

        int structureType = buildingData.GetIntValue(id, "TYPE_ID");

        // Walls always start from the _0 variant; MakeInnerWall later swaps the mesh for _1, _2 or
        // _3 depending on neighbours.
        if (structureType == (int)Constant.BUILDING_TYPE.BT_WALL)
        {
            modelPrefabName += "_0";
        }

        GameObject body;

        // The art folder follows the ID range: 80000 to 89999 uses territory03, 90000 through
        // 100000 inclusive uses territory02, and every other ID uses territory01. For example, ID
        // 95000 loads from territory02.
        if (id >= 80000 && id < 90000)
        {
            body = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory03/prefab", modelPrefabName));
        }
        else
        if (id >= 90000 && id <= 100000)
        {
            body = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory02/prefab", modelPrefabName));
        }
        else
        {
            body = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", modelPrefabName));
        }

        if (structureType == (int)Constant.BUILDING_TYPE.BT_WALL)
        {
            _innerWallList.Add(body);
        }

        BuildingController buildingController = body.AddComponent<BuildingController>();

        buildingController._structureID = id;
        // Footprint width and height come from the HSIZE and VSIZE columns of the structure's type
        // row.
        buildingController.width = sizeData.GetIntValue(buildingData.GetIntValue(id, "TYPE_ID"), "HSIZE");
        buildingController.height = sizeData.GetIntValue(buildingData.GetIntValue(id, "TYPE_ID"), "VSIZE");

        Animation animation = body.GetComponentInChildren<Animation>();

        // Structure IDs 800 to 899 get no BuildingChildController; every other structure with an
        // Animation in its hierarchy gets one linked back to this controller.
        if (buildingController._structureID >= 800 && buildingController._structureID <= 899)
        {
        }
        else
        {
            if (animation != null)
            {
                BuildingChildController buildingAnimationEventHandler = animation.gameObject.AddComponent<BuildingChildController>();
                buildingAnimationEventHandler._buildingController = buildingController;
            }
        }

        return body;
    }

    /// <summary>
    /// Chooses a connected wall shape for every wall collected by MakeBuilding, so the walls must
    /// already be placed. Each wall casts two 1-unit rays on the EnemyUnit layer, along its right
    /// axis and along its negative forward axis, and a hit whose BuildingController is also a wall
    /// marks that side as occupied. The mesh of the matching suffixed prefab is then copied onto
    /// the wall.
    /// </summary>
    public void MakeInnerWall()
    {
        RaycastHit hitInfo;

        CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        int structureType = 0;

        foreach (GameObject innerWall in _innerWallList)
        {
            bool existLeft = false;
            bool existRight = false;

            // The mask has only the EnemyUnit bit set, so walls must be on that layer to find each
            // other. A hit along the right axis counts as the left neighbour.
            if (Physics.Raycast(innerWall.transform.position, innerWall.transform.right, out hitInfo, 1.0f, 1 << LayerMask.NameToLayer("EnemyUnit")))
            {
                BuildingController selectedobj = hitInfo.transform.GetComponent<BuildingController>();

                if (selectedobj != null)
                {
                    structureType = structureData.GetIntValue(selectedobj._structureID, "TYPE_ID");

                    if (structureType == (int)Constant.BUILDING_TYPE.BT_WALL)
                    {
                        existLeft = true;
                    }
                }
            }

            // A hit along the negative forward axis counts as the right neighbour.
            if (Physics.Raycast(innerWall.transform.position, -innerWall.transform.forward, out hitInfo, 1.0f, 1 << LayerMask.NameToLayer("EnemyUnit")))
            {
                BuildingController selectedobj = hitInfo.transform.GetComponent<BuildingController>();

                if (selectedobj != null)
                {
                    structureType = structureData.GetIntValue(selectedobj._structureID, "TYPE_ID");

                    if (structureType == (int)Constant.BUILDING_TYPE.BT_WALL)
                    {
                        existRight = true;
                    }
                }
            }

            string modelPrefabName = structureData.GetStringValue(innerWall.GetComponent<BuildingController>()._structureID, "MODELING_PREFAB");

            // Both neighbours select _3, left only _2, right only _1; with neither, the wall keeps
            // the _0 mesh from MakeBuilding. For example, a wall with another wall one unit to its
            // right and none behind becomes _2.
            if (existLeft == true && existRight == true)
            {
                modelPrefabName += "_3";

                // A temporary instance supplies the mesh and is destroyed right after the copy;
                // Object.Destroy takes effect at the end of the frame. Variants always load from
                // territory01, whatever the wall's ID range.
                GameObject go = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", modelPrefabName));
                MeshFilter mf = go.GetComponent<MeshFilter>();

                innerWall.GetComponent<MeshFilter>().mesh = mf.mesh;
                Object.Destroy(go);
            }
            else if (existLeft == true)
            {
                modelPrefabName += "_2";

                GameObject go = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", modelPrefabName));
                MeshFilter mf = go.GetComponent<MeshFilter>();

                innerWall.GetComponent<MeshFilter>().mesh = mf.mesh;
                Object.Destroy(go);
            }
            else if (existRight == true)
            {
                modelPrefabName += "_1";

                GameObject go = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", modelPrefabName));
                MeshFilter mf = go.GetComponent<MeshFilter>();

                innerWall.GetComponent<MeshFilter>().mesh = mf.mesh;
                Object.Destroy(go);
            }
        }
    }

    /// <summary>
    /// Instantiates a monster hero from its monster_hero row with no face or horse, sized by the
    /// row's EFFECT_SCALE.
    /// </summary>
    GameObject MakeMonsterHero(CCombatUnit unit)
    {
        CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");

        string bodyModelName = heroData.GetStringValue(unit.nDataID, "MODEL_PREFAB");

        if (!_bodyModelList.ContainsKey(bodyModelName))
        {
            _bodyModelList.Add(bodyModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroMonsterHero", bodyModelName));
        }

        GameObject body = Object.Instantiate(_bodyModelList[bodyModelName]);

        MakeUnitInit(unit, body, null, null, heroData.GetFloatValue(unit.nDataID, "EFFECT_SCALE"));

        return body;
    }

    /// <summary>
    /// Assembles a hero from the equipment slots in unit.nEquipItemID: index 1 is armor (the body),
    /// 0 the weapon, 2 the spare weapon and 3 the horse. A zero slot falls back to the class
    /// defaults in the class table, gendered for the armor slot. Face, weapons and horse are
    /// instantiated and parented under the body, and having a horse decides the unit size passed to
    /// MakeUnitInit.
    /// </summary>
    GameObject MakeHero(CCombatUnit unit)
    {
        GameObject face = null;
        GameObject weapon = null;
        GameObject spareWeapon = null;
        GameObject horse = null;

        CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData classData = ClassSingleton<CSVDataManager>.Instance.GetData("class");
        CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");

        Constant.JOB_CLASS jobClass = (Constant.JOB_CLASS)heroData.GetIntValue(unit.nDataID, "CLASS");

        // Only the exact GENDER value M counts as male; anything else uses the female default
        // armor.
        bool isMan = heroData.GetStringValue(unit.nDataID, "GENDER").Equals("M");

        int equipID = unit.nEquipItemID[1];

        if (equipID == 0)
        {
            equipID = classData.GetIntValue((int)jobClass, isMan == true ? "MALE_BASIC_SLOT1" : "FEMALE_BASIC_SLOT1");
        }

        string bodyModelName = itemData.GetStringValue(equipID, "ITEM_PREFAB");

        if (!_bodyModelList.ContainsKey(bodyModelName))
        {
            _bodyModelList.Add(bodyModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroArmor", bodyModelName));
        }

        GameObject body = Object.Instantiate(_bodyModelList[bodyModelName]);

        string bodyMaterialName = heroData.GetStringValue(unit.nDataID, "BODY_MAT");

        SkinnedMeshRenderer bodySkinnedMeshRenderer = body.transform.GetComponentInChildren<SkinnedMeshRenderer>();

        // sharedMaterials returns an array, and changing an element has no effect until the array
        // is assigned back below.
        Material[] materials = bodySkinnedMeshRenderer.sharedMaterials;

        if (!_bodyMatList.ContainsKey(bodyMaterialName))
        {
            _bodyMatList.Add(bodyMaterialName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/Character/Hero/ArmorMaterials", bodyMaterialName));
        }

        // Only the second material slot takes the hero body material; an armor model with a single
        // material keeps its own.
        if (materials.Length > 1)
        {
            materials[1] = _bodyMatList[bodyMaterialName];
        }

        bodySkinnedMeshRenderer.sharedMaterials = materials;

        string faceModelName = heroData.GetStringValue(unit.nDataID, "FACE_PREFAB");

        // An empty FACE_PREFAB skips the face, and the null face is then passed on to MakeUnitInit
        // and Init.
        if (!faceModelName.Equals(string.Empty))
        {
            if (!_faceModelList.ContainsKey(faceModelName))
            {
                _faceModelList.Add(faceModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace", faceModelName));
            }

            face = Object.Instantiate(_faceModelList[faceModelName]);
            face.transform.parent = body.transform;
        }

        int weaponID = unit.nEquipItemID[0];
        string weaponModelName;

        if (weaponID == 0)
        {
            weaponModelName = itemData.GetStringValue(classData.GetIntValue((int)jobClass, "BASIC_SLOT0"), "ITEM_PREFAB");
        }
        else
        {
            weaponModelName = itemData.GetStringValue(weaponID, "ITEM_PREFAB");
        }

        if (!weaponModelName.Equals(string.Empty))
        {
            if (!_weaponModelList.ContainsKey(weaponModelName))
            {
                _weaponModelList.Add(weaponModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Weapon", weaponModelName));
            }

            weapon = Object.Instantiate(_weaponModelList[weaponModelName]);

            // Archers hold the main weapon on the left hand bone and every other class on the
            // right; the spare weapon always goes to the left hand, so an archer with both has two
            // objects on the same bone.
            if (jobClass == Constant.JOB_CLASS.JC_ARCHER)
            {
                weapon.transform.parent = body.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
            }
            else
            {
                weapon.transform.parent = body.transform.FindChild("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
            }

            // The zeroed local position and rotation snap the weapon onto the hand bone.
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;
        }

        int spareWeaponID = unit.nEquipItemID[2];
        string spareWeaponModelName;

        if (spareWeaponID == 0)
        {
            spareWeaponModelName = itemData.GetStringValue(classData.GetIntValue((int)jobClass, "BASIC_SLOT2"), "ITEM_PREFAB");
        }
        else
        {
            spareWeaponModelName = itemData.GetStringValue(spareWeaponID, "ITEM_PREFAB");
        }

        if (!spareWeaponModelName.Equals(string.Empty))
        {
            if (!_weaponModelList.ContainsKey(spareWeaponModelName))
            {
                _weaponModelList.Add(spareWeaponModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Weapon", spareWeaponModelName));
            }

            spareWeapon = Object.Instantiate(_weaponModelList[spareWeaponModelName]);

            spareWeapon.transform.parent = body.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
            spareWeapon.transform.localPosition = Vector3.zero;
            spareWeapon.transform.localRotation = Quaternion.identity;
        }

        int horseID = unit.nEquipItemID[3];
        string horseModelName;

        if (horseID == 0)
        {
            horseModelName = itemData.GetStringValue(classData.GetIntValue((int)jobClass, "BASIC_SLOT3"), "ITEM_PREFAB");
        }
        else
        {
            horseModelName = itemData.GetStringValue(horseID, "ITEM_PREFAB");
        }

        if (!horseModelName.Equals(string.Empty))
        {
            if (!_horseModelList.ContainsKey(horseModelName))
            {
                _horseModelList.Add(horseModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/Horse", horseModelName));
            }

            horse = Object.Instantiate(_horseModelList[horseModelName]);
            // A mounted hero gets unit size 2.0, which also scales the hero marker particle;
            // without a horse the size is 1.0.
            horse.transform.parent = body.transform;

            MakeUnitInit(unit, body, face, horse, 2.0f);
        }
        else
        {
            MakeUnitInit(unit, body, face, horse, 1.0f);
        }

        return body;
    }

    /// <summary>
    /// Depth-first, pre-order search by exact name, starting at body itself and trying children in
    /// index order; it returns the first match or null. For example, with Root &gt; A &gt; Fire_Dum
    /// and Root &gt; Fire_Dum as the second child, the node under A is returned.
    /// </summary>
    Transform FindTransform(Transform body, string findName)
    {
        if (body.name.Equals(findName))
        {
            return body;
        }

        if (body.childCount > 0)
        {
            for (int index = 0; index < body.childCount; index++)
            {
                Transform retTransform = FindTransform(body.GetChild(index), findName);

                if (retTransform != null)
                {
                    return retTransform;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Shared final step for heroes, soldiers and monsters: fills a UnitAttribute from the
    /// CCombatUnit, adds a hero marker, chooses the data table by the same hero and ID thresholds
    /// as MakeUnit, resolves attack and skill timing, and adds the UnitController with sounds from
    /// that table. The body must carry an Animation with an Attack clip.
    /// </summary>
    void MakeUnitInit(CCombatUnit unit, GameObject body, GameObject face, GameObject horse, float unitSize)
    {
        UnitAttribute unitAttribute = new UnitAttribute();
        unitAttribute._srl = unit.nUnitSrl;

        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(unit.bAlly);

        // The player side comes from UserManager's group for bAlly, and only CUG_MY counts as the
        // player.
        unitAttribute._isPlayer = group == Constant.COMBAT_UNIT_GROUP.CUG_MY ? true : false;

        unitAttribute._isHero = unit.bHero == 1 ? true : false;
        unitAttribute._hp = unitAttribute._maxHp = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_HP];
        unitAttribute._netGroup = unit.nGroup;
        unitAttribute._runSpeed = unit.nrgStat[(int)Constant.COMBAT_STAT.CS_MOVE_SPEED];
        // The Pelvis and L_Weapon bones become the heating and attack targets; either is null if
        // the model lacks that bone.
        unitAttribute._heatingTarget = FindTransform(body.transform, "Pelvis");
        unitAttribute._attackTarget = FindTransform(body.transform, "L_Weapon");
        unitAttribute._unitSize = unitSize;
        unitAttribute._level = unit.nLevel;

        CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

        // Holds whichever of hero, monster_hero, soldier or monster_soldier matches the unit;
        // every branch below sets it, and it is read again for skill frames and sounds.
        CSVData experienceDataManager = null;

        int attackCheckFrame = 0;
        int attackTime = 0;

        if (unit.bHero == 1)
        {
            if (unitAttribute._isPlayer == true)
            {
                GameObject go = Object.Instantiate(_heroMarkingBlueObject);

                ParticleSystem ps = go.GetComponent<ParticleSystem>();

                // The particle start size grows with unit size, e.g. a mounted hero at size 2.0
                // shows a marker twice the prefab's size.
                ps.startSize *= unitAttribute._unitSize;

                go.transform.parent = body.transform;
                go.transform.localPosition = Vector3.zero;
            }
            else
            {
                GameObject go = Object.Instantiate(_heroMarkingRedObject);

                ParticleSystem ps = go.GetComponent<ParticleSystem>();

                ps.startSize *= unitAttribute._unitSize;

                go.transform.parent = body.transform;
                go.transform.localPosition = Vector3.zero;
            }

            if (unit.nDataID < 20000000)
            {
                experienceDataManager = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
                attackCheckFrame = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_COLLISION");

                CSVData jobData = ClassSingleton<CSVDataManager>.Instance.GetData("class");
                attackTime = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TIME");
                // Player-style heroes take their attack type from their class row, while monster
                // heroes and soldiers read ATTACK_TYPE from their own row.
                int attackType = jobData.GetIntValue(experienceDataManager.GetIntValue(unit.nDataID, "CLASS"), "ATTACK_TYPE");

                SetAttackType(unitAttribute, attackTypeData, attackType);
            }
            else
            {
                experienceDataManager = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");
                attackCheckFrame = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_COLLISION");

                attackTime = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TIME");
                int attackType = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TYPE");

                SetAttackType(unitAttribute, attackTypeData, attackType);
            }
        }
        else
        {
            if (unit.nDataID < 30000000)
            {
                experienceDataManager = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
                attackCheckFrame = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_COLLISION");
                attackTime = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TIME");
                int attackType = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TYPE");

                SetAttackType(unitAttribute, attackTypeData, attackType);
            }
            else
            {
                experienceDataManager = ClassSingleton<CSVDataManager>.Instance.GetData("monster_soldier");
                attackCheckFrame = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_COLLISION");
                attackTime = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TIME");
                int attackType = experienceDataManager.GetIntValue(unit.nDataID, "ATTACK_TYPE");

                SetAttackType(unitAttribute, attackTypeData, attackType);
            }
        }

        // Converts the collision frame to seconds, e.g. 9 frames at 30 fps is 0.3 s; the Attack
        // clip must exist on the body's Animation.
        unitAttribute._attackFrame = attackCheckFrame / body.GetComponent<Animation>().GetClip("Attack").frameRate;

        if (unit.nSkillID != 0)
        {
            unitAttribute._skillInfo = new SkillInfo(unit.nSkillID, _skillEffectManager);
            CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");

            string skillAnimationClipName = skillData.GetStringValue(unit.nSkillID, "Animation");

            int skillCheckFrame = -1;

            // A skill that swaps the missile effect has that missile registered with the effect
            // manager up front.
            string skillChangeMissileName = skillData.GetStringValue(unit.nSkillID, "CHANGE_MISSILE_EFFECT");

            if (!string.IsNullOrEmpty(skillChangeMissileName))
            {
                _skillEffectManager.SkillMissileAdd(skillChangeMissileName, string.Empty, string.Empty);
            }

            // Here the switch runs for any clip name; an empty or unmatched name falls to default
            // and leaves no skill frame.
            switch (skillAnimationClipName)
            {
                case "Skill01":
                    skillCheckFrame = experienceDataManager.GetIntValue(unit.nDataID, "SKILL1_COLLISION");
                    break;
                case "Skill02":
                    skillCheckFrame = experienceDataManager.GetIntValue(unit.nDataID, "SKILL2_COLLISION");
                    break;
                default:
                    break;
            }

            if (skillCheckFrame >= 0)
            {
                unitAttribute._skillFrame = skillCheckFrame / body.GetComponent<Animation>().GetClip(skillAnimationClipName).frameRate;
            }
        }

        UnitController unitController = body.AddComponent<UnitController>();
        // Face and horse Animations are passed only when those objects exist.
        unitController.Init(unitAttribute, face != null ? face.GetComponent<Animation>() : null, body != null ? body.GetComponent<Animation>() : null, horse != null ? horse.GetComponent<Animation>() : null, unit, attackTime);

        unitController._attackSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", experienceDataManager.GetStringValue(unit.nDataID, "ATTACK_SOUND"));
        unitController._hitSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", experienceDataManager.GetStringValue(unit.nDataID, "HIT_SOUND"));
        unitController._deadSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", experienceDataManager.GetStringValue(unit.nDataID, "DEAD_SOUND"));
        unitController._skillSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", experienceDataManager.GetStringValue(unit.nDataID, "SKILL_SOUND"));

        if (unitController.attribute._skillInfo != null)
        {
            if (unitController.attribute._skillInfo._id >= 1300 && unitController.attribute._skillInfo._id <= 1310)
            {
                unitController._skillEffect = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", "Aura_Sword");
            }
        }
    }

    /// <summary>
    /// Copies one attackType row into the attribute and registers its effects with the effect
    /// manager. An attackType of -1 stores only the type and leaves every other attack field
    /// untouched.
    /// </summary>
    void SetAttackType(UnitAttribute attribute, CSVData attackTypeData, int attackType)
    {
        attribute._attackType = attackType;
        
        if (attackType != -1)
        {
            attribute._normalAttackStartEffect = attackTypeData.GetStringValue(attackType, "Effect_from");

            // Random.Range with int bounds excludes the maximum, so this picks ATTACK_SOUND1 to
            // ATTACK_SOUND4 per unit; the hit sound below picks HIT_SOUND1 or HIT_SOUND2.
            string attackSoundStartName = "ATTACK_SOUND" + Random.Range(1, 5);

            attribute._normalAttackStartSound = attackTypeData.GetStringValue(attackType, attackSoundStartName);
            // The start sound clip is loaded by name regardless of the effect; only the
            // registration below depends on a non-empty start effect.
            attribute._attackAudioClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", attribute._normalAttackStartSound);

            if (attribute._normalAttackStartEffect != string.Empty)
            {
                _skillEffectManager.SkillAdd(attribute._normalAttackStartEffect, attribute._normalAttackStartSound);
            }

            attribute._normalAttackPrefabs = attackTypeData.GetStringValue(attackType, "Effect_missile");
            // The missile name as read is also kept in _normalAttackPrefabsOrignin.
            attribute._normalAttackPrefabsOrignin = attribute._normalAttackPrefabs;

            string attackSoundHitStartName = "HIT_SOUND" + Random.Range(1, 3);

            attribute._normalAttackTargetSound = attackTypeData.GetStringValue(attackType, attackSoundHitStartName);

            string missileZoneEffect = attackTypeData.GetStringValue(attackType, "Effect_zone");

            if (missileZoneEffect != string.Empty)
            {
                _skillEffectManager.SkillAdd(missileZoneEffect, attackTypeData.GetStringValue(attackType, "Sound_zone"));
            }

            if (attribute._normalAttackPrefabs != string.Empty)
            {
                // The missile is registered together with its zone effect name, which can be
                // empty.
                _skillEffectManager.SkillMissileAdd(attribute._normalAttackPrefabs, string.Empty, missileZoneEffect);
            }

            int skillType = attackTypeData.GetIntValue(attackType, "TYPE");

            attribute._normalAttackTargetEffect = attackTypeData.GetStringValue(attackType, "Effect_targetUnit");

            if (attribute._normalAttackTargetEffect != string.Empty)
            {
                _skillEffectManager.SkillDamageAdd(skillType, attribute._normalAttackTargetEffect, attribute._normalAttackTargetSound);
            }

            // Heal attacks also register the Heal_T effect under ST_HEAL_ASSIST, whether or not
            // they have a target effect.
            if (skillType == (int)Constant.SKILL_TYPE.ST_HEAL)
            {
                _skillEffectManager.SkillDamageAdd((int)Constant.SKILL_TYPE.ST_HEAL_ASSIST, "Heal_T", attribute._normalAttackTargetSound);
            }

            // CAMERA_EFFECT is cast to byte, so only its low 8 bits are kept.
            attribute._attackCameraEffect = (byte)attackTypeData.GetIntValue(attackType, "CAMERA_EFFECT");
            attribute._attackPath = attackTypeData.GetIntValue(attackType, "MISSILE_PATH");
            attribute._attackSpeed = attackTypeData.GetIntValue(attackType, "MISSILE_MOVE_SPEED");
        }
    }

    /// <summary>
    /// Builds an ordinary soldier. The material depends on side, using MY_SIDE_MAT for the local
    /// player's group and ENEMY_SIDE_MAT otherwise, and a horse is attached only when USABLE_HORSE
    /// is T.
    /// </summary>
    GameObject MakeSoldier(CCombatUnit unit)
    {
        GameObject horse = null;

        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

        string bodyModelName = soldierData.GetStringValue(unit.nDataID, "MODEL_PREFAB");
        string bodyMaterialName;

        Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetUserGroup(unit.bAlly);

        if (group == Constant.COMBAT_UNIT_GROUP.CUG_MY)
        {
            bodyMaterialName = soldierData.GetStringValue(unit.nDataID, "MY_SIDE_MAT");
        }
        else
        {
            bodyMaterialName = soldierData.GetStringValue(unit.nDataID, "ENEMY_SIDE_MAT");
        }

        if (!_bodyModelList.ContainsKey(bodyModelName))
        {
            _bodyModelList.Add(bodyModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/Soldier", bodyModelName));
        }

        GameObject body = Object.Instantiate(_bodyModelList[bodyModelName]);

        if (!_bodyMatList.ContainsKey(bodyMaterialName))
        {
            Material insertMat = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/Character/SoldierMaterials", bodyMaterialName);

            // A missing material is logged but still cached as null, so later soldiers with the
            // same name skip the load and reach the null check below.
            if (insertMat == null)
            {
                Debug.LogError("soldier mat insert error ArtAsset/Character/SoldierMaterials" + bodyMaterialName);
            }

            _bodyMatList.Add(bodyMaterialName, insertMat);
        }

        SkinnedMeshRenderer bodySkinnedMeshRenderer = body.transform.GetComponentInChildren<SkinnedMeshRenderer>();
        Material selectedMaterial = _bodyMatList[bodyMaterialName];

        if (selectedMaterial == null)
        {
            Debug.LogError("soldier mat insert ArtAsset/Character/SoldierMaterials" + bodyMaterialName);
        }
        else
        {
            bodySkinnedMeshRenderer.sharedMaterial = selectedMaterial;
        }

        if (soldierData.GetStringValue(unit.nDataID, "USABLE_HORSE").Equals("T"))
        {
            string horseModelName;

            // The horse choice uses bAlly == 1 directly, while the material above uses the
            // UserManager group.
            if (unit.bAlly == 1)
            {
                horseModelName = soldierData.GetStringValue(unit.nDataID, "HORSE_PREFAB");
            }
            else
            {
                horseModelName = soldierData.GetStringValue(unit.nDataID, "ENEMY_HORSE_PREFAB");
            }

            if (!horseModelName.Equals(string.Empty))
            {
                if (!_horseModelList.ContainsKey(horseModelName))
                {
                    _horseModelList.Add(horseModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/Horse", horseModelName));
                }

                horse = Object.Instantiate(_horseModelList[horseModelName]);
                horse.transform.parent = body.transform;
            }
            
            // USABLE_HORSE set to T always gives size 2.0, even when the horse prefab name is
            // empty and no horse was attached.
            MakeUnitInit(unit, body, null, horse, 2.0f);
        }
        else
        {
            MakeUnitInit(unit, body, null, horse, 1.0f);
        }

        return body;
    }

    /// <summary>
    /// Monster soldiers come from monster_soldier, load their prefab from the same Soldier folder
    /// and cache as soldiers, get no material or horse, and take their size from EFFECT_SCALE.
    /// </summary>
    GameObject MakeMonsterSoldier(CCombatUnit unit)
    {
        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_soldier");

        string bodyModelName = soldierData.GetStringValue(unit.nDataID, "MODEL_PREFAB");

        if (!_bodyModelList.ContainsKey(bodyModelName))
        {
            _bodyModelList.Add(bodyModelName, MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/Soldier", bodyModelName));
        }

        GameObject body = Object.Instantiate(_bodyModelList[bodyModelName]);

        MakeUnitInit(unit, body, null, null, soldierData.GetFloatValue(unit.nDataID, "EFFECT_SCALE"));

        return body;
    }

    /// <summary>
    /// Returns the text after the last '/', e.g. Prefabs/Weapon/Sword gives Sword; a string without
    /// '/' comes back unchanged, and one ending in '/' gives an empty string.
    /// </summary>
    string LastString(string source)
    {
        string[] sp = source.Split(new char[]{'/'});

        if (sp.Length > 0)
        {
            return sp[sp.Length - 1];
        }
        else
        {
            return source;
        }
    }

    void AddAnimationEvent(string name, int frame, Animation ani, string aniName, string functionName)
    {
    }

    /// <summary>
    /// Must run before any Make method or MakeInnerWall: it stores the effect manager, creates
    /// empty caches and the wall list, and loads both hero marker templates. Calling it again drops
    /// all cached prefabs, materials and collected walls.
    /// </summary>
    public void InitResource(SkillEffectManager skillEffectManager)
    {
        _skillEffectManager = skillEffectManager;

        _bodyModelList = new Dictionary<string, GameObject>();
        _bodyMatList = new Dictionary<string, Material>();

        _faceModelList = new Dictionary<string, GameObject>();
        _horseModelList = new Dictionary<string, GameObject>();

        _weaponModelList = new Dictionary<string, GameObject>();

        _heroMarkingBlueObject = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", "Hero_Blue");
        _heroMarkingRedObject = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", "Hero_Red");

        _innerWallList = new List<GameObject>();
    }

    /// <summary>
    /// Puts every clip except IdleHorse on layer 1 at weight 0 in blend mode, masked to the Spine
    /// subtree so it drives only the upper body; IdleHorse is masked to the Pelvis subtree instead.
    /// The body needs an Animation component and the Biped/Pelvis bone path.
    /// </summary>
    void AnimationSetting(GameObject body)
    {
        Transform upperTransform = body.transform.FindChild("Biped/Pelvis/Spine");

        foreach (AnimationState aniState in body.GetComponent<Animation>())
        {
            if (!aniState.name.Equals("IdleHorse"))
            {
                aniState.weight = 0;
                aniState.layer = 1;
                aniState.blendMode = AnimationBlendMode.Blend;
                aniState.AddMixingTransform(upperTransform);
                body.GetComponent<Animation>()[aniState.name].AddMixingTransform(upperTransform);
            }
            else
            {
                body.GetComponent<Animation>()[aniState.name].AddMixingTransform(body.transform.FindChild("Biped/Pelvis"));
            }
        }
    }
}
