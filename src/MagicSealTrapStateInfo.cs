/*
 * Fills a trap panel by finding the building's row in the trap table. It then shows the row's
 * recharge cost, the skill power text, the effect range and whether the attack is splash or
 * single-target. This method does not write _hpValueLabel.
 */
using UnityEngine;

public class MagicSealTrapStateInfo : BuildingStateInfo
{
    [SerializeField]
    protected UILabel _hpValueLabel;

    [SerializeField]
    protected UILabel _skillInfoLabel;

    [SerializeField]
    protected UILabel _repairCostLabel;

    [SerializeField]
    protected UILabel _rangeValueLabel;

    [SerializeField]
    protected UILabel _attackTypeLabel;

    [SerializeField]
    protected UILabel _attackConditionLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        var BuildTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        var AttackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
        var TrapData = ClassSingleton<CSVDataManager>.Instance.GetData("trap");
        var SkillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");


        int RepairPrice = BuildTypeData.GetIntValue(targetBuilding._fixedData.TypeID, "PRICE_TYPE");
        int TrapDataIndex = 1;
        bool isFind = false;
        // Trap ids are scanned upward from 1 until the first id the table lacks, comparing each
        // TRAP_ID with the structure id; if nothing matches, every label stays untouched.
        for (;
             TrapData.ContainsID(TrapDataIndex);
             TrapDataIndex++)
        {
            if(TrapData.GetIntValue(TrapDataIndex,"TRAP_ID") == targetBuilding._fixedData.Id)
            {
                isFind = true;
                break;
            }
        }

        if (isFind == false)
            return;

        _repairCostLabel.text = TrapData.GetIntValue(TrapDataIndex, "RECHARGE").ToString("N0");
        int Action = TrapData.GetIntValue(TrapDataIndex, "USE_SKILL");     
        // USE_SKILL names the skill row, and that row's POWER_INFO_ID text becomes the
        // description.
        _skillInfoLabel.text = Util.GetTextFromCSV(SkillData, Action, "POWER_INFO_ID");

        _rangeValueLabel.text = TrapData.GetStringValue(TrapDataIndex, "EFFECT_RANGE") + ServiceText.GetSerivceText(ServiceText.eTextID.PARTITION);
        // The structure row's ATTACK_TYPE picks an attackType row, whose IS_SPLASH flag chooses
        // the wide-area or the single-target text.
        _attackTypeLabel.text = AttackTypeData.GetBoolValue(BuildingData.GetIntValue(targetBuilding._fixedData.Id, "ATTACK_TYPE"), "IS_SPLASH") ? ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA) : ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);

        
    }
}
