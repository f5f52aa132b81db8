/*
 * Holds one soldier's pictorial book entry, which SetData reads from the soldier CSV table. It
 * exposes the soldier's five elemental resistances as a fresh UnitDefenceElemental. It keeps both
 * the resolved texts (Name, Profile) and their raw string ids (NameID, ProfileID); the soldier
 * info panel assigns the ids to its labels.
 */
using UnityEngine;

public class PictorialBookSoldierData
{
    /// <summary>
    /// Status is created here so SetData can assign its fields directly.
    /// </summary>
    public PictorialBookSoldierData()
    {
        Status = new UnitStatus();
    }

    public int ID { get; set; }
    public string Name { get; set; }
    public int NameID { get; set; }
    public Constant.SOLDIER_TYPE SoldierType { get; set; }
    public string SoldierIconName { get; set; }
    public string SoldierTypeName { get; set; }
    public string Profile { get; set; }
    public int ProfileID { get; set; }
    public int MoveSpeed { get; set; }
    public int AtRange { get; set; }
    public int MaxCount { get; set; }

    public int ResImpact { get; set; }
    public int ResHoly { get; set; }
    public int ResFire { get; set; }
    public int ResIce { get; set; }
    public int ResLightning { get; set; }
    public Constant.ELEMENTAL_TYPE AttackElementalType { get; set; }
    public UnitStatus Status { get; set; }

    /// <summary>
    /// Every field comes from the soldier row for soldierID. Unlike the hero version, missing texts
    /// are not checked and nothing returns early.
    /// </summary>
    public void SetData(int soldierID)
    {
        CSVData soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");

        ID = soldierID;
        Name = Util.GetTextFromCSV(soldierCSVData, ID, "NAME_ID");
        NameID = soldierCSVData.GetIntValue(ID, "NAME_ID");
        SoldierType = (Constant.SOLDIER_TYPE) soldierCSVData.GetIntValue(ID, "TYPE");
        SoldierIconName = soldierCSVData.GetStringValue(ID, "ICON");
        SoldierTypeName = soldierCSVData.GetStringValue(ID, "TYPE_NAME");
        Profile = Util.GetTextFromCSV(soldierCSVData, ID, "PROFILE_ID");
        ProfileID = soldierCSVData.GetIntValue(ID, "PROFILE_ID");
        MoveSpeed = soldierCSVData.GetIntValue(ID, "MOVE_SPEED");
        AtRange = soldierCSVData.GetIntValue(ID, "AT_RANGE");
        MaxCount = soldierCSVData.GetIntValue(ID, "MAX_SOLDIER");
        // Resistances are stored as offsets from Util.GetResMiddleValue, so the info panel shows
        // them as signed percentages around zero.
        int resMiddle = Util.GetResMiddleValue();
        ResImpact = soldierCSVData.GetIntValue(ID, "RES_IMPACT") - resMiddle;
        ResHoly = soldierCSVData.GetIntValue(ID, "RES_HOLY") - resMiddle;
        ResFire = soldierCSVData.GetIntValue(ID, "RES_FIRE") - resMiddle;
        ResIce = soldierCSVData.GetIntValue(ID, "RES_ICE") - resMiddle;
        ResLightning = soldierCSVData.GetIntValue(ID, "RES_LIGHTNING") - resMiddle;
        AttackElementalType =
            (Constant.ELEMENTAL_TYPE) soldierCSVData.GetIntValue(ID, "ATTACK_ELEMENTAL_TYPE");
        Status.HP = soldierCSVData.GetIntValue(ID, "HP");
        Status.ATK = soldierCSVData.GetIntValue(ID, "ATK");
        Status.DEF = soldierCSVData.GetIntValue(ID, "DEF");
        Status.DEX = soldierCSVData.GetIntValue(ID, "DEX");
    }

    /// <summary>
    /// Builds a new object on each read, with impact, holy, fire, ice and lightning in slots 0 to
    /// 4. The info panel relies on this order to pair each value with table entries 1 to 5.
    /// </summary>
    public UnitDefenceElemental SoldierDefenceElemental
    {
        get
        {
            UnitDefenceElemental unitDefenceElemental = new UnitDefenceElemental();
            unitDefenceElemental.DefenceElementalList[0] = ResImpact;
            unitDefenceElemental.DefenceElementalList[1] = ResHoly;
            unitDefenceElemental.DefenceElementalList[2] = ResFire;
            unitDefenceElemental.DefenceElementalList[3] = ResIce;
            unitDefenceElemental.DefenceElementalList[4] = ResLightning;

            return unitDefenceElemental;
        }
    }
}
