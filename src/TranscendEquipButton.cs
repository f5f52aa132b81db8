/*
 * Opens the item transcend window with no parameters.
 */
using UnityEngine;

public class TranscendEquipButton : MonoBehaviour 
{
    public void OnClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.ITEM_TRANSCEND, null);
    }
}
