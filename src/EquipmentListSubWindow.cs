/*
 * Item picker with two modes chosen by isMix. Open keeps the caller's slot list and shows item
 * categories. Choosing a category lists that type's items two per row, leaving out serials already
 * in a slot. In mix mode, it keeps only +5 items above CR_B that are not CR_SS. ClickCloseBtn
 * hides everything and drops the slot list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentListSubWindow : MonoBehaviour {
	[SerializeField]
	GameObject _equipmentCategoryListBg;

	[SerializeField]
	GameObject _equipmentListBg;

	[SerializeField]
	EquipmentCategoryList _equipmentCategoryList;

	[SerializeField]
	EquipmentList _equipmentList;

	[SerializeField]
	GameObject _backBtn;

	[SerializeField]
	GameObject _emptyText;

	/// <summary>
	/// The caller's slot list, set by Open and read by ClickEquipmentCategory, so Open must run
	/// first.
	/// </summary>
	List<Item> _itemList;

	bool _isMix;

	public void Open(List<Item> itemList, bool isMix) {
		_itemList = itemList;
		_isMix = isMix;
		NGUITools.SetActive (gameObject, true);
		OpenEquipmentCategoryList();
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, this.gameObject.name);
	}

	public void ClickCloseBtn() {
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn (ClickBackBtn);
		_itemList = null;
		NGUITools.SetActive(_equipmentCategoryListBg, false);
		NGUITools.SetActive(_equipmentListBg, false);
		NGUITools.SetActive(_backBtn, false);
		NGUITools.SetActive (gameObject, false);
	}

	public void ClickBackBtn() {
		OpenEquipmentCategoryList();
	}

	public void ClickEquipmentCategory(Constant.ITEM_TYPE itemType) {
		NGUITools.SetActive(_equipmentCategoryListBg, false);
		NGUITools.SetActive(_equipmentListBg, true);
		NGUITools.SetActive(_backBtn, true);

		EquipmentListData tempData = null;
		List<EquipmentListData> tempDataList = new List<EquipmentListData>();
		List<Item> totalItemList = ClassSingleton<ItemManager>.Instance.GetItemList(itemType);

		// Items are paired as they pass the filters, so five items give rows (1,2), (3,4) and (5,
		// empty).
		for(int i = 0; i < totalItemList.Count; i++) {
			if (_itemList[(int)MixEnchantPositionType.BASE] != null) {
				if (_itemList[(int)MixEnchantPositionType.BASE].FixedData.Srl == totalItemList[i].FixedData.Srl) {
					continue;
				}
			}
			if (_itemList[(int)MixEnchantPositionType.MATERIAL] != null) {
				if (_itemList[(int)MixEnchantPositionType.MATERIAL].FixedData.Srl == totalItemList[i].FixedData.Srl) {
					continue;
				}
			}
			if (_isMix) {
				if (totalItemList[i].LiquidData.EnchantCount == 5 && totalItemList[i].LiquidData.Rank > Constant.COMMON_RANK.CR_B && totalItemList[i].LiquidData.Rank != Constant.COMMON_RANK.CR_SS) {
					if (tempData == null) {
						tempData = new EquipmentListData();
						tempData.Item1 = totalItemList[i];
					} else {
						tempData.Item2 = totalItemList[i];
						tempDataList.Add(tempData);
						tempData = null;
					}
				} else {
					continue;
				}
			} else {
				if (tempData == null) {
					tempData = new EquipmentListData();
					tempData.Item1 = totalItemList[i];
				} else {
					tempData.Item2 = totalItemList[i];
					tempDataList.Add(tempData);
					tempData = null;
				}
			}
		}
		if (tempData != null) {
			tempDataList.Add(tempData);
			tempData = null;
		}
		_equipmentList.SetData(tempDataList, -1);
		// The empty text shows when no item passed the filters.
		NGUITools.SetActive(_emptyText, (tempDataList.Count == 0 ? true : false));
	}

	void OpenEquipmentCategoryList() {
		NGUITools.SetActive(_equipmentCategoryListBg, true);
		NGUITools.SetActive(_equipmentListBg, false);
		NGUITools.SetActive(_backBtn, false);

		EquipmentCategoryListData tempData = null;

		List<EquipmentCategoryListData> tempDataList = new List<EquipmentCategoryListData>();
		// Item types 1 to 19 are paired the same way, giving ten rows, with CATEGORY2 of the last
		// row left unset.
		for(int i = 1; i <= 19; i++) {
			if (tempData == null) {
				tempData = new EquipmentCategoryListData();
				tempData.CATEGORY1 = (Constant.ITEM_TYPE)i;
			} else {
				tempData.CATEGORY2 = (Constant.ITEM_TYPE)i;
				tempDataList.Add(tempData);
				tempData = null;
			}
		}
		if (tempData != null) {
			tempDataList.Add(tempData);
			tempData = null;
		}
		_equipmentCategoryList.SetData(tempDataList, -1);
	}
}
