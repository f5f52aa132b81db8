/*
 * Fills a damaging trap's panel by finding the building's row in the trap table. It then shows the
 * recharge cost, the optional attack, the skill power text, the effect range and whether the
 * attack is splash or single-target. The structure, attackType, trap and skill tables are linked
 * through ids read from one another.
 */
using UnityEngine;

public class ThornTrapStateInfo : BuildingStateInfo
{
    enum AttackAtrri
    {
        NONE,
        IMPACT,
        HOLY,
        FIRE,
        FROST,
        LIGHTNING,
    };

    [SerializeField]
    protected UILabel _attackLabel;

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
        var BuildingData    =  ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        var BuildTypeData   =  ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        var AttackTypeData  =  ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
        var TrapData        =  ClassSingleton<CSVDataManager>.Instance.GetData("trap");
        var SkillData       =  ClassSingleton<CSVDataManager>.Instance.GetData("skill");

        int RepairPrice = BuildTypeData.GetIntValue(targetBuilding._fixedData.TypeID, "PRICE_TYPE");
        int TrapDataIndex = 1;
        bool isFind = false;
        // The scan starts at trap id 1 and stops at the first missing id; if no row's TRAP_ID
        // equals the structure id, Init returns before any label is set.
        for (;
             TrapData.ContainsID(TrapDataIndex);
             TrapDataIndex++)
        {
            if (TrapData.GetIntValue(TrapDataIndex, "TRAP_ID") == targetBuilding._fixedData.Id)
            {
                isFind = true;
                break;
            }
        }

        if (isFind == false)
            return;

        _repairCostLabel.text = TrapData.GetIntValue(TrapDataIndex, "RECHARGE").ToString("N0");

        // This is the only label checked for null; when it is absent, the other labels still fill
        // in. When present, an ATK of 1250 shows as "1,250".
        if (_attackLabel != null)
            _attackLabel.text = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "ATK").ToString("N0");

        int action = TrapData.GetIntValue(TrapDataIndex, "USE_SKILL");
        // USE_SKILL names the skill row, and its POWER_INFO_ID column supplies the description
        // text.
        _skillInfoLabel.text = Util.GetTextFromCSV(SkillData, action, "POWER_INFO_ID");



        _rangeValueLabel.text = TrapData.GetStringValue(TrapDataIndex, "EFFECT_RANGE") + ServiceText.GetSerivceText(ServiceText.eTextID.PARTITION);
        // IS_SPLASH on the attackType row named by ATTACK_TYPE chooses between the wide-area and
        // single-target wording.
        _attackTypeLabel.text = AttackTypeData.GetBoolValue(BuildingData.GetIntValue(targetBuilding._fixedData.Id, "ATTACK_TYPE"), "IS_SPLASH") ? ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA) : ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);



    }



}
