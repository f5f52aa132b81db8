/*
 * Shows the player's daily quest with its title, its reward and whether it is completed, and
 * closes on the confirm or back button.
 */
using UnityEngine;

public class DailyQuestPopupWindow : PopupUIWindowBase
{
	[SerializeField] UILabel _questTitleLabel;
	[SerializeField] UILabel _rewardLabel;
	[SerializeField] GameObject _incomplete;
	[SerializeField] GameObject _complete;

	public override void Open( UIParam param )
	{
		// Any non-zero btCompleted counts as done and shows the completed mark instead of the
		// incomplete one.
		if(GSingleton<UserManager>.UniqueInstance.DailyQuest.btCompleted != 0)
		{
			NGUITools.SetActive(_incomplete, false);
			NGUITools.SetActive(_complete, true);
		}
		else
		{
			NGUITools.SetActive(_incomplete, true);
			NGUITools.SetActive(_complete, false);
		}
		// The title string id and the reward text both come from the daily_quest table row keyed
		// by the quest's nID.
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("daily_quest");
		_questTitleLabel.stringId = data.GetIntValue(GSingleton<UserManager>.UniqueInstance.DailyQuest.nID, "TITLE_ID");
		_rewardLabel.text = data.GetStringValue(GSingleton<UserManager>.UniqueInstance.DailyQuest.nID, "REWARD");

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn( ClickConfirmBtn, gameObject.name );
	}

	public override void Close() 
	{
	}

	public void ClickConfirmBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickConfirmBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow( this );
	}
}
