/*
 * Opens the weapon forge window for the building whose panel sits two levels above this button.
 */
using UnityEngine;


public class WeaponForgeButtonNGUI : MonoBehaviour
{
	public void OnClick()
    {
        //ビルドアウトラインScriptを取得.
        BuildingFeatureEventsNGUI buildingFeatureScript = this.gameObject.transform.parent.parent.gameObject
			.GetComponent<BuildingFeatureEventsNGUI>();

        // Only the building's serial is passed to the window.
        ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();

		//BuildingObjectの値をセットする
        param.Srl = buildingFeatureScript._targetBuilding.GetComponent<BuildingObject>()._fixedData.Srl;
        
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.WEAPON_FORGE, param);
	}
}
