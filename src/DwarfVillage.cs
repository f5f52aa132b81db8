/*
 * Sets the dwarf village's buttons: info, upgrade and three equipment buttons for reinforce,
 * composite and transcend.
 */
using UnityEngine;

public class DwarfVillage : BuildingObject
{
    protected override void Start()
    {
        base.Start();
        // These assignments come after base.Start, so they replace whatever the base set, and the
        // max-level list is the same set without upgrade.
        _BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                  FeatureButton._UpgradeButton,
                                                  FeatureButton._ReinforceEquipButton,
                                                  FeatureButton._CompositeEquipButton,
                                                  FeatureButton._TranscendEquipButton};
        _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                          FeatureButton._ReinforceEquipButton,
                                                          FeatureButton._CompositeEquipButton,
                                                          FeatureButton._TranscendEquipButton};
        // The live button set is filled and applied only in the Normal state, and otherwise
        // _Features keeps its earlier value.
        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[] { FeatureButton._InfoButton,
                                              FeatureButton._UpgradeButton,
                                              FeatureButton._ReinforceEquipButton,
                                              FeatureButton._CompositeEquipButton,
                                              FeatureButton._TranscendEquipButton};
            SetBuildingButtons();
        }
    }

}
