/*
 * Congratulates the user on a new level, plays a level-up sound when both the clip and the audio
 * source are found, and maps the back button to ClickConfirmBtn.
 */
using UnityEngine;

public class LevelUpPopupWindow : PopupUIWindowBase
{
	[SerializeField]
	private UILabel _textLabel;

    [SerializeField]
	private UILabel _LevelLabel;

	public override void Open(UIParam param)
	{
		int level = (param as LevelupPopupWindowParam).Level;
		// Both labels format the same level into two different service texts.
		_textLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.CELEBRATE_LEVEL_UP_MESSAGE, null), level);
		_LevelLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.LEVEL_UP_STRING, null), level);
		AudioClip asset = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("sound/structuresound", "UserLevelUp", false);
		AudioSource audioSource = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
		if (audioSource != null && asset != null)
		{
			audioSource.PlayOneShot(asset);
		}
		// Below tutorial grade 12, any territory tutorial present is given HideTutorial(false) on
		// open and HideTutorial(true) on confirm.
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade < 12)
		{
			TerritoryTutorial territoryTutorial = Object.FindObjectOfType<TerritoryTutorial>();
			if (territoryTutorial != null)
			{
				territoryTutorial.HideTutorial(false);
			}
		}
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickConfirmBtn, base.gameObject.name);
	}

	public override void Close()
	{
	}

	public void ClickConfirmBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickConfirmBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade < 12)
		{
			TerritoryTutorial territoryTutorial = Object.FindObjectOfType<TerritoryTutorial>();
			if (territoryTutorial != null)
			{
				territoryTutorial.HideTutorial(true);
			}
		}
	}
}
