/*
 * Shows a rank-change popup. It looks up display names for the old and new grade in the
 * pvp_control_stealbonus table, then fills the message, sets the rank texture from the user's
 * current rank points and shows the effect, but only when the grade went up. It plays a sound if
 * effect sounds are on and registers ClickConfirmBtn with OptionManager's back-button processing,
 * so the back button and the confirm button close the window the same way.
 */
using UnityEngine;

public class BattleRankPopUpWindow : PopupUIWindowBase 
{
	[SerializeField]
	private UITexture _battleRankTexture;
	[SerializeField]
	private UISprite _effect;
	
	[SerializeField]
	private UILabel _textLabel;

	public override void Open(UIParam param)
	{
		// The effect starts hidden on every open; only the grade-increase branch turns it back on.
		NGUITools.SetActive(_effect.gameObject, false);
		
		int beforeGrade = (param as FameGradePopUpWindowParam).BeforeGrade;
		int afterGrade = (param as FameGradePopUpWindowParam).AfterGrade;
		CSVData csv = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_control_stealbonus");
		string beforeStr = Util.GetTextFromCSV(csv, beforeGrade, "RANK_NAME_ID");
		// A missing name for either grade ends Open early, so no text, sound or back-button
		// handler is set up.
		if (string.IsNullOrEmpty(beforeStr))
		{
			Debug.LogError("BattleRankPopUpWindow.Open, dataid:" + beforeGrade + ", key column:RANK_NAME_ID");
			return;
		}

		string afterStr = Util.GetTextFromCSV(csv, afterGrade, "RANK_NAME_ID");
		if (string.IsNullOrEmpty(afterStr))
		{
			Debug.LogError("BattleRankPopUpWindow.Open, dataid:" + afterGrade + ", key column:RANK_NAME_ID");
			return;
		}
		// Equal or lower grades leave the label and texture as they were: going from 3 to 5 shows
		// the message, going from 5 to 3 does not.
		if (beforeGrade < afterGrade)
		{			
			_textLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.UP_TO_RANK_MESSAGE), beforeStr, afterStr);
			_battleRankTexture.mainTexture = Constants.GetRankTexture( GSingleton<UserManager>.UniqueInstance.UserInfo.RankPoint );
			NGUITools.SetActive(_effect.gameObject, true);
		}
		
		if(Singleton<OptionManager>.Instance.IsEffectSound == true)
		{
			AudioClip clip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("sound/structuresound", "UserLevelUp" );
			AudioSource audioS = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
			if(clip != null)
			{
				audioS.clip = clip;
				audioS.Play();
			}
		}
		
		if( GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade < 12 )
		{
			TerritoryTutorial tTutorial = FindObjectOfType<TerritoryTutorial>();
			if( tTutorial != null )
				tTutorial.HideTutorial( false );
		}
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(this.ClickConfirmBtn, gameObject.name);
	}

	public override void Close()
	{
	}

	public void ClickConfirmBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(this.ClickConfirmBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}

}
