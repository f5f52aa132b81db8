/*
 * Opens the building info window and hands it the BuildingObject of the building whose feature
 * panel holds this button.
 */
using UnityEngine;

public class InfoButtonNGUI : MonoBehaviour 
{

    public void OnButtonClick()
    {
        // The panel component is found on the grandparent of this button.
        BuildingFeatureEventsNGUI featureEvents = gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();

        BuildingInfoParam param = new BuildingInfoParam();
        param.TargetBuilding = featureEvents._targetBuilding.GetComponent<BuildingObject>();

        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUILDING_INFO ,param);
    }
}
