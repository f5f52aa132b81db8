/*
 * Builds the description of one hero for the pictorial book from the hero, class, skill, soldier
 * and item CSV tables. SetData fills identity, texts, resistances and stats. It also builds a
 * rank-sorted list of PictorialBookSoldierData for soldier rows whose TYPE matches the hero's
 * SOLDIER_TYPE, stopping early if a required text is missing. ExportModel then uses the ID,
 * JobClass, Gender and material names that SetData stored to assemble a display HeroModel. It
 * resolves four equipment slots, instantiates the face and each slot's prefab, swaps their
 * materials for rim-lit copies, and attaches the parts under the slot 1 model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PictorialBookHeroData
{
    /// <summary>
    /// Status and SoldierData are created here so SetData can assign stat fields and append
    /// soldiers directly.
    /// </summary>
    public PictorialBookHeroData()
    {
        Status = new UnitStatus();
        SoldierData = new List<PictorialBookSoldierData>();
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public Constant.JOB_CLASS JobClass { get; set; }
    public Constant.ELEMENTAL_TYPE AttackElementalType { get; set; }
    public string ClassName { get; set; }
    public string PortraitName { get; set; }
    public string FacePrefabName { get; set; }
    public string FaceMatName { get; set; }
    public string BodyMatName { get; set; }
    public string Gender { get; set; }
    public string Profile { get; set; }
    public string SkillIconName { get; set; }

    /// <summary>
    /// Resistances are stored relative to Util.GetResMiddleValue, so a positive value lies above
    /// that middle and a negative one below it.
    /// </summary>
    public int ResImpact { get; set; }
    public int ResHoly { get; set; }
    public int ResFire { get; set; }
    public int ResIce { get; set; }
    public int ResLightning { get; set; }
    public int SkillID { get; set; }
    public int MoveSpeed { get; set; }
    public int AtRange { get; set; }
    public Constant.COMMON_RANK Rank { get; set; }
    public UnitStatus Status { get; set; }
    public List<PictorialBookSoldierData> SoldierData { get; set; }

    /// <summary>
    /// Fills this object from the CSV rows for heroID. Soldiers are appended to SoldierData, so
    /// calling this twice on the same instance adds a second set of soldiers.
    /// </summary>
    public void SetData(int heroID)
    {
        CSVData heroCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData classCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("class");
        CSVData skillCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
        CSVData soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

        ID = heroID;
        Name = Util.GetTextFromCSV(heroCSVData, ID, "NAME_ID");
        // A missing NAME_ID text logs an error and returns with only ID and Name set. The later
        // early returns likewise leave every field after them at its default, including an empty
        // SoldierData.
        if (string.IsNullOrEmpty(Name))
        {
            Debug.LogError("PictorialBookHeroData.SetData 1, dataid:" + ID + ", key column:NAME_ID");
            return;
        }
        JobClass = (Constant.JOB_CLASS) heroCSVData.GetIntValue(ID, "CLASS");
        // The class table is keyed by the JOB_CLASS integer, which is why JobClass must be read
        // before ClassName.
        ClassName = Util.GetTextFromCSV(classCSVData, (int) JobClass, "NAME_ID");
        if (string.IsNullOrEmpty(ClassName))
        {
            Debug.LogError("HeroPictorialBookWindow.SetData 1, dataid:" + (int) JobClass + ", key column:NAME_ID");
            return;
        }
        PortraitName = heroCSVData.GetStringValue(ID, "PORTRAIT");
        FacePrefabName = heroCSVData.GetStringValue(ID, "FACE_PREFAB");
        FaceMatName = heroCSVData.GetStringValue(ID, "FACE_MAT");
        BodyMatName = heroCSVData.GetStringValue(ID, "BODY_MAT");
        Gender = heroCSVData.GetStringValue(ID, "GENDER");
        Profile = Util.GetTextFromCSV(heroCSVData, ID, "PROFILE_ID");
        if (string.IsNullOrEmpty(Profile))
        {
            Debug.LogError("PictorialBookHeroData.SetData 1, dataid:" + ID + ", key column:PROFILE_ID");
            return;
        }

        MoveSpeed = heroCSVData.GetIntValue(ID, "MOVE_SPEED");
        AtRange = heroCSVData.GetIntValue(ID, "AT_RANGE");

        // Example: with a middle value of 100, a RES_FIRE of 120 stores ResFire = 20, and a
        // RES_FIRE of 90 stores -10.
        int resMiddle = Util.GetResMiddleValue();
        ResImpact = heroCSVData.GetIntValue(ID, "RES_IMPACT") - resMiddle;
        ResHoly = heroCSVData.GetIntValue(ID, "RES_HOLY") - resMiddle;
        ResFire = heroCSVData.GetIntValue(ID, "RES_FIRE") - resMiddle;
        ResIce = heroCSVData.GetIntValue(ID, "RES_ICE") - resMiddle;
        ResLightning = heroCSVData.GetIntValue(ID, "RES_LIGHTNING") - resMiddle;
        AttackElementalType =
            (Constant.ELEMENTAL_TYPE) heroCSVData.GetIntValue(ID, "ATTACK_ELEMENTAL_TYPE");
        SkillID = heroCSVData.GetIntValue(ID, "SKILL_ID");
        // The icon is looked up in the skill table by SKILL_ID, so SkillID must be assigned on the
        // line before.
        SkillIconName = skillCSVData.GetStringValue(SkillID, "ICON");
        Rank = (Constant.COMMON_RANK) heroCSVData.GetIntValue(ID, "RANK");
        Status.HP = heroCSVData.GetIntValue(ID, "HP");
        Status.ATK = heroCSVData.GetIntValue(ID, "ATK");
        Status.DEF = heroCSVData.GetIntValue(ID, "DEF");
        Status.DEX = heroCSVData.GetIntValue(ID, "DEX");

        // Finds every soldier row whose TYPE column equals the hero's SOLDIER_TYPE string, then
        // builds and appends a soldier entry for each returned row id.
        int[] columns = soldierCSVData.GetColumnInSameValueID("TYPE",
            heroCSVData.GetStringValue(ID, "SOLDIER_TYPE"));

        for (int ii = 0; ii < columns.Length; ii++)
        {
            PictorialBookSoldierData soldierData = new PictorialBookSoldierData();
            soldierData.SetData(columns[ii]);
            SoldierData.Add(soldierData);
        }

        // Sorts ascending by each soldier's RANK from the soldier table, so ranks 3, 1, 2 become
        // 1, 2, 3. List.Sort is unstable, so the order among equal ranks is not fixed.
        SoldierData.Sort(
            (left, right) =>
                soldierCSVData.GetIntValue(left.ID, "RANK")
                    .CompareTo(soldierCSVData.GetIntValue(right.ID, "RANK")));
    }

    /// <summary>
    /// Read-only alias of BodyMatName, used by ExportModel as the armour material's asset name.
    /// </summary>
    public String BodyMatFile
    {
        get { return BodyMatName; }
    }

    /// <summary>
    /// Builds a new UnitDefenceElemental on every read, with impact, holy, fire, ice and lightning
    /// in slots 0 to 4. Changes to the returned object do not reach this hero.
    /// </summary>
    public UnitDefenceElemental HeroDefenceElemental
    {
        get
        {
            UnitDefenceElemental unitDefenceElemental = new UnitDefenceElemental();
            unitDefenceElemental.DefenceElementalList[0] = ResImpact;
            unitDefenceElemental.DefenceElementalList[1] = ResHoly;
            unitDefenceElemental.DefenceElementalList[2] = ResFire;
            unitDefenceElemental.DefenceElementalList[3] = ResIce;
            unitDefenceElemental.DefenceElementalList[4] = ResLightning;

            return unitDefenceElemental;
        }
    }

    /// <summary>
    /// SetData must have run first, because ID, JobClass, Gender, FacePrefabName and BodyMatName
    /// all come from it.
    /// </summary>
    public HeroModel ExportModel()
    {
        CSVData heroCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item");

        HeroModel model = new HeroModel();
        List<ItemSlot> itemSlotList = new List<ItemSlot>();
        GameObject weaponModel = null;
        GameObject shieldModel = null;
        GameObject spearModel = null;

        // Slots 0 to 3 are cast to EQUIP_SLOT. For each slot, the hero row's ALBUM_ITEM_SLOTn
        // column names an item. A value of -1 means none, and BaseItemManager then supplies an
        // item for the class, gender and slot.
        for (int equipSlot = 0; equipSlot < 4; equipSlot++)
        {
            ItemSlot itemSlot = new ItemSlot();
            itemSlot.UsableClass = JobClass;
            itemSlot.SlotType = (Constant.EQUIP_SLOT) equipSlot;

            int defaultItemID =
                heroCSVData.GetIntValue(ID, string.Format("ALBUM_ITEM_SLOT{0}", equipSlot));
            if (defaultItemID != -1)
            {
                // Builds a server-style item record with Srl -1, count 1, no reinforcement and
                // grade 0. Its four stats are read from the item table and cast to Int16, then the
                // record is turned into an Item through ImportServerData.
                CInventoryItem newItem = new CInventoryItem();
                newItem.Srl = -1;
                newItem.ID = defaultItemID;
                newItem.Count = 1;
                newItem.nrgStat[0] = (Int16) itemCSVData.GetIntValue(newItem.ID, "HP"); 
                newItem.nrgStat[1] = (Int16) itemCSVData.GetIntValue(newItem.ID, "ATK");
                newItem.nrgStat[2] = (Int16) itemCSVData.GetIntValue(newItem.ID, "DEF"); 
                newItem.nrgStat[3] = (Int16) itemCSVData.GetIntValue(newItem.ID, "DEX"); 
                newItem.nReinforceCount = 0;
                newItem.btGrade = 0;
                itemSlot.Item = new Item(); 
                itemSlot.Item.ImportServerData(newItem);
            }
            else
            {
                itemSlot.Item = ClassSingleton<BaseItemManager>.Instance.ExportItem(JobClass,Gender,itemSlot.SlotType);
            }			
            itemSlotList.Add(itemSlot);
        }
        // The face is instantiated before the slot models so the slot 1 block can rework its
        // material, and the face can later be parented under the root.
        model.Face =
            GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace",
                FacePrefabName, false));

        model.Horse = null;
		// 투구
        string modelPrefabPath = itemSlotList[1].Item.FixedData.ModelPrefabPath;
        string prefabName = itemSlotList[1].Item.FixedData.PrefabName;
		
        GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPrefabPath, prefabName, false);
        if (prefab != null)
        {
            weaponModel = GameObject.Instantiate(prefab);
            // Only the first SkinnedMeshRenderer found in the instance has its materials replaced.
            GameObject obj = weaponModel.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;

            // Helmet
            List<Material> materialList = new List<Material>(obj.GetComponent<Renderer>().sharedMaterials);

            // With more than one material, entry 1 is replaced by a new material built from
            // BodyMatFile under ArtAsset/Character/Hero/ArmorMaterials. A renderer with a single
            // material never receives the body material.
            if (materialList.Count != 1)
            {
                materialList[1] =
                    new Material(
                    MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/Character/Hero/ArmorMaterials", BodyMatFile, false));
            }

            // CharacterDiffuse gets its rim variant, and any other shader becomes
            // TransparentCutoutRimlight. Every entry is a private copy, so the shader change
            // stays on this instance.
            for (int ii = 0; ii < materialList.Count; ii++)
            {
                // When there are several entries, index 1 is not copied again because it already
                // holds the new body material built above.
                if (ii != 1 || materialList.Count == 1)
                {
                    materialList[ii] = new Material(materialList[ii]);
                }
                if (materialList[ii].shader.name == "Guarneri/Mobile/CharacterDiffuse")
                {
                    materialList[ii].shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
                }
                else
                {
                    materialList[ii].shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
                }
                // Rim colour 0.6 grey at 0.6 alpha and rim power 6 are the same values used for
                // every part in this method.
                materialList[ii].SetColor("_RimColor", new Color(0.6f, 0.6f, 0.6f, 0.6f));
                materialList[ii].SetFloat("_RimPower", 6f);
            }

            obj.GetComponent<Renderer>().sharedMaterials = materialList.ToArray();

            // The face gets the same rim treatment, but only on a copy of its first shared
            // material, which is assigned back as the single material. This happens only when the
            // slot 1 prefab was found.
            obj = model.Face.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;

            Material tempMaterial = new Material(obj.GetComponent<Renderer>().sharedMaterials[0]);

            if (tempMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse")
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
            }
            else
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
            }
            tempMaterial.SetColor("_RimColor", new Color(0.6f, 0.6f, 0.6f, 0.6f));
            tempMaterial.SetFloat("_RimPower", 6f);
            obj.GetComponent<Renderer>().sharedMaterial = tempMaterial;
        }
		
		// 무기 모델 생성
        modelPrefabPath = itemSlotList[0].Item.FixedData.ModelPrefabPath;
        prefabName = itemSlotList[0].Item.FixedData.PrefabName;
        prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPrefabPath, prefabName, false);
        if (prefab != null)
        {
            // Slot 0's instance is kept in shieldModel for attaching to a hand bone later. Its
            // renderer is taken from the instance root, not from a child SkinnedMeshRenderer.
            GameObject obj = shieldModel = GameObject.Instantiate(prefab);

            Material tempMaterial = new Material(obj.GetComponent<Renderer>().sharedMaterials[0]);

            if (tempMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse")
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
            }
            else
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
            }
            tempMaterial.SetColor("_RimColor", new Color(0.6f, 0.6f, 0.6f, 0.6f));
            tempMaterial.SetFloat("_RimPower", 6f);
            obj.GetComponent<Renderer>().sharedMaterial = tempMaterial;
        }
		
		// 장신구 모델 생성
        modelPrefabPath = itemSlotList[2].Item.FixedData.ModelPrefabPath;
        prefabName = itemSlotList[2].Item.FixedData.PrefabName;
        prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPrefabPath, prefabName, false);
        if (prefab != null)
        {
            // Slot 2's instance is kept in spearModel for attaching to the left-hand weapon bone
            // later, again using the root's renderer.
            GameObject obj = spearModel = GameObject.Instantiate(prefab);

            Material tempMaterial = new Material(obj.GetComponent<Renderer>().sharedMaterials[0]);

            if (tempMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse")
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
            }
            else
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
            }
            tempMaterial.SetColor("_RimColor", new Color(0.6f, 0.6f, 0.6f, 0.6f));
            tempMaterial.SetFloat("_RimPower", 6f);
            obj.GetComponent<Renderer>().sharedMaterial = tempMaterial;
        }
		// 말갑옷 모델 생성
        modelPrefabPath = itemSlotList[3].Item.FixedData.ModelPrefabPath;
        prefabName = itemSlotList[3].Item.FixedData.PrefabName;
        prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPrefabPath, prefabName, false);
        if (prefab != null)
        {
            // Slot 3's prefab becomes model.Horse, which stays null when the prefab is missing
            // because it was cleared before the slot 1 block.
            model.Horse = GameObject.Instantiate(prefab);
            GameObject obj = model.Horse.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;

            Material tempMaterial = new Material(obj.GetComponent<Renderer>().sharedMaterials[0]);

            if (tempMaterial.shader.name == "Guarneri/Mobile/CharacterDiffuse")
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/CharacterRimDiffuse");
            }
            else
            {
                tempMaterial.shader = Shader.Find("Guarneri/Mobile/TransparentCutoutRimlight");
            }
            tempMaterial.SetColor("_RimColor", new Color(0.6f, 0.6f, 0.6f, 0.6f));
            tempMaterial.SetFloat("_RimPower", 6f);
            obj.GetComponent<Renderer>().sharedMaterial = tempMaterial;
        }
        // The slot 1 instance becomes the root, and the face is parented under it.
        model.Model = weaponModel;
        model.Face.transform.parent = model.Model.transform;		

        // Main Weapon
        if (shieldModel != null)
        {
            // Warrior, knight, wizard, cleric and dwarf warrior put the slot 0 part on the
            // right-hand weapon bone, and archer puts it on the left. For any other class its
            // parent is left unchanged, yet its position and rotation are still zeroed.
            switch (JobClass)
            {
                case Constant.JOB_CLASS.JC_WARRIOR:
                case Constant.JOB_CLASS.JC_KNIGHT:
                case Constant.JOB_CLASS.JC_WIZARD:
                case Constant.JOB_CLASS.JC_CLERIC:
                case Constant.JOB_CLASS.JC_DWARF_WARRIOR:
                    shieldModel.transform.parent =
                        model.Model.transform.FindChild(
                            "Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
                    break;
                case Constant.JOB_CLASS.JC_ARCHER:
                    shieldModel.transform.parent =
                        model.Model.transform.FindChild(
                            "Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
                    break;
            }
            shieldModel.transform.localPosition = Vector3.zero;
            shieldModel.transform.localRotation = Quaternion.identity;
        }

        // Sub Weapon
        if (spearModel != null)
        {
            // The slot 2 part always goes to the left-hand weapon bone, so for an archer it shares
            // that bone with the slot 0 part.
            spearModel.transform.parent =
                model.Model.transform.FindChild(
                    "Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
            spearModel.transform.localPosition = Vector3.zero;
            spearModel.transform.localRotation = Quaternion.identity;
        }

        // The slot 3 model is parented directly to the root rather than to a bone.
        if (model.Horse != null)
        {
            model.Horse.transform.parent = model.Model.transform;
        }

        // Resets the root's local pose and applies a uniform scale of 0.69697 on every axis.
        model.Model.transform.localPosition = Vector3.zero;
        model.Model.transform.localRotation = Quaternion.identity;
        model.Model.transform.localScale = new Vector3(0.69697f, 0.69697f, 0.69697f);

        return model;
    }
}
