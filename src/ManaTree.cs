using UnityEngine;

/// <summary>
/// 천년유구 마나석입니다.
/// 건물 객체를 상속해서 사용합니다
/// </summary>
public class ManaTree : BuildingObject
{

	private GameObject plantobject;	
	private bool _isInit;
	private string _effectPath = "Manastone";
	private string _effectSoundPath = "get_manastone";	
	/// <summary>
	/// Seconds since the stored effect time, corrected by nTimeSpan. A harvest is ready at 60.
	/// </summary>
	public float _harvestTime {private get; set;}
	
	protected override void Start ()
	{
		base.Start();

		_BuildingFeatures = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._UpgradeButton				
		};
		
		_MaxLevelBuildingFeatures = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._HarvestButton
		};
		
		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._UpgradeButton,
				FeatureButton._HarvestButton
			};
			SetBuildingButtons();
		}
		
		Transform[] children = GetComponentsInChildren<Transform>(true);
		foreach (Transform child in children)
        {
			//마나석 오브젝트와 수확범위를 초기화.
			if (child.name == "Manastones"){
                plantobject = child.gameObject;
			}
		}
	}

	/// <summary>
	/// Waits until BasicUI exists, because the harvest icon is added through it. It then schedules
	/// the icon exactly once.
	/// </summary>
	public void LateUpdate()
	{
        // 계속 Init 하다가 Init이 되면 Update가 길지 않은 이상 Init을 여러번 할 가능성이 있다.
		// 그러므로 Init이 되면 Update를 하지 않도록 한다.
		{
			if(!_isInit)
			{
				if(LimitedSingleton<BasicUI>.Instance == null)
				{
					return;
				}
			
				_isInit = true;
				CheckHarvestTime ();
			}
		}
	}
	
	/// <summary>
	/// Called by name through Invoke, so renaming this method breaks the scheduling. Does nothing
	/// while upgrading.
	/// </summary>
	private void AddHarvestIcon()
	{
		if(state == BuildingState.Upgrading)
		{
			return;
		}
		
		if(plantobject != null)
		{
			plantobject.SetActive(true);
		}
		
		LimitedSingleton<BasicUI>.Instance.AddHarvestIcon(this);	
		// While set, selecting the building harvests instead of playing the select sound.
		_isShowen = true;
	}
	
	public override void Harvest()
	{
		// The icon is removed and the server request sent only in the Normal state.
		if(state != BuildingState.Normal)
		{
			return;
		}
		
		//마나입자 오브젝트 비활성화
		LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
		_isShowen = false;
		plantobject.SetActive(false);		
		
		// 마나획득 이펙트
		GameObject getEffect = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", _effectPath)) as GameObject;				
		getEffect.SetActive(true);
		Destroy(getEffect, 3.0f);
		
		ParticleSystem[] particles = getEffect.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem part in particles)
		{
			// getEffect가 자신의 위치가 보정되어있지 않아 position에 파괴되는 객체가(arrow_buffer) 위치할 수 있도록 함
			part.gameObject.transform.position = transform.position;
			part.Play ();
		}

		if(Singleton<OptionManager>.Instance.IsEffectSound == true)
		{
			AudioClip source = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound",_effectSoundPath);
			AudioSource audio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
			
			if(audio != null && source != null)
			{
				audio.clip = source;
				audio.Play();
			}			
		}	
		
		// 생산물 수확 패킷을 보낸다
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GatherResourceFromStructure);
		// The server identifies the building by its Srl.
		packet.Encode8(_fixedData.Srl);
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
	}
	
	//수확될 시간을 체크한다.
	public void CheckHarvestTime()
	{
		// Outside the Normal state, or with no fixed data, no icon is scheduled.
		if((state == BuildingState.Normal) && (_fixedData != null))
		{
			CStructure structiner = GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(_fixedData.Srl);
			
			System.TimeSpan t1 = System.DateTime.Now - structiner.dtEffectRemainTime; //생산시간 종료 시간 - 현재시간은 수확마나석의 남은시간이다.
			
			_harvestTime = (float)(t1.TotalSeconds) - GSingleton<UserManager>.UniqueInstance.nTimeSpan; //수확할 시간까지의 남은 시간인데 1분에 한번씩생산된다.

			// Example: 70 seconds elapsed shows the icon after 1 second. 20 seconds elapsed shows
			// it after 61 - 20 = 41 seconds, about one second past the 60-second mark.
			if(60-_harvestTime <= 0 )
			{
				Invoke("AddHarvestIcon", 1.0f);
			}
			else
			{
				Invoke("AddHarvestIcon", 61.0f - _harvestTime);
			}
		}
	}
	
	//마나석 업그레이드의 경우 마나석 생산이 끝난다.
	public override void UpgradeEnd()
	{
		Structure tmpStructure = ClassSingleton<StructureManger>.Instance.GetStruct(_fixedData.Srl);
		// 업그레이드 중이라는 플래그를 없앤다.
		tmpStructure.IsUpgrading = false;

		LimitedSingleton<BasicUI>.Instance.RemoveOperationBar(_fixedData.Srl);

		LimitedSingleton<BasicUI>.Instance.SetMaxValues();
		LimitedSingleton<BasicUI>.Instance.UpdateResource();

		// 모델 생성
		GameObject tmpObj = null;
		// 업그레이드 완료 후 보이는 건물 모델 바뀌는 곳이다.
		tmpObj = Instantiate( MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab",_fixedData.ModelPrefabname), transform.position, transform.rotation ) as GameObject;

		if( tmpObj.GetComponent<BoxCollider>() == null ) // 박스 콜라이더을 가지고 있지 않을 때.
		{
			tmpObj.AddComponent<BoxCollider>();
		}

		// The collider covers 80% of the tile footprint. A 4 by 4 tile building gives 3.2 by 0.9
		// by 3.2.
		tmpObj.GetComponent<BoxCollider>().size = new Vector3(TileSizeH*0.8f, 0.9f, TileSizeV*0.8f); // Test 용.
		tmpObj.GetComponent<BoxCollider>().isTrigger = true;
		tmpObj.transform.parent = transform;

		// 건물 레이어로 변경
		tmpObj.layer = LayerMask.NameToLayer("Building");

		// 업그레이드가 완료
		CSVData sdata = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

		_Level = sdata.GetIntValue( _fixedData.Id , "LEVEL");

		Destroy(_shapeObject);				// 이전 모델 삭제
		Destroy(_upgradingPrefab);			// 건설 중 모델 삭제
		
		_shapeObject = tmpObj;
		// The state must be Normal before CheckHarvestTime below, which schedules nothing
		// otherwise.
		state = BuildingState.Normal;
		//마나석 업승이 끝난 후 정보가 꼬여서 재 설정해준다.
		_isShowen = false;

		//아래에서 다시 업그레이드 버튼을 더하는 곳이다.
		Transform[] children = GetComponentsInChildren<Transform>(true);
		foreach (Transform child in children)
        {
			//마나석 오브젝트와 수확범위를 초기화.
			if (child.name == "Manastone"){
                plantobject = child.gameObject;
			}
		}

		if(_workerObj != null)
		{
			Destroy (_workerObj);
		}

		if(_tempButton != null)
		{
			// 원래 버튼으로 갱신한 다음 임시 버튼 목록을 초기화
			_Features = (FeatureButton[])_tempButton.Clone();
			System.Array.Clear(_tempButton, 0, _tempButton.Length);
		}

		// 건물 제작 전 마나석 획득 아이콘이 나와 제거한다.
		CancelInvoke();
		CheckHarvestTime();	

		InitRenderObjectList();

		SetBuildingButtons();

		Deselect();
	}

	public override void Select ()
	{
		base.Select();
		// With mana storage full, selecting never harvests and falls through to the select sound.
		if(_isShowen && ClassSingleton<LordManager>.Instance.ManaStone < ClassSingleton<LordManager>.Instance.MaxManaStone)
		{
			Harvest();
			return;
		}

		//건물 선택후 사운드를 부른다.
		if(Singleton<OptionManager>.Instance.IsEffectSound == true)
		{
			AudioSource audio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;

			if(audio != null && _effectSound != null)
			{
				audio.clip = _effectSound;
				audio.Play();
			}
		}
	}
}
