/*
 * Inn upgrade info: HP and its gain, then a grid of hero portraits with the NEW_SOUL_HERO text.
 * The portraits come from two sources: inn pieces whose required inn level is above the current
 * one, and inn_shop heroes that need exactly the next level.
 */
using UnityEngine;

public class InnUpgradeStateInfo : MonoBehaviour 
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
        if (_hpValue == null)
        {
            return;
        }

        CSVData structrueTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        int hp = structrueTable.GetIntValue(targetBuilding._fixedData.Id, "HP");

        int nextHp = structrueTable.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValue.text = hp.ToString("N0");

        _hpNextValue.text = (nextHp == hp ? string.Empty : string.Format("  +{0:N0}", (nextHp - hp)));

        // 신규영웅 목록 .

        // 영웅 리스트   
        CSVData heroList = ClassSingleton<CSVDataManager>.Instance.GetData("hero");

        // 여관 리스트 
        CSVData innList = ClassSingleton<CSVDataManager>.Instance.GetData("inn_shop");

        // PIECE LIST 
        CSVData pieceList = ClassSingleton<CSVDataManager>.Instance.GetData("piece");

        int[] pieceIndex = pieceList.GetColumnInSameValueID("STRUCTURE_TYPE", Constant.STRUCTURE_TYPE.STT_INN.ToString());

        // GetColumnInSameValueID can return null here, in which case no piece portraits are added.
        if (pieceIndex != null)
        {
            for (int i = 0; i < pieceIndex.Length; i++)
            {
                // Skips pieces already available at or below the current level. Every piece
                // needing any higher level stays, so at level 3 pieces needing 4 and 6 are both
                // shown.
                if (pieceList.GetIntValue(pieceIndex[i], "STRUCTURE_LEVEL_REQUIRED") <= targetBuilding._Level)
                    continue;

                // COMPLETE_ID is used as the row ID in the hero table.
                int heroIndex = pieceList.GetIntValue(pieceIndex[i], "COMPLETE_ID");

                // gird 에 하나 생성 
                NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/portraitui108", heroList.GetStringValue(heroIndex, "PORTRAIT"));

            }
        }
        

        // inn_shop row IDs are used directly as hero-table row IDs for the portraits.
        int[] targetIDS = innList.GetColumnInSameValueID("STRUCTURE_LEVEL_REQUIRED", (targetBuilding._Level+1).ToString());

        if (targetIDS != null)
        {
            for (int i = 0; i < targetIDS.Length; i++)
            {
                NGUITools.AddChild(_grid.gameObject, _ProductIconPrefab.gameObject).GetComponent<ProductIcon>().SetTexture("ArtAsset/UI/portraitui108", heroList.GetStringValue(targetIDS[i], "PORTRAIT"));
            } 
        }

        // Lays out the grid after both sets of portraits have been added.
        _grid.Reposition();

        _explainText.text = ServiceText.GetSerivceText(ServiceText.eTextID.NEW_SOUL_HERO);
    }
}
