/// <summary>
/// No member is zero, so a default value matches neither kind.
/// </summary>
public enum DevelopType
{
	SOLDIER = 1,	//병사묶음.
	CONSUME_ITEM = 2, // 아이템 소모.
}
