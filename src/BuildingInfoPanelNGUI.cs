/*
 * Floating name and level label that follows a selected building on screen. SetTargetBuilding
 * fills it and shows it. Each frame LateUpdate projects a corner of the building through the world
 * camera into the GUI camera, and Unset hides the label when the building is gone.
 */
using UnityEngine;

public class BuildingInfoPanelNGUI : MonoBehaviour
{
	UIWidget	_panel;
	[SerializeField]
	UILabel		_buildingName;
	[SerializeField]
	UILabel		_buildingLevel;

	BuildingObject		_targetBuilding;
	Transform			_targetTm;
	int					_targetSize;

	Camera				_worldCamrera;
	Camera				_guiCamrera;

	void Start()
	{
		_panel = GetComponent<UIWidget>();
		_panel.gameObject.SetActive(false);

		_targetBuilding = null;
		_targetTm = null;
		_targetSize = 0;

		_worldCamrera = Camera.main;
		_guiCamrera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void LateUpdate()
	{
		if( !_panel.gameObject.activeInHierarchy )
			return;

		if (_targetBuilding == null) {
			Unset();
			return;
		}

		if( _targetTm == null ) return;

		// Offsets by half the tile size using integer division, e.g. size 3 moves 1 unit toward -x
		// and +z.
		Vector3 point = new Vector3( _targetTm.position.x - (_targetSize/2), _targetTm.position.y, _targetTm.position.z + (_targetSize/2));

		if( _guiCamrera == null ||  _worldCamrera == null )
		{
			FindCamera();
		}

		// Converts the world point to the viewport with the world camera, then to GUI space; z is
		// flattened so the label stays on the UI plane.
		Vector3 screenPos = _guiCamrera.ViewportToWorldPoint( _worldCamrera.WorldToViewportPoint(point) );

		screenPos.z = 0;
		gameObject.transform.position = screenPos;
	}

	public void SetTargetBuilding( GameObject target )
	{
		if( _targetBuilding != null ) Unset();

		_targetBuilding = target.GetComponent<BuildingObject>();
		_targetTm = target.transform;

		// A target without a BuildingObject returns without showing the panel.
		if( _targetBuilding == null ) return;

		FindCamera();
		_targetSize = _targetBuilding.TileSizeH;

		_buildingName.stringId = _targetBuilding._StructureTypeNameID;
		// Level text is shown only for categories below 5 and for category 7.
		if (_targetBuilding._fixedData.Category < 5 || _targetBuilding._fixedData.Category == 7) {
			_buildingLevel.text = "Lv. " + _targetBuilding._Level;
		}else
			_buildingLevel.text = string.Empty;
		
		_panel.gameObject.SetActive(true);
	}

	public void Unset()
	{
		// Does nothing while the panel is inactive, so the fields are then left as they are.
		if( !gameObject.activeInHierarchy )
			return;

		_targetBuilding	= null;
		_targetTm = null;
		_targetSize = 0;

		_panel.gameObject.SetActive(false);
	}

	private void FindCamera()
	{
		_worldCamrera	= NGUITools.FindCameraForLayer( _targetBuilding.gameObject.layer );

		_guiCamrera		= NGUITools.FindCameraForLayer( gameObject.layer );
	}
}
