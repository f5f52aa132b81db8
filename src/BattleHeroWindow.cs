using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero quest map ("BattleHero", found by name by the battle tutorial): the herostage quests in
/// pages of four, as HeroQuestHistoryListItem shows them, opened at the page of the current quest.
/// A quest's slot hands its taps to HeroQuestClickManager; the ready button (found by name by the
/// battle tutorial) starts the selected quest; the back button leads to the battle type choice.
/// </summary>
public class BattleHeroWindow : MonoBehaviour
{
	[SerializeField]
	private HeroQuestHistoryList _heroQuestHistoryList;

	void Start()
	{
		ClassSingleton<HeroQuestClickManager>.Instance.Clear();

		CSVData heroStage = ClassSingleton<CSVDataManager>.Instance.GetData("herostage");
		List<HeroQuestHistoryListData> pages = new List<HeroQuestHistoryListData>();
		HeroQuestHistoryListData page = null;
		// a page always holds four quests: the last one is filled up with the quests that follow
		for (int i = 0; i < heroStage.Count || page != null; ++i)
		{
			if (page == null)
			{
				page = new HeroQuestHistoryListData();
				pages.Add(page);
			}

			HeroQuestHistoryContainerData quest = new HeroQuestHistoryContainerData();
			quest.QuestIndex = i < heroStage.Count ? heroStage.FindID(i) : i + 1;
			page.HeroQuestHistoryContainerDataList.Add(quest);

			if (page.HeroQuestHistoryContainerDataList.Count == 4)
				page = null;
		}

		_heroQuestHistoryList.SetData(pages, (ClassSingleton<LordManager>.Instance.CurrentHeroQuestIndex - 1) / 4);

		// The back key, as on the battle type choice, only from tutorial grade 12 up; ClickBackBtn
		// removes it under the same test.
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
			Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
	}

	/// <summary>
	/// The selected quest starts, or the current one where none is selected.
	/// </summary>
	public void ClickBattleReadyBtn()
	{
		HeroQuestHistoryContainerData quest = ClassSingleton<HeroQuestClickManager>.Instance.HeroQuestHistoryContainerData;
		if (quest == null)
		{
			quest = new HeroQuestHistoryContainerData();
			quest.QuestIndex = ClassSingleton<LordManager>.Instance.CurrentHeroQuestIndex;
		}
		ClassSingleton<HeroQuestClickManager>.Instance.StartHeroQuest(quest);
	}

	public void ClickBackBtn()
	{
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
			Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

		ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
	}
}
