/*
 * Inn behaviour that sets its feature buttons on Start and shows a notice icon at start-up and
 * after each upgrade.
 */
using UnityEngine;

public class BuildingInn : BuildingObject
{
    public BuildingInn()
    {
    }

    protected override void Start()
    {
        base.Start();
        _BuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._RecruitButton };
        _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._RecruitButton };
        // The buttons are applied and the notice icon added only when state is 0.
        if (this.state == 0)
        {
            this._Features = new FeatureButton[] { FeatureButton._InfoButton, FeatureButton._UpgradeButton, FeatureButton._RecruitButton };
            this.SetBuildingButtons();
            this.AddNoticeIcon("BuildingInn.Start");
        }
    }

    public override void UpgradeEnd()
    {
        base.UpgradeEnd();
        this.AddNoticeIcon("BuildingInn.UpgradeEnd");
    }
}
