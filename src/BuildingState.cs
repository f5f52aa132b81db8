/// <summary>
/// Values are set explicitly, so reordering members keeps their stored numbers.
/// </summary>
public enum BuildingState : int
{
	Normal		= 0,	// 정상
	Building	= 1,	// 건설중
	Upgrading	= 2,	// 건설중, 업그레이드
	Ruined 		= 3,	// 파괴(폐허)
	INIT		= Normal,	// 건설 완료 (same as Normal)
}
