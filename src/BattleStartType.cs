public enum BattleStartType
{
	/// <summary>
	/// NONE is -1, so SUPPRESSION starts at 0 and MAX equals eight.
	/// </summary>
	NONE = -1,
	SUPPRESSION,		//진압
	HEROWAR,			//임무수행
	DUAL,				//결투
	TERRITORY,			//영지전
	REVENGE,			//보복전
	VISIT,				//방문(영지전 패배때 출격,수비 선택시)
	FRIEND,				//증표
	DUALCONTROL,		//결투-컨트롤
	MAX,				//타입이 추가되면 ECalcMode 타입의 사이즈가 늘어나기때문에 MAX 선언 전에 타입 추가해 주세요.

	NORMAL = SUPPRESSION,	// 일반 스테이지(진압)
}
