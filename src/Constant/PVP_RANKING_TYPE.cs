namespace Constant
{
	/// <summary>
	/// Ranking list asked for with CI_GetRanking; the same order as CPVPRankingManager.RANKING_TYPE
	/// (ALL is the season list).
	/// </summary>
	public enum PVP_RANKING_TYPE
	{
		PVP_RANKING_TYPE_GRADE	= 0,
		PVP_RANKING_TYPE_ALL,
		PVP_RANKING_TYPE_TOTAL,
	}
}
