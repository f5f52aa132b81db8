/*
 * Gives the command center info, upgrade and army edit buttons and drops upgrade at max level. The
 * live button set is filled and applied only while the building is in the Normal state.
 */
using UnityEngine;

public class CommandCenter : BuildingObject
{
    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                  FeatureButton._UpgradeButton,
                                                  FeatureButton._ArmyEditButton};
        _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                          FeatureButton._ArmyEditButton};
        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[] { FeatureButton._InfoButton,
                                              FeatureButton._UpgradeButton,
                                              FeatureButton._ArmyEditButton};
            SetBuildingButtons();
        }
    }
}
