/*
 * Shows the action buttons and name label for a selected building. ShowFeatureButtons replaces the
 * grid's buttons with one prefab per feature and animates them in, and Update clears them once the
 * target building is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingFeatureEventsNGUI : MonoBehaviour
{
	UIWidget	_panel;
	[SerializeField]
	UILabel		_name;
	[SerializeField]
	UIGrid		_grid;
	[SerializeField]
	public GameObject[]	_buttons;

	public GameObject _targetBuilding;

	public void Start()
	{
		_panel = GetComponent<UIWidget>();
		_name.gameObject.SetActive (false);
	}

	void Update()
	{
		if( !_panel.gameObject.activeInHierarchy )
			return;

		if( _targetBuilding == null)
		{
			HideFeatureButtons();
			return;
		}
	}

	public void ShowFeatureButtons( FeatureButton[] features, GameObject targetBuilding = null)
	{
		_targetBuilding	= targetBuilding;

		HideFeatureButtons();
		int length = features.Length;

		if (length == 0) {
			return;
		}
		
		List<GameObject> buttonList = new List<GameObject>();
		foreach( FeatureButton feature in features)
		{
			// Each enum value indexes _buttons, so the array order must follow FeatureButton.
			GameObject Ins = NGUITools.AddChild(_grid.gameObject, _buttons[(int)feature]);
			buttonList.Add( Ins );

			// The upgrade button is handed to the building, so targetBuilding must be set whenever
			// the upgrade feature is included.
			if (feature == FeatureButton._UpgradeButton
				&& Ins.GetComponent<UpgradeButtonNGUI>() != null) {
				targetBuilding.GetComponent<BuildingObject>().UpgardeButton = Ins.GetComponent<UpgradeButtonNGUI>();
			}
		}
		
		// Repositioning first gives MoveFrom the final grid spots; each button then rises from 0.5
		// below, with the third starting 0.1 seconds late.
		_grid.Reposition();
		for (int i = 0; i < buttonList.Count; i++)
		{
			iTween.MoveFrom(buttonList[i], iTween.Hash("position", buttonList[i].transform.position - new Vector3(0, 0.5f, 0), "delay", i * 0.05f, "time", 0.8f, "easetype", "easeOutElastic"));
		}
	}

	public void ShowName(string name) {
		_name.text = name;
		_name.gameObject.SetActive (true);
	}

	public void ShowName(int name) {
		_name.stringId = name;
		_name.gameObject.SetActive (true);
	}

	public void HideFeatureButtons()
	{
		Transform tr = null;
		while( _grid.transform.childCount!=0 )
		{
			tr = _grid.GetChild(0);
			
			// Detaching first matters because Destroy only takes effect later in the frame;
			// without it childCount would not drop and the loop would not end.
			tr.parent = null;
			
			GameObject.Destroy( tr.gameObject );
			
			_grid.RemoveChild( tr );
		}

		_name.gameObject.SetActive (false);
		_grid.Reposition();
	}
}
