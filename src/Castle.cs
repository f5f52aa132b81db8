/*
 * Adds a reload-all-trap button to the castle's features only when at least one structure of type
 * 68, 69, 30, 29 or 31 exists, and passes the castle's level to the lord manager when an upgrade
 * ends.
 */
using UnityEngine;

public class Castle : BuildingObject
{
    protected override void Start()
    {
        base.Start();
        // The counts of the five type lists are added together, and any total above zero is
        // enough, so one structure of type 30 alone gives 1. With a total of 0 the feature arrays
        // are left as the base class set them.
        int numRestrainStructure = 0;
        numRestrainStructure += ClassSingleton<StructureManger>.Instance.GetCertainTypeList(68).Count;
        numRestrainStructure += ClassSingleton<StructureManger>.Instance.GetCertainTypeList(69).Count;
        numRestrainStructure += ClassSingleton<StructureManger>.Instance.GetCertainTypeList(30).Count;
        numRestrainStructure += ClassSingleton<StructureManger>.Instance.GetCertainTypeList(29).Count;
        numRestrainStructure += ClassSingleton<StructureManger>.Instance.GetCertainTypeList(31).Count;

        if (numRestrainStructure > 0)
        {
            _BuildingFeatures = new FeatureButton[] { 	FeatureButton._InfoButton,
                                                        FeatureButton._UpgradeButton,
                                                        FeatureButton._ReloadAllTrapButton};
            _MaxLevelBuildingFeatures = new FeatureButton[] { FeatureButton._InfoButton,
                                                              FeatureButton._ReloadAllTrapButton};
        }
        if (state == BuildingState.Normal )
        {
            if (numRestrainStructure > 0)
            {
                _Features = new FeatureButton[] { FeatureButton._InfoButton,
                                                FeatureButton._UpgradeButton,   
                                                FeatureButton._ReloadAllTrapButton};
                SetBuildingButtons();
            }
        }
    }

    public override void UpgradeEnd()
    {
        base.UpgradeEnd();

        // This runs after base.UpgradeEnd, so the level copied is the one left in _Level once the
        // base has finished.
        ClassSingleton<LordManager>.Instance.CastleLevel = _Level;
    }

}
