/*
 * Opens the barracks window for the building whose feature panel holds this button, using a serial
 * cached in Start.
 */
using UnityEngine;

public class RecruitSoldierButtonNGUI : MonoBehaviour {

    private long _srl;
    public void Start()
    {
        BuildingFeatureEventsNGUI featureEvents = gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();
        
        BuildingObject building = featureEvents._targetBuilding.GetComponent<BuildingObject>();
        _srl = building._fixedData.Srl;
    }

    public void OnClick()
    {
        // A serial of 0 counts as not cached, so the lookup is repeated when clicked. If no
        // BuildingObject is found, the click ends without opening anything.
        if (_srl == 0)
        {
            BuildingFeatureEventsNGUI featureEvents = gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();

            BuildingObject building = featureEvents._targetBuilding.GetComponent<BuildingObject>();
            if (building == null)
                return;

            _srl = building._fixedData.Srl;
        }

        ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
        param.Srl = _srl;

        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BARRACK, param);
    }

}
