/*
 * Opens the hero enchant window when clicked, passing no parameters.
 */
using UnityEngine;

public class ReinforceHeroButton : MonoBehaviour
{
    public void OnClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_ENCHANT);
    }
}
