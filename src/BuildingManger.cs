/*
 * Keeps the territory scene's building objects in three lists: all buildings, those with crafting
 * slots, and outer-wall pieces. It keeps their visuals in step with the structure records in
 * StructureManger and the CSV tables. Server structure records enter through ConstructBuilding,
 * which spawns and places an object and registers it through AddBuilding; UpgradeBuilding and
 * RemoveBuilding later find that object by its serial. The Update methods refresh per-type visuals
 * and return early outside the "TerritoryManage01" scene. CheckUpgradeBuilding toggles upgrade
 * arrows by comparing next-level requirements with the castle level and the lord's resources, and
 * ShowNewBuildingCount turns castle-level build limits into a count of buildings still allowed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BuildingManger : ClassSingleton<BuildingManger>
{
    /// <summary>
    /// Every registered building, unique by _fixedData.Srl; the other two lists hold subsets of it
    /// and are pruned together in RemoveBuilding.
    /// </summary>
    List<BuildingObject> _BuildingList;
    /// <summary>
    /// Buildings whose type has a MAX_MAKING_SLOT above zero; UpdateCraft refreshes only these.
    /// </summary>
    List<BuildingObject> _produceBuildingList;
    /// <summary>
    /// Buildings whose type Util.IsOuterWallType accepts; their lowest level selects the wall
    /// prefab in UpdateOutWall.
    /// </summary>
    List<BuildingObject> _OutWallBuildingList;
    /// <summary>
    /// structure_type table keyed by type ID, read in AddBuilding to decide list membership.
    /// </summary>
    CSVData _TypeData;
    [SerializeField]
    private GameObject _wall;
    /// <summary>
    /// Wall level last applied by UpdateOutWall; 0 until a wall is spawned or after an init reset.
    /// </summary>
    int _WallLevel;

    public bool _IsInit;

    /// <summary>
    /// Creates the lists and loads the type table up front, so AddBuilding works even before Init
    /// is called.
    /// </summary>
    public BuildingManger()
    {
        _BuildingList = new List<BuildingObject>();
        _produceBuildingList = new List<BuildingObject>();
        _OutWallBuildingList = new List<BuildingObject>();
        _TypeData = CSVDataManager.Instance.GetData("structure_type");
    }

    /// <summary>
    /// Empties all three lists without destroying their game objects and reloads the type table
    /// from CSVDataManager. _WallLevel and _wall are left unchanged.
    /// </summary>
    public void Init()
    {
        if(_BuildingList != null)
        {
            _BuildingList.Clear();
        }
        if (_produceBuildingList != null)
        {
            _produceBuildingList.Clear();
        }
        if (_OutWallBuildingList != null)
        {
            _OutWallBuildingList.Clear();
        }
        
        _TypeData = CSVDataManager.Instance.GetData("structure_type");

    }

    public void AddBuilding( BuildingObject building)
    {
        // A serial that is already registered is ignored, so adding the same record twice leaves
        // every list unchanged.
        if (FindBuildingObject(building._fixedData.Srl) != null)
        {
            return;
        }
        _BuildingList.Add(building);
        // The two membership checks are independent, so one building can sit in both sub-lists.
        if (_TypeData.GetIntValue(building._fixedData.TypeID, "MAX_MAKING_SLOT") > 0)
        {
            _produceBuildingList.Add(building);
        }

        if (Util.IsOuterWallType((Constant.STRUCTURE_TYPE)building._fixedData.TypeID))
        {
            _OutWallBuildingList.Add(building);
        }
    }

    /// <summary>
    /// Finds the building by serial and spawns an environment effect for some IDs. It then either
    /// hands a treasure box to its close animation or destroys the object and drops its structure
    /// record. A serial that is not registered does nothing.
    /// </summary>
    public void RemoveBuilding( long srl , TPRemoveBuilding.OnAnimEndAction _actionAnimEnd = null)
    {
        foreach ( BuildingObject building in _BuildingList)
        {
            if(building._fixedData.Srl == srl)
            {
                // leaf effect
                if (building._fixedData.Id == 3201)
                {
                    // The effect is placed at the building's position and destroyed after five
                    // seconds, independent of what happens to the building itself.
                    GameObject leafEffect = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", "Leaf_G", false), building.gameObject.transform.position, Quaternion.identity) as GameObject;
                    GameObject.Destroy(leafEffect, 5f);
                }
                else if (building._fixedData.Id == 3301)
                {
                    GameObject leafEffect = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", "Leaf_R", false), building.gameObject.transform.position, Quaternion.identity) as GameObject;
                    GameObject.Destroy(leafEffect, 5f);
                }
                else if (building._fixedData.Id == 3401)
                {
                    GameObject leafEffect = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", "Rock", false), building.gameObject.transform.position, Quaternion.identity) as GameObject;
                    GameObject.Destroy(leafEffect, 5f);
                }
                
                // treasurebox close.
                if (building._fixedData.Id == 3501 && _actionAnimEnd != null)
                {
                    // With a callback given, the treasure controller receives the serial, the
                    // object and the callback to run the close animation; this path skips the
                    // immediate Destroy and the StructureManger removal below.
                    TreasureController treasure = building.gameObject.GetComponentInChildren<TreasureController>();
                    if (treasure != null)
                    {
                        treasure.StartDestroyAnim(building._fixedData.Srl, building.gameObject, _actionAnimEnd);
                    }
                }
                else
                {
                    GameObject.Destroy(building.gameObject);
                    StructureManger.Instance.RemoveStructure(building._fixedData.Srl);
                }

                // Removing from the list being enumerated only works because the loop breaks right
                // after; continuing the foreach would throw on the next iteration.
                _BuildingList.Remove(building);
                _produceBuildingList.Remove(building);
                _OutWallBuildingList.Remove(building);
                break;
            }
        }
    }

    /// <summary>
    /// Linear scan over all registered buildings; returns 0 when none has the given type.
    /// </summary>
    public int GetTypeCount( int TypeID )
    {
        int count = 0;
        foreach( BuildingObject building in _BuildingList )
        {
            if( building._fixedData.TypeID == TypeID )
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the first building with the serial, or null; AddBuilding keeps serials unique, so at
    /// most one can match.
    /// </summary>
    public BuildingObject FindBuildingObject( long srl )
    {
        BuildingObject building = null;
        if (_BuildingList == null)
            return building;
        building = _BuildingList.Find(x => x._fixedData.Srl == srl);

        return building;
    }

    public void ConstructBuilding( CStructure pdata)
    {
        // A null result from the creator means nothing is placed, timed or registered.
        GameObject target = BuildingCreator.CreateBuilding(pdata.ID);

        if( null == target )
        {
            return;
        }
        BuildingObject building = target.GetComponent<BuildingObject>();
        // Grid coordinates are mirrored and shifted into world space, then centred on the
        // footprint. Example: nX 10 and nY 20 give (43, 0, 33), then (16.5, 0, 6.5); with
        // TileSizeH 3 and TileSizeV 2, x becomes 15.5 and z becomes 6.0.
        Vector3 pos = new Vector3(-pdata.GridPosition.nX + 54 - 1, 0, -pdata.GridPosition.nY + 54 - 1);
        pos += new Vector3(-26.5f, 0, -26.5f);

        float defz = pos.z - (building.TileSizeV - 1) * 0.5f;
        float defx = pos.x - (building.TileSizeH - 1) * 0.5f;

        target.transform.position = new Vector3(defx, 0, defz);
        
        // The serial has to be set before AddBuilding, which deduplicates and later lookups match
        // by it.
        building._fixedData.Srl = pdata.Srl;
		DateTime t2 = DateTime.Now;
		// Remaining time is the record's end time minus local now; it is negative once that time
		// has passed.
		TimeSpan t_gap_2 = pdata.dtUpgradeRemainTime - t2;
        building._remainTime = t_gap_2;

        
        // Construct runs before AddBuilding, so the object cannot yet be found by serial while
        // Construct executes.
        building.Construct();
        this.AddBuilding(building);
    }
    public void UpgradeBuilding(CStructure pdata)
    {
        // Expects the serial to be registered already. Position and remaining time are recomputed
        // exactly as in ConstructBuilding before Upgrade is called.
        BuildingObject building = FindBuildingObject(pdata.Srl);
		Vector3 pos = new Vector3(-pdata.GridPosition.nX + 54 - 1, 0, -pdata.GridPosition.nY + 54 - 1);
		pos += new Vector3(-26.5f, 0, -26.5f);

		float defz = pos.z - (building.TileSizeV - 1) * 0.5f;
		float defx = pos.x - (building.TileSizeH - 1) * 0.5f;
            
        building.gameObject.transform.position = new Vector3(defx, 0, defz);
		DateTime t2 = DateTime.Now;
		TimeSpan t_gap_2 = pdata.dtUpgradeRemainTime - t2;

        building._remainTime = t_gap_2;

        building.Upgrade();
    }

    /// <summary>
    /// Refreshes only buildings of types 14, 15 and 16, each of which must carry a Repository
    /// component.
    /// </summary>
    public void UpdateRepositories()
    {
        if (SceneLoader.Instance.TargetSceneName != "TerritoryManage01")
            return;

        foreach (BuildingObject a in _BuildingList)
        {
            if (a._fixedData.TypeID == 15 ||
                a._fixedData.TypeID == 14 ||
                a._fixedData.TypeID == 16
            )
            {
                a.GetComponent<Repository>().UpdateShape();
            }
        }
    }

    /// <summary>
    /// Buildings outside the Normal state are skipped, so their making list is only rebuilt while
    /// they are idle.
    /// </summary>
    public void UpdateCraft()
    {
        if (SceneLoader.Instance.TargetSceneName != "TerritoryManage01")
            return;

        if (_produceBuildingList == null)
            return;

        // make sure before link with data changed.
        foreach (BuildingObject b in _produceBuildingList)
        {
            // if in building.
            if (b.state != BuildingState.Normal)
                continue;

            b.SetMakingList();
        }
    }

    /// <summary>
    /// Applies the lowest level among outer-wall buildings as one shared wall. Example: levels 3, 2
    /// and 4 give 2, which loads "terrain_wall_lv02" through the D2 format. Passing init resets
    /// _WallLevel, so the same level is spawned again.
    /// </summary>
    public void UpdateOutWall(bool init = false)
    {
        if (SceneLoader.Instance.TargetSceneName != "TerritoryManage01")
            return;

        if (_OutWallBuildingList == null || _OutWallBuildingList.Count == 0)
        {
            return;
        }

        if (init == true)
            _WallLevel = 0;
        int level = _OutWallBuildingList[0]._Level;
        foreach (BuildingObject b in _OutWallBuildingList)
        {
            level = Mathf.Min(level, b._Level);
        }

        // if zero, dont need apply outwall.
        if (level != 0 && _WallLevel != level)
        {
            // The old wall is destroyed before its replacement is instantiated, so only one wall
            // instance is referenced at a time.
            _WallLevel = level;
            if (_wall != null)
            {
                GameObject.Destroy(_wall);
            }

            _wall = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", "terrain_wall_lv" + _WallLevel.ToString("D2"), false)) as GameObject;
        }

    }

    public void UpdateInspects(bool init = false)
    {

    }

    /// <summary>
    /// Counts how many more buildings the lord can still place across buyable types. Each type is
    /// counted once, through its first level-one ID that passes the filters. Category 0 takes every
    /// category except AID; any other value keeps only that category. Without a castle record,
    /// level 1 is used.
    /// </summary>
    public int ShowNewBuildingCount( int Category = 0 )
    {
        CSVData structure_type = CSVDataManager.Instance.GetData("structure_type");
        CSVData structure = CSVDataManager.Instance.GetData("structure");
        List<Structure> castle = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE);
        string[] wholeStructure = structure.GetColumnValues("ID");

        // lord의 성주의 성 레벨을 찾는다
        int lordLevel = 1;
        if (castle != null && castle.Count > 0)
        {
            // A castle in the middle of an upgrade counts at its previous level.
            lordLevel = (castle[0].IsUpgrading ? castle[0].Level - 1 : castle[0].Level);
        }

        List<int> structureTypeIDList = new List<int>();
        List<int> structureIDList = new List<int>();
        int workingConstructionCount = 0;
        foreach (string id in wholeStructure)
        {
            int sID = Convert.ToInt32(id);
            // lv1만
            if (sID % 10 == 1)
            {
                int typeID = structure.GetIntValue(sID, "TYPE_ID");
                if (typeID == 9)
                    continue;
                if (Category == 0)
                {
                    int catergory = structure_type.GetIntValue(typeID, "CATEGORY");
                    // 보조건축물을 제외한
                    if (catergory == (int)Constant.STRUCTURE_CATEGORY.AID)
                        continue;
                }
                else if (structure_type.GetIntValue(typeID, "CATEGORY") != Category)
                    continue;

                // 이미 나온 적이 있으면 pass
                if (structureTypeIDList.Contains(typeID))
                    continue;

                // A requirement of zero or below means the row has no castle-level requirement.
                if (structure.GetIntValue(sID, "CASTLE_LEVEL_REQUIRED") > 0
                    && structure.GetIntValue(sID, "CASTLE_LEVEL_REQUIRED") > lordLevel)
                    continue;

                if (structure_type.GetStringValue(typeID, "BUYABLE") == "T")
                {
                    structureIDList.Add(sID);
                    structureTypeIDList.Add(typeID);
                    // Each type adds its build limit minus the number already built. For example,
                    // a limit of 3 with 1 built adds 2, and the total can drop below zero when
                    // more exist than the limit.
                    workingConstructionCount += FindCastleCount(typeID);
                    List<Structure> structureList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(typeID);
                    workingConstructionCount -= structureList.Count;
                }
            }
        }

        return workingConstructionCount;
    }

    /// <summary>
    /// Scans castle_level rows from index 1 for the row matching both the type and the castle's
    /// effective level, which is one lower while the castle upgrades. It returns that row's
    /// BUILD_LIMIT, or 1 when no row matches.
    /// </summary>
    public int FindCastleCount(int TypeID)
    {
        // lord의 성주의 성 레벨을 찾는다
        CSVData castleCountData = CSVDataManager.Instance.GetData("castle_level");
        List<Structure> castle = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE);
        
        
        if (castle != null)
        {
            int castleLevel = castle[0].Level;
            if (castle[0].IsUpgrading)
                castleLevel--;

            for (int i = 1; i < castleCountData.Count; i++)
            {

                if (castleCountData.GetIntValue(i, "TYPE_ID") != TypeID)
                    continue;

                if (castleCountData.GetIntValue(i, "LORDCASTLE_LEVEL") != castleLevel)
                    continue;

                return castleCountData.GetIntValue(i, "BUILD_LIMIT");
            }
        }

        // 없으면 1
        return 1;
    }

    /// <summary>
    /// Normal structures are checked before the castle; both change only upgrade arrows through
    /// ShowUpgradeArrow.
    /// </summary>
    public void CheckUpgradeBuilding()
    {
       
        /// normal structure
        CheckNormalStructure();
        ///성 
        CheckCastle();
    }

    /// <summary>
    /// Handles harvesters. When fewer harvesters than the build limit are above level 1, each
    /// harvester with a row at Id + 1 shows an arrow if the castle level meets that row's
    /// requirement. Otherwise every harvester arrow is hidden.
    /// </summary>
    void CheckMine()
    {
        CSVData data_structures_down = CSVDataManager.Instance.GetData("structure");
        int castlelevel = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE)[0].Level;
        if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE)[0].IsUpgrading)
            castlelevel--;
        List<Structure> mines = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.HARVESTER);
        int mineCount = 0;
        for (int i = 0; i < mines.Count; i++)
        {
            if (mines[i] == null)
            {
                Debug.LogWarning("building_null_data");
            }
            if (mines[i].Level > 1)
            {
                mineCount++;
            }
        }

        if (mineCount < FindCastleCount((int)Constant.STRUCTURE_TYPE.HARVESTER))
        {
            for (int j = 0; j < mines.Count; j++)
            {
                int NextLevelRequire = data_structures_down.GetIntValue(mines[j].FixedData.Id + 1, "CASTLE_LEVEL_REQUIRED");
                // 다음 레벨 제조 api 정보가 있으면 
                if (data_structures_down.GetRowValues(mines[j].FixedData.Id + 1) == null)
                    continue;

                if (ClassSingleton<BuildingManger>.Instance.FindBuildingObject(mines[j].FixedData.Srl) == null)
                {
                    Debug.LogWarning("building_null_data_srl__" + mines[j].FixedData.Srl + "_ID__" + mines[j].FixedData.Id);
                }
                // 성 레벨 제한 조건 체크
                if (castlelevel >= NextLevelRequire)
                {
                    ClassSingleton<BuildingManger>.Instance.FindBuildingObject(mines[j].FixedData.Srl).ShowUpgradeArrow(true);
                }
                else
                {
                    ClassSingleton<BuildingManger>.Instance.FindBuildingObject(mines[j].FixedData.Srl).ShowUpgradeArrow(false);
                }

            }
        }
        else
            for (int j = 0; j < mines.Count; j++)
            {
                if (ClassSingleton<BuildingManger>.Instance.FindBuildingObject(mines[j].FixedData.Srl) == null)
                {
                    Debug.LogWarning("building_null_data_srl__" + mines[j].FixedData.Srl + "_ID__" + mines[j].FixedData.Id);
                }
                ClassSingleton<BuildingManger>.Instance.FindBuildingObject(mines[j].FixedData.Srl).ShowUpgradeArrow(false);
            }
    }

    /// <summary>
    /// Skips type 3 and types 36 to 43. It hides the arrow when the castle level is below the
    /// requirement of the row at Id + 1, and otherwise shows it when the lord holds enough of the
    /// resource named by PRICE_TYPE.
    /// </summary>
    void CheckNormalStructure()
    {
        CSVData data_structures_down = CSVDataManager.Instance.GetData("structure");
        CSVData structure_type = CSVDataManager.Instance.GetData("structure_type");
        int castlelevel = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE)[0].Level;
        if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE)[0].IsUpgrading)
            castlelevel--;

        for (int i = 0; i < _BuildingList.Count; i++)
        {

            if (_BuildingList[i] == null)
            {
                Debug.LogWarning("building_null_data__"+ _BuildingList[i]._fixedData.Id);
            }
            if (_BuildingList[i]._fixedData.TypeID == 3)
                continue;
            if (_BuildingList[i]._fixedData.TypeID >= 36 &&
                _BuildingList[i]._fixedData.TypeID <= 43)
                continue;
            // 다음 레벨 제조 api 정보가 있으면 
            int NextLevelRequire = data_structures_down.GetIntValue(_BuildingList[i]._fixedData.Id + 1, "CASTLE_LEVEL_REQUIRED");
            // A -1 from GetIntValue is treated as having no next-level row, and the arrow is left
            // as it was.
            if (NextLevelRequire == -1)
                continue;
            // 성 레벨 제한 조건 체크
            if (castlelevel < NextLevelRequire)
            {
                _BuildingList[i].ShowUpgradeArrow(false);
                continue;
            }

            // 가격 체크
            int price_type = structure_type.GetIntValue(_BuildingList[i]._fixedData.TypeID, "PRICE_TYPE");
            // Price types 1, 2 and 3 compare Food, Gold and ManaStone with the next row's PRICE;
            // any other value leaves the arrow unchanged. Example: a PRICE of 500 with 480 Gold
            // hides the arrow.
            switch (price_type)
            {
                case 1:
                    _BuildingList[i].ShowUpgradeArrow(ClassSingleton<LordManager>.Instance.Food >= data_structures_down.GetIntValue(_BuildingList[i]._fixedData.Id + 1, "PRICE"));
                    break;
                case 2:
                    _BuildingList[i].ShowUpgradeArrow(ClassSingleton<LordManager>.Instance.Gold >= data_structures_down.GetIntValue(_BuildingList[i]._fixedData.Id + 1, "PRICE"));
                    break;
                case 3:
                    _BuildingList[i].ShowUpgradeArrow(ClassSingleton<LordManager>.Instance.ManaStone >= data_structures_down.GetIntValue(_BuildingList[i]._fixedData.Id + 1, "PRICE"));
                    break;
            }

        }
    }

    /// <summary>
    /// Gates the castle by the lord's Level against USER_LEVEL_REQUIRED on the row at Id + 1, then
    /// by price the same way as other buildings.
    /// </summary>
    void CheckCastle()
    {
        CSVData data_structures_down = CSVDataManager.Instance.GetData("structure");
        CSVData structure_type = CSVDataManager.Instance.GetData("structure_type");
        Structure castle = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.CASTLE)[0];
        if (ClassSingleton<BuildingManger>.Instance.FindBuildingObject(castle.FixedData.Srl) == null)
        {
            Debug.LogWarning("castle is null : line 365");
            return;
        }

        // -1 is treated as having no next level, which falls through to hiding the arrow.
        if (data_structures_down.GetIntValue(castle.FixedData.Id + 1, "USER_LEVEL_REQUIRED") != -1
            && data_structures_down.GetIntValue(castle.FixedData.Id + 1, "USER_LEVEL_REQUIRED") <= ClassSingleton<LordManager>.Instance.Level)
        {
            // 가격 체크
            int price_type = structure_type.GetIntValue(castle.FixedData.TypeID, "PRICE_TYPE");
            switch (price_type)
            {
                case 1:
                    ClassSingleton<BuildingManger>.Instance.FindBuildingObject(castle.FixedData.Srl).ShowUpgradeArrow(ClassSingleton<LordManager>.Instance.Food >= data_structures_down.GetIntValue(castle.FixedData.Id + 1, "PRICE"));
                    break;
                case 2:
                    ClassSingleton<BuildingManger>.Instance.FindBuildingObject(castle.FixedData.Srl).ShowUpgradeArrow(ClassSingleton<LordManager>.Instance.Gold >= data_structures_down.GetIntValue(castle.FixedData.Id + 1, "PRICE"));
                    break;
                case 3:
                    ClassSingleton<BuildingManger>.Instance.FindBuildingObject(castle.FixedData.Srl).ShowUpgradeArrow(ClassSingleton<LordManager>.Instance.ManaStone >= data_structures_down.GetIntValue(castle.FixedData.Id + 1, "PRICE"));
                    break;
            }
        }
        else
        {
            ClassSingleton<BuildingManger>.Instance.FindBuildingObject(castle.FixedData.Srl).ShowUpgradeArrow(false);
        }
    }


    /// <summary>
    /// Calls SetHero on every training centre that has a registered object in the Normal state;
    /// records without an object are skipped.
    /// </summary>
    public void UpdateHeroTraing( bool init = false )
    {
        if (SceneLoader.Instance.TargetSceneName != "TerritoryManage01")
            return;

		System.Collections.Generic.List<Structure> list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.TRAINING_CENTER);
        foreach (Structure st in list)
        {
            BuildingObject target = FindBuildingObject(st.FixedData.Srl);
            if(target == null)
            {
                continue;
            }
            if (target.GetComponent<TrainingCenter>().state != BuildingState.Normal)
            {
                continue;
            }
            target.GetComponent<TrainingCenter>().SetHero();
        }
    }

    /// <summary>
    /// Calls SetRune on every magic tower that has a registered object in the Normal state; returns
    /// at once when the type list is null.
    /// </summary>
    public void UpdateMagicTower()
    {
        if (SceneLoader.Instance.TargetSceneName != "TerritoryManage01")
            return;

        List<Structure> list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.MAGIC_TOWER);
        if (list == null)
            return;
        
        foreach (Structure st in list)
        {
            BuildingObject target = FindBuildingObject(st.FixedData.Srl);
            if (target == null)
            {
                continue;
            }
            if (target.GetComponent<MagicTower>().state != BuildingState.Normal)
            {
                continue;
            }
            target.GetComponent<MagicTower>().SetRune();
        }
    } 
}
