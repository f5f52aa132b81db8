/*
 * Drives one quest slot in the hero quest history. SetData shows the reward art, locks or unlocks
 * the slot against the lord's current hero quest index, labels it with its quest number, and
 * highlights it when it matches the quest data stored in HeroQuestClickManager. A click on an
 * unlocked slot registers this container with that same manager, and SetSelect only toggles the
 * highlight object.
 */
using UnityEngine;

/// <summary>
/// 영웅조각 획득: portraitui108, 해당 영웅ID
/// 장비조각 획득: ItemIcon, 장비ID
/// </summary>

public class HeroQuestHistoryContainer : MonoBehaviour
{
	[SerializeField]
	UITexture _heroPortraitTexture;

	[SerializeField]
	UITexture _itemIconTexture;

	[SerializeField]
	GameObject _heroQuest;

	[SerializeField]
	GameObject _select;

	[SerializeField]
	GameObject _lockBattle;

	[SerializeField]
	UILabel _questIndexLabel;

	HeroQuestHistoryContainerData	_data;
	public HeroQuestHistoryContainerData Data { get { return _data; } }

    //------------------------------------------------------------------------------
    // Functions
    //------------------------------------------------------------------------------
    public void SetData(HeroQuestHistoryContainerData data)
	{
		_data = data;

        // Reward art takes two lookups: the reward ID's piece row gives COMPLETE_ID, which then
        // indexes the hero table for PORTRAIT or the item table for ICON. Any other reward type
        // leaves both textures as they were.
        switch (_data.RewardType)
        {
            case Constant.ITEM_TYPE.IT_HERO_PIECE:
                NGUITools.SetActive(_heroPortraitTexture.gameObject, true);
                NGUITools.SetActive(_itemIconTexture.gameObject, false);

                CSVData pieceData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
                CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
                int heroID = pieceData.GetIntValue(_data.RewardID, "COMPLETE_ID");
                string portrait = heroData.GetStringValue(heroID, "PORTRAIT");
                _heroPortraitTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", portrait);
                break;

            case Constant.ITEM_TYPE.IT_ITEM_PIECE:
                NGUITools.SetActive(_heroPortraitTexture.gameObject, false);
                NGUITools.SetActive(_itemIconTexture.gameObject, true);

                CSVData itemPieceData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
                CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
                int itemID = itemPieceData.GetIntValue(_data.RewardID, "COMPLETE_ID");
                string icon = itemData.GetStringValue(itemID, "ICON");
                _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", icon);
                break;
        }

		// Quests past the current index are locked. With a current index of 5, quest 6 shows
		// _lockBattle and quest 5 shows _heroQuest.
		if (ClassSingleton<LordManager>.Instance.CurrentHeroQuestIndex < _data.QuestIndex)
		{
            NGUITools.SetActive(_heroQuest, false);
            NGUITools.SetActive(_lockBattle, true);
        }
		else
		{
            NGUITools.SetActive(_heroQuest, true);
            NGUITools.SetActive(_lockBattle, false);
        }

		_questIndexLabel.text = _data.QuestIndex.ToString();

		// The highlight compares quest indexes, not objects; when the manager holds no data, the
		// slot is not highlighted.
		if (ClassSingleton<HeroQuestClickManager>.Instance.HeroQuestHistoryContainerData != null)
		{
            SetSelect(ClassSingleton<HeroQuestClickManager>.Instance.HeroQuestHistoryContainerData.QuestIndex == _data.QuestIndex);
        }
		else
		{
            SetSelect(false);
        }
    }

    public void ClickHeroQuestHistoryContainer()
	{
		// _heroQuest is active only for unlocked quests, as set in SetData, so clicks on locked
		// slots do nothing.
		if (_heroQuest.activeSelf)
		{
            ClassSingleton<HeroQuestClickManager>.Instance.HeroQuestHistoryContainer = this;
        }
	}

	public void SetSelect(bool flag)
	{
		NGUITools.SetActive(_select, flag);
	}
}
