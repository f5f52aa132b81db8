/*
 * Opens the academy window for the building this button belongs to. That building's
 * BuildingFeatureEventsNGUI must sit on the button's grandparent.
 */
using UnityEngine;

public class OpenResearchWindowButton : MonoBehaviour {

    public void OnClick()
    {
        BuildingFeatureEventsNGUI this_object = gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();
        ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
        param.Srl = this_object._targetBuilding.GetComponent<BuildingObject>()._fixedData.Srl;
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.ACADEMY, param );
    }
}
