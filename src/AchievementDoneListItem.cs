/*
 * Fills one row of the completed-achievements list from the "achievement" CSV table, keyed by the
 * row's ID. ImportData sets the title, subtitle and EXP and gem rewards, then passes the
 * achievement group to SetData. SetData fills the progress bar and, for the fame-grade group,
 * rewrites the subtitle with a rank name. Every path that reaches the progress code shows it as
 * full, because these rows are already done.
 */
using UnityEngine;

public class AchievementDoneListItem : MelmevoListItem<AchievementListData>
{
	[SerializeField] private UILabel _questNameLabel;
	[SerializeField] private UILabel _questSubNameLabel;
	
	[SerializeField] private UIProgressBar _progress;
	[SerializeField] private UILabel _progressLabel;
	
	[SerializeField] private UILabel _expLabel;
	[SerializeField] private UILabel _gemLabel;
	
	
	public override void ImportData(int index, AchievementListData data)
	{
		base.ImportData(index, data);
		
		// Nothing is filled when no data is held after the base call, so the row keeps its current
		// labels.
		if(_data != null)
		{
			CSVData achievementCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("achievement");
			_questNameLabel.stringId = achievementCSVData.GetIntValue(_data.ID, "TITLE_ID");
			
			// The TEXT_ID text is a format string whose {0} takes the row's VALUE column. If the
			// text is missing the method stops here, leaving rewards and progress unset.
			string _text = Util.GetTextFromCSV(achievementCSVData, _data.ID, "TEXT_ID");
			if (string.IsNullOrEmpty(_text)) {
				Debug.LogError("AchievementDoneListItem.ImportData, dataid:" + _data.ID + ", key column:TEXT_ID");
				return;
			}
			_questSubNameLabel.text = string.Format(_text, achievementCSVData.GetStringValue(_data.ID, "VALUE"));
			
			_expLabel.text = Constants.ConvertCommaNnumber(achievementCSVData.GetIntValue(_data.ID, "EXP"));
			_gemLabel.text = Constants.ConvertCommaNnumber(achievementCSVData.GetIntValue(_data.ID, "GEM"));
			
			SetData(_data.AchievementGroup);
		}
	}
	
	private void SetData(Constant.ACHIEVEMENT_TYPE achievementType)
	{
		CSVData achievementCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("achievement");
		switch (achievementType) 
		{
			case Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_GOLD_REPOSITORY_LEVEL:
			case Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_FOOD_REPOSITORY_LEVEL:
			case Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_MANA_REPOSITORY_LEVEL:
			case Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_UPGRADE_CASTLE:
			case Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_ALL_OUTER_WALL_UPGRADE:
			case Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_FAME_GRADE:
			{
				// For fame grade, VALUE is a row ID in "pvp_siege_stealbonus", and the subtitle
				// shows that row's rank name instead of the raw number set in ImportData.
				if (Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_FAME_GRADE == achievementType) {
					CSVData peakArenaRank = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_siege_stealbonus");
					int _nRankID = achievementCSVData.GetIntValue(_data.ID, "VALUE");
					
					string _text = Util.GetTextFromCSV(achievementCSVData, _data.ID, "TEXT_ID");
					if (string.IsNullOrEmpty(_text)) {
						Debug.LogError("AchievementDoneListItem.SetData 1, dataid:" + _data.ID + ", key column:TEXT_ID");
						return;
					}
					
					string _text2 = Util.GetTextFromCSV(peakArenaRank, _nRankID, "RANK_NAME_ID");
					if (string.IsNullOrEmpty(_text2)) {
						Debug.LogError("AchievementDoneListItem.SetData 2, dataid:" + _nRankID + ", key column:RANK_NAME_ID");
						return;
					}
					
					_questSubNameLabel.text = string.Format(_text, _text2);
				}
			
                _progressLabel.text = "1/1";
                _progress.value = 1.0f;
			}
			break;
			// Count-style groups show VALUE on both sides, e.g. VALUE 30 gives "30/30" and a full
			// bar.
			default:
			{
				int _value = achievementCSVData.GetIntValue(_data.ID, "VALUE");
				_progressLabel.text = string.Format("{0}/{1}", Constants.ConvertCommaNnumber(_value),  Constants.ConvertCommaNnumber(_value));
				_progress.value = 1.0f;
			}
			break;
		}
	}
}
