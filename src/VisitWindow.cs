/*
 * Shows the visited PvP opponent's name with fame title, level, fame and progress through the
 * current level, and returns to the territory scene when back is pressed.
 */
using UnityEngine;

public class VisitWindow : BattleInfoWindow 
{	[SerializeField]
	UILabel _userNameLabel = null;
	
	[SerializeField]
	UILabel _userLevelLabel = null;
	
	[SerializeField]
	UIProgressBar _userLevelProgess = null;
	
	[SerializeField]
	UILabel _userExpLabel = null;
	
	[SerializeField]
	UILabel _userFameLabel = null;
	
	public override void Open()
	{
		UserInfo userInfo		= GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		
		CSVData levelCSV		= ClassSingleton<CSVDataManager>.Instance.GetData("level");
		float levelup			= (float)levelCSV.GetFloatValue(userInfo.Level, "USER_EXP");
		// Progress is the experience divided by the USER_EXP value for the user's level; for
		// example, 250 of 1000 gives 0.25 on the bar and "25%" in the label, since the cast to int
		// truncates.
		float levelProgress		= (float)userInfo.Exp / levelup;
		_userNameLabel.text 	= string.Format("{0} {1}", userInfo.StrGameName, Constants.GetFameName(userInfo.Fame));
		_userLevelLabel.text	= userInfo.Level.ToString();
		_userFameLabel.text		= Constants.ConvertCommaNnumber((int)userInfo.Fame);
		
		_userLevelProgess.value = levelProgress;
		_userExpLabel.text		= string.Format("{0}%", (int)(levelProgress * 100));
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
	}
	
	public override void Close()
	{
	}
	
	public override void ClickBackBtn()
	{
		// The back handler is unregistered first so the same handler does not remain registered
		// after the scene changes.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
		
		BattleMapPreLoader battleMapPreLoader	= GameObject.FindObjectOfType<BattleMapPreLoader>();
		// A battle map preloader is reset and destroyed only if one exists, so it does not outlive
		// this visit.
		if(battleMapPreLoader != null)
		{
			battleMapPreLoader.ResetSetting();
			battleMapPreLoader.PreDestroy();
			GameObject.Destroy(battleMapPreLoader.gameObject);
		}
		
		ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
	}
}
