/*
 * Shows a hero and its soldier squad on a building, placing each soldier on a numbered stand slot
 * and putting a tomb prefab on every slot left empty. SetTransform scans the building's children
 * at Start and after each upgrade, mapping each layer number to its ordered soldier slots and
 * finding the hero stand. SetInspectInfo picks which layer is active, then SetInspect, or the
 * SetHeroPos, SetSoldirModelPos and SetTombModelPos group, fills the slots. _SoldierCount marks
 * the first empty slot: SetSoilderModel puts one more soldier there, advances the count and lifts
 * away the first tomb. Every slot lookup indexes _TroopPosLIst[_maxSoldierCount] directly, so that
 * layer must exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReviewingStandV2 : BuildingObject
{
    /// <summary>
    /// Prefix of slot names; a two-digit number is appended, so slot 3 is "position_solder03".
    /// </summary>
    private const string SoldierName = "position_solder";
    private const string HeroName = "position_hero";
    /// <summary>
    /// Prefix of layer names; SetTransform appends 1 to 10, giving "PosLayer1" to "PosLayer10".
    /// </summary>
    private const string PosLayerName = "PosLayer";

    /// <summary>
    /// Found by name anywhere under the building in SetTransform; null when no such child exists.
    /// </summary>
    private Transform _HeroStand;
    private HeroModel _HeroModel;

    /// <summary>
    /// Soldier models by slot index. Start and ClearModel fill it with ten null entries so
    /// SetInspect can assign by index without adding.
    /// </summary>
    private List<SoldierModel> _SoldierModelList;
    private List<Transform> _SoldierStandList = new List<Transform>();
    /// <summary>
    /// Tombs in slot order; SetSoilderModel always removes the first one, which sits on the lowest
    /// empty slot.
    /// </summary>
    private List<GameObject> _TombList = new List<GameObject>();
    /// <summary>
    /// Number of slots filled with soldiers, which is also the index of the next empty slot.
    /// </summary>
    private int _SoldierCount = 0;

    /// <summary>
    /// Layer number (1 to 10) to that layer's soldier slots in slot-number order; layers with no
    /// slots are never added.
    /// </summary>
    Dictionary<int, List<Transform>> _TroopPosLIst;

    private Hero _hero;
    /// <summary>
    /// Key of the active layer. It defaults to 10, so PosLayer10 must exist unless SetInspectInfo
    /// chooses another layer.
    /// </summary>
    private int _maxSoldierCount = 10;

    /// <summary>
    /// Asset name of the tomb prefab, loaded from "Prefabs/Effect/Battle".
    /// </summary>
    private string _TombPrefab = "tomb";

    public Hero Hero
    {
        get { return _hero; }
        set { _hero = value; } 
    }

    protected override void Start()
    {
        base.Start();

        // Normal levels offer info and upgrade; the max-level set drops the upgrade button.
        _BuildingFeatures = new FeatureButton[]
        {
			FeatureButton._InfoButton,	                        
			FeatureButton._UpgradeButton,
        };
        _MaxLevelBuildingFeatures = new FeatureButton[]
        {
		    FeatureButton._InfoButton,
        };
        // Only a building in INIT state gets its live feature set and buttons built here.
        if (state == BuildingState.INIT)
        {
            _Features = new FeatureButton[]
            {
		        FeatureButton._InfoButton,
                FeatureButton._UpgradeButton,
            };
            SetBuildingButtons();
        }

        // Ten null placeholders, one per possible slot, so SetInspect can write
        // _SoldierModelList[i] for i from 0 to 9.
        if(_SoldierModelList == null)
        {
            _SoldierModelList = new List<SoldierModel>();
            for (int i = 0; i < 10; ++i)
            {
                _SoldierModelList.Add(null);
            }
        }

        // The dictionary must exist before SetTransform, which writes layers into it.
        if(_TroopPosLIst == null)
            _TroopPosLIst = new Dictionary<int, List<Transform>>();

        SetTransform();
    }

    /// <summary>
    /// Rescans slots after the base upgrade handling and resets the count, so the next
    /// SetSoilderModel call starts again at slot 0.
    /// </summary>
    public override void UpgradeEnd()
    {
        base.UpgradeEnd();
        SetTransform();
        _SoldierCount = 0;
    }


    /// <summary>
    /// Rebuilds the whole display for a hero. The soldier count comes from user data and is 0 when
    /// the hero is not found there. The slots are those of the chosen layer, which must hold a slot
    /// for every index up to MaxCount - 1.
    /// </summary>
    public void SetInspect(Hero hero, bool init = false)
    {
        _hero = hero;
        // The dictionary indexer throws if no layer exists for _maxSoldierCount.
        _SoldierStandList = _TroopPosLIst[_maxSoldierCount];
        // The soldier count comes from the user's stored hero, looked up by Srl, not from the Hero
        // object passed in.
        CHero heroData = GSingleton<UserManager>.UniqueInstance.HeroManager.GetHeroBySrl(_hero.FixedData.Srl);
        int _count = 0;
        if (heroData != null)
        {
            _count = heroData.Soldier.CurrentCount;
        }
        _SoldierCount = _count;

        {
            // Old hero, soldier and tomb objects are destroyed before new ones are built, so
            // repeated calls don't pile up models.
            ClearModel();
            // make model and set position
            _HeroModel = MakeHeroModel(hero);
            _HeroModel.Model.transform.parent    = _HeroStand;
            _HeroModel.Model.transform.position  = _HeroStand.position;
            _HeroModel.Model.transform.rotation  = _HeroStand.rotation;
            _HeroModel.Model.transform.localScale = _HeroStand.localScale;

            
            // Soldier i goes to slot i; a count of 7 fills slots 0 to 6. The count must not exceed
            // 10 or the layer's slot count.
            for (int i = 0; i < _count; ++i)
            {
                _SoldierModelList[i] = hero.Soldier.ExportModel();
                _SoldierModelList[i].Model.transform.parent = _SoldierStandList[i];
                _SoldierModelList[i].Model.transform.position = _SoldierStandList[i].position;
                _SoldierModelList[i].Model.transform.rotation = _SoldierStandList[i].rotation;
                _SoldierModelList[i].Model.transform.localScale = _SoldierStandList[i].localScale;

                // Non-lancers start Idle at a random point in the clip so the squad doesn't
                // animate in lockstep. Lancers have their shadow on the horse, and the horse's
                // Idle time copies the rider's so both move together.
                if (hero.Soldier.FixedData.SoldierType != Constant.SOLDIER_TYPE.ST_LANCER)
                {
                    _SoldierModelList[i].Model.transform.FindChild("Shadow").gameObject.SetActive(true);

                    _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].time = Random.Range(0f, _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].length);
                }
                else
                {
                    _SoldierModelList[i].Horse.transform.FindChild("Shadow").gameObject.SetActive(true);

                    _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].time = Random.Range(0f, _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].length);
                    _SoldierModelList[i].Horse.GetComponent<Animation>()["Idle"].time = _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].time;
                }
                
				
            }

            // Tombs fill the slots after the soldiers. With MaxCount 10 and 7 soldiers, tombs go
            // on slots 7, 8 and 9. MaxCount is read from the passed hero's LiquidData, while the
            // soldier count came from user data.
            for(int i = 0; i < hero.Soldier.LiquidData.MaxCount - _SoldierCount; ++i)
            {
                GameObject tomb = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", _TombPrefab, false)) as GameObject;
                tomb.transform.parent = _SoldierStandList[_SoldierCount + i];
                tomb.transform.position = _SoldierStandList[_SoldierCount + i].position;
                // Tombs stand upright in world space whatever the slot's rotation.
                tomb.transform.rotation = Quaternion.identity;
                // Added in slot order, which SetSoilderModel relies on when it takes the first
                // tomb.
                _TombList.Add(tomb);
            }
        }

        
       
    }

    GameObject MakeHero(CCombatUnit unit)
    {
        GameObject hero = null;
        return hero;
    }

    /// <summary>
    /// Assembles a hero model from equipped items: the body prefab comes from item slot 1 and the
    /// horse from slot 3. The face, loaded through the Hero property rather than the argument, is
    /// parented under the body, so the body asset must load. Missing assets are only logged.
    /// </summary>
    HeroModel MakeHeroModel(Hero hero)
    {
        HeroModel heroModel = new HeroModel();

        GameObject hero_model = null;
        GameObject hero_weapon_obj = null;
        GameObject hero_shild_obj = null;

        // A failed face load is logged and heroModel.Face is left unset.
        try
        {
            heroModel.Face = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace", this.Hero.FixedData.FacePrefabName, false)) as GameObject;
        }
        catch
        {
            Debug.Log(string.Format("Hero face error : {0}{1}", "Prefabs/Character/HeroFace", this.Hero.FixedData.FacePrefabName));
        }


        heroModel.Horse = null;

        string item_model_path = string.Empty;
        string item_model_name = string.Empty;
        GameObject obj = null;

        // Body model. If the asset is missing, hero_model stays null.
        item_model_path = hero.ItemSlotList[1].Item.FixedData.ModelPrefabPath;
        item_model_name = hero.ItemSlotList[1].Item.FixedData.PrefabName;
        obj = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(item_model_path, item_model_name, false);
        if(obj == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", item_model_path, item_model_name));
        }

        if (obj != null)
        {
            hero_model = Instantiate(obj) as GameObject;
        }

        item_model_path = hero.ItemSlotList[0].Item.FixedData.ModelPrefabPath;
        item_model_name = hero.ItemSlotList[0].Item.FixedData.PrefabName;
        obj = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(item_model_path, item_model_name, false);
        if (obj == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", item_model_path, item_model_name));
        }


        item_model_path = hero.ItemSlotList[2].Item.FixedData.ModelPrefabPath;
        item_model_name = hero.ItemSlotList[2].Item.FixedData.PrefabName;
        obj = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(item_model_path, item_model_name, false);
        if (obj == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", item_model_path, item_model_name));
        }
        // The slot 3 asset becomes the horse when it loads; otherwise Horse stays null.
        item_model_path = hero.ItemSlotList[3].Item.FixedData.ModelPrefabPath;
        item_model_name = hero.ItemSlotList[3].Item.FixedData.PrefabName;
        obj = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(item_model_path, item_model_name, false);
        if (obj == null)
        {
            Debug.Log(string.Format("item model error : {0}", item_model_path, item_model_name));
        }

        if (obj != null)
        {
            heroModel.Horse = Instantiate(obj) as GameObject;
        }

        heroModel.Model = hero_model;
        heroModel.Face.transform.parent = heroModel.Model.transform;


		switch (hero.FixedData.JobClass)
		{
		case Constant.JOB_CLASS.JC_WARRIOR:
		case Constant.JOB_CLASS.JC_KNIGHT:
		case Constant.JOB_CLASS.JC_WIZARD:
		case Constant.JOB_CLASS.JC_CLERIC:
        case Constant.JOB_CLASS.JC_DWARF_WARRIOR:
			{
				if (hero_weapon_obj != null)
				{
					hero_weapon_obj.transform.parent = heroModel.Model.transform.FindChild ("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
					hero_weapon_obj.transform.localPosition = Vector3.zero;
					hero_weapon_obj.transform.localRotation = Quaternion.identity;
				}
				break;
			}
		case Constant.JOB_CLASS.JC_ARCHER :
			{
				if (hero_weapon_obj != null)
				{
					hero_weapon_obj.transform.parent = heroModel.Model.transform.FindChild ("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
					hero_weapon_obj.transform.localPosition = Vector3.zero;
					hero_weapon_obj.transform.localRotation = Quaternion.identity;
				}

				break;
			}
		}

        if (hero_shild_obj != null)
        {
            hero_shild_obj.transform.parent = heroModel.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
            hero_shild_obj.transform.localPosition = Vector3.zero;
            hero_shild_obj.transform.localRotation = Quaternion.identity;
        }
        
        // The horse is parented under the body, so moving or destroying the body carries the horse
        // with it.
        if(heroModel.Horse != null)
        {
            heroModel.Horse.transform.parent = heroModel.Model.transform;
        }
        
        // The model has no parent yet, so these local values are world values; SetInspect then
        // reparents it onto the hero stand.
        heroModel.Model.transform.localPosition = Vector3.zero;
        heroModel.Model.transform.localRotation = Quaternion.identity;
        heroModel.Model.transform.localScale = new Vector3(0.69697f, 0.69697f, 0.69697f);

        return heroModel;
    }

    public void UpdateSoldier()
    {
    }

    /// <summary>
    /// Returns the slot of the last current soldier, index CurrentCount - 1 in the active layer, so
    /// a count of 4 gives slot 3. It falls back to the building's own position when no hero is set.
    /// </summary>
    public Vector3 GetEmptySoldierPosition()
    {
        Vector3 position = new Vector3();

        position = Vector3.zero;
        if(_hero == null)
        {
            //올바르지 않은 접근입니다!
            return transform.position;
        }

        // A count of 0 has no last soldier, and counts above 10 exceed the slots.
        if(_hero.Soldier.LiquidData.CurrentCount > 10 || _hero.Soldier.LiquidData.CurrentCount == 0)
            return transform.position;


        Debug.Log(string.Format("hero's soldier count {0}", _hero.Soldier.LiquidData.CurrentCount));
        position = _TroopPosLIst[_maxSoldierCount][_hero.Soldier.LiquidData.CurrentCount - 1].position;

        return position;
    }

    public Transform GetEmptySoldierPositionTm(int index)
    {
        // Clamped to the ten slots, so 12 becomes 9 and -1 becomes 0. The active layer must still
        // hold that many slots.
        index 		= Mathf.Clamp(index, 0,9);

        return _TroopPosLIst[_maxSoldierCount][index];
    }

    /// <summary>
    /// Index of the next empty slot, which equals the number of soldiers placed so far.
    /// </summary>
    public int GetEmptySoldierPositionIndex()
    {
        return _SoldierCount;
    }

    /// <summary>
    /// Selects the active layer from the MAX_SOLDIER column of the "soldier" CSV row for this
    /// hero's soldier ID. A value of 6 picks layer 6 if PosLayer6 was found; otherwise layer 10 is
    /// used. Call it before SetInspect so the right slots are filled.
    /// </summary>
    public void SetInspectInfo(Hero hero)
    {
        _hero = hero;

        CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

        int maxSoldier = soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "MAX_SOLDIER");

        _maxSoldierCount = _TroopPosLIst.ContainsKey(maxSoldier) == true ? maxSoldier : 10;
    }

    /// <summary>
    /// Places one soldier on the next empty slot and advances the count. The slot index is clamped
    /// to 0 to 9, so extra calls keep reusing slot 9.
    /// </summary>
    public void SetSoilderModel(SoldierModel model)
    {
        Debug.Log(_SoldierCount.ToString());
        _SoldierCount = Mathf.Clamp(_SoldierCount, 0, 9);
        model.Model.transform.parent = _TroopPosLIst[_maxSoldierCount][_SoldierCount];
        model.Model.transform.position = _TroopPosLIst[_maxSoldierCount][_SoldierCount].position;
        model.Model.transform.rotation = _TroopPosLIst[_maxSoldierCount][_SoldierCount].rotation;
        model.Model.transform.localScale = _TroopPosLIst[_maxSoldierCount][_SoldierCount].localScale;

        _SoldierCount++;

        // The first tomb, on the lowest empty slot, rises 2 units over 1 s, loses its shadow and
        // is destroyed after 1 s. It is removed from the list at once, so the next call takes the
        // next tomb.
        if(_TombList.Count > 0)
        {
            Vector3 pos = new Vector3();
            pos = new Vector3(_TombList[0].transform.position.x, _TombList[0].transform.position.y + 2.0f, _TombList[0].transform.position.z);
            iTween.MoveTo(_TombList[0], iTween.Hash("position", pos, "time", 1.0f, "delay", 0.1f, "easetype", "easeOutQuart"));
            _TombList[0].transform.FindChild("Shadow").gameObject.SetActive(false);

            Destroy(_TombList[0], 1.0f);
            _TombList.Remove(_TombList[0]);
        }

        // With model display turned off, the new soldier's and horse's renderers are hidden. The
        // building's notice icon is replaced with "placed / total", where total is placed plus
        // remaining tombs: 5 soldiers and 3 tombs show "5 / 8".
        if (Singleton<OptionManager>.Instance.IsShowModelObject == false)
        {
            if (model.Model != null)
            {
                Renderer[] soldierRenderer = model.Model.GetComponentsInChildren<Renderer>();
                for (int w = 0; w < soldierRenderer.Length; ++w)
                {
                    soldierRenderer[w].enabled = Singleton<OptionManager>.Instance.IsShowModelObject;
                }
            }
            if (model.Horse != null)
            {
                Renderer[] horseRenderer = model.Horse.GetComponentsInChildren<Renderer>();
                for (int h = 0; h < horseRenderer.Length; ++h) 
                {
                    horseRenderer[h].enabled = Singleton<OptionManager>.Instance.IsShowModelObject;
                }
            }
            
            LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
            LimitedSingleton<BasicUI>.Instance.AddNoticeIcon((_SoldierCount.ToString() + " / " + (_SoldierCount + _TombList.Count).ToString()), this);
        }
    }

    /// <summary>
    /// For each n from 1 to 10, looks for a child "PosLayer" + n and collects its
    /// "position_solder01" to "position_solder10" children in number order. Missing numbers are
    /// skipped, so list index and slot number can drift: if 02 is missing, index 1 holds slot 03.
    /// The dictionary is only written, never cleared, so layers found by an earlier scan stay in
    /// it.
    /// </summary>
    void SetTransform()
    {
        System.Text.StringBuilder posTmName = new System.Text.StringBuilder();
        System.Text.StringBuilder PosNameBuilder = new System.Text.StringBuilder();
        System.Text.StringBuilder FindStringBuilder = new System.Text.StringBuilder();

        _HeroStand = FindChildTm(transform, HeroName);
        // Transform 설정
        int UnitMaxCount = 10;


        PosNameBuilder.Remove(0, PosNameBuilder.Length);
        posTmName.Remove(0, posTmName.Length);

        for (int i = 1; i <= UnitMaxCount; ++i)
        {
            PosNameBuilder.Remove(0, PosNameBuilder.Length);

            List<Transform> TmList = new List<Transform>();

            PosNameBuilder.Append(PosLayerName);
            PosNameBuilder.Append(i.ToString());

            Transform LayerTm = null;
            LayerTm = FindChildTm(transform, PosNameBuilder.ToString());

            if (LayerTm == null)
                continue;

            for (int j = 1; j <= UnitMaxCount; j++)
            {
                FindStringBuilder.Remove(0, FindStringBuilder.Length);
                FindStringBuilder.AppendFormat("{0}{1:D2}", SoldierName, j);

                Transform posTm = FindChildTm(LayerTm, FindStringBuilder.ToString());
                if (posTm != null)
                    TmList.Add(posTm);
            }

            // Only layers holding at least one slot become keys.
            if (TmList.Count > 0)
                _TroopPosLIst[i] = TmList;
        }
    }

    /// <summary>
    /// Searches Parent and its active descendants. If several share the name, the last one in the
    /// array wins; if none match, it returns null.
    /// </summary>
    Transform FindChildTm(Transform Parent, string str)
    {
        Transform FindTm = null;

        //대상들의 Transform 정보중 일치하는 Transform을 찾음
        Transform[] FoundTms = Parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < FoundTms.Length; i++)
        {
            if (str == FoundTms[i].name)
            {
                FindTm = FoundTms[i];
            }
        }

        return FindTm;
    }

    /// <summary>
    /// Destroys the hero model, every soldier model and every tomb. Soldier entries stay in the
    /// list with Model set to null, so slot indexes keep their positions.
    /// </summary>
    void ClearModel()
    {
        
        #region SetModel
        if (_HeroModel != null)
        {
            // Detached from the stand before destruction so the stand itself is untouched.
            _HeroModel.Model.transform.parent = null;
            Destroy(_HeroModel.Model);
            _HeroModel = null;
        }
        
        if (_SoldierModelList == null)
        {
            _SoldierModelList = new List<SoldierModel>();
            for (int i = 0; i < 10; ++i)
            {
                _SoldierModelList.Add(null);
            }
        }

        foreach (var soldier in _SoldierModelList)
        {
            if (soldier == null || soldier.Model == null)
                continue;
            soldier.Model.transform.parent = null;
            DestroyImmediate(soldier.Model);
            soldier.Model = null;
        }

        foreach (var tomb in _TombList)
        {
            if(tomb == null)
                continue;

            DestroyObject(tomb);
        }
        _TombList.Clear();
        #endregion
    }

    /// <summary>
    /// Places a hero model built elsewhere on the hero stand. It rescans the children first when no
    /// hero model is held, so _HeroStand is found before use.
    /// </summary>
    public void SetHeroPos(HeroModel heroModel)
    {
        if (_HeroModel == null)
        {
            SetTransform();
        }

        _HeroModel = heroModel;
        _HeroModel.Model.transform.parent = _HeroStand;
        _HeroModel.Model.transform.position = _HeroStand.position;
        _HeroModel.Model.transform.rotation = _HeroStand.rotation;
        _HeroModel.Model.transform.localScale = _HeroStand.localScale;
    }

    /// <summary>
    /// Places the given soldiers on slots 0 to n-1 of the active layer and does nothing without a
    /// hero. Soldiers beyond the layer's slot count are skipped but still counted, because
    /// _SoldierCount becomes the list's full count.
    /// </summary>
    public void SetSoldirModelPos(List<SoldierModel> soldierList)
    {
        if(_hero == null)
        {
            return;
        }
        for (int i = 0; i < soldierList.Count; ++i)
        {
            if (_TroopPosLIst[_maxSoldierCount].Count <= i)
                continue;
            soldierList[i].Model.transform.parent = _TroopPosLIst[_maxSoldierCount][i];
            soldierList[i].Model.transform.position = _TroopPosLIst[_maxSoldierCount][i].position;
            soldierList[i].Model.transform.rotation = _TroopPosLIst[_maxSoldierCount][i].rotation;
            soldierList[i].Model.transform.localScale = _TroopPosLIst[_maxSoldierCount][i].localScale;
            // Appended after any existing entries, including the ten null placeholders.
            _SoldierModelList.Add(soldierList[i]);

            if (_hero.Soldier.FixedData.SoldierType != Constant.SOLDIER_TYPE.ST_LANCER)
            {
                soldierList[i].Model.transform.FindChild("Shadow").gameObject.SetActive(true);
            }
            else
            {
                soldierList[i].Horse.transform.FindChild("Shadow").gameObject.SetActive(true);
            }
        }

        _SoldierCount = soldierList.Count;
    }

    /// <summary>
    /// Places tombs on the slots after the soldiers. The number is MaxCount from the user's hero
    /// data minus _SoldierCount, so SetSoldirModelPos should run first, and tombList must hold at
    /// least that many entries.
    /// </summary>
    public void SetTombModelPos(List<GameObject> tombList)
    {
        if (_hero == null)
        {
            return;
        }

        CHero heroData = GSingleton<UserManager>.UniqueInstance.HeroManager.GetHeroBySrl(_hero.FixedData.Srl);

        for (int i = 0; i < heroData.Soldier.MaxCount - _SoldierCount; ++i)
        {
            // Positions past the end of the active layer are skipped.
            if (_TroopPosLIst[_maxSoldierCount].Count <= _SoldierCount + i)
                continue;

            tombList[i].transform.parent = _TroopPosLIst[_maxSoldierCount][_SoldierCount + i];
            tombList[i].transform.position = _TroopPosLIst[_maxSoldierCount][_SoldierCount + i].position;
            tombList[i].transform.rotation = Quaternion.identity;
            _TombList.Add(tombList[i]);
        }

    }
}
