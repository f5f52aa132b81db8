/*
 * Magic tower info: HP and ATK with their gains from structure rows Id and Id + 1. It then shows a
 * grid of rune icons for runes that need exactly the next tower level, one icon per distinct ICON
 * name, with the NEW_RUNE text.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicTowerUpgradeStateInfo : MonoBehaviour 
{
    [SerializeField]
    private UILabel _hpValue;

    [SerializeField]
    private UILabel _hpNextValue;

    [SerializeField]
    private UILabel _attackValue;

    [SerializeField]
    private UILabel _attackNextValue;

    [SerializeField]
    private UISprite _ProductIconPrefab;

    [SerializeField]
    private UILabel _explainText;

    [SerializeField]
    private UIGrid _grid;

    public void Init(BuildingObject targetBuilding)
    {
        if (_hpValue == null)
        {
            return;
        }
        
        CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        
        CSVData runeTable = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
        

        int hp = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "HP");

        int nextHp = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValue.text = hp.ToString("N0");

        _hpNextValue.text = (nextHp == hp ? string.Empty : string.Format("  +{0:N0}", (nextHp - hp)));


        int attack = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "ATK");

        int nextAttack = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "ATK");

        _attackValue.text = attack.ToString("N0");

        _attackNextValue.text = (nextAttack == attack ? string.Empty : string.Format("  +{0:N0}", (nextAttack - attack)));

        int[] targetIDS = runeTable.GetColumnInSameValueID("STRUCTURE_LEVEL_REQUIRED", (targetBuilding._Level+1).ToString());

        // Removes duplicate icons while keeping first-seen order, so two runes sharing one ICON
        // produce a single grid entry.
        List<string> targetIcons = new List<string>();
        for (int i = 0; i < targetIDS.Length; i++)
        {
            string icon = runeTable.GetStringValue(targetIDS[i], "ICON");

            if ( targetIcons.Contains(icon))
                continue;

            targetIcons.Add(icon);
        }

        for (int i = 0; i < targetIcons.Count; i++)
        {
            // Each distinct icon name becomes one ProductIcon child loaded from the item icon
            // path.
            NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/ItemIcon", targetIcons[i]);
        } 

        // Lays out the grid once every rune icon has been added.
        _grid.Reposition();

        _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_RUNE);
    }
}
