/*
 * Announces a change of fame grade. Open looks up both grade names in the pvp_siege_stealbonus
 * table and writes a promotion or demotion message. On promotion it also shows the current fame
 * texture and an effect. It then plays a sound, shows the territory tutorial again if one is
 * present, and hooks the back button to ClickConfirmBtn.
 */
using UnityEngine;

public class FameGradePopUpWindow : PopupUIWindowBase
{
	[SerializeField]
	UITexture _fameGradeTexture;
	[SerializeField]
	UISprite _effect;
	[SerializeField]
	UILabel _textLabel;
	
	public override void Open( UIParam param )
	{
		// Hidden first so that only a promotion turns the effect on.
		NGUITools.SetActive(_effect.gameObject, false);

		int beforeGrade = (param as FameGradePopUpWindowParam).BeforeGrade;
		int afterGrade = (param as FameGradePopUpWindowParam).AfterGrade;

		CSVData CSVdata = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_siege_stealbonus");
		string beforeGradeText = Util.GetTextFromCSV(CSVdata,beforeGrade,"RANK_NAME_ID");
		// A missing name ends Open early, so no text, sound or back-button handler is set.
		if( string.IsNullOrEmpty(beforeGradeText) )
		{
			Debug.LogError("FameGradePopUpWindow.Open, dataid:" + beforeGrade + ", key column:RANK_NAME_ID" );
			return;
		}

		string afterGradeText = Util.GetTextFromCSV(CSVdata,afterGrade,"RANK_NAME_ID");
		if( string.IsNullOrEmpty(afterGradeText) )
		{
			Debug.LogError("FameGradePopUpWindow.Open, dataid:" + afterGrade + ", key column:RANK_NAME_ID" );
			return;
		}

		// Equal grades match neither branch and leave the label text unchanged.
		if(beforeGrade < afterGrade)
		{
			_textLabel.text = string.Format(ServiceText.GetSerivceText( ServiceText.eTextID.UP_TO_GRADE_MESSAGE ),beforeGradeText,afterGradeText);
			_fameGradeTexture.mainTexture = Constants.GetFameTexture(GSingleton<UserManager>.UniqueInstance.UserInfo.Fame);
			NGUITools.SetActive (_effect.gameObject,true);
		}
		else if(beforeGrade > afterGrade)
		{
			_textLabel.text = string.Format(ServiceText.GetSerivceText( ServiceText.eTextID.DOWN_TO_GRADE_MESSAGE ),beforeGradeText,afterGradeText);		
		}

		if(Singleton<OptionManager>.Instance.IsEffectSound)
		{
			AudioClip audioClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("sound/structuresound","UserLevelUp");
			// The clip plays on the AudioSource of the OptionManager object, and only when the
			// effect-sound option is on and the clip has loaded.
			AudioSource audio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
			if(audioClip != null)
			{
				audio.clip = audioClip;
				audio.Play();
			}
		}

		// While the user's TutorialGrade is below 12, the territory tutorial found in the scene is
		// shown again through HideTutorial(false).
		if(GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade < 12)
		{
			TerritoryTutorial tt = FindObjectOfType<TerritoryTutorial>(); 
			if(tt != null)
				tt.HideTutorial(false);
		}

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
