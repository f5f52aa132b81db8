/*
 * Opens the item mix window when clicked, with no parameters or checks.
 */
using UnityEngine;

public class CompositeEquipButton : MonoBehaviour
{
    public void OnClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.ITEM_MIX);
    }
}
