/// <summary>
/// The item just gained, for the ITEM_GET popup: its table id, its serial, and whether it is a
/// consumable (read from "consume_item" rather than "item").
/// </summary>
public class ItemGetPopupWindowParam : UIParam
{
	public int nID;
	public long nSrl;
	public bool bIsConsume = false;
}
