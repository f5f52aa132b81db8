/// <summary>
/// btIsDefenderCheck of a battle history: whether the defender has seen it.
/// </summary>
public enum eBLBattleHistoryCheck
{
	blHISTORY_NOT_CHECK	= 0,
	blHISTORY_CHECK		= 1,
}
