/*
 * Opens the hero mix window when clicked, with no parameters or checks.
 */
using UnityEngine;

public class CompositeHeroButton : MonoBehaviour
{
    public void OnClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_MIX);
    }
}
