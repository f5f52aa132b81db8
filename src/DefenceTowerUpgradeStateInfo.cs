/*
 * Defence tower info. It derives an attack rating from ATK and DEX for rows Id and Id + 1 and
 * shows the current value and the gain. It also fills the range text, splash or single-target text
 * and the targeting label from FIELD_AI. It adds an element icon when ATTACK_ELEMENTAL_TYPE is not
 * -1, and sets HP with its gain.
 */
using UnityEngine;

public class DefenceTowerUpgradeStateInfo : BuildingStateInfo 
{
    enum AttackAtrri
    {
        NONE,
        IMPACT, // 타격
        HOLY,   // 신성
        FIRE,   // 화염
        FROST,  // 냉기
        LIGHTNING, // 번개
    }

    [SerializeField]
    private UILabel _attackRateLabel;

    [SerializeField]
    private UILabel _nextAttackRateLabel;

    [SerializeField]
    private UILabel _hpValueLabel;

    [SerializeField]
    private UILabel _nextHpValueLabel;

    [SerializeField]
    private UILabel _rangeValueLabel;

    [SerializeField]
    private UILabel _AttackTypeLabel;

    [SerializeField]
    private UILabel _AttackOrderlabel;

    [SerializeField]
    private UIWidget InfoPos;

    /// <summary>
    /// Indexed directly by ATTACK_ELEMENTAL_TYPE from structure_type; -1 means no icon is added.
    /// </summary>
    [SerializeField]
    private UIWidget[] AttacAttriPrefabs;

    public override void Init(BuildingObject targetBuilding)
    {
        CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData structrueTypeTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
        CSVData attackTypeTable = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

        int atk = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "ATK");
        int dex = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "DEX");
        // All integer arithmetic, truncating before the float conversion. atk * 10 / 10 is atk,
        // and the halving is integer division. Example: atk 100 and dex 5 give (100 + 150) / 2 =
        // 125.
        float averValue = (atk * 10 / 10 + atk * (10 + dex) / 10) / 2;
        // Float division, so dex 5 gives about 0.1556. With averValue 125, the rating is
        // (int)19.44 = 19.
        float percent = 0.1f + dex / 90f;

        //100분율로 변환 .
        int value = (int)(averValue * percent);

        _attackRateLabel.text = value.ToString("N0");

        atk = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "ATK");
        dex = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "DEX");
        averValue = (atk * 10 / 10 + atk * (10 + dex) / 10) / 2;
        percent = 0.1f + dex / 90f;

        //100분율로 변환 .
        int nextValue = (int)(averValue * percent);


        // The gain is the difference of the two derived ratings; no change leaves the label empty.
        _nextAttackRateLabel.text = (nextValue - value == 0 ? string.Empty : string.Format("  +{0:N0}", (nextValue - value)));

        // RANGE is stored as two values separated by ";". "1;3" becomes "1 - 3", followed by the
        // PARTITION text.
        _rangeValueLabel.text = structrueTable.GetStringValue(targetBuilding._fixedData.Id, "RANGE").Replace(";", " - ") + ServiceText.GetSerivceText(ServiceText.eTextID.PARTITION);

        // The building's ATTACK_TYPE picks a row of attackType, and its IS_SPLASH flag chooses the
        // wide-area or single-target text.
        _AttackTypeLabel.text = attackTypeTable.GetBoolValue(structrueTable.GetIntValue(targetBuilding._fixedData.Id, "ATTACK_TYPE"), "IS_SPLASH") == true ? ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA) : ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET) ;


        int attackOrder = structrueTypeTable.GetIntValue(targetBuilding._fixedData.TypeID, "FIELD_AI");

        // Only FIELD_AI 13 gets the COMMAND_UNIT text; every other value shows NONE_STRING.
        switch (attackOrder)
        {
            default:
                _AttackOrderlabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.NONE_STRING);
                break;

            case 13:
                _AttackOrderlabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.COMMAND_UNIT);
                break;
        }

        int resistElement = structrueTypeTable.GetIntValue(targetBuilding._fixedData.TypeID, "ATTACK_ELEMENTAL_TYPE");

        if (resistElement != -1)
        {
            NGUITools.AddChild(InfoPos.gameObject, AttacAttriPrefabs[resistElement].gameObject);
        }


        int hp = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "HP");

        int nextHp = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValueLabel.text = hp.ToString("N0");

        _nextHpValueLabel.text = (nextHp == hp ? string.Empty : string.Format("  +{0:N0}", (nextHp - hp)));
    }
}
