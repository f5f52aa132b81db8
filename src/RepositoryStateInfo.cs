/*
 * Shows a storage building's share of the lord's current resource against the lord's maximum,
 * together with the HP. The type id picks food, gold or mana stone, and the building's CAPACITY
 * scales the lord's total down to this building's portion.
 */
using UnityEngine;

public class RepositoryStateInfo : BuildingStateInfo
{
    [SerializeField]
    private UILabel _repositoryValueLabel;
    [SerializeField]
    private UILabel _hpValueLabel;

    [SerializeField]
    private UISprite _productType;

    public override void Init(BuildingObject targetBuilding)
    {
        if (_repositoryValueLabel == null || _hpValueLabel == null) return;

        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        long repositoryValue = 0;
        float resourceMax = 0.0f;
        float m_structureCapacity = BuildingData.GetFloatValue(targetBuilding._fixedData.Id,"CAPACITY");

        switch (targetBuilding._fixedData.TypeID)
        {
            case 15:
                resourceMax = ClassSingleton<LordManager>.Instance.MaxFood;
                // With a capacity of 5000, a MaxFood of 20000 and Food of 8000, the share is 8000
                // × 0.25 = 2000.
                repositoryValue = (int)(ClassSingleton<LordManager>.Instance.Food * (m_structureCapacity / resourceMax));
                _productType.spriteName = "img_obj_status5_fs";
                break;
            case 14:
                resourceMax = ClassSingleton<LordManager>.Instance.MaxGold;
                repositoryValue = (int)(ClassSingleton<LordManager>.Instance.Gold * (m_structureCapacity / resourceMax));
                _productType.spriteName = "img_obj_status6_gs";
                break;
            case 16:
                resourceMax = ClassSingleton<LordManager>.Instance.MaxManaStone;
                repositoryValue = (int)(ClassSingleton<LordManager>.Instance.ManaStone * (m_structureCapacity / resourceMax));
                _productType.spriteName = "img_obj_status9_ms";
                break;

            // For unknown types both numbers stay 0, so the label shows "0 / 0" and the sprite is
            // unchanged.
            default:
                repositoryValue = 0;
                break;
        }

        // The right side is the lord's overall maximum, not this building's capacity, so the
        // example shows "2,000 / 20,000".
        _repositoryValueLabel.text = string.Format(
            "{0:N0} / {1:N0}",
            repositoryValue, 
            resourceMax);

       
        _hpValueLabel.text = string.Format(
            "{0:N0} / {1:N0}", 
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"),
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"));


    }
}
