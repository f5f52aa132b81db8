/*
 * Runs a training building where a hero, picked from the user's training records, practises with a
 * master figure. SetHero reads the record for this building. Without a record, it clears the icon
 * and models and frees the upgrade button. With a record, it builds a fresh hero model, shows the
 * reused master model, places both on named child points and locks upgrading. Update then
 * alternates a one-shot "Stand" clip between hero and master while training runs. MakeHeroModel
 * builds the hero from equipped item prefabs, and InitMasterModel builds the master once from
 * fixed assets.
 */
using UnityEngine;

public class TrainingCenter : BuildingObject
{
	const string simpleIconPath = "FollowIcon";
	const string _aniTrain = "Stand";
	
	/// <summary>
	/// True while a training record exists for this building. It gates Update and keeps the upgrade
	/// button disabled.
	/// </summary>
	bool _isWorking = false;
	Transform _masterPosition;
	Transform _heroPosition;
	HeroModel _masterModel;
	HeroModel _heroModel;
	/// <summary>
	/// Tells whose turn it is: false means the hero's clip is playing or due, and true means the
	/// master's clip is running or in its pause.
	/// </summary>
	bool _heroTrainingStart = true;
	float _aniStartTime = 0f;
	float _aniAttackTime = 0f;

	Animation _masterFaceAni;
	Animation _masterBodyAni;
	Animation _heroFaceAni;
	Animation _heroBodyAni;
	Animation _heroHorseAni;
	
	protected override void Start()
	{
		base.Start();
		
		_BuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton,FeatureButton._TrainingHeroButton};
		// Unlike the other sets, the max-level set drops only the upgrade button and keeps
		// training available.
		_MaxLevelBuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._TrainingHeroButton};

		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton,FeatureButton._TrainingHeroButton};
			SetBuildingButtons();
		}
	}

	public override void UpgradeEnd()
	{
		base.UpgradeEnd();

		AddNoticeIcon("TrainingCenter.UpgradeEnd");
	}

	public override void Select()
	{
		base.Select();
		// Upgrading is blocked for as long as a hero is in training.
		if(UpgardeButton != null)
		{
			UpgardeButton.SetEnable(!_isWorking);
		}
	}

	protected override void Update()
	{
		base.Update();
		
		if(!_isWorking)
		{
			return;
		}
		
		// When the hero's one-shot clip ends, the master's clip plays once. Its start time and
		// length are kept for the wait below.
		if(!_heroTrainingStart && !_heroBodyAni.IsPlaying(_aniTrain))
		{
			_heroTrainingStart = true;

			_masterFaceAni[_aniTrain].wrapMode = WrapMode.Once;
			_masterBodyAni[_aniTrain].wrapMode = WrapMode.Once;

			_masterFaceAni.Play(_aniTrain);
			_masterBodyAni.Play(_aniTrain);

			_aniStartTime = Time.time;
			_aniAttackTime = _masterBodyAni[_aniTrain].length; 

			Debug.Log("Training Start : aniTime - " + _aniAttackTime.ToString());
		}
		// The hero's turn starts again only after the master's clip has stopped and at least one
		// extra second has passed. For a 2 s clip started at time 10, the hero plays once
		// Time.time passes 13. The horse, when present, plays the same clip.
		if(_heroTrainingStart && !_masterBodyAni.IsPlaying(_aniTrain) && Time.time - _aniStartTime > _aniAttackTime + 1f)
		{
			Debug.Log("masterani end +" + _masterBodyAni.IsPlaying(_aniTrain).ToString());
			Debug.Log("aniStart");

			_heroTrainingStart = false;

			_heroFaceAni[_aniTrain].wrapMode = WrapMode.Once;
			_heroBodyAni[_aniTrain].wrapMode = WrapMode.Once;

			_heroFaceAni.Play(_aniTrain);
			_heroBodyAni.Play(_aniTrain);

			if(_heroHorseAni != null)
			{
				_heroHorseAni[_aniTrain].wrapMode = WrapMode.Once;
				_heroHorseAni.Play(_aniTrain);
			}
		}
	}

	public void SetHero()
	{
		//수련 정보를 가져오고
		CTrainingManager tm = GSingleton<UserManager>.UniqueInstance.TrainingManager;
		// Resetting the start time lets a later master turn time itself from a fresh Time.time.
		_aniStartTime = 0f;

		//수련정보가 없으면
		if(!tm.dictTrainingByStructure.ContainsKey(_fixedData.Srl))
		{
			// Without a record, the portrait icon goes and the old hero model is destroyed. The
			// master model is only hidden so it can be reused.
			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
			
			_isWorking = false;
			_heroTrainingStart = true;
			
			if(_heroModel != null)
			{
				// Destroy takes effect at the end of the frame. Unparenting first keeps the old
				// model out of this building's child lookups made before then.
				_heroModel.Model.transform.parent = null;
				Destroy(_heroModel.Model);
				_heroModel = null;
			}
			if(_masterModel != null)
			{
				_masterModel.Model.SetActive(false);
			}
			if(UpgardeButton != null)
			{
				UpgardeButton.SetEnable(!_isWorking);
			}
			
			AddNoticeIcon("TrainingCenter.SetHero");
		}
		//있으면
		else
		{
			// The cached Animation references are cleared because they belong to the model that is
			// replaced below.
			_masterFaceAni = null;
			_masterBodyAni = null;
			_heroFaceAni = null;
			_heroBodyAni = null;
			_heroHorseAni = null;

			if(_heroModel != null)
			{
				_heroModel.Model.transform.parent = null;
				Destroy(_heroModel.Model);
				_heroModel = null;
			}

			Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(tm.dictTrainingByStructure[_fixedData.Srl].nHeroSrl);
			
			// A follow icon, tied to this building's serial, shows the hero's mini portrait.
			// FollowIcon is initialised with this building's shape object and prefab name.
			GameObject tempObj = LimitedSingleton<BasicUI>.Instance.AddSimpleIcon(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Territory/NGUI", simpleIconPath).GetComponent<UISprite>(),_fixedData.Srl);
			tempObj.GetComponent<SimpleIcon>().SetTExture("ArtAsset/UI/portraitui108", hero.FixedData.MiniPortraitFile);
			tempObj.AddComponent<FollowIcon>();
			tempObj.GetComponent<FollowIcon>().Init(_shapeObject, _fixedData.FixedPrefabName);

			_isWorking = true;
			string masterpos = "position_hero";
			string heropos = "position_solder10";
			// Looks up the two anchor points by name among all active child transforms. With
			// duplicate names the last match wins, and a missing name keeps the value from an
			// earlier call.
			Transform[] tfm = GetComponentsInChildren<Transform>();
			for(int i = 0; i < tfm.Length; i++)
			{
				if(tfm[i].name == masterpos)
				{
					_masterPosition = tfm[i];
				}
				else if(tfm[i].name == heropos)
				{
					_heroPosition = tfm[i];
				}
			}
			// A new hero model is built on every call and placed at the hero anchor, taking that
			// anchor's scale.
			_heroModel = MakeHeroModel(hero);
			_heroModel.Model.transform.parent = _heroPosition;
			_heroModel.Model.transform.position = _heroPosition.position;
			_heroModel.Model.transform.rotation = Quaternion.Euler(new Vector3(0,0,1));
			_heroModel.Model.transform.localScale = _heroPosition.localScale;
			
				if(_heroModel.Face.GetComponent<Animation>() != null)
				{
					_heroFaceAni = _heroModel.Face.GetComponent<Animation>();
					_heroFaceAni.CrossFade(_aniTrain);
					_heroFaceAni[_aniTrain].wrapMode = WrapMode.Once;
				}
				if(_heroModel.Model.GetComponent<Animation>() != null)
				{
					_heroBodyAni = _heroModel.Model.GetComponent<Animation>();
					_heroBodyAni.CrossFade(_aniTrain);
					_heroBodyAni[_aniTrain].wrapMode = WrapMode.Once;
				}
			
			// The master model is built only once, on first use, and after that it is just
			// re-enabled and moved to the master anchor.
			if(_masterModel == null)
			{
				InitMasterModel();
				_masterModel.Model.SetActive(false);
			}
			
			_masterModel.Model.SetActive(true);
			_masterModel.Model.transform.parent = _masterPosition;
			_masterModel.Model.transform.position = _masterPosition.position;
			_masterModel.Model.transform.rotation = _masterPosition.transform.rotation;
			_masterModel.Model.transform.localScale = _masterPosition.localScale;

				_masterFaceAni = _masterModel.Face.GetComponent<Animation>();
				if(_masterFaceAni != null)
				{
					_masterFaceAni.CrossFade(_aniTrain);
					_masterFaceAni[_aniTrain].wrapMode = WrapMode.Once;
				}
				_masterBodyAni = _masterModel.Model.GetComponent<Animation>();
				if(_masterBodyAni != null)
				{
					_masterBodyAni.CrossFade(_aniTrain);
					_masterBodyAni[_aniTrain].wrapMode = WrapMode.Once;
					// Update overwrites this value with the clip length when the master's first
					// turn begins.
					_aniAttackTime = _masterBodyAni[_aniTrain].time + 1f;
				}

			// Setting this to false hands the first turn to the hero, so Update waits for the
			// hero's clip to finish.
			_heroTrainingStart = false;
			
			if(UpgardeButton != null)
			{
				UpgardeButton.SetEnable(!_isWorking);
			}
		}
	}

	/// <summary>
	/// Slot 1 supplies the body, which becomes the root that the face, weapon, shield and horse
	/// hang from. Every piece is first created at (0,-3,0) and then moved onto its bone or parent
	/// with local position and rotation reset. Missing item prefabs are logged and skipped, except
	/// the body: the face and every attachment need the body as their parent.
	/// </summary>
	HeroModel MakeHeroModel(Hero hero)
	{
		//훈련 영웅은 lobby model 스크립트 사용하면 안됨(예외 케이스가 너무 많음)
		HeroModel model = new HeroModel();
		//prefab 가져오기
		GameObject bodyModel = null;
		GameObject itemModel1 = null;
		GameObject itemModel2 = null;
		
		Vector3 tempPos = new Vector3(0.0f,-3,0.0f);
		//face
		try
		{
			model.Face = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace",
			                                                                                          hero.FixedData.FacePrefabName),tempPos, Quaternion.identity) as GameObject;
		}
		catch
		{
			Debug.Log(string.Format("Hero face error : {0}{1}","Prefabs/Character/HeroFace",hero.FixedData.FacePrefabName));
		}
		
		model.Horse = null;
		
		//item
		string ItemFolder = hero.ItemSlotList[1].Item.FixedData.ModelPrefabPath;
		string itemName = hero.ItemSlotList[1].Item.FixedData.PrefabName;
		GameObject tempItem = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(ItemFolder,itemName);
		if(tempItem == null)
		{
			Debug.Log(string.Format("item model error : {0}{1}",ItemFolder,itemName));
		}
		if(tempItem != null)// 몸
		{
			bodyModel = Instantiate(tempItem,tempPos,Quaternion.identity) as GameObject;
		}
		
		ItemFolder = hero.ItemSlotList[0].Item.FixedData.ModelPrefabPath;
		itemName = hero.ItemSlotList[0].Item.FixedData.PrefabName;
		tempItem = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(ItemFolder,itemName);
		if(tempItem == null)
		{
			Debug.Log(string.Format("item model error : {0}{1}",ItemFolder,itemName));
		}
		else// 무기
		{
			itemModel1 = Instantiate(tempItem,tempPos,Quaternion.identity) as GameObject;
		}
		
		ItemFolder = hero.ItemSlotList[2].Item.FixedData.ModelPrefabPath;
		itemName = hero.ItemSlotList[2].Item.FixedData.PrefabName;
		tempItem = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(ItemFolder,itemName);
		if(tempItem == null)
		{
			Debug.Log(string.Format("item model error : {0}{1}",ItemFolder,itemName));
		}
		else// 방패
		{
			itemModel2 = Instantiate(tempItem,tempPos,Quaternion.identity) as GameObject;
		}
		
		ItemFolder = hero.ItemSlotList[3].Item.FixedData.ModelPrefabPath;
		itemName = hero.ItemSlotList[3].Item.FixedData.PrefabName;
		tempItem = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(ItemFolder,itemName);
		if(tempItem == null)
		{
			Debug.Log(string.Format("item model error : {0}{1}",ItemFolder,itemName));
		}
		else// 말
		{
			model.Horse = Instantiate(tempItem,tempPos,Quaternion.identity) as GameObject;
		}
		
		model.Model = bodyModel;
		model.Face.transform.parent = model.Model.transform;
		if(itemModel1 != null)
		{
			// Warriors, knights, wizards, clerics and dwarf warriors hold the weapon on the
			// right-hand bone, and archers on the left. Any other class leaves the weapon
			// unparented, so the reset below puts it at the world origin.
			switch(hero.FixedData.JobClass)
			{
				//Bip01 Pelvis Spine Spine1 Bip01 R Clavicle Bip01 R UpperArm Bip01 R Forearm
				case Constant.JOB_CLASS.JC_WARRIOR:
				case Constant.JOB_CLASS.JC_KNIGHT:
				case Constant.JOB_CLASS.JC_WIZARD:
				case Constant.JOB_CLASS.JC_CLERIC:
				case Constant.JOB_CLASS.JC_DWARF_WARRIOR:
					itemModel1.transform.parent = model.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
					break;
				case Constant.JOB_CLASS.JC_ARCHER:
					itemModel1.transform.parent = model.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
					break;
			}
			itemModel1.transform.localPosition = Vector3.zero;
			itemModel1.transform.localRotation = Quaternion.identity;
		}
		//Bip01 Pelvis Spine Spine1 Bip01 L Clavicle Bip01 L UpperArm Bip01 L Forearm
		if(itemModel2 != null)
		{
			// The shield always goes on the left-hand bone, whatever the class.
			itemModel2.transform.parent = model.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/L_Clavicle/L_UpperArm/L_Forearm/L_Hand/L_Weapon");
			itemModel2.transform.localPosition = Vector3.zero;
			itemModel2.transform.localRotation = Quaternion.identity;
		}
		
		if(model.Horse != null)
		{
			model.Horse.transform.parent = model.Model.transform;
		}
		
		model.Model.transform.localPosition = Vector3.zero;
		model.Model.transform.localRotation = Quaternion.identity;
		model.Model.transform.localScale = new Vector3(0.69697f, 0.69697f, 0.69697f);//LobbyScene에서 쓰이는 주인공 캐릭터의 스케일
		
		return model;
	}

	/// <summary>
	/// Builds the master from one fixed face, armor and sword. Each of their renderers gets new
	/// Material copies switched to a fixed unlit shader, so the shared prefab materials stay
	/// unchanged. The armor renderer ends up with two materials: a copy of its own first one, plus
	/// an armor body material loaded from the assets.
	/// </summary>
	void InitMasterModel()
	{
		_masterModel = new HeroModel();
		
		_masterModel.Face = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroFace","Ryuan"));
		
		GameObject tempItem = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Character/HeroArmor","Fencerarmor009")) as GameObject;
		if(tempItem != null)
		{
			GameObject temp = tempItem.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
			Material[] materials = new Material[2];
			materials[0] = new Material(temp.GetComponent<Renderer>().sharedMaterials[0]);
			materials[1] = new Material(MonoSingleton<AssetController>.UniqueInstance.GetAsset<Material>("ArtAsset/Character/Hero/ArmorMaterials","MLBody_C"));
			for(int i = 0; i < materials.Length; i++)
			{
				materials[i].shader = Shader.Find("Guarneri/Mobile/UnlitDiffuseColor");
			}
			temp.GetComponent<Renderer>().sharedMaterials = materials;
			
			temp = _masterModel.Face.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
			Material temp2 = new Material(temp.GetComponent<Renderer>().sharedMaterials[0]);
			temp2.shader = Shader.Find("Guarneri/Mobile/UnlitDiffuseColor");
			temp.GetComponent<Renderer>().sharedMaterial = temp2;
		}
		
		GameObject tempItem2 = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Weapon","Sword006")) as GameObject;
		if(tempItem2 != null)
		{
			Material temp = new Material(tempItem2.GetComponent<Renderer>().sharedMaterials[0]);
			temp.shader = Shader.Find("Guarneri/Mobile/UnlitDiffuseColor");
			tempItem2.GetComponent<Renderer>().sharedMaterial = temp;
		}
		
		_masterModel.Model = tempItem;
		_masterModel.Face.transform.parent = _masterModel.Model.transform;
		
		// The sword goes on the right-hand bone of the armor's skeleton, with its local offset and
		// rotation reset.
		tempItem2.transform.parent = _masterModel.Model.transform.FindChild("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");
		tempItem2.transform.localPosition = Vector3.zero;
		tempItem2.transform.localRotation = Quaternion.identity;

		_masterModel.Model.transform.localPosition = Vector3.zero;
		_masterModel.Model.transform.localRotation = Quaternion.identity;
		_masterModel.Model.transform.localScale = new Vector3(0.69697f, 0.69697f, 0.69697f);//LobbyScene에서 쓰이는 주인공 캐릭터의 스케일
	}
}
