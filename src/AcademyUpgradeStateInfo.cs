/*
 * Fills an academy upgrade preview with the current HP, the HP gained at the next level, and an
 * icon grid of soldiers and items unlocked by research that needs the next lab level. HP comes
 * from the structure table, where the row after the building's id is read as the next level.
 * Unlocks are found by matching research ids across the soldier, consume_item and research tables.
 */
using UnityEngine;

public class AcademyUpgradeStateInfo : MonoBehaviour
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
        // If the HP label is not bound, the whole panel is left empty.
        if (_hpValue == null)
            return;

        var BuildingData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        int _HP        = BuildingData.GetIntValue(targetBuilding._fixedData.Id, "HP");
        int _HPNext    = BuildingData.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");


        _hpValue.text = _HP.ToString("N0");
        // When both levels have the same HP, the gain is hidden; going from 1200 to 1500 shows "
        // +300".
        _hpNextValue.text = (_HPNext == _HP) ? string.Empty : string.Format("  +{0:N0}",(_HPNext - _HP));

        var itemData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
        var soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        var researchData = ClassSingleton<CSVDataManager>.Instance.GetData("research");

       
        // Gets the research ids whose lab requirement equals the level after the current one, so a
        // level 2 building looks for "3".
        int[] columnIndex = researchData.GetColumnInSameValueID("LAB_LEVEL_REQUIRED", (targetBuilding._Level + 1).ToString());

        for (int i = 0; i < soldierData.Count; i++)
        {
            int ID = soldierData.FindID(i);
            int researchid = soldierData.GetIntValue(ID, "RESEARCH_REQUIRED_ID");
            // Array.Find returns 0 when nothing matches, so a required research id of 0 is skipped
            // as well.
            int result = System.Array.Find<int>(columnIndex, x => x == researchid);
            if (result == 0)
                continue;

            NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/SoldierIcon", soldierData.GetStringValue(ID, "ICON"));
        }

        for(int i = 0; i < itemData.Count; i++)
        {
            int ID = itemData.FindID(i);
            // Items are matched on their RESEARCH_LEVEL_REQUIRED column, where soldiers use
            // RESEARCH_REQUIRED_ID.
            int researchid = itemData.GetIntValue(ID, "RESEARCH_LEVEL_REQUIRED");
            int result = System.Array.Find<int>(columnIndex, x => x == researchid);
            if (result == 0)
                continue;

            NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/ItemIcon", itemData.GetStringValue(ID, "ICON"));
        }

        // Reposition runs once, after both loops, so the grid lays out every icon that was added.
        _grid.Reposition();

        _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_STUFF);
    }
}
