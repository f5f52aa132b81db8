/*
 * Fills a resource producer's panel with storage capacity, production rate per minute and HP, all
 * from the structure row for the building id. The type id decides which resource sprites appear.
 */
using UnityEngine;

public class ProductionBuildingState : BuildingStateInfo
{
    [SerializeField]
    private UILabel _repositoryValueLabel;
    [SerializeField]
    private UILabel _ProductionRateLabel;
    [SerializeField]
    private UILabel _hpValueLabel;

    [SerializeField]
    private UISprite _repositoryType;
    [SerializeField]
    private UISprite _productType;

    public override void Init(BuildingObject targetBuilding)
    {
        // If any of these labels is missing, no values are set; the sprites are not checked.
        if (_repositoryValueLabel == null || _ProductionRateLabel == null || _hpValueLabel == null)
            return;

        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        long repositoryValue = 0;


        // Type 11 sets the food sprites, 12 the gold sprites and 13 the mana stone sprites; any
        // other type keeps capacity at 0 and leaves the sprites as they were.
        switch (targetBuilding._fixedData.TypeID)
        {
            case 11:

                repositoryValue = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");
                _repositoryType.spriteName = "img_obj_status5_fs";
                _productType.spriteName = "img_food";

                break;

            case 12:

                repositoryValue = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");
                _repositoryType.spriteName = "img_obj_status6_gs";
                _productType.spriteName = "img_gold";

                break;

            case 13:

                repositoryValue = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");
                _repositoryType.spriteName = "img_obj_status9_ms";
                _productType.spriteName = "img_manastone";
                break;
        }

        
        _repositoryValueLabel.text = repositoryValue.ToString("N0");

        // The localized VALUE_PER_MINETE1 text is used as the format string, so it needs a {0}
        // slot for the rate to appear.
        _ProductionRateLabel.text = string.Format(
            ServiceText.GetSerivceText(ServiceText.eTextID.VALUE_PER_MINETE1),  
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "PRODUCTION_RATE")
            );

        // Both sides show the same HP, for example "3,000 / 3,000".
        _hpValueLabel.text = string.Format(
            "{0:N0} / {1:N0}", 
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"),
            BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"));
    }
}
