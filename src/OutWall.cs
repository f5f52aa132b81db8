using UnityEngine;

/// <summary>
/// 외성의 구현
/// 건물 객체를 상속함
/// 건물 업그레이드 시 길이(방향) 별로 다른 업그레이드 모델을 보여주도록 재정의함
/// </summary>


public class OutWall : BuildingObject
{
	public OutWall()
	{
	}

	protected override void Start ()
	{
		base.Start();
	}

	// 길이나 방향에 따라 두가지 건설 프리팹이 필요한데, 타입별로 예외처리하는게 낫다(전수조사)
	public override void Upgrade()
	{
		string[] OuterWallUpgradePrefabnames = new string[]{
		"upgrade_2x6_01_dir3",
		"upgrade_2x6_02_dir3",
		"upgrade_2x6_01_dir1",
		"upgrade_2x6_02_dir1"
		};

		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		switch(_fixedData.TypeID)
		{
		case 48: // 13001 2x4 south
		case 49: // 13002 2x4 west
        case 1:	// 13100 2x6 south
        case 2:	// 13200 2x6 west
			_constructionPrefabPath = OuterWallUpgradePrefabnames[0];
			_halfConstructionPrefabPath = OuterWallUpgradePrefabnames[1];
			break;
		case 46: // 13003 2x4 north
		case 47: // 13004 2x4 east
        case 50:	// 13300 2x6 north
        case 51:	// 13400 2x6 east
			_constructionPrefabPath = OuterWallUpgradePrefabnames[2];
			_halfConstructionPrefabPath = OuterWallUpgradePrefabnames[3];          
			break;

		default:
			_constructionPrefabPath = _fixedData.ModelPrefabname;
			_halfConstructionPrefabPath = _fixedData.ModelPrefabname;
			break;
		}

		state = BuildingState.Upgrading;

		// Example: 120 seconds remaining and an nTimeSpan of 5 give 125.
		_remaintotalTime = (float)(_remainTime.TotalSeconds) + GSingleton<UserManager>.UniqueInstance.nTimeSpan;
		_currentTime = Time.time;

		// 다음레벨 건물의 이펙트 속도를 설정합니다
		_buildingTime = data.GetFloatValue(_fixedData.Id+1, "BUILD_TIME");

		// 다음 레벨의 건물 프리팹을 설정합니다
		_nextLevelShape = _fixedData.ModelPrefabname;

		// 업그레이드 시 건설 모델을 갱신 (첫째 건설모델)
		GameObject tmpObj = Instantiate( MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab",_constructionPrefabPath), this.transform.position, this.transform.rotation ) as GameObject;
		tmpObj.layer = LayerMask.NameToLayer("Building");
		tmpObj.transform.parent = transform;
		_upgradingPrefab = tmpObj;

		//설치 시간이 남아있다면 건물업그레이드중을 표시
		if(_remaintotalTime > 0)
		{
			LimitedSingleton<BasicUI>.Instance.AddOperationBar(GetComponent<BuildingObject>());
		}

		// 건설 중 기능 버튼 표시 
		if(_Features != null)
		{
			// The clone keeps the original buttons for restoring at upgrade end. Clearing empties
			// only the old array.
			_tempButton = (FeatureButton[])_Features.Clone();
			System.Array.Clear(_Features, 0, _Features.Length);
			_Features = new FeatureButton[]{
					FeatureButton._InfoButton,
					FeatureButton._CancelBuilding,
					FeatureButton._BoostStructure,
			};
		}

		// 건설 중 일꾼 생성
		if(TileSizeH >= 3)
		{
			CreateWorker();
		}
		
		//건물 건설 사운드
		if(Singleton<OptionManager>.Instance.IsEffectSound == true)
		{
			AudioSource audio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
			
			if(audio != null)
			{
				AudioClip aud = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", "building");
				audio.PlayOneShot(aud);
			}
		}
	}
}
