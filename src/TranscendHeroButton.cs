/*
 * Opens the hero transcend window with no parameters.
 */
using UnityEngine;

public class TranscendHeroButton : MonoBehaviour 
{
    public void OnClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_TRANSCEND, null);
    }
}
