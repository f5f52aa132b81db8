/*
 * Window that, when opened, spawns confirm and cancel buttons as children and points both at the
 * building passed in a BuildingParam; closing it does nothing.
 */
using UnityEngine;


public class InstallBuildingWindow : UIWindowBase 
{
    public GameObject		_Confirm;
    public GameObject		_Cancel;
    
    public override void Open (UIParam param)
    {
		GameObject confirmObj = NGUITools.AddChild(gameObject, _Confirm);
		GameObject cancelObj = NGUITools.AddChild(gameObject, _Cancel);
		
		confirmObj.GetComponent<ConfirmButton>().AttachBuildingObject((param as BuildingParam).targetObject);
		cancelObj.GetComponent<CancelButtonNGUI>().AttachBuildingObject((param as BuildingParam).targetObject);
	}

	public override void Close ()
	{
	}

}

public class BuildingParam : UIParam
{
	public GameObject targetObject; //설치하고자 하는 건물
}
