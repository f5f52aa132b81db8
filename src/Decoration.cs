/*
 * Gives a decoration only info and sell buttons, the same list at max level since it has no
 * upgrade, and applies the live set only in the Normal state.
 */
using UnityEngine;

public class Decoration : BuildingObject
{
    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                  FeatureButton._SellBuildingButton};
        _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                          FeatureButton._SellBuildingButton};
        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[] { FeatureButton._InfoButton,
                                              FeatureButton._SellBuildingButton};
            SetBuildingButtons();
        }
    }
}
