/*
 * Places a footprint marker under a selected building and tracks whether the spot is free. It
 * follows the target's position in LateUpdate, keeps a list of objects whose colliders it
 * overlaps, and shows green while the list is empty and red otherwise, telling the building's
 * BuildingObject to recolor to match. Init must run first to create the four arrow objects and the
 * list. SetTargetObject then attaches a building and sizes the marker to its tiles; disabling
 * resets target, list and arrows, and LateUpdate deactivates the object once the target is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class Indicator : MonoBehaviour
{
    public Material _green;
    public Material _red;

    [SerializeField]
    private GameObject _targetObject;
    private BuildingObject _targetBuilding;
    private Transform _targetTransform;


    private Transform _myTransform;

    public GameObject _arrowObject;
    
    private GameObject _left;
    private GameObject _right;
    private GameObject _up;
    private GameObject _down;

    /// <summary>
    /// Returned by IsCanbulid; becomes false when an object enters and true again once the overlap
    /// list is empty.
    /// </summary>
    private bool _canbuild = true;

    /// <summary>
    /// Objects overlapping the marker, with no duplicates and without the target's own shape
    /// object.
    /// </summary>
    private List<GameObject> _triggerList;
	// Use this for initialization
	void Start () {
        GetComponent<Renderer>().material = _green;
        _myTransform = this.transform;
    }

	private void LateUpdate()
	{
		if (_targetObject == null)
		{
			gameObject.SetActive(false);
			return;
		}
		_myTransform.position = _targetTransform.position;

		// Destroyed entries compare equal to null and are dropped here, so a list emptied this way
		// also turns the marker green below.
		for (int i = 0; i < _triggerList.Count; ++i)
		{
			GameObject obj = _triggerList[i];
			if (obj == null)
			{
				_triggerList.Remove(obj);
			}
		}
		if (!_canbuild && _triggerList.Count == 0)
		{
			_canbuild = true;
			GetComponent<Renderer>().material = _green;
			_targetObject.GetComponent<BuildingObject>().SetColor(BuildingObject.ColorState.SelectColorNormal);
		}
	}

	void OnTriggerEnter(Collider other)
    {
        // The target's own shape object is ignored so it never marks the spot as blocked.
        if (_targetObject.GetComponent<BuildingObject>()._shapeObject == other.gameObject)
            return;

        if (_triggerList.Contains(other.gameObject))
            return;

        _triggerList.Add(other.gameObject);

		_canbuild = false;
		GetComponent<Renderer>().material = _red;
		_targetObject.GetComponent<BuildingObject>().SetColor(BuildingObject.ColorState.SelectColorRed);
    }
    void OnTriggerStay(Collider other)
    {
    }
    void OnTriggerExit(Collider other)
    {
        if (_targetObject.GetComponent<BuildingObject>()._shapeObject == other.gameObject)
            return;

        _triggerList.Remove(other.gameObject);
        if (_triggerList.Count == 0)
        {
            _canbuild = true;
            GetComponent<Renderer>().material = _green;
            _targetObject.GetComponent<BuildingObject>().SetColor(BuildingObject.ColorState.SelectColorNormal);
        }
    }

    void OnDisable()
    {
        // Resets to green with no target and an empty list and moves the arrows back to the
        // marker's origin, but does not deactivate them.
        if (this == null)
            return;
        if (GetComponent<Renderer>() != null)
        {
            if (GetComponent<Renderer>().material != null)
            {
                GetComponent<Renderer>().material = _green;
            }
        }
        _canbuild = true;
        _targetObject = null;
        _targetTransform = null;
        _targetBuilding = null;
        _triggerList = new List<GameObject>();

        if (_left != null)
        {
            _left.transform.localPosition = Vector3.zero;
        }
        if (_right != null)
        {
            _right.transform.localPosition = Vector3.zero;
        }
        if (_up != null)
        {
            _up.transform.localPosition = Vector3.zero;
        }
        if (_down != null)
        {
            _down.transform.localPosition = Vector3.zero;
        }
    }
    /// <summary>
    /// Creates four arrow objects as children with zero local position and unit scale;
    /// SetTargetObject and LateUpdate rely on these and on _triggerList.
    /// </summary>
    public void Init()
    {
        /// 초기화 ///
        _canbuild = true;
        _targetObject = null;
        _targetTransform = null;
        _targetBuilding = null;

        /// 화살표 인디케이터 생성 ///

        _left = Instantiate(_arrowObject, new Vector3(0, 0, 0), Quaternion.Euler(-1, 0, 0)) as GameObject;
        _right = Instantiate(_arrowObject, new Vector3(0, 0, 0), Quaternion.Euler(1, 0, 0)) as GameObject;
        _up = Instantiate(_arrowObject, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 1)) as GameObject;
        _down = Instantiate(_arrowObject, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, -1)) as GameObject;

        _left.transform.parent = this.transform;
        _right.transform.parent = this.transform;
        _up.transform.parent = this.transform;
        _down.transform.parent = this.transform;
        _left.transform.localPosition = Vector3.zero;
        _right.transform.localPosition = Vector3.zero;
        _up.transform.localPosition = Vector3.zero;
        _down.transform.localPosition = Vector3.zero;

        _left.transform.localScale = Vector3.one;
        _right.transform.localScale = Vector3.one;
        _up.transform.localScale = Vector3.one;
        _down.transform.localScale = Vector3.one;

        _triggerList = new List<GameObject>();
    }
    public bool IsCanbulid()
    {
        return _canbuild;
    }

    /// <summary>
    /// Movable buildings get the four arrows 0.8 units out on each side and 0.2 up, with fixed
    /// world rotations of 180, 0, 90 and 270 degrees about y; other buildings have them hidden.
    /// </summary>
    public void SetTargetObject(GameObject target)
    {
        _targetObject = target;
        _targetTransform = _targetObject.transform;
        _targetBuilding = _targetObject.GetComponent<BuildingObject>();
        // Overlaps carry over to the new target, except its own shape collider; once none remain,
        // LateUpdate sets the indicator back to green.
        _triggerList.Remove(_targetBuilding._shapeObject);
        if (_triggerList.Count > 0)
            _targetBuilding.SetColor(BuildingObject.ColorState.SelectColorRed);

        // 움을 이동 변경//
        if (_targetBuilding._fixedData.CanMove)
        {
            _left.SetActive(true);
            _right.SetActive(true);
            _up.SetActive(true);
            _down.SetActive(true);

            _left.transform.localPosition = new Vector3(0.8f, 0.2f, 0);
            _right.transform.localPosition = new Vector3(-0.8f, 0.2f, 0);
            _up.transform.localPosition = new Vector3(0, 0.2f, 0.8f);
            _down.transform.localPosition = new Vector3(0, 0.2f, -0.8f);

            _left.transform.rotation = Quaternion.Euler(0,180,0);
            _right.transform.rotation = Quaternion.Euler(0,0,0);
            _up.transform.rotation = Quaternion.Euler(0,90,0);
            _down.transform.rotation = Quaternion.Euler(0,270,0);
        }
        else
        {
            _left.SetActive(false);
            _right.SetActive(false);
            _up.SetActive(false);
            _down.SetActive(false);
        }

        // Scales the marker to TileSizeH by TileSizeV on x and z with a 0.02 height, so the child
        // arrows' 0.8 offsets are scaled by the tile size too, then moves it to the target.
        this.transform.localScale = new Vector3(_targetBuilding.TileSizeH, 0.02f, _targetBuilding.TileSizeV);
        transform.position = _targetTransform.position;
    }
}
