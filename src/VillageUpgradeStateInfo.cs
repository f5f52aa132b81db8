/*
 * Fills the upgrade panel of a combine building. It shows HP now and at the next level, the
 * current and next grade sprites, and combine-rate texts for either hero combining or equipment
 * combining.
 */
using UnityEngine;

public class VillageUpgradeStateInfo : MonoBehaviour {
    [SerializeField]
    private UILabel _hpValueLabel;
    [SerializeField]
    private UILabel _hpNextValueLabel;
    [SerializeField]
    private UISprite _currentGrade;
    [SerializeField]
    private UISprite _nextGrade;
    [SerializeField]
    private UIWidget _maxGrade;
    [SerializeField]
    private UILabel _explaintext;
    [SerializeField]
    private UILabel _containtext;

    /// <summary>
    /// Grade sprites indexed by level − 1: level 1 uses index 0 for the current grade and index 1
    /// for the next.
    /// </summary>
    string[] rankstring = { "img_rank3_a", "img_rank2_s", "img_rank1_ss" };

	public void Init(BuildingObject targetBuilding)
	{
        CSVData structureCSV = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		
		_hpValueLabel.text = structureCSV.GetIntValue(targetBuilding._fixedData.Id, "HP").ToString("N0");
        // The next-level gain uses "+" without the leading spaces that the other panels add.
        _hpNextValueLabel.text = structureCSV.GetIntValue(targetBuilding._fixedData.Id, "HP") == structureCSV.GetIntValue(targetBuilding._fixedData.Id + 1, "HP") ? string.Empty : string.Format("+{0:N0}",
            structureCSV.GetIntValue(targetBuilding._fixedData.Id + 1, "HP") - structureCSV.GetIntValue(targetBuilding._fixedData.Id, "HP"));
        // Level 1 shows index 0 then 1, and level 2 shows 1 then 2. The array has three entries,
        // so the level must be 1 or 2 for both reads to stay in range.
        _currentGrade.spriteName = rankstring[targetBuilding._Level - 1];
        _nextGrade.spriteName = rankstring[targetBuilding._Level];
        // _maxGrade is hidden at level 1; at level 2 it is left as the prefab set it.
        if(targetBuilding._Level  < 2)
        {
            _maxGrade.gameObject.SetActive(false);
        }

        // Every type other than HERO_COMBINE gets the equipment texts.
        if (targetBuilding._fixedData.TypeID == (int)StructureData.eTYPE.HERO_COMBINE)
        {
            _explaintext.text = ServiceText.GetSerivceText(ServiceText.eTextID.HERO_COMBINE_RATE);
            _containtext.text = ServiceText.GetSerivceText(ServiceText.eTextID.HERO_COMBINE_LEVEL_RATE);
        }
        else
        {
           _explaintext.text = ServiceText.GetSerivceText(ServiceText.eTextID.EQUIPMENT_COMBINE_RATE);
            _containtext.text = ServiceText.GetSerivceText(ServiceText.eTextID.EQUIPMENT_COMBINE_LEVEL_RATE);
        }
	}
}
