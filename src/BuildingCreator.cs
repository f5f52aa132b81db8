/*
 * Builds a building GameObject from a structure ID using the "structure" and "structure_type" CSV
 * tables. GetStructureData gathers one structure row and its type row into a StructureFixedData.
 * CreateBuilding uses that data to instantiate the model prefab and wrap it in a new parent
 * object. It then picks a behaviour component by TypeID and fills in tile size, names, level,
 * layer, collider and sound. A failed lookup, a non-GameObject instance or an empty type name text
 * makes CreateBuilding return null. CopyComponent and ConstructBuilding are separate helpers.
 */
using System.Reflection;
using UnityEngine;

public static class BuildingCreator
{
    public static GameObject CreateBuilding(int ID)
    {
        GameObject building = null;
        CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData csvData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        // Returns null when the structure's NAME_ID text is empty, so an unnamed ID stops here
        // before any asset is loaded.
        StructureFixedData structureData = GetStructureData(ID);
        if (structureData == null)
        {
            Debug.LogWarning("Building_Null_ID" + ID);
            return null;
        }
        // Type 3 loads the prefab variant with "_0" appended to ModelPrefabname; every other type
        // uses the name as is.
        if (structureData.TypeID == 3)
        {
            building = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", structureData.ModelPrefabname + "_0", false)) as GameObject;
        }
        else
        {
            building = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", structureData.ModelPrefabname, false)) as GameObject;
        }
        // The as cast yields null when the instantiated object is not a GameObject; no parent
        // object exists yet at this point, so returning is enough.
        if (building == null)
        {
            return null;
        }
        // The empty parent carries the behaviour component, while the instantiated model is
        // attached below as its child, so logic and visuals sit on separate objects.
        GameObject resultBuilding = new GameObject();
        resultBuilding.name = structureData.FixedPrefabName;
        // Each TypeID maps to one behaviour component, and several IDs share one: 4 through 7 all
        // become Tower. Any unlisted ID gets a plain BuildingObject, and some types also receive
        // SelectTexture.
        switch (structureData.TypeID)
        {
            case 10:
                resultBuilding.AddComponent<BuildingInn>();
                break;
            case 27:
                resultBuilding.AddComponent<Barrack>();
                break;
            case 17:
                resultBuilding.AddComponent<BuildingBlacksmith>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 18:
                resultBuilding.AddComponent<Sundry>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 45:
                resultBuilding.AddComponent<Armorer>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 22:
                resultBuilding.AddComponent<Temple>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 21:
                resultBuilding.AddComponent<WizardTower>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 19:
                resultBuilding.AddComponent<TrainingCenter>();
                break;
            case 23:
                resultBuilding.AddComponent<Carpenter>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 9:
                resultBuilding.AddComponent<Builder>();
                break;
            case 26:
                resultBuilding.AddComponent<CommandCenter>();
                break;
            case 12:
                resultBuilding.AddComponent<GoldMine>();
                resultBuilding.AddComponent<SelectTexture>();
                break;
            case 11:
                resultBuilding.AddComponent<Farm>();
                break;
            case 13:
                resultBuilding.AddComponent<ManaTree>();
                break;
            case 14:
            case 15:
            case 16:
                resultBuilding.AddComponent<Repository>();
                break;
            case 32:
            case 33:
            case 34:
                resultBuilding.AddComponent<BuildingObstacle>();
                break;
            case 3:
                resultBuilding.AddComponent<Fence>();
                // Fence is the only type initialised here with the structure ID, right after it is
                // added.
                resultBuilding.GetComponent<Fence>().Init(ID);
                break;
            case 4:
            case 5:
            case 6:
            case 7:
                resultBuilding.AddComponent<Tower>();
                break;
            case 20:
                resultBuilding.AddComponent<Academy>();
                break;
            case 24:
                resultBuilding.AddComponent<ElfVillage>();
                break;
            case 25:
                resultBuilding.AddComponent<DwarfVillage>();
                break;
            case 8:
                resultBuilding.AddComponent<MagicTower>();
                break;
            case 28:
                resultBuilding.AddComponent<Castle>();
                break;
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
            case 67:
                resultBuilding.AddComponent<Decoration>();
                break;
            case 1:
            case 2:
            case 46:
            case 47:
            case 48:
            case 49:
            case 50:
            case 51:
                resultBuilding.AddComponent<OutWall>();
                break;
            case 56:
                resultBuilding.AddComponent<ReviewingStandV2>();
                break;
            case 35:
                resultBuilding.AddComponent<TreasureBox>();
                break;
            case 29:
            case 30:
            case 31:
            case 68:
            case 69:
                resultBuilding.AddComponent<Trap>();
                break;
            case 70:
                resultBuilding.AddComponent<AntiMagicShield>();
                break;
            default:
                resultBuilding.AddComponent<BuildingObject>();
                break;
        }
        // This lookup finds the component added by the switch only if that type derives from
        // BuildingObject, as BuildingInn does. The model is assigned before InitRenderObjectList
        // is called.
        resultBuilding.GetComponent<BuildingObject>()._shapeObject = building;
        resultBuilding.GetComponent<BuildingObject>().InitRenderObjectList();
        building.transform.parent = resultBuilding.transform;
        building.name = structureData.Name;
        // Tile sizes come from the type table keyed by TypeID, not from the structure row keyed by
        // ID.
        int tileSizeH = data.GetIntValue(structureData.TypeID, "HSIZE");
        int tileSizeV = data.GetIntValue(structureData.TypeID, "VSIZE");
        resultBuilding.GetComponent<BuildingObject>().TileSizeH = tileSizeH;
        resultBuilding.GetComponent<BuildingObject>().TileSizeV = tileSizeV;
        resultBuilding.GetComponent<BuildingObject>()._fixedData = structureData;
        int getid = data.GetIntValue(structureData.TypeID, "TYPE_NAME_ID");
        string locname = Util.GetTextFromCSV(data, structureData.TypeID, "TYPE_NAME_ID");
        // An empty type name text ends creation with a logged error and a null result.
        if (string.IsNullOrEmpty(locname))
        {
            Debug.LogError("BuildingCreator.CreateBuilding 1, dataid:" + structureData.TypeID + ", key column:TYPE_NAME_ID");
            return null;
        }
        resultBuilding.GetComponent<BuildingObject>()._StructureTypeName = locname;
        resultBuilding.GetComponent<BuildingObject>()._StructureTypeNameID = getid;
        // Level is read from the structure row for this exact ID, unlike the type-level values
        // above.
        resultBuilding.GetComponent<BuildingObject>()._Level = csvData.GetIntValue(ID, "LEVEL");
        resultBuilding.layer = LayerMask.NameToLayer("Building");
        building.layer = LayerMask.NameToLayer("Building");
        if (building.GetComponent<BoxCollider>() == null)
        {
            building.AddComponent<BoxCollider>();
        }
        // The collider footprint is 80% of the tile size with a fixed height of 0.9, so a 3 by 2
        // building gets (2.4, 0.9, 1.6). It is a trigger, so it reports overlaps without blocking
        // physically.
        building.GetComponent<BoxCollider>().size = new Vector3((float)tileSizeH * 0.8f, 0.9f, (float)tileSizeV * 0.8f);
        building.GetComponent<BoxCollider>().isTrigger = true;
        building.transform.localScale = Vector3.one;
        // Integer division drops the last two digits, so ID 1203 gives 1201. The sound name comes
        // from the MODELING_PREFAB column of the row ending in 01 within the same hundred-block.
        int soundDataId = ID / 100 * 100 + 1;
        resultBuilding.GetComponent<BuildingObject>().SetSoundClip(csvData.GetStringValue(soundDataId, "MODELING_PREFAB"));
        return resultBuilding;
    }

    /// <summary>
    /// Destroys the given object and returns null. Unity carries out the destruction at the end of
    /// the current frame, not immediately.
    /// </summary>
    public static GameObject ConstructBuilding(GameObject building)
    {
        Object.DestroyObject(building);
        GameObject go = null;
        return go;
    }

    /// <summary>
    /// Adds a component of source's runtime type to dest and copies every public field value
    /// across. Properties and non-public fields are not copied, and reference-typed fields end up
    /// shared between both components.
    /// </summary>
    public static T CopyComponent<T>(T source, GameObject dest) where T : Component
    {
        System.Type type = source.GetType();
        Component com = dest.AddComponent(type);
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            field.SetValue(com, field.GetValue(source));
        }
        return com as T;
    }

    /// <summary>
    /// Reads one row of the structure table, plus the matching type-table row through TYPE_ID, into
    /// a new StructureFixedData. It returns null with a logged error when the NAME_ID text is
    /// empty. NAME_ID is read twice: once as text through Util.GetTextFromCSV and once as the raw
    /// integer.
    /// </summary>
    public static StructureFixedData GetStructureData(int ID)
    {
        StructureFixedData data = null;
        CSVData typeCsv = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData structureCsv = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        int typeId = structureCsv.GetIntValue(ID, "TYPE_ID");
        string name = Util.GetTextFromCSV(structureCsv, ID, "NAME_ID");
        int nameId = structureCsv.GetIntValue(ID, "NAME_ID");
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError("BuildingCreator.GetStructureData 1, dataid:" + ID + ", key column:NAME_ID");
            return data;
        }
        int hp = structureCsv.GetIntValue(ID, "HP");
        string modelPrefab = structureCsv.GetStringValue(ID, "MODELING_PREFAB");
        int price = structureCsv.GetIntValue(ID, "PRICE");
        int removePrice = structureCsv.GetIntValue(ID, "REMOVE_PRICE");
        int capacity = structureCsv.GetIntValue(ID, "CAPACITY");
        // MOVABLE and CATEGORY belong to the structure type, so they are looked up by typeId
        // rather than ID.
        bool movable = typeCsv.GetBoolValue(typeId, "MOVABLE");
        int category = typeCsv.GetIntValue(typeId, "CATEGORY");
        return new StructureFixedData(0L, name, nameId, modelPrefab, ID, typeId, category, hp, removePrice, price, capacity, movable);
    }
}
