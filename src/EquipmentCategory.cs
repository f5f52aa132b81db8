/*
 * Shows one item-type category cell. The cell is hidden for IT_NONE; otherwise its icon and name
 * come from the "item_type" CSV row keyed by the type's int value. The count badge depends on
 * which window is current: the enchant, mix and transcend windows each have a counting method.
 * That method reads the window's item list and counts this type's items in ItemManager, skipping
 * the item already in slot 0. Any other window leaves the count at 0, which hides the badge.
 */
using UnityEngine;

public class EquipmentCategory : MonoBehaviour 
{
	[SerializeField]
	private GameObject _equipmentCategory;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private UILabel _itemNameLabel;
	/// <summary>
	/// Set before the IT_NONE check, so ItemType always reports the last value passed to SetData.
	/// </summary>
	private Constant.ITEM_TYPE _itemType;
	[SerializeField]
	private UILabel _itemCount;

	public Constant.ITEM_TYPE ItemType
	{
		get
		{
			return _itemType;
		}
	}

	public void SetData(Constant.ITEM_TYPE itemType)
	{
		_itemType = itemType;

		if(_itemType == Constant.ITEM_TYPE.IT_NONE)
		{
			NGUITools.SetActive(_equipmentCategory, false);
			return;
		}

		NGUITools.SetActive(_equipmentCategory, true);

		CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");

		_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon",
																										  itemCSVData.GetStringValue((int)_itemType, "CATEGORY_ICON"));
		_itemNameLabel.stringId = itemCSVData.GetIntValue((int)_itemType, CSVData.Key.TYPE_NAME_ID);

		// The three window checks are separate ifs, and the window ID can match at most one of
		// them.
		int count = 0;
		UIWindowBase currUIWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
		if (currUIWindow != null && currUIWindow.ID == UIWindow.ITEM_ENCHANT)
		{
			count = GetCountNormalItem();
		}
		if (currUIWindow != null && currUIWindow.ID == UIWindow.ITEM_MIX)
		{
			count = GetCountFullReinforceItem();
		}
		if (currUIWindow != null && currUIWindow.ID == UIWindow.ITEM_TRANSCEND)
		{
			count = GetCountTranscendItem();
		}
		// The badge label is optional; when it is null the count is worked out but never shown.
		if(_itemCount != null)
		{
			// A count of 0 hides the badge. Any other count is formatted with "N0", which groups
			// digits by the current culture: 1234 becomes "1,234" under en-US.
			NGUITools.SetActive(_itemCount.gameObject, (count != 0));
			if (count != 0)
			{
				_itemCount.text = count.ToString("N0");
			}
		}
	}

	/// <summary>
	/// Runs only when the current window's ID is ITEM_ENCHANT. If slot 0 of that window's list is
	/// empty, the result is the whole count of this type. Otherwise items whose Srl matches slot 0
	/// are skipped: 4 items with one of them in slot 0 gives 3.
	/// </summary>
	private int GetCountNormalItem()
	{
		System.Collections.Generic.List<Item> items = null;

		UIWindowBase currUIWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();

		int count = 0;

		items = (currUIWindow as EquipmentEnchantWindow).GetItemList();

		// Index 0 is read directly, so the window's list must hold at least one entry, which may
		// be null.
		if (items[0] == null)
		{
			count = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType).Count;
		}
		else
		{
			// 해당 아이템 카운트
			System.Collections.Generic.List<Item> itemList = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType);

			for (int i = 0; i < itemList.Count; i++)
			{
				if (itemList[i].FixedData.Srl == items[0].FixedData.Srl)
					continue;

				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Runs for ITEM_MIX and counts only fully reinforced items: EnchantCount exactly 5, with a
	/// rank above CR_C and not CR_SS. The item in slot 0, matched by Srl, is left out.
	/// </summary>
	private int GetCountFullReinforceItem()
	{
		System.Collections.Generic.List<Item> items  = null;
		UIWindowBase currUIWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
		
		int count = 0;
		
		items = (currUIWindow as EquipmentMixWindow).GetItemList();

		if (items[0] == null)
		{
			// 해당 아이템 카운트
			System.Collections.Generic.List<Item> itemList = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType);
			// A null list gives 0 in this branch; the else branch below has no such check.
			if (itemList != null)
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					// For example, an item at enchant 5 with a rank above CR_C other than CR_SS
					// counts, while one at enchant 4 or of rank CR_SS does not.
					if (itemList[i].LiquidData.EnchantCount == 5
						&& Constant.COMMON_RANK.CR_C < itemList[i].LiquidData.Rank
						&& itemList[i].LiquidData.Rank != Constant.COMMON_RANK.CR_SS)
					{
						count++;
					}
				}
			}
		}
		else
		{
			// 해당 아이템 카운트
			System.Collections.Generic.List<Item> itemList = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType);

			for (int i = 0; i < itemList.Count; i++)
			{
				if (itemList[i].FixedData.Srl == items[0].FixedData.Srl)
					continue;

				if (itemList[i].LiquidData.EnchantCount == 5
					&& Constant.COMMON_RANK.CR_C < itemList[i].LiquidData.Rank
					&& itemList[i].LiquidData.Rank != Constant.COMMON_RANK.CR_SS)
				{
					count++;
				}
			}
		}
		
		return count;
	}

	/// <summary>
	/// Same rule as GetCountNormalItem, but for the ITEM_TRANSCEND window's list: all items of the
	/// type, minus the one in slot 0.
	/// </summary>
	private int GetCountTranscendItem()
	{
		System.Collections.Generic.List<Item> items = null;

		UIWindowBase currUIWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
		
		int count = 0;
		
		items = (currUIWindow as EquipmentTranscendWindow).GetItemList();
		
		if (items[0] == null)
		{
			count = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType).Count;
		}
		else
		{
			// 해당 아이템 카운트
			System.Collections.Generic.List<Item> itemList = ClassSingleton<ItemManager>.Instance.GetItemList(_itemType);
			
			for (int i = 0; i < itemList.Count; i++)
			{
				if (itemList[i].FixedData.Srl == items[0].FixedData.Srl)
					continue;

				count++;
			}
		}

		return count;
	}
}
