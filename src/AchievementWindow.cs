/*
 * Shows the player's achievements in two lists, in progress and done, built from the user's
 * achievement manager. Open fetches the manager, builds both lists, selects the in-progress tab
 * and registers the back-button handler that ClickCloseBtn later removes. SetAchievementList maps
 * each achievement type to at most one in-progress row and one done row. SortAchievementList then
 * orders the in-progress rows. Reflash rebuilds both lists while keeping the in-progress panel's
 * scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementWindow : UIWindowBase
{
	[SerializeField] private UILabel		_processingTabLabel;
	[SerializeField] private UILabel		_doneTabLabel;
	[SerializeField] private UIToggle		_processingToggleBtn;
	
	[SerializeField] private AchievementProcessingList		_achievementProcessingList;
	[SerializeField] private AchievementDoneList			_achievementDoneList;
	
	private CAchievementManager	_achievementMGR;
	
	[SerializeField] UIPanel _panelProcessingList;
	Vector2 vecPanelOffset;
	[SerializeField] UIScrollBar _achievementDoneListScroll;
		
	public override void Open(UIParam param)
	{
		// Must be set before SetAchievementList, which reads it.
		_achievementMGR = GSingleton<UserManager>.UniqueInstance.AchievementManager;
			
		SetAchievementList();
		ClickProcessingTabBtn();
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
	}
	
	public override void Close()
	{
	}
	
	public void Update()
	{
		Vector3 pos = _panelProcessingList.transform.localPosition;
	}
	
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}
	
	public void ClickDailyQuestBtn()
	{
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.DAILY_QUEST);
	}
	
	public void ClickProcessingTabBtn()
	{
		_processingTabLabel.color = Color.white;
		_doneTabLabel.color = Constants.DISABLE_COLOR;
		
		_processingToggleBtn.value = true;
	}
	
	/// <summary>
	/// Only recolors the tab labels; unlike ClickProcessingTabBtn, it does not set the toggle.
	/// </summary>
	public void ClickDoneTabBtn()
	{
		_processingTabLabel.color = Constants.DISABLE_COLOR;
		_doneTabLabel.color = Color.white;
	}

	public void Reflash()
	{
		// Panel position, clip offset and child positions are captured before the rebuild and
		// restored after it, so the rebuilt list keeps its scroll position.
		Vector3 panelPos = _panelProcessingList.cachedTransform.localPosition;
		Vector2 clipOffset = _panelProcessingList.clipOffset;

		_achievementProcessingList.SaveChildLocalPos();

		SetAchievementList();

		_achievementProcessingList.SetSavedPos();
		_panelProcessingList.clipOffset = clipOffset;
		_panelProcessingList.transform.localPosition = panelPos;
		_achievementProcessingList.WrapContent(true);
	}
	
	private void SetAchievementList()
	{
		List<AchievementListData> _processingQuestList = new List<AchievementListData>();
		List<AchievementListData> _doneQuestList = new List<AchievementListData>();
		
		AchievementListData _listData = null;
		CAchievement myAchievementData = null;
		
		// Types 1 to 36 are scanned. Quest IDs are type*100 + step, with steps 1 to 19, e.g. type
		// 5 step 3 is 503.
		for(int iTypeValue = 1; iTypeValue < 37; iTypeValue++)
		{
			if (_achievementMGR.dictAchievement.ContainsKey((Constant.ACHIEVEMENT_TYPE)iTypeValue)) {
				myAchievementData = _achievementMGR.dictAchievement[(Constant.ACHIEVEMENT_TYPE)iTypeValue];
				
				for (int subidx = 1; subidx <= 19; subidx++) {
					int questId = iTypeValue*100 + subidx;
					
					// Only the step matching the record's nID is used. If nID matches no step, the
					// type adds no rows.
					if (myAchievementData.nID == questId) {
						// A claimed step goes to the done list alone. An unclaimed one goes to
						// in-progress with its record, and the step before it (e.g. 502 for 503)
						// goes to done.
						if (myAchievementData.btReceiveReward != 0) {
							_listData = new AchievementListData();
							_listData.AchievementGroup = (Constant.ACHIEVEMENT_TYPE)iTypeValue;
							_listData.ID = questId;
							
							_doneQuestList.Add(_listData);
							break;
						}
						else {
							_listData = new AchievementListData();
							_listData.AchievementGroup = (Constant.ACHIEVEMENT_TYPE)iTypeValue;
							_listData.ID = questId;
							_listData.AchievementData = myAchievementData;
							_processingQuestList.Add(_listData);
							
							if (subidx != 1) {
								_listData = new AchievementListData();
								_listData.AchievementGroup = (Constant.ACHIEVEMENT_TYPE)iTypeValue;
								_listData.ID = questId - 1;
								
								_doneQuestList.Add(_listData);
							}
							
							break;
						}
					}
				}
			}
			else {
				// A type with no record starts at step 1 with no progress record, so its row's
				// reward button is disabled.
				_listData = new AchievementListData();
				_listData.AchievementGroup = (Constant.ACHIEVEMENT_TYPE)iTypeValue;
				_listData.ID = iTypeValue*100 + 1;
				_processingQuestList.Add(_listData);
			}
			
			_listData = null;
			myAchievementData = null;
		}
		
		SortAchievementList(_processingQuestList);
		
		// AchievementProcessingList
		_achievementProcessingList.SetData(_processingQuestList);
		
		// AchievementDoneList
		_achievementDoneList.SetData(_doneQuestList);
	}
	
	public void SortAchievementList(List<AchievementListData> srcList)
	{
		CSVData achievementCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("achievement");
		CAchievementManager _achievementMGR = GSingleton<UserManager>.UniqueInstance.AchievementManager;

		// The first pass pushes rows without a progress record to the end.
		srcList.Sort(delegate(AchievementListData first, AchievementListData next){
			if (first.AchievementData == null) return 1;
			if (next.AchievementData == null) return -1;
			
			return 0;
		}
		);
		
		// Rows whose target is met (VALUE <= nCount) go ahead of unmet ones, and record-less rows
		// stay last. A VALUE of -1 ends the comparison early. List.Sort is not stable, so order
		// within each group is not kept.
		srcList.Sort(delegate(AchievementListData first, AchievementListData next){
			if (first.AchievementData == null) return 1;
			if (next.AchievementData == null) return -1;
			
			int nextValue	= achievementCSVData.GetIntValue(next.AchievementData.nID, "VALUE");
			if (nextValue == -1) return 1;
			
			int firstValue	= achievementCSVData.GetIntValue(first.AchievementData.nID, "VALUE");
			if (firstValue == -1) return 0;
			
			if (firstValue > first.AchievementData.nCount && nextValue <= next.AchievementData.nCount) return 1;
			if (firstValue <= first.AchievementData.nCount && nextValue > next.AchievementData.nCount) return -1;
			
			return 0;
		}
		);
	}
}
