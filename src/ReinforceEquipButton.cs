/*
 * Opens the item enchant window when clicked, passing no parameters.
 */
using UnityEngine;

public class ReinforceEquipButton : MonoBehaviour
{
    public void OnClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.ITEM_ENCHANT);
    }
}
