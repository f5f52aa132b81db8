/*
 * Fills the upgrade panel of a producing building. It shows the building's HP now and after the
 * upgrade, an icon for each item or soldier that the next level unlocks, and an explanation text
 * for the building type. The structure table is read with Id + 1 as the next level's row, and
 * unlocks are found by matching STRUCTURE_LEVEL_REQUIRED against the building's level plus one.
 */
using UnityEngine;

public class ProduceBuildingUpgradeStateInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _hpValue;
    [SerializeField]
    private UILabel _hpNextValue;

    /// <summary>
    /// Prefab cloned into _grid once per unlocked product; it must carry a ProductIcon component.
    /// </summary>
    [SerializeField]
    private UISprite _ProductIconPrefab;

    [SerializeField]
    private UILabel _explainText;

    [SerializeField]
    private UIGrid _grid;

    /// <summary>
    /// Returns at once if _hpValue is unassigned, leaving every label and the grid unchanged.
    /// </summary>
    public void Init(BuildingObject targetBuilding)
    {
        if (_hpValue == null)
            return;

        CSVData strCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        int curHP = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "HP");
        int nextHP = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValue.text = curHP.ToString("N0");
        // The delta label is empty when HP stays the same. For example, HP going from 1200 to 1500
        // shows "1,200" and "  +300".
        _hpNextValue.text = curHP == nextHP ? string.Empty : string.Format("  +{0:N0}", nextHP - curHP);

        CSVData itemCSVdata = ClassSingleton<CSVDataManager>.Instance.GetData("item");
        CSVData consumeItemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
        CSVData soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        // Weapon, sundries and armor buildings look in the item table; scroll, potion and siege
        // weapon buildings look in the consume_item table; the training ground looks in the
        // soldier table. Other types add no icons.
        switch (targetBuilding._fixedData.TypeID)
        {
            case (int)StructureData.eTYPE.WEAPON: 
            case (int)StructureData.eTYPE.SUNDRIES:
            case (int)StructureData.eTYPE.ARMOR:
                // IDs of every row whose STRUCTURE_TYPE equals this building's type ID, compared
                // as text.
                int[] col_item_weapon = itemCSVdata.GetColumnInSameValueID("STRUCTURE_TYPE", targetBuilding._fixedData.TypeID.ToString());

                for (int i = 0; i < col_item_weapon.Length; i++)
                {
                    int level = itemCSVdata.GetIntValue(col_item_weapon[i], "STRUCTURE_LEVEL_REQUIRED");
                    // Only products first available at the next level are shown; for a level-3
                    // building, that means rows requiring level 4.
                    if (level < 0 || level != (targetBuilding._Level + 1))
                        continue;

                    // NGUITools.AddChild parents the clone under the grid. The grid is not cleared
                    // first, so calling Init again adds more icons.
                    GameObject obj = NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject);
                    obj.GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/ItemIcon",
                                                        itemCSVdata.GetStringValue(col_item_weapon[i], "ICON"));
                }
                break;

            case (int)StructureData.eTYPE.SCROLL:
            case (int)StructureData.eTYPE.POTION:
            case (int)StructureData.eTYPE.SIEGEWEAPON:
                int[] col_item = consumeItemCSVData.GetColumnInSameValueID("STRUCTURE_TYPE", targetBuilding._fixedData.TypeID.ToString());

                for (int i = 0; i < col_item.Length; i++)
                {
                    int level = consumeItemCSVData.GetIntValue(col_item[i], "STRUCTURE_LEVEL_REQUIRED");
                    if (level <= 0 || level != (targetBuilding._Level + 1))
                        continue;

                    GameObject obj = NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject);
                    obj.GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/ItemIcon",
                                                        consumeItemCSVData.GetStringValue(col_item[i], "ICON"));
                }
                break;

            case (int)StructureData.eTYPE.TRAINING_GROUND:
                int[] col_soldier = soldierCSVData.GetColumnInSameValueID("STRUCTURE_TYPE", targetBuilding._fixedData.TypeID.ToString());

                for (int i = 0; i < col_soldier.Length; i++)
                {
                    int level = soldierCSVData.GetIntValue(col_soldier[i], "STRUCTURE_LEVEL_REQUIRED");
                    if (level <= 0 || level != (targetBuilding._Level + 1))
                        continue;

                    GameObject obj = NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject);
                    // Soldier icons load from the soldier icon path; item icons load from the item
                    // icon path.
                    obj.GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/SoldierIcon",
                                                        soldierCSVData.GetStringValue(col_soldier[i], "ICON"));
                }
                break;
            default:
                break;
        }

        // Lays out the icons added above.
        _grid.Reposition();

        // Picks the explanation text by type; types other than these seven leave _explainText as
        // it was.
        switch (targetBuilding._fixedData.TypeID)
        {
            case (int)StructureData.eTYPE.WEAPON:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_WEAPON);
                break;
            case (int)StructureData.eTYPE.ARMOR:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_ARMOR);
                break;
            case (int)StructureData.eTYPE.SUNDRIES:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_SUNDRIES);
                break;
            case (int)StructureData.eTYPE.POTION:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_POTION);
                break;
            case (int)StructureData.eTYPE.SCROLL:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_SCROLL);
                break;
            case (int)StructureData.eTYPE.SIEGEWEAPON:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_SIEGEWEAPON);
                break;
            case (int)StructureData.eTYPE.TRAINING_GROUND:
                _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_UNIT);
                break;
            default:
                break;
        }
    }
}
