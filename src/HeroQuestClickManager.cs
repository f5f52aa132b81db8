using UnityEngine;

/// <summary>
/// Selection on the hero quest map ("BattleHero"). The first click on an open quest selects it;
/// a second click on the selected quest starts its battle in "BattleScene".
/// </summary>
public class HeroQuestClickManager : ClassSingleton<HeroQuestClickManager>
{
	private HeroQuestHistoryContainer		_heroQuestHistoryContainer;
	private HeroQuestHistoryContainerData	_heroQuestHistoryContainerData;

	/// <summary>
	/// Data of the selected quest, kept by value so a rebuilt page still shows it as selected.
	/// </summary>
	public HeroQuestHistoryContainerData HeroQuestHistoryContainerData
	{
		get { return _heroQuestHistoryContainerData; }
	}

	public HeroQuestHistoryContainer HeroQuestHistoryContainer
	{
		get { return _heroQuestHistoryContainer; }
		set
		{
			if (value == null || value.Data == null)
				return;

			if (_heroQuestHistoryContainerData != null && _heroQuestHistoryContainerData.QuestIndex == value.Data.QuestIndex)
			{
				StartHeroQuest(value.Data);
				return;
			}

			if (_heroQuestHistoryContainer != null)
			{
				_heroQuestHistoryContainer.SetSelect(false);
			}

			_heroQuestHistoryContainer = value;
			_heroQuestHistoryContainerData = value.Data;

			_heroQuestHistoryContainer.SetSelect(true);
		}
	}

	/// <summary>
	/// The quest index is the herostage row BattleMapPreLoader and the hero info windows read.
	/// Hero quests are fought as duels (BATTLE_HERO_INFO_DUAL), as in the battle tutorial.
	/// </summary>
	public void StartHeroQuest(HeroQuestHistoryContainerData data)
	{
		ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.HEROWAR;
		ClassSingleton<BattleInfoManager>.Instance.BattleStageID = data.QuestIndex;
		GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_MATCH;

		Clear();

		ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
	}

	public void Clear()
	{
		_heroQuestHistoryContainer = null;
		_heroQuestHistoryContainerData = null;
	}
}
