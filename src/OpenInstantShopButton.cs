/*
 * Opens the instant shop for the product type set on this component, passing a snapshot of the
 * lord's current and maximum resources and gems. It then clears any building selection.
 */
using UnityEngine;

public class OpenInstantShopButton : MonoBehaviour
{

    public ProductType type;
    public void OpenShopWindow()
    {
        // With NONE, nothing opens and the selection is left as it is.
        if (type == ProductType.NONE)
            return;

        InstantShopParam param = new InstantShopParam();
        param.Type = type;
        param.Food = ClassSingleton<LordManager>.Instance.Food;
        param.MaxFood = ClassSingleton<LordManager>.Instance.MaxFood;
        param.Gold = ClassSingleton<LordManager>.Instance.Gold;
        param.MaxGold = ClassSingleton<LordManager>.Instance.MaxGold;
        param.Mana = ClassSingleton<LordManager>.Instance.ManaStone;
        param.MaxMana = ClassSingleton<LordManager>.Instance.MaxManaStone;
        param.Gem = ClassSingleton<LordManager>.Instance.Gem;
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.INSTANT_SHOP, param);

        // The indicator is deselected before the dummy object is deleted, and then the build UI is
        // flagged closed.
        BuildControl buildControl = FindObjectOfType<BuildControl>();
        if (buildControl != null)
        {
            GameObject dummy = buildControl.GetIndicatorObject();
            if (dummy != null)
                dummy.GetComponent<BuildingObject>().Deselect();

            buildControl.DeleteDummyObject();
            buildControl.SetOpenUI(false);
        }
    }

}
