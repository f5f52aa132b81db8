/*
 * Trap info, also used as the base for flame traps. Init finds the trap row whose TRAP_ID equals
 * the structure Id and shows its RECHARGE cost and EFFECT_RANGE, with gains toward the next row
 * when that row is the same trap. It sets the skill text from the next row's USE_SKILL and chooses
 * splash or single-target text. If no trap row matches, it returns with every label untouched.
 */
using UnityEngine;

public class MagicSealTrapUpgradeStateInfo : BuildingStateInfo 
{
    [SerializeField]
    protected UILabel _hpValueLabel;

    [SerializeField]
    private UILabel _skillInfoLabel;

    [SerializeField]
    private UILabel _repairCostLabel;

    [SerializeField]
    private UILabel _nextRepairCostLabel;

    [SerializeField]
    private UILabel _rangeValueLabel;

    [SerializeField]
    private UILabel _nextRangeValueLabel;

    [SerializeField]
    private UILabel _attackTypeLabel;

    [SerializeField]
    private UILabel _attackConditionLabel;

    public override void Init(BuildingObject targetBuilding)
    {
        CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        CSVData skutrueTypeTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

        CSVData attackTypeTable = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

        CSVData TrapTable = ClassSingleton<CSVDataManager>.Instance.GetData("trap");

        CSVData skillTable = ClassSingleton<CSVDataManager>.Instance.GetData("skill");


        int attackType = skutrueTypeTable.GetIntValue(targetBuilding._fixedData.TypeID, "PRICE_TYPE");

        int i = 1;

        bool findID = false;

        // Linear scan from trap row 1 until an ID is missing; i ends on the matching row.
        for (; TrapTable.ContainsID(i); i++)
        {
            if (TrapTable.GetIntValue(i, "TRAP_ID") == targetBuilding._fixedData.Id)
            {
                findID = true;
                break;
            }
        }

        if (!findID)
            return;

        int prevValue = TrapTable.GetIntValue( i , "RECHARGE");
        int nextValue = 0;


        // 트랩이 다음단계로 강화되지 안으면 다음단계 함정의ID와 비교한 값에서 100으로 나눈 값이 변화지 않아 같아짐.
        if (TrapTable.GetIntValue(i, "TRAP_ID") /100 == TrapTable.GetIntValue(i+1, "TRAP_ID")/100)
            nextValue = TrapTable.GetIntValue(i + 1, "RECHARGE");
        else
            nextValue = prevValue;

        _repairCostLabel.text = prevValue.ToString("N0");

        _nextRepairCostLabel.text = (nextValue==prevValue ? string.Empty : string.Format("  +{0:N0}", (nextValue-prevValue))) ;

        // The skill text comes from row i + 1 in every case, without the family test used for cost
        // and range.
        int nextSkillID = TrapTable.GetIntValue(i + 1, "USE_SKILL");

        _skillInfoLabel.text = Util.GetTextFromCSV(skillTable, nextSkillID, "POWER_INFO_ID");

        // 발동 범위
        prevValue = TrapTable.GetIntValue(i, "EFFECT_RANGE");

        // 트랩이 다음단계로 강화되지 안으면 다음단계 함정의ID와 비교한 값에서 100으로 나눈 값이 변화지 않아 같아짐.
        if (TrapTable.GetIntValue(i, "TRAP_ID") / 100 == TrapTable.GetIntValue(i + 1, "TRAP_ID") / 100)
            nextValue = TrapTable.GetIntValue(i + 1, "EFFECT_RANGE");
        else
            nextValue = prevValue;

        _rangeValueLabel.text = prevValue.ToString() + ServiceText.GetSerivceText(ServiceText.eTextID.PARTITION);

        // The next-range label is optional; prefabs without it show only the current range.
        if (_nextRangeValueLabel != null)
            _nextRangeValueLabel.text = (nextValue == prevValue ? string.Empty : string.Format("  +{0:N0}", (nextValue - prevValue)));

        _attackTypeLabel.text = attackTypeTable.GetBoolValue(structrueTable.GetIntValue(targetBuilding._fixedData.Id, "ATTACK_TYPE"), "IS_SPLASH") == true ? ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA) : ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET) ;


    }
}
