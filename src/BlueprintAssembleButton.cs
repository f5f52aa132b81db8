/*
 * Opens the item drawing window for the selected building, passing the building's level and type
 * ID instead of its serial.
 */
using UnityEngine;

public class BlueprintAssembleButton : MonoBehaviour 
{

    public void OnClick()
    {
        BuildingFeatureEventsNGUI featureEvents = gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();

        CompleteItemDrawingWindowParam param = new CompleteItemDrawingWindowParam();
        // Both values come from the same BuildingObject: the level from the object itself and the
        // type ID from its fixed data.
        param.StructureLevel = featureEvents._targetBuilding.GetComponent<BuildingObject>()._Level;
        param.StructureTypeID = featureEvents._targetBuilding.GetComponent<BuildingObject>()._fixedData.TypeID;

        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.COMPLETE_ITEM_DRAWING, param);
    }
}
