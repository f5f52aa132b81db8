/*
 * Fills a trap's upgrade panel. It finds the trap table row whose TRAP_ID equals the structure Id,
 * then shows recharge cost, attack, skill text, effect range and whether the attack is
 * single-target or splash. Attack comes from the structure table, with Id + 1 as the next level.
 * The next recharge is read from the following trap row only when that row belongs to the same
 * series.
 */
using UnityEngine;

public class ThornTrapUpgradeStateInfo : BuildingStateInfo {
    [SerializeField]
    private UILabel _attackLabel;
    [SerializeField]
    private UILabel _nextAttackLabel;
    [SerializeField]
    protected UILabel _skillInfoLabel;
    [SerializeField]
    private UILabel _repairCostLabel;
    [SerializeField]
    private UILabel _nextRepairCostLabel;
    [SerializeField]
    private UILabel _rangeValueLabel;
    [SerializeField]
    private UILabel _attackTypeLabel;
    [SerializeField]
    private UILabel _attackConditionLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        CSVData strCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData strTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData attackCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

        CSVData trapCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("trap");
        CSVData skillCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");

        int buildingType = strTypeCSVData.GetIntValue(targetBuilding._fixedData.TypeID, "PRICE_TYPE");

        int rowNumber = 1;
        bool haveBuilding = false;

        // Linear scan from row 1 up to the first missing ID. If no row matches, the method returns
        // before any label is set.
        while (trapCSVData.ContainsID(rowNumber))
        {
            if (trapCSVData.GetIntValue(rowNumber, "TRAP_ID") == targetBuilding._fixedData.Id)
            {
                haveBuilding = true;
                break;
            }
            ++rowNumber;
        }

        if (!haveBuilding) return;

        #region Recharge
        int recharge = trapCSVData.GetIntValue(rowNumber, "RECHARGE");

        int nextRecharge = 0;

        // Trap IDs with the same value divided by 100 form one series; for example, 10203 and
        // 10204 both give 102, so the next row holds the next level's recharge. Otherwise the
        // delta label stays empty.
        if (trapCSVData.GetIntValue(rowNumber, "TRAP_ID") / 100 == trapCSVData.GetIntValue(rowNumber + 1, "TRAP_ID") / 100)
        {
            nextRecharge = trapCSVData.GetIntValue(rowNumber + 1, "RECHARGE");
        }
        else
        {
            nextRecharge = recharge;
        }
        _repairCostLabel.text = recharge.ToString("N0");
        _nextRepairCostLabel.text = nextRecharge == recharge ? string.Empty : string.Format("  +{0:N0}", nextRecharge - recharge);
        #endregion

        #region ATK
        int ATK = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "ATK");
        int nextATK = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "ATK");

        _attackLabel.text = ATK.ToString("N0");
        _nextAttackLabel.text = nextATK == ATK ? string.Empty : string.Format("  +{0:N0}", nextATK - ATK);
        #endregion

        #region SKILL
        int skill = trapCSVData.GetIntValue(rowNumber, "USE_SKILL");

        // The skill row is the trap's USE_SKILL, and its POWER_INFO_ID column is turned into text
        // through Util.GetTextFromCSV.
        _skillInfoLabel.text = Util.GetTextFromCSV(skillCSVData, skill, "POWER_INFO_ID");

        #endregion

        // Effect range text followed by a localized suffix.
        _rangeValueLabel.text = trapCSVData.GetStringValue(rowNumber, "EFFECT_RANGE") + ServiceText.GetSerivceText(ServiceText.eTextID.PARTITION);
        // The structure's ATTACK_TYPE selects a row in the attackType table; IS_SPLASH picks the
        // wide-area text, otherwise the single-target text.
        _attackTypeLabel.text = (attackCSVData.GetBoolValue(strCSVData.GetIntValue(targetBuilding._fixedData.Id, "ATTACK_TYPE"), "IS_SPLASH")) ? ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA) : ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);
    }
}
