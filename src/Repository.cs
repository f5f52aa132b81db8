/*
 * A storage building whose look shows how full its resource is. InitRepository finds up to three
 * fill models in the current shape and hides them. UpdateShape sums the capacity of every storage
 * building of the matching kinds and divides the lord's current amount by that sum. It then turns
 * on the one fill model for that quarter band. UpgradeEnd swaps in the finished model and re-runs
 * InitRepository, so the slots point at the new model's children.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 창고의 구현
/// 건물 객체를 상속함
/// 건물 업그레이드 시 창고 용량에 따른 모습 변화
/// </summary>

public class Repository : BuildingObject
{

	private string _modelname;

	/// <summary>
	/// These slots are filled in suffix order (_025, _050, _075), packing matches from slot 0, so a
	/// missing suffix shifts later ones down and leaves a null at the end.
	/// </summary>
	GameObject[] activePrefab = new GameObject[3];

	long _CurrentResource;
	long _MaxResource;

	public Repository()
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

		InitRepository();
		UpdateShape();
	}

	private void InitRepository()
	{
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

		string modelname = data.GetStringValue( _fixedData.Id, "MODELING_PREFAB" );
		// This is the prefix before the first underscore of the model name; e.g. tower_03 gives
		// tower, matched against children tower_025, tower_050 and tower_075. A name without an
		// underscore makes IndexOf return -1, and Substring then throws.
		string substring = modelname.Substring(0, modelname.IndexOf('_'));

		string[] suffix = new string[]{ "_025", "_050", "_075" }; // 0.25 0.50 0.75
		// _shapeObject is read through the BuildingObject component, so the lookup sees whichever
		// model is current when this runs.
		Transform[] children = GetComponent<BuildingObject>()._shapeObject.GetComponentsInChildren<Transform>();

		int cnt=0;
		foreach( string str in suffix )
		{
			foreach( Transform child in children )
			{
				if( child.name == substring + str )
				{
					activePrefab[cnt] = child.gameObject;
					cnt++;
				}
			}
		}

		foreach( GameObject obj in activePrefab )
		{
			if( obj == null ) continue;
			obj.SetActive(false);
		}
	}

	// 업그레이드가 끝난 다음에 건물의 모습을 건설 모델에서 건설된 건물 모델로 바꿔주도록 재정의함
	public override void UpgradeEnd()
	{
		Structure tmpStructure = ClassSingleton<StructureManger>.Instance.GetStruct(_fixedData.Srl);
		// 업그레이드 중이라는 플래그를 없앤다.
		tmpStructure.IsUpgrading = false;

		LimitedSingleton<BasicUI>.Instance.RemoveOperationBar(_fixedData.Srl);

		LimitedSingleton<BasicUI>.Instance.SetMaxValues();

		// 모델 생성
		GameObject tmpObj = null;
		// 건물이 업그레이드 끝난 경우 보여지는 모양이다.
		tmpObj = Instantiate( MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("ArtAsset/building/territory01/prefab",_fixedData.ModelPrefabname), transform.position, transform.rotation ) as GameObject;

		if( tmpObj.GetComponent<BoxCollider>() == null ) // 박스 콜라이더을 가지고 있지 않을 때.
		{
			tmpObj.AddComponent<BoxCollider>();
		}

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
		state = BuildingState.Normal;

		if(_workerObj != null)
		{
			Destroy (_workerObj);
		}

		if(_tempButton != null)
		{
			_Features = (FeatureButton[])_tempButton.Clone();
			// 원래 버튼으로 갱신한 다음 임시 버튼 목록을 초기화
			System.Array.Clear(_tempButton, 0, _tempButton.Length);
		}

		// This runs after _shapeObject points at the new model, so the slots are looked up there.
		// UpdateShape is not called here, so every fill model stays hidden until it is next
		// called.
		InitRepository();

		InitRenderObjectList();

		SetBuildingButtons();

		Deselect();
	}

	public void UpdateShape()
	{
		SetResourceValue();

		// Example: 600 of 1000 gives 0.6, and 0.6/0.25 = 2.4, truncated to 2, which shows the _050
		// slot. A full store gives 4, which ShowResourcePrefab clamps to 3, showing _075; under 25
		// percent shows nothing.
		float a = (float)((float)_CurrentResource) / ((float)_MaxResource);
		ShowResourcePrefab((int)(a/0.25f));
	}

	void ShowResourcePrefab( int index )
	{
		foreach( GameObject obj in activePrefab )
		{
			if( obj == null ) continue;
			obj.SetActive(false);
		}

		// Index n shows slot n-1; an index of 0 or less leaves everything hidden, and the clamp
		// keeps values above 3 on the last slot.
		index = Mathf.Clamp( index, -1, 3 );
		if(index < 1) 
		{
			return;
		}
		else{
			if( activePrefab[index-1] != null )
			{
				activePrefab[ index-1 ].SetActive(true);
			}
		}
	}

	void SetResourceValue()
	{
		_MaxResource = 0;
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

		// Only types 15, 14 and 16 set these values; for any other type the capacity stays 0 and
		// the current amount keeps its previous value.
		switch(_fixedData.TypeID)
		{
		case 15: // 식량창고
			_CurrentResource = ClassSingleton<LordManager>.Instance.Food;

			List<Structure> repository_food_list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(15);
			foreach(Structure structure in repository_food_list)
			{
				// A building being upgraded counts with the capacity of the table row before its
				// Id, that is, its previous level. One at level 1 or below adds nothing.
				if(structure.IsUpgrading == true)
				{
					if(structure.Level > 1)
					{
						_MaxResource += data.GetLongValue(structure.FixedData.Id-1,"CAPACITY");
					}
				}
				else
				{
					_MaxResource += structure.FixedData.Capacity;
				}
			}

			// Food capacity also includes every type 11 building.
			repository_food_list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(11);
			foreach(Structure structure in repository_food_list)
			{
				if(structure.IsUpgrading == true)
				{
					if(structure.Level > 1)
					{
						_MaxResource += data.GetLongValue(structure.FixedData.Id-1,"CAPACITY");
					}
				}
				else
				{
					_MaxResource += structure.FixedData.Capacity;
				}
			}
			break;

		case 14: // 보물
			_CurrentResource = ClassSingleton<LordManager>.Instance.Gold;
			//보물창고
			List<Structure> repository_jewelry_list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(14);
			foreach(Structure structure in repository_jewelry_list)
			{
				if(structure.IsUpgrading == true)
				{
					if(structure.Level > 1)
					{
						_MaxResource += data.GetLongValue(structure.FixedData.Id-1,"CAPACITY");
					}
				}
				else
				{
					_MaxResource += structure.FixedData.Capacity;
				}
			}

			//보물금고
			repository_jewelry_list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(12);
			// Gold capacity adds type 12 buildings to type 14.
			foreach(Structure structure in repository_jewelry_list)
			{
				if(structure.IsUpgrading == true)
				{
					if(structure.Level > 1)
					{
						_MaxResource += data.GetLongValue(structure.FixedData.Id-1,"CAPACITY");
					}
				}
				else
				{
					_MaxResource += structure.FixedData.Capacity;
				}
			}

			break;
		case 16: //마나
			// Mana uses ManaStone and sums the capacity of types 13 and 16.
			_CurrentResource = ClassSingleton<LordManager>.Instance.ManaStone;
			//마나 저장고
			List<Structure> repository_mana_list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(13);
			foreach(Structure structure in repository_mana_list)
			{
				if(structure.IsUpgrading == true)
				{
					if(structure.Level > 1)
					{
						_MaxResource += data.GetLongValue(structure.FixedData.Id-1,"CAPACITY");
					}
				}
				else
				{
					_MaxResource += structure.FixedData.Capacity;
				}
			}

			//마나고
			repository_mana_list = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(16);
			foreach(Structure structure in repository_mana_list)
			{
				if(structure.IsUpgrading == true)
				{
					if(structure.Level > 1)
					{
						_MaxResource += data.GetLongValue(structure.FixedData.Id-1,"CAPACITY");
					}
				}
				else
				{
					_MaxResource += structure.FixedData.Capacity;
				}
			}

			break;
		}
	}


}
