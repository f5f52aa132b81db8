/*
 * Opens the wizard tower window, passing the serial of the building whose feature panel holds this
 * button.
 */
using UnityEngine;

public class CraftScrollButtonNGUI : MonoBehaviour
{
    public void OnClick()
    {
        // The panel component is found on the grandparent, so the button must stay exactly two
        // levels below it.
        BuildingFeatureEventsNGUI featureEvents = gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();

        ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
        param.Srl = featureEvents._targetBuilding.GetComponent<BuildingObject>()._fixedData.Srl;

        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.WIZARD_TOWER, param);
    }
}
