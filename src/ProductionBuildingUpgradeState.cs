/*
 * Fills the upgrade panel of a farm, mine or alchemy tower with storage capacity, production rate
 * and HP for the current level, plus the gain at the next level. Values come from the structure
 * table, where row Id + 1 is the next level. The building type picks the storage and product
 * sprites.
 */
using UnityEngine;

public class ProductionBuildingUpgradeState : MonoBehaviour {
    [SerializeField]
    private UILabel _repositoryValueLabel;
    [SerializeField]
    private UILabel _repositoryNextValueLabel;
    [SerializeField]
    private UILabel _ProductionRateLabel;
    [SerializeField]
    private UILabel _ProductionNextRateLabel;
    [SerializeField]
    private UILabel _hpValueLabel;
    [SerializeField]
    private UILabel _hpNextValueLabel;
    [SerializeField]
    private UISprite _repositoryType;
    [SerializeField]
    private UISprite _productType;

    public void Init(BuildingObject targetBuilding)
    {
        // Returns early unless all three value labels are assigned; the next-value labels and the
        // sprites are not checked.
        if (_repositoryValueLabel == null || _ProductionRateLabel == null || _hpValueLabel == null)
            return;

        CSVData strCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        // Capacity is read before the switch, so a type other than the three listed still shows a
        // capacity and keeps the sprites the prefab already had.
        long capicity = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");

        switch (targetBuilding._fixedData.TypeID)
        {
            case (int)StructureData.eTYPE.FARM:
                _repositoryType.spriteName = "img_obj_status5_fs";
                _productType.spriteName = "img_food";
                break;
            case (int)StructureData.eTYPE.MINE:
                capicity = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");
                _repositoryType.spriteName = "img_obj_status6_gs";
                _productType.spriteName = "img_gold";
                break;
            case (int)StructureData.eTYPE.ALCHEMYTOWER:
                capicity = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");
                _repositoryType.spriteName = "img_obj_status9_ms";
                _productType.spriteName = "img_manastone";
                break;
            default:
                break;
        }

        int curValue = 0;
        int nextValue = 0;

        _repositoryValueLabel.text = capicity.ToString("N0");
        // Shows next-level capacity minus current capacity; for example, 5000 to 6000 shows
        // "5,000" and "  +1,000". Equal values leave the delta blank.
        _repositoryNextValueLabel.text = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "CAPACITY") == capicity ? string.Empty : string.Format("  +{0:N0}", strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "CAPACITY") - capicity);

        curValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "PRODUCTION_RATE");
        nextValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "PRODUCTION_RATE");

        // The current rate goes into a localized per-minute template through {0}; only the delta
        // uses the N0 number format.
        _ProductionRateLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.VALUE_PER_MINETE1), curValue);
        _ProductionNextRateLabel.text = nextValue == curValue ? string.Empty : string.Format("  +{0:N0}", nextValue - curValue);

        curValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "HP");
        nextValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValueLabel.text = curValue.ToString("N0");
        _hpNextValueLabel.text = curValue == nextValue ? string.Empty : string.Format("  +{0:N0}", nextValue - curValue);
    }
}
