/*
 * Sets the elf village's buttons: info, upgrade and three hero buttons for reinforce, composite
 * and transcend.
 */
using UnityEngine;

public class ElfVillage : BuildingObject
{
    protected override void Start()
    {
        base.Start();
        // These assignments follow base.Start and override what it set, and the max-level list
        // leaves out upgrade.
        _BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                  FeatureButton._UpgradeButton,
                                                  FeatureButton._ReinforceHeroButton,
                                                  FeatureButton._CompositeHeroButton,
                                                  FeatureButton._TranscendHeroButton};
        _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                          FeatureButton._ReinforceHeroButton,
                                                          FeatureButton._CompositeHeroButton,
                                                          FeatureButton._TranscendHeroButton};
        // Outside the Normal state, _Features is not touched and SetBuildingButtons is not called
        // here.
        if (state == BuildingState.Normal)
        {
            _Features = new FeatureButton[] { FeatureButton._InfoButton,
                                              FeatureButton._UpgradeButton,
                                              FeatureButton._ReinforceHeroButton,
                                              FeatureButton._CompositeHeroButton,
                                              FeatureButton._TranscendHeroButton};
            SetBuildingButtons();
        }
    }
}
