/*
 * Opens the hero training window for the building whose panel sits two levels above this button,
 * passing its BuildingObject.
 */
using UnityEngine;

public class TrainigHeroButton : MonoBehaviour {

	public void OpenTrainingHeroWindow()
	{
		BuildingFeatureEventsNGUI buildingFeatureScript = this.gameObject.transform.parent.parent.gameObject.GetComponent<BuildingFeatureEventsNGUI>();

        TrainingHeroWindowParam param = new TrainingHeroWindowParam();
        param.BuildingObject = buildingFeatureScript._targetBuilding.GetComponent<BuildingObject>();

        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.TRAINING_HERO, param);
	}
}
