/*
 * A display building that stages one hero and its soldiers on named stand points. SetInpect clears
 * the previous models and collects the hero stand and the numbered soldier stands. It then places
 * the hero's exported model, one exported soldier model per living soldier, and a tomb on each
 * remaining stand up to the soldier maximum. It skips the rebuild when the living count is
 * positive and unchanged; UpgradeEnd resets that count so the next call rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 열병식장의 구현
/// 건물 객체를 상속함
/// 최대 3명의 병사와 1명의 영웅을 전진 배치 할 수 있고, 건물 업그레이드 시 전진 배치 포인트 수 증가
/// </summary>

public class ReviewingStand : BuildingObject
{
	private Transform _HeroStand;
	private HeroModel _HeroModel;
	/// <summary>
	/// The list holds ten slots, created as nulls in Start or ClearModel; soldier i goes to slot i,
	/// so the living count must not exceed ten.
	/// </summary>
	private List<SoldierModel> _SoldierModelList;

	private int _SoldierCount = 0;

	private List<Transform> _SoldierStandList = new List<Transform>();

	private List<GameObject> _TombList = new List<GameObject>();

	private string _effectPath = "Summon";
	private string _TombPrefab = "tomb";

	public ReviewingStand()
	{
	}

	protected override void Start ()
	{
		base.Start();

		// 버튼구성을 셋팅합니다.
		_BuildingFeatures = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._UpgradeButton
		};
		//건물 최고레벨 버튼
		_MaxLevelBuildingFeatures = new FeatureButton[1];

		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{
				FeatureButton._InfoButton,
				FeatureButton._UpgradeButton
			};

			SetBuildingButtons();
		}

		if(_SoldierModelList == null)
		{
			_SoldierModelList = new List<SoldierModel>();
			for( int i =0; i < 10; i++ )
			{
				_SoldierModelList.Add( null );
			}
		}
	}

	// 업그레이드 끝나면 전시시설 건물과 위치를 다시 파악하고 현재 배치 모델 삭제하는 식으로 구현하면 될듯
	public override void UpgradeEnd()
	{
		base.UpgradeEnd();
		// Clearing the count makes the next SetInpect rebuild even with an unchanged soldier
		// count, placing models on the upgraded building's stands.
		_SoldierCount = 0;
	}

	/// <summary>
	/// 위치에 모델을 올린다
	/// </summary>
	public void SetInpect(Hero hero, bool init = false)
	{
		//기존수와 바뀐수가 같으면 교체 안함
		if(hero.Soldier.LiquidData.CurrentCount > 0 && _SoldierCount == hero.Soldier.LiquidData.CurrentCount)
		{
			return;
		}

		if(!init)
		{
			//군사교체
			GameObject effect = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/effect/BattlePrefab", _effectPath)) as GameObject;
			effect.transform.position = transform.position;
			effect.SetActive(true);
			Destroy(effect, 3.0f);
		}

		ClearModel();

		// Stands are matched strictly in order: index starts at 1 and rises only on a match, so
		// position_solder02 is taken only once position_solder01 was found earlier in the
		// hierarchy walk. D2 pads to two digits, so 1 becomes 01.
		int index = 1;
		_SoldierStandList.Clear();
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach(Transform child in children)
		{
			if(child.name == "position_hero")
			{
				_HeroStand = child;
			}
			if(child.name == "position_solder" + index.ToString("D2"))
			{
				_SoldierStandList.Add( child );
				index++;
			}
		}

		_HeroModel = hero.ExportModel();
		_HeroModel.Model.transform.parent = _HeroStand;
		_HeroModel.Model.transform.position = _HeroStand.position;
		_HeroModel.Model.transform.rotation = _HeroStand.rotation;
		_HeroModel.Model.transform.localScale = _HeroStand.localScale;

		{
			for(int i=0; i<hero.Soldier.LiquidData.CurrentCount; i++)
			{
				_SoldierModelList[i] = hero.Soldier.ExportModel();
				_SoldierModelList[i].Model.transform.parent = _SoldierStandList[i];
				_SoldierModelList[i].Model.transform.position = _SoldierStandList[i].position;
				_SoldierModelList[i].Model.transform.rotation = _SoldierStandList[i].rotation;
				_SoldierModelList[i].Model.transform.localScale = _SoldierStandList[i].localScale;

				//자기 영혼에 맞는 그림자를 활성화 시킴
				if(hero.Soldier.FixedData.SoldierType != Constant.SOLDIER_TYPE.ST_LANCER)
				{
					_SoldierModelList[i].Model.transform.FindChild("Shadow").gameObject.SetActive(true);
					// A random start point in the Idle clip keeps the soldiers from moving in
					// step.
					_SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].time = UnityEngine.Random.Range(0.0f, _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].length);
				}
				else
				{
					_SoldierModelList[i].Horse.transform.FindChild("Shadow").gameObject.SetActive(true);
					// 치유소에 배치된 병사들의 움직임을 자연스럽게 시간을 조절해준다.
					_SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].time = UnityEngine.Random.Range(0.0f, _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].length);
					// For lancers the shadow is on the horse, and the horse's Idle time copies the
					// rider's so the pair stays in step.
					_SoldierModelList[i].Horse.GetComponent<Animation>()["Idle"].time = _SoldierModelList[i].Model.GetComponent<Animation>()["Idle"].time;
				}
			}
		}
		_SoldierCount = hero.Soldier.LiquidData.CurrentCount;

		// 영혼의 최대수의 마이너스 현재의 숫자만큼 치유소 자리에 무덤을 불러온다.
		for(int i=0; i<hero.Soldier.LiquidData.MaxCount - _SoldierCount; i++)
		{
			GameObject tomb = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", _TombPrefab)) as GameObject;
			tomb.transform.parent = _SoldierStandList[_SoldierCount+i];
			tomb.transform.position = _SoldierStandList[_SoldierCount+i].position;
			tomb.transform.rotation = UnityEngine.Quaternion.identity;
			
			_TombList.Add(tomb);
		}
	}

	void ClearModel()
	{
		if(_HeroModel != null)
		{
			// The model is detached before Destroy, which removes it only at the end of the frame,
			// so it no longer sits under the hero stand in the meantime.
			_HeroModel.Model.transform.parent = null;
			Object.Destroy(_HeroModel.Model);
			_HeroModel = null;
		}

		if( _SoldierModelList == null )
		{
			_SoldierModelList = new List<SoldierModel>();
			for( int i =0; i < 10; i++ )
			{
				_SoldierModelList.Add( null );
			}
		}

		foreach(SoldierModel obj in _SoldierModelList)
		{
			if(obj == null || obj.Model == null)
			{
				continue;
			}
			
			obj.Model.transform.parent = null;
			Object.DestroyImmediate(obj.Model);
			obj.Model = null;
		}

		foreach(GameObject obj in _TombList)
		{
			if(obj == null)
			{
				continue;
			}

			Object.DestroyObject( obj );
		}
	}

}
