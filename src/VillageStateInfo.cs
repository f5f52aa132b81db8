/*
 * Shows a village building's HP, a rank sprite for its level, and combine-rate help text chosen by
 * its type id.
 */
using UnityEngine;

public class VillageStateInfo : BuildingStateInfo 
{
    [SerializeField]
    private UILabel _hpValueLabel;

    [SerializeField]
    private UISprite _currentGrade;

    [SerializeField]
    private UIWidget _maxGrade;

    [SerializeField]
    private UILabel _explaintext;

    public override void Init(BuildingObject targetBuilding)
    {
        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        _hpValueLabel.text = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP").ToString("N0");

        // Level 1 takes the first sprite and level 3 the last, so valid levels are 1 to 3.
        _currentGrade.spriteName = rankstring[targetBuilding._Level - 1];

        // Below level 3 the max-grade widget is hidden; at level 3 it is left in whatever state it
        // was.
        if (targetBuilding._Level < 3)
            _maxGrade.gameObject.SetActive(false);

        // Type 24 shows the hero combine text; every other type shows the equipment text.
        if (targetBuilding._fixedData.TypeID == 24)
            _explaintext.text = ServiceText.GetSerivceText(ServiceText.eTextID.HERO_COMBINE_RATE);
        else
            _explaintext.text = ServiceText.GetSerivceText(ServiceText.eTextID.EQUIPMENT_COMBINE_RATE);


    }

    private string[] rankstring = new string[] { "img_rank3_a", "img_rank2_s", "img_rank1_ss" };
}
