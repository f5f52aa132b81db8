/// <summary>
/// The item the ITEM_INFO popup describes: Item for equipment, otherwise ConsumeItem.
/// </summary>
public class ItemInfoPopupWindowParam : UIParam
{
	public Item Item = null;
	public ConsumeItem ConsumeItem = null;
}
