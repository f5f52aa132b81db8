/*
 * Fills one row of the in-progress achievements list and lets the player claim its reward.
 * ImportData reads the title, subtitle and EXP and gem rewards from the "achievement" CSV by row
 * ID. SetData then compares the CSV VALUE target with the player's nCount to enable the reward
 * button and fill the progress bar. ClickRewardBtn sends the claim request for the row's group. A
 * row with no progress record gets a disabled button.
 */
using UnityEngine;

public class AchievementProcessingListItem : MelmevoListItem<AchievementListData>
{
	[SerializeField] private UILabel _questNameLabel;
	[SerializeField] private UILabel _questSubNameLabel;
	
	[SerializeField] private UIProgressBar _progress;
	[SerializeField] private UILabel _progressLabel;
	
	[SerializeField] private UILabel _expLabel;
	[SerializeField] private UILabel _gemLabel;
	
	[SerializeField] private UIButton _rewardBtn;
	

	public override void ImportData(int index, AchievementListData data)
	{
		base.ImportData(index, data);
		
		if(_data != null)
		{
			CSVData achievementCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("achievement");
			_questNameLabel.stringId = achievementCSVData.GetIntValue(_data.ID, "TITLE_ID");
			
			// TEXT_ID is a format string filled with the VALUE column. If it is missing, the
			// method returns before rewards, button and progress are set.
			string _text = Util.GetTextFromCSV(achievementCSVData, _data.ID, "TEXT_ID");
			if (string.IsNullOrEmpty(_text)) {
				Debug.LogError("AchievementProcessingListItem.ImportData, dataid:" + _data.ID + ", key column:TEXT_ID");
				return;
			}
			_questSubNameLabel.text = string.Format(_text, achievementCSVData.GetStringValue(_data.ID, "VALUE"));
			
			_expLabel.text = Constants.ConvertCommaNnumber(achievementCSVData.GetIntValue(_data.ID, "EXP"));
			_gemLabel.text = Constants.ConvertCommaNnumber(achievementCSVData.GetIntValue(_data.ID, "GEM"));
			
			SetData(_data.AchievementGroup);
		}
	}
	
	public void ClickRewardBtn()
	{
		// The request carries only the achievement group as a 4-byte int, not the row ID. The
		// loading popup opens only when SendPacket reports success.
		NetworkModule.OutPacket _packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetAchievementReward);
		_packet.Encode4((int)_data.AchievementGroup);
		
		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(_packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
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
				// The target is met when VALUE <= nCount. For these groups the bar is all or
				// nothing and follows the button state set here.
				int _value = achievementCSVData.GetIntValue(_data.ID, "VALUE");
				
				if(null != _data.AchievementData) {
					_rewardBtn.isEnabled = (_value <= _data.AchievementData.nCount);
				} else {
					_rewardBtn.isEnabled = false;
				}
				
				// Fame grade uses VALUE as a row ID in "pvp_siege_stealbonus" to get the rank
				// name. A missing text returns early, after the button is set but before the
				// progress bar is.
				if (Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_FAME_GRADE == achievementType) {
					CSVData peakArenaRank = ClassSingleton<CSVDataManager>.Instance.GetData("pvp_siege_stealbonus");
					
					string _text = Util.GetTextFromCSV(achievementCSVData, _data.ID, "TEXT_ID");
					if (string.IsNullOrEmpty(_text)) {
						Debug.LogError("AchievementProcessingListItem.SetData 1, dataid:" + _data.ID + ", key column:TEXT_ID");
						return;
					}
					
					string _text2 = Util.GetTextFromCSV(peakArenaRank, _value, "RANK_NAME_ID");
					if (string.IsNullOrEmpty(_text2)) {
						Debug.LogError("AchievementProcessingListItem.SetData 2, dataid:" + _value + ", key column:RANK_NAME_ID");
						return;
					}
					
					_questSubNameLabel.text = string.Format(_text, _text2);
				}
				
				if(_rewardBtn.isEnabled == true) {
					_progressLabel.text = "1/1";
					_progress.value = 1.0f;
				}
				else {
					_progressLabel.text = "0/1";
					_progress.value = 0.0f;
				}
			}
			break;
			default:
			{
				// Proportional progress: nCount 3 against VALUE 10 shows "3/10" and a 0.3 bar,
				// with the button disabled.
				int _value = achievementCSVData.GetIntValue(_data.ID, "VALUE");
				
				if(null != _data.AchievementData) {
					_rewardBtn.isEnabled = (_value <= _data.AchievementData.nCount);
					
					_progressLabel.text = string.Format("{0}/{1}", Constants.ConvertCommaNnumber(_data.AchievementData.nCount),  Constants.ConvertCommaNnumber(_value));
					_progress.value = (float)_data.AchievementData.nCount / (float)_value;
				} else {
					_rewardBtn.isEnabled = false;
					
					_progressLabel.text = string.Format("0/{0}",  Constants.ConvertCommaNnumber(_value));
					_progress.value = 0.0f;
				}
			}
			break;
		}
	}
}
