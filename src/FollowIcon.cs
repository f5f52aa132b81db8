/*
 * Keeps a UI icon over a 3D target by projecting a point above the target from the camera that
 * renders the target's layer into the camera that renders the icon's layer. Init records the
 * target, measures the height of a named child mesh and places the icon once. LateUpdate repeats
 * the projection each frame at 80% of that height, shifting by half the tile size when the
 * target's parent has a BuildingObject. If either camera is missing, that frame only retries the
 * camera lookup.
 */
using UnityEngine;

public class FollowIcon : MonoBehaviour 
{
	private GameObject	_targetObject;
	private Transform	_targetTm;
	private float 		_maxHeight;
	
	private Camera		_worldCamrera;
	private Camera		_guiCamrera;
    
	// Use this for initialization
	void Start () 
	{
	}
	
	// maxheight를 가진 오브젝트의 높이로 바꾼다
	void LateUpdate () 
	{
		if(_targetObject == null)
			return;
		
		if(_targetTm == null)
			return;
		
		Vector3 position = Vector3.zero;
	
		// 집일 경우는 오프셋을 넣고, 나머지는 맵 높이 수정만 
		if(_targetObject.transform.parent.GetComponent<BuildingObject>() != null)
		{
			BuildingObject building = _targetObject.transform.parent.GetComponent<BuildingObject>();
			position = new Vector3(_targetTm.position.x + building.TileSizeH/2, _maxHeight * 0.8f, _targetTm.position.z - building.TileSizeV/2); //건물의 높이는 무시
		}
		else
		{
			position = new Vector3(_targetTm.position.x, _maxHeight * 0.8f, _targetTm.position.z); //건물의 높이는 무시
		}
		
		if(_guiCamrera == null || _worldCamrera == null)
		{
			FindCamera();
			return;
		}
		Vector3 guiPosition = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(position));
		guiPosition.z = 0;
		gameObject.transform.position = guiPosition;	
	}
	
	public void Init(GameObject target, string name = "")
	{
		_targetObject = target;
		_targetTm = _targetObject.transform;
		_maxHeight = GetMaxHeight(_targetObject, name);
		
		FindCamera();
		if(_guiCamrera == null || _worldCamrera == null)
		{
			return;
		}
		
		// Unlike LateUpdate, this first placement uses the full height and no tile offset.
		Vector3 position = new Vector3(_targetTm.position.x, _maxHeight, _targetTm.position.z); //건물의 높이는 무시
		Vector3 guiPosition = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(position));
		guiPosition.z = 0;
		gameObject.transform.position = guiPosition;	
	}
	
	// target의 가장 높은 Mesh 높이를 구함
	private float GetMaxHeight(GameObject target, string name)
	{
		// Returns 0 when the target has no child meshes or none named name; with several matches
		// the last one found wins. Vertices below 0 never raise the result, since it starts at 0.
		float maxHeight = 0;
		
		MeshFilter[] meshFilters = target.GetComponentsInChildren<MeshFilter>();
		MeshFilter meshFilter = null;
		if(meshFilters.Length == 0)
		{
			return 0;
		}
		
		for(int i = 0; i < meshFilters.Length; i++)
		{
			if(meshFilters[i].name == name)
				meshFilter = meshFilters[i];
		}
		
		if(meshFilter == null)
		{
			return 0;
		}
		Vector3[] vertHeights = meshFilter.mesh.vertices;
		int count = 0;
		
		foreach (Vector3 vertHeight in vertHeights)
		{
			if(maxHeight != Mathf.Max(maxHeight, vertHeight.y))
				count ++;
			maxHeight = Mathf.Max(maxHeight, vertHeight.y);
		}		
	
		return maxHeight;
	}
	
	// 대상과 UI의 카메라를 찾는다.
	private void FindCamera()
	{
		_worldCamrera = NGUITools.FindCameraForLayer(_targetObject.gameObject.layer);		
		_guiCamrera = NGUITools.FindCameraForLayer (gameObject.layer);
	}
}
