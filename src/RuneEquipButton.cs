/*
 * Opens the rune equip window for the building whose panel holds this button, passing its serial,
 * level and type ID.
 */
using UnityEngine;


public class RuneEquipButton : MonoBehaviour {

    public void OnClick()
    {
        //ビルドアウトラインScriptを取得.
		BuildingFeatureEventsNGUI buildingFeatureScript = this.gameObject.transform.parent.parent.gameObject
			.GetComponent<BuildingFeatureEventsNGUI>();

		// The parameters are copied from the BuildingObject at the moment of the click.
		EquipRuneWindowParam param = new EquipRuneWindowParam();

		//BuildingObjectの値をセットする
		param.StructureSrl = buildingFeatureScript._targetBuilding.GetComponent<BuildingObject>()._fixedData.Srl;
		param.StructureLevel = buildingFeatureScript._targetBuilding.GetComponent<BuildingObject>()._Level;
		param.StructureTypeID = buildingFeatureScript._targetBuilding.GetComponent<BuildingObject>()._fixedData.TypeID;


		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.EQUIP_RUNE, param);
    }
}
