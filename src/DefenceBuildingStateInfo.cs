/*
 * Fills the defence building panel with an attack rating derived from ATK and DEX, the range, a
 * splash or single-target type, the attack order text, an optional elemental badge and the HP.
 * Values come from the structure row for the building id and the structure_type row for the type
 * id.
 */
using UnityEngine;

public class DefenceBuildingStateInfo : BuildingStateInfo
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
    protected UILabel _AttackRateLabel;

    [SerializeField]
    protected UILabel _hpValueLabel;

    [SerializeField]
    protected UILabel _RangeValueLabel; 

    [SerializeField]
    protected UILabel _AttackTypeLabel; 

    [SerializeField]
    protected UILabel _AttackOrderlabel;

    [SerializeField]
    protected UIWidget InfoPos;

    /// <summary>
    /// This array is indexed directly by the ATTACK_ELEMENTAL_TYPE value, so it must be longer than
    /// the largest value used.
    /// </summary>
    [SerializeField]
    UIWidget[] AttacAttriPrefabs;


    public override void Init(BuildingObject targetBuilding)
    {
        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        var BuildTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        var AttackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

        int AttackValue = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "ATK");
        int Accuracy = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "DEX");

        // Integer division happens before the float conversion; with ATK 100 and DEX 20 this gives
        // (100 + 300) / 2 = 200.
        float LowAttack = ((AttackValue * 10) / 10 + (AttackValue * (10 + Accuracy)) / 10) / 2;
        float Efficiency =  0.1f + Accuracy / 90.0f;

        // Continuing the example, efficiency is 0.1 + 20/90 ≈ 0.322, so the rating shown is 64.
        int Rate = (int)(LowAttack * Efficiency);
        _AttackRateLabel.text = Rate.ToString();

        // A RANGE value such as "3;7" is shown as "3 - 7" followed by the partition text.
        _RangeValueLabel.text = BuildingData.GetStringValue(targetBuilding._fixedData.Id, "RANGE").Replace(";", " - ") + ServiceText.GetSerivceText(ServiceText.eTextID.PARTITION);

        _AttackTypeLabel.text = AttackTypeData.GetBoolValue(BuildingData.GetIntValue(targetBuilding._fixedData.Id, "ATTACK_TYPE"),"IS_SPLASH") ? ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA) : ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);

        int type = BuildTypeData.GetIntValue(targetBuilding._fixedData.TypeID, "FIELD_AI");

        // A FIELD_AI value of 13 shows the command-unit text; any other value shows the none text.
        if(type == 13)
        _AttackOrderlabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.COMMAND_UNIT);
        else
        _AttackOrderlabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.NONE_STRING);

        int AttackAttri = BuildTypeData.GetIntValue(targetBuilding._fixedData.TypeID, "ATTACK_ELEMENTAL_TYPE");
        // A value of -1 adds no elemental badge.
        if (AttackAttri != -1)
        {
            NGUITools.AddChild(InfoPos.gameObject, AttacAttriPrefabs[AttackAttri].gameObject);
        }

        

        _hpValueLabel.text = string.Format(
             "{0:N0} / {1:N0}",
             BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"),
             BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP"));


    }
}
