/*
 * Fills a storehouse's upgrade panel with capacity and HP for the current level and the next one
 * (structure row Id + 1), and picks the resource sprite for food, gold or mana-stone storage.
 */
using UnityEngine;

public class RepositoryUpgradeStateInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _repositoryValueLabel;
    [SerializeField]
    private UILabel _repositoryNextValueLabel;
    [SerializeField]
    private UILabel _hpValueLabel;
    [SerializeField]
    private UILabel _hpNextValueLabel;
    [SerializeField]
    private UISprite _productType;

    public void Init(BuildingObject targetBuilding)
    {
        // Returns early if either value label is unassigned.
        if (_repositoryValueLabel == null || _hpValueLabel == null)
            return;

        CSVData strCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        // Other types leave the product sprite unchanged.
        switch (targetBuilding._fixedData.TypeID)
        {
            case (int)StructureData.eTYPE.REPO_FOOD:
                _productType.spriteName = "img_obj_status5_fs";
                break;
            case (int)StructureData.eTYPE.REPO_GOLD:
                _productType.spriteName = "img_obj_status6_gs";
                break;
            case (int)StructureData.eTYPE.REPO_MANASTONE:
                _productType.spriteName = "img_obj_status9_ms";
                break;
            default:
                break;
        }

        int curValue = 0;
        int nextValue = 0;

        curValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "CAPACITY");
        nextValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "CAPACITY");

        _repositoryValueLabel.text = curValue.ToString("N0");
        // The "  +" delta appears only when the next level differs; for example, 2,000 to 3,500
        // gives "  +1,500".
        _repositoryNextValueLabel.text = nextValue == curValue ? string.Empty : string.Format("  +{0:N0}", nextValue - curValue);


        curValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id, "HP");
        nextValue = strCSVData.GetIntValue(targetBuilding._fixedData.Id + 1, "HP");

        _hpValueLabel.text = curValue.ToString("N0");
        _hpNextValueLabel.text = curValue == nextValue ? string.Empty : string.Format("  +{0:N0}", nextValue - curValue);
    }
}
