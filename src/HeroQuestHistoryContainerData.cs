/// <summary>
/// One hero quest of a history page: its index and the piece it rewards (a hero piece or an item
/// piece, by piece table ID).
/// </summary>
public class HeroQuestHistoryContainerData
{
    public HeroQuestHistoryContainerData()
    {
        QuestIndex = 0;
        RewardType = Constant.ITEM_TYPE.IT_NONE;
        RewardID = -1;
    }

    public int QuestIndex { get; set; }

    public Constant.ITEM_TYPE RewardType { get; set; }

    public int RewardID { get; set; }
}
