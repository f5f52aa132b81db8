/*
 * Keeps the display-stand components sorted by building serial and, for each slot index, a pooled
 * hero model, soldier models and tomb objects made for the hero at that position of the current
 * deck. LoadModelList creates the three pool dictionaries, so it must run before Init,
 * SettingSquad or SetModelVisible, which all read them. Init gathers the stands; SettingSquad then
 * gives stand i the deck hero i and that slot's pooled objects; SetModelVisible switches renderers
 * and swaps each stand's notice icon. Tombs fill the gap between a hero's maximum and current
 * soldier counts, and SetSoldierInStand turns one tomb place into a soldier.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReviewingStandManager : ClassSingleton<ReviewingStandManager>
{
	/// <summary>
	/// Prefab name loaded from "Prefabs/Effect/Battle" for each tomb.
	/// </summary>
	private string     _TombPrefab = "tomb";
	
	/// <summary>
	/// Ascending by building serial; position i pairs with deck position i and with key i in the
	/// pools.
	/// </summary>
	private List<ReviewingStandV2>		_reviewingStandList;
	
	/// <summary>
	/// Keyed by deck position; a slot has no entry when its deck hero was not found.
	/// </summary>
	private Dictionary<int, HeroModel> 			_HeroModelPool;
	private Dictionary<int, List<SoldierModel>>	_SoldierModelPool;
	private Dictionary<int, List<GameObject>>	_TombObjectList;

	public bool IsInit;
	
	public ReviewingStandManager()
	{
		_reviewingStandList = new List<ReviewingStandV2>();
	}
	/// <summary>
	/// Counts the stands gathered by Init or AddReviewingStand.
	/// </summary>
	public int StandNumber
	{
		get
		{
			if(_reviewingStandList == null)
				return 0;
			
			return _reviewingStandList.Count;
		}
	}
	
	public void Init()
	{
        Debug.Log("Stand Init");

		// Clear
		if(_reviewingStandList != null)
			_reviewingStandList.Clear();
		
		// Insert
		List<Structure> list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList( (int)Constant.STRUCTURE_TYPE.BUILDING_DISPLAY_STAND );

        // Sorting by serial gives a stable stand order that matches the sort in AddReviewingStand,
        // so slot indexes pair stands and deck positions the same way each time.
        list.Sort((Structure x, Structure y) => { return x.FixedData.Srl.CompareTo(y.FixedData.Srl); });

		for(int i = 0; i < list.Count; ++i)
		{
            BuildingObject obj = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(list[i].FixedData.Srl);

            // Structures with no building object or no stand component are skipped, so the list
            // can be shorter than the structure count.
            if (obj == null )
                continue;

		    ReviewingStandV2 stand = obj.GetComponent<ReviewingStandV2>();
				
            if (stand != null)
            {
                _reviewingStandList.Add(stand);
            }
		}

        // SettingSquad needs the filled stand list, and the visibility pass applies the current
        // model option to the freshly placed objects.
        SettingSquad();

        SetModelVisible( Singleton<OptionManager>.Instance.IsShowModelObject );
    }
	
    /// <summary>
    /// A building without a stand component is ignored; otherwise the list is sorted again by
    /// serial.
    /// </summary>
    public void AddReviewingStand(BuildingObject building)
    {
        ReviewingStandV2 reviewingStand = building.GetComponent<ReviewingStandV2>();

        if (reviewingStand != null)
        {
            _reviewingStandList.Add(reviewingStand);

            _reviewingStandList.Sort((ReviewingStandV2 x, ReviewingStandV2 y) => { return x._fixedData.Srl.CompareTo(y._fixedData.Srl); });
        }
    }

	/// <summary>
	/// Stand i takes the hero at deck position i; if that hero is not found, the stand keeps
	/// whatever Hero it had before and gets no pooled objects.
	/// </summary>
	public void SettingSquad()
	{
		List<long> list = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		
		for(int i = 0; i < _reviewingStandList.Count; ++i)
		{
			Hero hero = ClassSingleton<HeroManager>.Instance.GetHero( list[i] );
			
			if(hero == null)
				continue;
			
			_reviewingStandList[i].Hero = hero;
			_reviewingStandList[i].SetInspectInfo( hero );
			
			if(_HeroModelPool.ContainsKey(i))
			{
				_reviewingStandList[i].SetHeroPos( _HeroModelPool[i] );
			}
			
			if(_SoldierModelPool.ContainsKey(i))
			{
				_reviewingStandList[i].SetSoldirModelPos( _SoldierModelPool[i] );
			}
			
			if(_TombObjectList.ContainsKey(i))
			{
				_reviewingStandList[i].SetTombModelPos( _TombObjectList[i] );
			}
		}
	}

    /// <summary>
    /// Only Renderer.enabled is switched, so the objects stay active and keep their positions; the
    /// pooled hero's face, weapon, shield and horse are children of its model and switch with it.
    /// </summary>
    public void SetModelVisible(bool flag)
    {
        // The dictionary values are copied into lists so they can be walked by index.
        List<HeroModel> heroList = new List<HeroModel>( _HeroModelPool.Values );
        List<List<SoldierModel>> soldierList = new List<List<SoldierModel>>( _SoldierModelPool.Values );
        List<List< GameObject> > tombList = new List<List< GameObject> >( _TombObjectList.Values );

        for (int i = 0; i < heroList.Count; ++i)
        {
            Renderer[] rList = heroList[i].Model.GetComponentsInChildren<Renderer>();

            for (int j = 0; j < rList.Length; ++j)
            {
                rList[j].enabled = flag;
            }
        }

        for (int i = 0; i < soldierList.Count; ++i)
        {
            List<SoldierModel> lists = soldierList[i];
            for (int j = 0; j < lists.Count; ++j)
            {
                if (lists[j].Model != null)
                {
                    Renderer[] rList = lists[j].Model.GetComponentsInChildren<Renderer>();

                    for (int k = 0; k < rList.Length; ++k)
                    {
                        rList[k].enabled = flag;
                    }
                }

                // A soldier's horse is already parented to its model in MakeSoldierList, so these
                // renderers may be set a second time to the same value.
                if (lists[j].Horse != null)
                {
                    Renderer[] rList = lists[j].Horse.GetComponentsInChildren<Renderer>();

                    for (int k = 0; k < rList.Length; ++k)
                    {
                        rList[k].enabled = flag;
                    }
                }
            }
        }

        for (int i = 0; i < tombList.Count; ++i)
        {
            List< GameObject> lists = tombList[i];
            for (int j = 0; j < lists.Count; ++j)
            {
                if (lists[j] != null)
                {
                    Renderer[] rList = lists[j].GetComponentsInChildren<Renderer>();

                    for (int k = 0; k < rList.Length; ++k)
                    {
                        rList[k].enabled = flag;
                    }
                }
            }
        }


        // While the models are hidden, each stand shows a text icon of soldiers over soldiers plus
        // tombs: 3 soldiers and 2 tombs give "3 / 5"; showing the models removes the icons by
        // stand serial.
        if (!flag)
        {
            for (int i = 0; i < _reviewingStandList.Count; ++i)
            {
                int solCount = 0;
                int tmbCount = 0;

                if (_SoldierModelPool.ContainsKey(i))
                {
                    solCount = _SoldierModelPool[i].Count;
                }

                if (_TombObjectList.ContainsKey(i))
                {
                    tmbCount = _TombObjectList[i].Count;
                }

                LimitedSingleton<BasicUI>.Instance.AddNoticeIcon(solCount.ToString() + " / " + ( solCount + tmbCount).ToString(), _reviewingStandList[i]);
            }

            
        }
        else
        {
            for (int i = 0; i < _reviewingStandList.Count; ++i)
            {
                LimitedSingleton<BasicUI>.Instance.RemoveIcon(_reviewingStandList[i]._fixedData.Srl);
            }
        }
    }
	
	/// <summary>
	/// Returns the zero vector when no stand holds the hero; the loop does not stop at a match, so
	/// if several stands match, the last one wins.
	/// </summary>
	public Vector3 GetSoldierPos(long heroSrl)
	{
		Vector3 soldierPos = new Vector3();
		
		soldierPos = Vector3.zero;
		
		if(_reviewingStandList == null || _reviewingStandList.Count == 0 )
			return soldierPos;
		
		for(int i = 0; i < _reviewingStandList.Count; ++i)
		{
			if(_reviewingStandList[i].Hero == null)
				continue;
			
			if(heroSrl != _reviewingStandList[i].Hero.FixedData.Srl)
				continue;
			
			soldierPos = _reviewingStandList[i].GetEmptySoldierPosition();
		}
		
		return soldierPos;
	}
	
	/// <summary>
	/// Returns null when no stand holds the hero; as in GetSoldierPos, the last matching stand is
	/// returned.
	/// </summary>
	public GameObject GetStand(long heroSrl)
	{
		GameObject obj = null;
		
		if(_reviewingStandList == null || _reviewingStandList.Count == 0 )
			return obj;
		
		for(int i = 0; i < _reviewingStandList.Count; ++i)
		{
			if(_reviewingStandList[i].Hero == null)
				continue;
			
			if(heroSrl != _reviewingStandList[i].Hero.FixedData.Srl)
				continue;
			
			obj = _reviewingStandList[i].gameObject;
		}
		
		return obj;
	}
	
	/// <summary>
	/// Puts a newly trained soldier on its hero's stand and drops one tomb from that slot, if one is
	/// left: tombs are made at load, so a cap raised since has none for its new places. The slot
	/// needs pool entries.
	/// </summary>
	public void SetSoldierInStand(TrainingObject obj)
	{
		for(int i = 0; i < _reviewingStandList.Count; ++i)
		{
			if(_reviewingStandList[i].Hero == null)
				continue;
			
			if(obj._SolderData.FixedData.HeroSrl != _reviewingStandList[i].Hero.FixedData.Srl)
				continue;
			
			_reviewingStandList[i].SetSoilderModel(obj._SolderModel);
			
			// The pool is kept in step, so visibility changes and the icon count include the new
			// soldier.
			_SoldierModelPool[i].Add(obj._SolderModel);
			
			// Removing one tomb keeps the icon total unchanged: 3 / 5 becomes 4 / 5.
			if(_TombObjectList[i].Count > 0)
				_TombObjectList[i].Remove(_TombObjectList[i][0]);
		}
	}
	
	/// <summary>
	/// Replaces all three pools with new dictionaries, then builds objects for slots 0 up to the
	/// smaller of the stand count and the deck size: with 4 stands and a deck of 3, slots 0 to 2
	/// are filled.
	/// </summary>
	public void LoadModelList()
	{
		_HeroModelPool = new Dictionary<int, HeroModel>();
		_SoldierModelPool = new Dictionary<int, List<SoldierModel>>();
		_TombObjectList = new Dictionary<int, List<GameObject>>();

        List<Structure> standList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.BUILDING_DISPLAY_STAND);

        List<long> list = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        for (int i = 0; i < standList.Count; ++i)
        {
            if (i >= list.Count) break;

			Hero hero = ClassSingleton<HeroManager>.Instance.GetHero( list[(int)i] );
			
			if(hero == null)
				continue;
			
			HeroModel model = MakeHeroModel(hero);

			_HeroModelPool[i] = model;

			List<SoldierModel> soldiers = MakeSoldierList(hero);
					
			_SoldierModelPool[i] = soldiers;

			List<GameObject> list2 = MakeTombList(hero);
					
			_TombObjectList[i] = list2;
		}
	}

    /// <summary>
    /// Builds a hero from the face prefab and from the armor, weapon, shield and horse items in its
    /// slots, then assembles the parts under the armor model.
    /// </summary>
    private HeroModel MakeHeroModel(Hero hero)
    {
        HeroModel charModel = new HeroModel();

        GameObject model = null;

        GameObject weapon = null;

        GameObject shield = null;

        Vector3 pos = new Vector3(0, -3, 0); //도끼랑 칼 Pos 보정 수치
        // If loading or instantiating the face throws, the error is logged and Face stays unset.
        try
        {
            charModel.Face = Object.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace", hero.FixedData.FacePrefabName, false), pos, Quaternion.identity) as GameObject;
        }
        catch
        {
            Debug.Log(string.Format("Hero face error : {0}{1}", "Prefabs/Character/HeroFace", hero.FixedData.FacePrefabName));
        }

        charModel.Horse = null;

        string modelPatch   = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_ARMOR].Item.FixedData.ModelPrefabPath;
        string modelName    = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_ARMOR].Item.FixedData.PrefabName;
        // A prefab that is not found is logged with its path and name run together, and that part
        // is not created.
        GameObject charModelPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPatch, modelName, false);

        if (charModelPrefab == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", modelPatch, modelName));
        }

        if (charModelPrefab != null)
        {
            model = Object.Instantiate(charModelPrefab, pos, Quaternion.identity) as GameObject;
        }

        modelPatch   = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_WEAPON].Item.FixedData.ModelPrefabPath;
        modelName    = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_WEAPON].Item.FixedData.PrefabName;
        charModelPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPatch, modelName, false);

        if (charModelPrefab == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", modelPatch, modelName));
        }
        else
        {
            weapon = Object.Instantiate(charModelPrefab, pos, Quaternion.identity) as GameObject;
        }

        modelPatch = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_SHIELD].Item.FixedData.ModelPrefabPath;
        modelName = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_SHIELD].Item.FixedData.PrefabName;
        charModelPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPatch, modelName, false);

        if (charModelPrefab == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", modelPatch, modelName));
        }
        else
        {
            shield = Object.Instantiate(charModelPrefab, pos, Quaternion.identity) as GameObject;
        }

        modelPatch = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_HORSE].Item.FixedData.ModelPrefabPath;
        modelName = hero.ItemSlotList[(int)Constant.EQUIP_SLOT.ES_HORSE].Item.FixedData.PrefabName;
        charModelPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(modelPatch, modelName, false);

        if (charModelPrefab == null)
        {
            Debug.Log(string.Format("item model error : {0}{1}", modelPatch, modelName));
        }
        else
        {
            charModel.Horse = Object.Instantiate(charModelPrefab, pos, Quaternion.identity) as GameObject;
        }

        charModel.Model = model;
        // The face and the armor model are both instantiated at (0,-3,0), so after parenting the
        // face sits at local zero and moves with the body.
        charModel.Face.transform.parent = charModel.Model.transform;

        if (weapon != null)
        {
            Constant.JOB_CLASS job = hero.FixedData.JobClass;

            // Melee and caster classes hold the weapon on the right-hand bone and archers on the
            // left; any other class leaves the weapon unparented.
            switch (job)
            {
                case Constant.JOB_CLASS.JC_WARRIOR:
                case Constant.JOB_CLASS.JC_KNIGHT:
                case Constant.JOB_CLASS.JC_WIZARD:
                case Constant.JOB_CLASS.JC_CLERIC:
                case Constant.JOB_CLASS.JC_DWARF_WARRIOR:
                    weapon.transform.parent = charModel.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
                    break;
                case Constant.JOB_CLASS.JC_ARCHER:
                    weapon.transform.parent = charModel.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
                    break;
                default: break;
            }

            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;
        }

        if (shield != null)
        {
            // The shield goes on the same left-hand bone that archers use for their weapon.
            shield.transform.parent = charModel.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
            shield.transform.localPosition = Vector3.zero;
            shield.transform.localRotation = Quaternion.identity;
        }

        if (charModel.Horse != null)
        {
            charModel.Horse.transform.parent = charModel.Model.transform;
        }

        // The body has no parent here, so local zero moves it from (0,-3,0) to the world origin,
        // carrying every attached part with it.
        charModel.Model.transform.localPosition = Vector3.zero;
        charModel.Model.transform.localRotation = Quaternion.identity;

        // The uniform scale is applied to the whole assembled hero, children included.
        charModel.Model.transform.localScale = new Vector3(0.69697f, 0.69697f, 0.69697f);

        return charModel;
    }
	
	/// <summary>
	/// Makes one soldier per current soldier in the user-side hero record found by serial: a
	/// CurrentCount of 3 gives three models. The prefabs come from the hero's soldier data, and a
	/// horse, when the soldier can ride, is parented under the soldier model.
	/// </summary>
	private List<SoldierModel> MakeSoldierList(Hero hero)
	{
		List<SoldierModel> soldiers = new List<SoldierModel>();
		
		CHero chero = GSingleton<UserManager>.UniqueInstance.HeroManager.GetHeroBySrl(hero.FixedData.Srl);
		
		for(int j = 0; j < chero.Soldier.CurrentCount; ++j)
		{
			SoldierModel solInfo = new SoldierModel();

			GameObject solPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/Soldier", hero.Soldier.FixedData.ModelPrefabName, false);
			
			if( solPrefab != null )
            {
				solInfo.Model = Object.Instantiate(solPrefab) as GameObject;			
            }

			if(hero.Soldier.FixedData.UsableHorse)
			{
				GameObject horsePrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/Horse", hero.Soldier.FixedData.HorsePrefabName, false);
				
				if(horsePrefab != null )
				{
					solInfo.Horse = Object.Instantiate( horsePrefab) as GameObject;
				
					if(solInfo.Horse != null)
						solInfo.Horse.transform.parent = solInfo.Model.transform;
				}
			}
			
			solInfo.Model.transform.localPosition = Vector3.zero;
			solInfo.Model.transform.localRotation = Quaternion.identity;
			solInfo.Model.transform.localScale    = Vector3.one;
			
			soldiers.Add(solInfo);
		}
		return soldiers;
	}
	
	/// <summary>
	/// Makes one tomb per empty soldier place: MaxCount 5 and CurrentCount 3 give 2 tombs, and a
	/// difference of zero or less gives none.
	/// </summary>
	private List<GameObject> MakeTombList(Hero hero)
	{
		List<GameObject> list = new List<GameObject>();
		
		CHero chero = GSingleton<UserManager>.UniqueInstance.HeroManager.GetHeroBySrl(hero.FixedData.Srl);
		
		for(int i = 0; i < ( chero.Soldier.MaxCount - chero.Soldier.CurrentCount ) ; ++i)
		{
			GameObject obj = Object.Instantiate( MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", _TombPrefab, false),  new Vector3(0,-3,0), Quaternion.identity  ) as GameObject;
			
			list.Add(obj);
		}
		
		return list;
	}
}
