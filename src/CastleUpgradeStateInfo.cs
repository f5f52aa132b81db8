/*
 * Shows what a castle upgrade brings: the HP change, then a grid of building icons for the next
 * castle level, with the NEW_STRUCTURE text. It first collects every building type already allowed
 * at the current level. Types first unlocked at level + 1 are shown marked new, skipping those
 * already allowed. Types whose build limit rises at this level are shown with "x N" extra
 * buildings.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastleUpgradeStateInfo : MonoBehaviour 
{
    [SerializeField]
    private UILabel _hpValue;

    [SerializeField]
    private UILabel _hpNextValue;

    [SerializeField]
    private UISprite _ProductIconPrefab;

    [SerializeField]
    private UILabel _explainText;

    [SerializeField]
    private UIGrid _grid;

    public void Init(BuildingObject targetBuilding)
    {
        // Prefabs without an HP label skip everything, including the grid.
        if (_hpValue == null)
        {
            return;
        }

        CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        int hp = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "HP");

        int nextHp = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValue.text = hp.ToString("N0");

        _hpNextValue.text = (nextHp == hp ? string.Empty : string.Format("  +{0:N0}", (nextHp - hp)));




        // The castle's own _Level is compared directly against CASTLE_LEVEL_REQUIRED values in the
        // structure table.
        int bulidingLevel = targetBuilding._Level;

        CSVData structrueData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        CSVData castleData = ClassSingleton<CSVDataManager>.Instance.GetData("castle_level");

        // 기존 건물 내용 
        List<int> alreadyList = new List<int>();
        // Walks rows by position, with FindID mapping a position to a row ID. It records each
        // TYPE_ID whose row requires no more than the current castle level, without duplicates.
        for (int i = 0; i < structrueData.Count; i++)
        {
            int id = structrueData.FindID(i);

            if (structrueData.GetIntValue(id, "CASTLE_LEVEL_REQUIRED") > bulidingLevel)
                continue;

            int typeID = structrueData.GetIntValue(id, "TYPE_ID"); 

            if (alreadyList.Contains(typeID))
                continue;

            alreadyList.Add(typeID);
        }

        // 신규 건물 내용 
        int[] targetIDS = structrueData.GetColumnInSameValueID("CASTLE_LEVEL_REQUIRED", (bulidingLevel+1).ToString());

        for (int i = 0, ii = targetIDS != null ? targetIDS.Length : 0; i < ii; i++)
        {
            int typeID = structrueData.GetIntValue(targetIDS[i], "TYPE_ID");

            // A type that some row already allows at the current level gets no new icon, so only
            // first-time unlocks appear here.
            if (alreadyList.Contains(typeID))
                continue;

            // Marked new, with count 0 so the icon hides its count label.
            NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<NewBuildingIcon>().Init("ArtAsset/UI/StructureIcon", structrueData.GetStringValue(targetIDS[i], "MODELING_PREFAB"), true, 0);
        }

        targetIDS = castleData.GetColumnInSameValueID("LORDCASTLE_LEVEL", bulidingLevel.ToString());

        if (bulidingLevel < 9)
        {
        for (int i = 0; i < targetIDS.Length; i++)
        {
            // Extra buildings allowed by stepping from this castle_level row to row ID + 1.
            // Example: BUILD_LIMIT 2 then 3 gives 1, shown as "x 1"; a difference of 0 adds
            // nothing.
            int count = castleData.GetIntValue(targetIDS[i] + 1, "BUILD_LIMIT") - castleData.GetIntValue(targetIDS[i], "BUILD_LIMIT");

            if (count == 0)
                continue;

            // The first structure row of that type supplies the icon; if no row has the type, no
            // icon is added.
            int[] structureSameValues = structrueData.GetColumnInSameValueID("TYPE_ID", castleData.GetStringValue(targetIDS[i], "TYPE_ID"));
            
            if (structureSameValues != null)
                NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<NewBuildingIcon>().Init("ArtAsset/UI/StructureIcon", structrueData.GetStringValue(structureSameValues[0], "MODELING_PREFAB"), false, count);
            }
        }


        // Lays out the grid once every icon has been added.
        _grid.Reposition();

        _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_STRUCTURE);
    }

}
