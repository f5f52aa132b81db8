/// <summary>
/// Type id and level of the building whose blueprints COMPLETE_ITEM_DRAWING assembles.
/// </summary>
public class CompleteItemDrawingWindowParam : UIParam
{
	public int StructureTypeID;
	public int StructureLevel;
}
