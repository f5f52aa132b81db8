/*
 * Shows a harvest speech-bubble button over a producing building and triggers its harvest when
 * pressed. Init stores the building and shows the food, gold or mana icon that matches the
 * PRODUCT_TYPE column of the structure_type table. It hides itself while the building is
 * upgrading, then finds the tallest vertex of the mesh named by the building's FixedPrefabName and
 * places the bubble there once. LateUpdate keeps projecting from the main camera into the GUI
 * camera with an offset chosen by building type. SetResourceState swaps the bubble sprite and
 * blocks clicks while the building is full.
 */
using UnityEngine;

public class HarvestIconNGUI : MonoBehaviour 
{	
	private Transform		_targetTm;
	private int				_targetSize;
	private float 			_maxHeight;
	
	private BuildingObject _targetBuilding;
	
	private Camera		_worldCamrera;
	private Camera		_guiCamrera;

	[SerializeField]
	private UISprite _FoodIcon;
	
	[SerializeField]
	private UISprite _GoldIcon;
	
	[SerializeField]
	private UISprite _ManaIcon;
	
	private bool _isFull;

	// Use this for initialization
	void Start () 
	{
		_worldCamrera = GameObject.Find("Main Camera").GetComponent<Camera>();
		_guiCamrera = NGUITools.FindCameraForLayer (gameObject.layer);
	}
	
	// codes from FollowIcon
	// offset 값만 다름
	void LateUpdate () 
	{
		if(_targetBuilding == null)
			return;
		
		if(_targetTm == null)
			return;
		
		Vector3 position = Vector3.zero;
		
		// Type 12 and the default case use the top of the mesh shifted by half a tile; type 13
		// sits centred at 80% of the height. With size 3, the shift is 1 along x and -1 along z.
		switch(_targetBuilding._fixedData.TypeID)
		{
		case 12:
			position = new Vector3(_targetTm.position.x + _targetSize/2, _maxHeight, _targetTm.position.z - _targetSize/2);
			break;
		case 13:
			position = new Vector3(_targetTm.position.x, _maxHeight * 0.8f, _targetTm.position.z);
			break;
		default:
			position = new Vector3(_targetTm.position.x + _targetSize/2, _maxHeight, _targetTm.position.z - _targetSize/2);			
			break;
		}
		
				
		// The camera lookup is retried and this frame returns, so no projection runs with a
		// missing camera.
		if(_guiCamrera == null || _worldCamrera == null)
		{
			FindCamera();
			return;
		}
		
		Vector3 guiPosition = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(position));
		guiPosition.z = 0;
		gameObject.transform.position = guiPosition;	
	}
	
	public void Init(BuildingObject target)
	{
		if(target == null)
			return;
		
		_targetTm = target.gameObject.transform;
		_targetSize = target.TileSizeH;
		_targetBuilding = target;
		
		CSVData structureTypeInfo = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		Constant.RESOURCE_TYPE kindOfResourceType;
		kindOfResourceType = (Constant.RESOURCE_TYPE)structureTypeInfo.GetIntValue(target._fixedData.TypeID, "PRODUCT_TYPE");
		ShowResourceTypeSprite(kindOfResourceType);
		
        // 건물 업그레이드 중이면, 리턴
		long structId = target._fixedData.Srl;
		if (ClassSingleton<StructureManger>.Instance.GetStruct(structId).IsUpgrading)
        {
            // Clearing _targetTm also keeps LateUpdate from moving the hidden icon.
            _targetTm = null;
			gameObject.SetActive(false);
            return;
        }

		// Resets to the not-full sprite and the clickable state before the height scan, which can
		// return early.
		SetResourceState(false);
		MeshFilter[] meshFilters = _targetBuilding._shapeObject.GetComponentsInChildren<MeshFilter>();
		MeshFilter meshFilter = null;
		if(meshFilters.Length == 0)
		{
			return;
		}
		
		for(int i = 0; i < meshFilters.Length; i++)
		{
			if(meshFilters[i].name == _targetBuilding._fixedData.FixedPrefabName)
				meshFilter = meshFilters[i];
		}
		
		if(meshFilter == null)
		{
			return;
		}
		Vector3[] vertHeights = meshFilter.mesh.vertices;
		int count = 0;
		
		// _maxHeight is never reset here, so a second Init on the same icon can only raise it.
		foreach (Vector3 vertHeight in vertHeights)
		{
			if(_maxHeight != Mathf.Max(_maxHeight, vertHeight.y))
				count ++;
			_maxHeight = Mathf.Max(_maxHeight, vertHeight.y);
		}		
		
		FindCamera();
		if(_guiCamrera == null || _worldCamrera == null)
		{
			return;
		}
		Vector3 position = new Vector3(_targetTm.position.x + _targetSize/2, _maxHeight, _targetTm.position.z - _targetSize/2); //건물의 높이는 무시
		Vector3 guiPosition = _guiCamrera.ViewportToWorldPoint(_worldCamrera.WorldToViewportPoint(position));
		guiPosition.z = 0;
		gameObject.transform.position = guiPosition;	
	}
	
	public void OnButtonClick()
	{
		// Clicks do nothing while full or while the building's _isShowen flag is false; after a
		// harvest the feature panel is hidden.
		if(_targetBuilding != null && _isFull == false)
		{
			if(_targetBuilding.gameObject.GetComponent<BuildingObject>()._isShowen == false)
                return;
            _targetBuilding.gameObject.GetComponent<BuildingObject>().Harvest();
			GameObject obj = GameObject.Find("BuildController");
			obj.GetComponent<BuildControl>().HideFeaturPanel();
		}
	}
	
	// 타입에 따라 자원 표시를 바꾼다.
	private void ShowResourceTypeSprite(Constant.RESOURCE_TYPE type)
	{
		_FoodIcon.gameObject.SetActive(false);
		_GoldIcon.gameObject.SetActive(false);
		_ManaIcon.gameObject.SetActive(false);
		
		// Any other type leaves all three icons hidden.
		switch(type)
		{
		case Constant.RESOURCE_TYPE.RT_FOOD:
			_FoodIcon.gameObject.SetActive(true);
			break;
		case Constant.RESOURCE_TYPE.RT_GOLD:
			_GoldIcon.gameObject.SetActive(true);
			break;
		case Constant.RESOURCE_TYPE.RT_MANASTONE:
			_ManaIcon.gameObject.SetActive(true);
			break;
		}
	}

	public void SetResourceState(bool full)
	{
		_isFull = full;
		
		// Only the sprite names differ; the r2 sprite marks the full state.
		if(!full)
		{
			GetComponent<UISprite>().spriteName = "img_resources_speech_r";
			GetComponent<UIButton>().normalSprite = "img_resources_speech_r";
		}
		else
		{
			GetComponent<UISprite>().spriteName = "img_resources_speech_r2";
			GetComponent<UIButton>().normalSprite = "img_resources_speech_r2";
		}
	}
	
	private void FindCamera()
	{
        _worldCamrera = GameObject.Find("Main Camera").GetComponent<Camera>();
		_guiCamrera = NGUITools.FindCameraForLayer (gameObject.layer);
	}
}
