/*
 * Animated worker that runs between the four sides of a building and plays a build animation at
 * each one. Init either follows a BuildingObject's transform or creates a temporary WorkerTarget
 * object at a fixed point, which OnDestroy removes; both overloads start a run to side 0. Update
 * advances the run or build state and restarts a run to the current side when the building moves.
 * It destroys the worker once the target transform is gone. After four seconds of building, the
 * worker runs to a different, randomly chosen side.
 */
using UnityEngine;

public class Worker : MonoBehaviour
{
    const string _aniIdle = "Idle";
    const string _aniRun = "Run";
    const int maxBuildAni = 3;
    /// <summary>
    /// Unit directions for the four sides: -x, +x, -z and +z.
    /// </summary>
    Vector3[] _aPos = new Vector3[4];
    int _currentPosIndex = -1;
    readonly string[] _aniBuild = new string[] { "Build_01", "Build_02", "Build_03" };
    public GameObject _targetObj;
    Vector3 _buidlingPos;
    Transform _targetTm;
    float _sizeH;
    float _sizeV;
    bool _init = false;
    Vector3 _startPos;
    Vector3 _targetPos;
    float _distance;
    float _runTime;
    float _buildTime;
    WorkerState _state = WorkerState.NONE;
    Animation _anim;
    GameObject _posTarget;
	
	void Start()
    {
        // When Init has already run, Start does nothing, so Init's run animation and state are not
        // replaced by Idle.
        if (_init)
            return;
        _aPos[0] = new Vector3(-1f, 0, 0);
        _aPos[1] = new Vector3(1f, 0, 0);
        _aPos[2] = new Vector3(0, 0, -1f);
        _aPos[3] = new Vector3(0, 0, 1f);
        _anim = GetComponent<Animation>();
        _anim.wrapMode = WrapMode.Loop;
        _anim.Play(_aniIdle);
    }

    void Update()
    {
        if (_targetTm == null)
        {
            Destroy(gameObject);
            return;
        }
        if (_state == WorkerState.RUN)
        {
            RunUpdate();
        }
        else if (_state == WorkerState.BUILD)
        {
            BuildingUpdate();
        }
        // The building has moved since the last target was computed, so the worker re-targets the
        // same side from its current position.
        if (_buidlingPos != _targetTm.position)
            SendNextPosiotion(_currentPosIndex, transform.position);
    }

    public void Init(BuildingObject target)
    {
        _buidlingPos = target.transform.position;
        _targetTm = target.transform;
        _sizeH = target.TileSizeH;
        _sizeV = target.TileSizeV;

        _aPos[0] = new Vector3(-1f, 0, 0);
        _aPos[1] = new Vector3(1f, 0, 0);
        _aPos[2] = new Vector3(0, 0, -1f);
        _aPos[3] = new Vector3(0, 0, 1f);

        _anim = GetComponent<Animation>();
        _anim.wrapMode = WrapMode.Loop;
        _anim.Play(_aniIdle);
        _init = true;
        SendNextPosiotion(0, transform.position);
    }

    void OnDestroy()
    {
        if (_posTarget != null)
            Destroy(_posTarget);
    }

    public void Init(Vector3 pos, int size)
    {
        _buidlingPos = pos;
        _posTarget = new GameObject("WorkerTarget");
        _posTarget.transform.position = pos;
        _targetTm = _posTarget.transform;
        _sizeH = size;
        _sizeV = size;

        _aPos[0] = new Vector3(-1f, 0, 0);
        _aPos[1] = new Vector3(1f, 0, 0);
        _aPos[2] = new Vector3(0, 0, -1f);
        _aPos[3] = new Vector3(0, 0, 1f);

        _anim = GetComponent<Animation>();
        _anim.wrapMode = WrapMode.Loop;
        _init = true;
        SendNextPosiotion(0, transform.position);
    }

    void SendNextPosiotion(int positionIndex, Vector3 startpos)
    {
        _currentPosIndex = positionIndex;
        _startPos = startpos;
        // The target is the building centre pushed out along the side's axis by half the tile size
        // plus 0.4. Example: side 1 (+x) with _sizeH 4 and centre (10,0,10) gives (12.4, 0, 10).
        _targetPos = _targetTm.position + new Vector3(_aPos[positionIndex].x * 0.5f * _sizeH, 0f, _aPos[positionIndex].z * 0.5f * _sizeV) + new Vector3(_aPos[positionIndex].x * 0.4f, 0f, _aPos[positionIndex].z * 0.4f);
        _buidlingPos = _targetTm.position;
        Vector3 forward = _targetPos - startpos;
        // Flattened so the worker turns only around the vertical axis.
        forward.y = 0;
        transform.forward = forward.normalized;
        _distance = Vector3.Distance(startpos, _targetPos);
        _runTime = 0f;
        _anim.Play(_aniRun);
        _state = WorkerState.RUN;
    }

    void RunUpdate()
    {
        _runTime += Time.deltaTime;
        if (_distance != 0f)
        {
            // Moves at 5 units per second: progress is the distance covered divided by the total
            // distance, and arrival switches to the build state.
            float fProgress = _runTime * 5f / _distance;
            if (fProgress <= 1f)
            {
                transform.position = Vector3.Lerp(_startPos, _targetPos, fProgress);
            }
            else
            {
                transform.position = _targetPos;
                _state = WorkerState.BUILD;
                _buildTime = 0f;
                // The integer Random.Range excludes its upper bound, so it picks one of the three
                // build clips, 0 to 2.
                _anim.Play(_aniBuild[Random.Range(0, maxBuildAni)]);
                Vector3 buildingDir = _buidlingPos - transform.position;
                buildingDir.y = 0;
                transform.forward = buildingDir.normalized;
            }
        }
    }

    void BuildingUpdate()
    {
        _buildTime += Time.deltaTime;
        if (_buildTime > 4.0f)
        {
            _buildTime = 0f;
            int nextIndex;
            // Rerolls until the side differs from the current one, so each new run goes to another
            // side.
            do
            {
                nextIndex = Random.Range(0, _aPos.Length);
            } while (_currentPosIndex == nextIndex);
            SendNextPosiotion(nextIndex, transform.position);
        }
    }
}
