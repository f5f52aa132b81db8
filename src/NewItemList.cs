/// <summary>
/// MelmevoList specialized for Item rows shown in the reward panel.
/// </summary>
public class NewItemList : MelmevoList<Item> {
}
