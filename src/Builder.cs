/*
 * Builder building whose feature arrays each hold one default FeatureButton value, with no
 * SetBuildingButtons call.
 */
using UnityEngine;

public class Builder : BuildingObject
{
	protected override void Start()
	{
		base.Start();

		_BuildingFeatures = new FeatureButton[1];
		_MaxLevelBuildingFeatures = new FeatureButton[1];
		
		if (state == BuildingState.Normal)
		{
			_Features = new FeatureButton[1];
		}
	}
}
