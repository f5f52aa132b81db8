/*
 * Shows one item-type category tile with a name and icon from the "item_type" table, and hides the
 * tile for IT_NONE. An owned-item count badge is filled only when the current window is the armor
 * forge, goods store or weapon forge and that window is on its Sell tab. Everywhere else the count
 * stays 0 and the badge is hidden.
 */
using UnityEngine;

public class ProduceEquipItemCategory : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UITexture _itemIconTexture;
	private Constant.ITEM_TYPE _itemType;
	private int _itemCount;
	[SerializeField]
	private UILabel _itemCountLabel;

	public Constant.ITEM_TYPE ItemType
	{
		get { return _itemType; }
	}

	public void SetData(Constant.ITEM_TYPE itemType)
	{
		if (Constant.ITEM_TYPE.IT_NONE != itemType)
		{
			NGUITools.SetActive(gameObject, true);
			_itemType = itemType;
			var itemTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
			_nameLabel.stringId = itemTypeData.GetIntValue((int)_itemType, "TYPE_NAME_ID");
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", itemTypeData.GetStringValue((int)_itemType, "CATEGORY_ICON"));
			_itemCount = 0;
			var currentUIWindows = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
			if (null != currentUIWindows)
				if (currentUIWindows.ID == UIWindow.ARMOR_FORGE ||
					currentUIWindows.ID == UIWindow.GOODS_STORE ||
					currentUIWindows.ID == UIWindow.WEAPON_FORGE)
				{
					// For these three window IDs the window is used as an EquipItemProduceWindow
					// to read its tab.
					var equipItemPWindow = currentUIWindows as EquipItemProduceWindow;
					if (TabType.Sell == equipItemPWindow.GetTabType())
					{
						_itemCount = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType).Count;
					}
				}
			if (null != _itemCountLabel)
			{
				// The badge is optional in the prefab, and it is shown only for a nonzero count.
				NGUITools.SetActive(_itemCountLabel.gameObject, 0 != _itemCount);
				if (0 < _itemCount)
				{
					_itemCountLabel.text = _itemCount.ToString("N0");
				}
			}
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

}
