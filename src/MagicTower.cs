/*
 * A building that can hold a rune: it caches its idle, working and rune-mount children and its
 * Animation, and offers info, upgrade and rune-equip buttons. The upgrade button works only while
 * the rune ID is zero. SetRune clears whatever hangs under the mount and plays Idle. If the user's
 * rune manager lists a rune for this building's serial, it then mounts that rune's prefab and
 * cross-fades to Stand.
 */
using UnityEngine;

/// <summary>
/// 마법의 탑 노트에 대한 구현 코드입니다.
/// 룬마법 건물이어서 건물의 표현을 바꾸는 등 특이사항이 생겨서 따로 만들었습니다.
/// </summary>

public class MagicTower : BuildingObject
{
	public MagicTower()
	{

	}

	private const string  _aniIdle = "Idle";
	private const string  _aniStand = "Stand";

	private int		_runeID;

	private GameObject _idle;
	private GameObject _work;
	private GameObject _RunePosition;

	private Animation _Ani;

	public void OnEnable()
	{
        // This also searches inactive children; if several children share one of these names, the
        // last one found wins.
        Transform[] children = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < children.Length; i++)
		{
			if(children[i].name == "idle")
			{
				_idle = children[i].gameObject;
			}
			else	if(children[i].name == "working")
			{
				_work = children[i].gameObject;
			}
			else	if(children[i].name == "Fire_Dum")
			{
				_RunePosition = children[i].gameObject;
			}
		}

		// 애니 초기화
		Animation anis = GetComponentInChildren<Animation>();
		if(anis != null)
		{
			_Ani = anis;
			_Ani.wrapMode = WrapMode.Loop;
		}
	}

	protected override void Start ()
	{
		base.Start();

		// 버튼구성을 셋팅합니다.
		_BuildingFeatures = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._UpgradeButton,
				FeatureButton._RuneEquipButton
		};
		//건물 최고레벨 버튼
		_MaxLevelBuildingFeatures = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._RuneEquipButton
		};

		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._UpgradeButton,
				FeatureButton._RuneEquipButton
			};

			SetBuildingButtons();
		}

        Transform[] children = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < children.Length; i++)
		{
			if(children[i].name == "idle")
			{
				_idle = children[i].gameObject;
			}
			else	if(children[i].name == "working")
			{
				_work = children[i].gameObject;
			}
			else	if(children[i].name == "Fire_Dum")
			{
				_RunePosition = children[i].gameObject;
			}
		}

		// 애니 초기화
		Animation anis = GetComponentInChildren<Animation>();
		if(anis != null)
		{
			_Ani = anis;
		}

		_Ani.wrapMode = WrapMode.Loop;
	}

	//현재 마법의 탑만 사용중입니다.
	public override void Select ()
	{
		base.Select();

		if(UpgardeButton != null)
		{
			UpgardeButton.SetEnable (_runeID == 0);		// 룬이 있다면 업그레이드 버튼을 비활성화 시킨다.
		}
	}

	public void SetRune()
	{
		if(_RunePosition == null)
		{
			return;
		}

       // GetComponentsInChildren returns the mount itself as well as its active children, so the
       // mount is skipped and only the attached models are destroyed; a notice icon is added once
       // per destroyed child.
       Transform[] Rune = _RunePosition.GetComponentsInChildren<Transform>();
        for (int i = 0; i < Rune.Length; i++)
		{
			if(_RunePosition.transform == Rune[i])
			{
				continue;
			}
			Destroy(Rune[i].gameObject);
			AddNoticeIcon("MagicTower.SetRune");
		}

		_Ani.Play(_aniIdle);

		CSVData rune = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
		RuneInfoManager RuneManager = GSingleton<UserManager>.UniqueInstance.RuneManager;

		//건물에 부착된 룬이 없다.
		if(!RuneManager.dictRune.ContainsKey(_fixedData.Srl))
		{
			return;
		}

		// Only the first slot of the building's rune entry picks the prefab, read from the rune
		// table's PREFAB column; an empty path leaves the tower in Idle with nothing mounted.
		string prefabpath = rune.GetStringValue(RuneManager.dictRune[_fixedData.Srl].nrgSlotID[0], "PREFAB");
		if(prefabpath.Length == 0)
		{
			return;
		}

		GameObject _shapeObject = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab", prefabpath) as GameObject) as GameObject;
		if(_shapeObject != null)
		{
			// Assigning parent keeps the world position, so the prefab's own local position is
			// saved and reapplied to place it relative to the mount.
			Vector3 tmppos = _shapeObject.transform.localPosition;
			_shapeObject.transform.parent = _RunePosition.transform;
			_shapeObject.transform.localPosition = tmppos;

			_Ani.CrossFade(_aniStand);

			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_fixedData.Srl);
		}
	}
}
