/// <summary>
/// Grade before and after a rise, for FAMEGRADE_CHANGE (fame grades) and BATTLERANK_UP (rank
/// grades).
/// </summary>
public class FameGradePopUpWindowParam : UIParam
{
	public int BeforeGrade;
	public int AfterGrade;
}
