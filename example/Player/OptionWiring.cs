// What the option popup's prefab holds: each toggle tells its window when it flips, and so does the
// language list when a language is picked; the coupon and device code panels wait closed, and their
// input fields show what is typed in their labels, which lie in the panels. The UIManager's object
// is the scene's UI root, from which a language switch reaches the windows and popups open under it.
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
		FindObjectOfType<UIManager>().gameObject.AddComponent<UIRoot>();
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "OptionPopupWindow");
		OptionPopupWindow window = prefab.GetComponent<OptionPopupWindow>();
		if (((UIToggle)Field(window, Toggles[0])).onChange.Count > 0)
			return;
		// the coupon and the device code panels wait closed, the coupon's label and the device code's field (and its label) in them
		GameObject coupon = (GameObject)Field(window, "_couponPanel");
		GameObject code = (GameObject)Field(window, "_userCodeInputPanel");
		coupon.GetComponent<UIInput>().label = (UILabel)Field(window, "_couponLabel");
		coupon.GetComponent<UIInput>().label.transform.parent = coupon.transform;
		UIInput codeInput = (UIInput)Field(window, "_userCodeInput");
		codeInput.transform.parent = code.transform;
		codeInput.label = new GameObject("Label").AddComponent<UILabel>();
		codeInput.label.transform.parent = codeInput.transform;
		coupon.SetActive(false);
		code.SetActive(false);
		// the notice window and the staff roll, terms and policy panels wait closed; a panel's tap closes it
		((NoticeWindow)Field(window, "_noticeWindow")).gameObject.SetActive(false);
		foreach (string roll in new[] { "_staffrollPanel", "_serviceTermsPanel", "_personalPolicyPanel" })
		{
			StaffrollPanel panel = (StaffrollPanel)Field(window, roll);
			ItemWiring.Set(panel, "_panel", panel.gameObject);
			panel.gameObject.SetActive(false);
		}
		for (int i = 0; i < Toggles.Length; i += 2)
			((UIToggle)Field(window, Toggles[i])).onChange.Add(new EventDelegate(window, Toggles[i + 1]));
		// the language list offers the languages whose string tables the game holds; a pick changes it
		UIPopupList locale = (UIPopupList)Field(window, "_popupLocale");
		locale.items.AddRange(new[] { "한국어", "English" });
		locale.onChange.Add(new EventDelegate(window, "ChangeLocale"));
	}

	static object Field(object owner, string name)
	{
		return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}
}
