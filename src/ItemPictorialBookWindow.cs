/*
 * Shows an item catalog window, one category of item type at a time. Open disables the main
 * camera, hides the base UI, hooks the category list to SetItemType and loads the sword category.
 * SetItemType destroys the old grid entries and builds one entry per item ID of the chosen type
 * from the "item" CSV table, attaching album data where the user has it. It then sorts the entries
 * by descending rank and parents them to the grid. The grid reposition is deferred to LateUpdate
 * through _bUpdateGrid, and clicking an entry opens the ItemInfoPanel. Close restores the base UI
 * and the camera.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemPictorialBookWindow : UIWindowBase
{
	[SerializeField]
	private UILabel _itemTypeNameLabel;
	[SerializeField]
	private ItemPictorialBookCategoryList _itemPictorialBookCategoryList;
	[SerializeField]
	private UIScrollView _itemPictorialBookGridScrollView;
	[SerializeField]
	private UIGrid _itemPictorialBookGrid;
	[SerializeField]
	private GameObject _itemPictorialBookGridItemPrefab;
	[SerializeField]
	private ItemInfoPanel _itemInfoPanel;

	private List<ItemPictorialBookGridItem> _itemPictorialBookGridItemList;
	
	
	//class의 이전 상태 확인 용도
	private Constant.ITEM_TYPE _beforeClass = Constant.ITEM_TYPE.IT_BOW; 
	

	private Constant.ITEM_TYPE _currentItemType;

	private Camera _mainCamera;
	/// <summary>
	/// Set after a rebuild. LateUpdate repositions the grid once while the window is active and
	/// then clears this flag.
	/// </summary>
	public bool _bUpdateGrid;



	/// <summary>
	/// The entry list must exist before SetItemType runs, because SetItemType clears it.
	/// _beforeClass starts as IT_BOW, so the IT_SWORD call rebuilds the grid; a first call with
	/// IT_BOW would return early and leave the grid empty.
	/// </summary>
	public override void Open(UIParam param)
	{
		GameObject mainCameraObj = GameObject.Find("Main Camera");
		if (mainCameraObj != null
			&& mainCameraObj.GetComponent<Camera>() != null)
		{
			_mainCamera = mainCameraObj.GetComponent<Camera>();
			_mainCamera.enabled = false;
		}

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);

		_itemPictorialBookCategoryList.FuncSetItemType = SetItemType;

		_itemPictorialBookGridItemList
			= new List<ItemPictorialBookGridItem>();

		_itemPictorialBookCategoryList.Reposition();
		_itemInfoPanel.Close();

		SetItemType(Constant.ITEM_TYPE.IT_SWORD);

		Singleton<OptionManager>
			.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
	}



	public override void Close()
	{
		LimitedSingleton<BasicUI>.Instance
			.VisibleBaseUI(true);

		// The camera is re-enabled only if Open found one.
		if(_mainCamera != null)
		{
			_mainCamera.enabled = true;
		}
	}



	public void ClickCloseBtn()
	{
		Singleton<OptionManager>
			.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}



	public void ClickHeroPictorialBookBtn()
	{
		LimitedSingleton<UIManager>.Instance
			.OpenWindow(UIWindow.HERO_PICTORIAL_BOOK, null);
	}



	public void ClickItemInfoPanelCloseBtn()
	{
		_itemInfoPanel.Close();
	}



	private void SetItemType(Constant.ITEM_TYPE itemType)
	{
		// Asking again for the category already shown returns early, so re-clicking it does not
		// rebuild the grid.
		if (_beforeClass == itemType)
		{
			return;
		}

		_beforeClass = itemType;
		

		// Each old entry is detached from the grid before it is destroyed, and the list is cleared
		// after the loop.
		for ( int i = 0 ; i < _itemPictorialBookGridItemList.Count ; ++i )
		{
			_itemPictorialBookGrid
				.RemoveChild(_itemPictorialBookGridItemList[ i ].transform);
			GameObject.Destroy(_itemPictorialBookGridItemList[i].gameObject);
		}
		_itemPictorialBookGridItemList.Clear();


		_currentItemType = itemType;
		

		CSVData itemTypeCSVData
			= ClassSingleton<CSVDataManager>.Instance.GetData("item_type");

		CSVData itemCSVData
			= ClassSingleton<CSVDataManager>.Instance.GetData("item");
	
		_itemTypeNameLabel.stringId
		 	= itemTypeCSVData.GetIntValue(
				(int)_currentItemType, "TYPE_NAME_ID");
	
		
		// Item IDs are the CSV rows whose ITEM_TYPE column equals the type's integer value written
		// as text.
		int[] itemIDList = itemCSVData.GetColumnInSameValueID(
			"ITEM_TYPE", ((int)itemType).ToString());
	
		for (int i = 0; i < itemIDList.Length; ++i)
		{
			ItemPictorialBookGridItem itemPictorialBookGridItem
				= GameObject.Instantiate(_itemPictorialBookGridItemPrefab)
				.GetComponent<ItemPictorialBookGridItem>();

			CItemAlbum citem = null;
	
			// citem stays null for items not in the user's album dictionary, and SetData receives
			// that null.
			if (GSingleton<UserManager>
				.UniqueInstance.ItemAlbumManager.dictAlbum
				.ContainsKey(itemIDList[i]))
			{
				citem = GSingleton<UserManager>.UniqueInstance.ItemAlbumManager.dictAlbum[itemIDList[i]];
			}

			itemPictorialBookGridItem.SetData(
				itemIDList[i],
				ClickItemPictorialBookGridItem,
				_itemPictorialBookGridScrollView,
				citem);

			_itemPictorialBookGridItemList.Add(itemPictorialBookGridItem);
		}

		// Comparing b to a gives descending rank order. List.Sort is not stable, so entries with
		// equal rank may come out in any order.
		_itemPictorialBookGridItemList.Sort(delegate (ItemPictorialBookGridItem a, ItemPictorialBookGridItem b)
		{
			//차레대로 reverse 해서 비교함
			return b.Data.Rank.CompareTo(a.Data.Rank);
		});



		for (int i = 0; i < _itemPictorialBookGridItemList.Count; ++i)
		{
			_itemPictorialBookGridItemList[i].transform
				.localPosition
				= new Vector3(i, 0, 0);

			_itemPictorialBookGrid.AddChild(
				_itemPictorialBookGridItemList[i].transform);
			// The scale is reset to one after AddChild reparents the entry.
			_itemPictorialBookGridItemList[i]
				.transform.localScale = Vector3.one;
		}

		_bUpdateGrid = true;
	}

	/// <summary>
	/// Repositioning is done here rather than inside SetItemType, so it runs once after that
	/// frame's changes, and only while the window is active.
	/// </summary>
	private void LateUpdate()
	{
		if(this.gameObject.activeInHierarchy
			&& _bUpdateGrid)
		{
			DoReposition();
		}
	}

	public void DoReposition()
	{
		_itemPictorialBookGrid.Reposition();
		_bUpdateGrid = false;
	}

	private void ClickItemPictorialBookGridItem(PictorialBookItemData data)
	{
		_itemInfoPanel.Open(data, this.gameObject.name);
	}
}
