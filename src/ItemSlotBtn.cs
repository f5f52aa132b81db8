/*
 * A button for one equipment slot that remembers which slot index it shows and displays that
 * item's icon from the item icon asset folder.
 */
using UnityEngine;

public class ItemSlotBtn : MonoBehaviour
{
	[SerializeField] private UITexture _itemIconTexture;
	
	/// <summary>
	/// Stays -1 until SetItem assigns a slot.
	/// </summary>
	private int _itemSlotIndex = -1;
	public int ItemSlotIndex
	{
		get { return _itemSlotIndex; }
	}
	
	public void SetItem(int slotIndex, Item item)
	{
		_itemSlotIndex = slotIndex;
		_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName);
	}
}
