// What the option popup's prefab holds: each toggle tells its window when it flips, and the
// coupon panel's input field shows what is typed in its label.
using System.Reflection;
using UnityEngine;

public class OptionWiring : SceneWiring
{
	// toggle field -> the window's method its onChange calls
	static readonly string[] Toggles =
	{
		"_bgmToggleBtn", "ClickBGMBtn", "_effectSoundToggleBtn", "ClickEffectSoundBtn", "_skillEffectToggleBtn", "ClickSkillEffectBtn",
		"_showModelToggleBtn", "ClickShowModelBtn", "_uiSmallToggleBtn", "ClickUISmallBtn",
	};

	void Awake()
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "OptionPopupWindow");
		OptionPopupWindow window = prefab.GetComponent<OptionPopupWindow>();
		if (((UIToggle)Field(window, Toggles[0])).onChange.Count > 0)
			return;
		((GameObject)Field(window, "_couponPanel")).GetComponent<UIInput>().label = (UILabel)Field(window, "_couponLabel");
		for (int i = 0; i < Toggles.Length; i += 2)
			((UIToggle)Field(window, Toggles[i])).onChange.Add(new EventDelegate(window, Toggles[i + 1]));
	}

	static object Field(object owner, string name)
	{
		return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}
}
