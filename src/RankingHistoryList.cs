/// <summary>
/// A list of CPVPRanking rows whose behavior all comes from MelmevoList.
/// </summary>
public class RankingHistoryList : MelmevoList<CPVPRanking>
{
}
