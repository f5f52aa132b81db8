/*
 * Moves a trained soldier's model from where it appears to a gathering point and, when its hero's
 * reviewing stand is found, parks it in a free slot there. Init attaches the soldier's model under
 * this object, along with a horse for lancers, and starts a looping animation. SendSquad or
 * SendCenter then picks a target, MoveUnit sets up a straight run, and Update drives RunUpdate
 * while the state is RUN. On arrival the soldier either registers with ReviewingStandManager and
 * disables this component, or destroys its own GameObject when no stand was found.
 */
using UnityEngine;

public class TrainingObject : MonoBehaviour
{
	
	#region Animation name

	private const string _aniIdle = "Idle";
	private const string _aniRun = "Run";
	private const string _aniTrain = "Stand";
	
	#endregion
	
	private const int maxBuildAni = 3;
	
	private Transform _targetTm;
	
	private bool _init = false;
	
	private Vector3 _startPos;
	private Vector3 _targetPos;
	private float _distance = 0;
	private float _runTime = 0;
	
	private WorkerState _state;

	public WorkerState State
	{
		get { return _state; }
		
	}
	
	private Animation _animBody;
	private Animation _animHorse;
	
	public SoldierModel _SolderModel;
	
	public Soldier _SolderData;
	
	public Transform _Objtm;


	// Using for ReviewingStand (군사 용병 대장 뷰잉)

	private Transform _targetStandTm;	// 목표 지점에 있는 스탠드 트랜스폼
	private Vector3 _standPos;			// 목표 지점인 스탠드에 위치트랜스폼 (군사가 변경됬는지 확인 위해)
	private int _positionIndex = 0;					// 스탠드에 군사용 목표 위치
	private bool _findStand = false;			// 목표 스탠드를 찾았는가 (못찾아도 병사가 만들어진 위치로 돌아감)
	
	void Start()
	{
		if(_init == true) // 이미 초기화됫으면
		{
			return;
		}
	}
	
	void Update()
	{
		if(_state == WorkerState.RUN)
		{
			RunUpdate();
		}
	}
	
	public void Init(Soldier data)
	{


		_SolderModel = data.ExportModel();
		_SolderData = data;

		if( data.FixedData.SoldierType != Constant.SOLDIER_TYPE.ST_LANCER )
		{
			_SolderModel.Model.transform.FindChild("Shadow").gameObject.SetActive(true);

			// 에니메이션
			_animBody = _SolderModel.Model.GetComponent<Animation>();

			// Starts the looping stand clip at a random point in its length, so soldiers created
			// together are not animated in step.
			_animBody.GetComponent<Animation>()[_aniTrain].time = Random.Range(0, _animBody.GetComponent<Animation>()[_aniTrain].length);
			_animBody.wrapMode = WrapMode.Loop;
			_animBody.Play(_aniTrain);
		}
		else
		{
			_SolderModel.Horse.transform.FindChild("Shadow").gameObject.SetActive(true);

			// 에니메이션
			_animBody = _SolderModel.Model.GetComponent<Animation>();
			
			_animHorse = _SolderModel.Horse.GetComponent<Animation>();

			_animBody.GetComponent<Animation>()[_aniTrain].time = Random.Range(0, _animBody.GetComponent<Animation>()[_aniTrain].length);
			// Copies the rider's random start time to the horse, so both clips stay in phase.
			_animHorse.GetComponent<Animation>()[_aniTrain].time = _animBody.GetComponent<Animation>()[_aniTrain].time;
			_animBody.wrapMode = WrapMode.Loop;
			_animHorse.wrapMode = WrapMode.Loop;
			_animBody.Play(_aniTrain);
			_animHorse.Play(_aniTrain);
		}



		_state = WorkerState.WAIT;


		// This model transform is what moves; later code sets its world position directly rather
		// than moving this object.
		_Objtm = _SolderModel.Model.transform;
		
		_Objtm.transform.parent = this.transform;

		_init = true;

	}
	
	public void Init(Vector3 pos, int size)
	{
		_init = true;
	}
	
	#region State Update
	void RunUpdate()
	{
		_runTime += Time.deltaTime;


		// 바뀐 목표가 다시 바뀌었는지 확인
		if(_standPos != _targetStandTm.position)
		{
			Debug.Log("Position Moved");

			// The stand moved since the run began, so the target is recomputed. It becomes the
			// slot at _positionIndex when a stand was found, or the building's own position
			// otherwise, and the run restarts from the soldier's current spot.
			if( _findStand ) // 스탠드가 유효한지 확인
				_targetPos = _targetStandTm.gameObject.GetComponent<ReviewingStandV2>().GetEmptySoldierPositionTm(_positionIndex).position;
			else
				_targetPos = _targetStandTm.position;

			_standPos = _targetStandTm.position;
			_runTime = 0;
			MoveUnit();
			
			return;
		}



		// A zero distance skips this block, which avoids dividing by zero; the state then stays
		// RUN.
		if(_distance != 0)
		{
			// Progress fraction at a fixed speed of 5 units per second. With _distance 10, i is
			// 0.5 after 1 second, and the soldier reaches the target at 2 seconds.
			float i = (_runTime * 5) / _distance;

			if(i <= 1.0f)
			{
					
				_Objtm.position = Vector3.Lerp(_startPos, _targetPos, i);
			}
			else
			{
				// Past the end, a soldier with no stand removes itself. One with a stand idles, is
				// handed to ReviewingStandManager, and turns this component off so Update no
				// longer runs.
				if(_findStand == false)
					Destroy(gameObject);
				else
				{
					PlayAni(_aniIdle);

					ClassSingleton<ReviewingStandManager>.Instance.SetSoldierInStand(this);
						
					_state = WorkerState.WAIT;
					gameObject.GetComponent<TrainingObject>().enabled = false;
				}


			}
		}
	}
	#endregion
	
	#region Public Actions

	// 중앙으로가는 패스
	public void SendCenter()
	{
		System.Collections.Generic.List<Structure> structures = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);
		
		BuildingObject buildObject = null;
		
		// A type 26 building is tried first. Type 28 is searched only when the type 26 list is
		// empty, so a listed type 26 structure with no building object leaves no target and the
		// state unchanged.
		if(structures.Count != 0)
		{
			// 1순위 집결소
			buildObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(structures[0].FixedData.Srl);
			
			if(buildObject != null)
			{
				_targetPos = buildObject.transform.position;
				
				Vector3 to = _targetPos - _Objtm.position;
				// Zeroing y keeps the model upright while it turns toward the target.
				to.y = 0;
				_Objtm.forward = (to).normalized;
				
				_startPos = _Objtm.position;
				
				_distance = Vector3.Distance(_Objtm.position, _targetPos);
				
				_state = WorkerState.RUN;
			}
		}
		else
		{
			// 2순위 중앙광장
			structures = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28);
			
			if(structures.Count != 0)
			{
				buildObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(structures[0].FixedData.Srl);
				
				if(buildObject != null)
				{
					_targetPos = buildObject.transform.position;

					Vector3 to = _targetPos - _Objtm.position;
					to.y = 0;
					_Objtm.forward = (to).normalized;
					
					_startPos = _Objtm.position;
					
					_distance = Vector3.Distance(_Objtm.position, _targetPos);
					
					_state = WorkerState.RUN;
				}
			}

		
		}
		// 임시로 집결소 돌리기

		if(buildObject != null)
		{
			// Recording the building as the stand lets RunUpdate retarget if it moves. _findStand
			// is not set here, so unless an earlier SendSquad set it, arrival destroys the
			// soldier.
			_targetStandTm = buildObject.transform;
			_standPos = _targetStandTm.position;
		}

		if( _SolderData.FixedData.SoldierType != Constant.SOLDIER_TYPE.ST_LANCER )
		{   
			
			_SolderModel.Model.transform.FindChild("Shadow").gameObject.SetActive(true);

			_animBody.Play(_aniRun);
		}
		else
		{
			
			_SolderModel.Horse.transform.FindChild("Shadow").gameObject.SetActive(true);
			
			_animBody.Play(_aniRun);
			_animHorse.Play(_aniRun);
		}
	}



	// 집결소로 간다.
	public void SendSquad()
	{

		// 기본은 중앙으로

		GameObject standObj = ClassSingleton<ReviewingStandManager>.Instance.GetStand(_SolderData.FixedData.HeroSrl);

		// With no stands, or none for this soldier's hero, the soldier heads for the center
		// instead; _runTime is reset first so progress starts from zero.
		if(ClassSingleton<ReviewingStandManager>.Instance.StandNumber == 0 || standObj == null)
		{
			//병사가 스탠드에 꽃히지 않고 중앙으로돌아오는 버그 수정
			_runTime = 0;           
			SendCenter();
			return;
		}

		// 스탠드에 꽂힌 영웅이 != 알맞는 군사를 소지 중 이니까
		_targetPos = ClassSingleton<ReviewingStandManager>.Instance.GetSoldierPos(_SolderData.FixedData.HeroSrl);
		
		// Vector3.zero serves as the no-position value. In that case _findStand stays false and
		// MoveUnit returns without starting a run.
		if(_targetPos != Vector3.zero)
			_findStand = true;

		// 검색된 스탠드 트랜스폼
		_positionIndex = standObj.GetComponent<ReviewingStandV2>().GetEmptySoldierPositionIndex();
		
		_targetStandTm = standObj.transform;
		_standPos = _targetStandTm.position;
		_runTime = 0;
		MoveUnit();
	}
	#endregion
	
	private void MoveUnit()
	{
		
		// MoveUnit faces the target on the ground plane, records start and distance for
		// RunUpdate's interpolation, and enters RUN with the run animation.
		Debug.Log(string.Format("target pos : {0}", _targetPos));
		
		if(_targetPos == Vector3.zero)
			return;
		
		Vector3 to = _targetPos - _Objtm.position;
		to.y = 0;
		_Objtm.forward = (to).normalized;

		_startPos = _Objtm.position;

		_distance = Vector3.Distance(_Objtm.position, _targetPos);

		_state = WorkerState.RUN;

		PlayAni(_aniRun);

	}

	/// <summary>
	/// Lancers play the clip on both rider and horse so the two stay matched; other soldiers have
	/// only a body animation.
	/// </summary>
	void PlayAni(string aniname)
	{
		// 에니메이션
		
		if( _SolderData.FixedData.SoldierType != Constant.SOLDIER_TYPE.ST_LANCER )
		{
			
			_SolderModel.Model.transform.FindChild("Shadow").gameObject.SetActive(true);
			
			_animBody.Play(aniname);
		}
		else
		{
			_SolderModel.Horse.transform.FindChild("Shadow").gameObject.SetActive(true);
			
			_animBody.Play(aniname);
			_animHorse.Play(aniname);
		}
	}
}
