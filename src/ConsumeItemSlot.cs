/*
 * One of the battle window's consumable slots, switching between its empty and filled looks.
 */
using UnityEngine;

public class ConsumeItemSlot : MonoBehaviour {
    [SerializeField]
    private int _slotIndex;

    [SerializeField]
    private GameObject _emptyItem;
    [SerializeField]
    private GameObject _selectItem;
    [SerializeField]
    private UITexture _itemIconTexture;

    public int SlotIndex {
        get { return _slotIndex; }
    }

    /// <summary>
    /// Every slot starts in the empty look.
    /// </summary>
    void Start() {
        SetData(null);
    }

    // 아이템을 전달하면 해당 아이템 아이콘으로 설정하고 null을 전달하면 비었음으로 설정함.
    public void SetData(ConsumeItem item) {
        if (item != null) {
            NGUITools.SetActive(_emptyItem, false);
            NGUITools.SetActive(_selectItem, true);
            // Only the filled branch loads an icon; clearing the slot leaves the previous texture
            // assigned.
            _itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", item.FixedData.ItemIconName);
        } else {
            NGUITools.SetActive(_emptyItem, true);
            NGUITools.SetActive(_selectItem, false);
        }
    }
}
