/*
 * Shows the cubics that can go into one slot of a target item and lets the player take out the one
 * already there. Open reads the target item serial, slot index and equipped cubic serial from its
 * parameter. UpdateCubicSlot then shows the equipped cubic, and UpdateCubicList builds rows of two
 * buttons from the unused cubics that pass ContainType for the item's type. RemoveCubic asks for
 * confirmation; on yes, SendRemovePacket sends the request with a cubic remover from the
 * consumable inventory and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubicListPopupWindow : PopupUIWindowBase
{
	[SerializeField]
	GameObject	_CubicButtonContainer	= null;
	[SerializeField]
	UIWrapContent[] _gird;
	[SerializeField]
	UIPanel[] _scrollview;
	[SerializeField]
	RemoveCubicButton	_removeButton = null;
	[SerializeField]
	CubicInfoButton	_EquippedCubicInfo = null;

	[SerializeField]
	UILabel _emptyCubicText = null;

	/// <summary>
	/// Serial of the item whose slot is being edited. UpdateCubicSlot, UpdateCubicList and
	/// SendRemovePacket all read it, so Open sets it before calling them.
	/// </summary>
	long _TargetItemSrl;
	int _CubicSlotIndex;
	long _EquippedCubicSrl;		// 장착된 큐빅 SRL
	public override void Open( UIParam param )
	{
		// A parameter of any other type makes this cast give null, and the next line then throws.
		CubicListPopupWindowParam cubicListParam = param as CubicListPopupWindowParam;

		_TargetItemSrl = cubicListParam.nTargetItemSrl;
		_CubicSlotIndex = cubicListParam.nCubicSlotIndex;
		_EquippedCubicSrl = cubicListParam.nCubicSrl;

		// Each scroll panel is drawn above this window's own panel and above the panel before it:
		// with a window depth of 10, the panels get 11, 12 and so on.
		for( int i = 0; i < _scrollview.Length; i ++ )
			_scrollview[i].depth = GetComponent<UIPanel>().depth + (i+1);

		UpdateCubicSlot(cubicListParam.nCubicSrl);
		UpdateCubicList();

		_removeButton.Init();

		// Routes the back button to ClickCloseBtn, which removes this registration again.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
	}

	public override void Close() 
	{
				
	}

	public void	RemoveCubic()
	{
		MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
		param.Text = ServiceText.GetSerivceText( ServiceText.eTextID.ASK_REMOVE_CUBIC );
		// Nothing is sent unless the player picks yes in the confirmation popup.
		param.FuncClickYesBtn = SendRemovePacket;

		LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.MESSAGE_YES_NO, param );
	}

	public void SendRemovePacket()
	{
		// The first remover in the list is the one spent. With none, the player only sees a
		// failure message and no packet goes out.
		List<ConsumeItem> itemList = ClassSingleton<ConsumeItemManager>.Instance.GetItemList( Constant.ITEM_TYPE.IT_CUBIC_REMOVER);

		if( itemList.Count <= 0)
		{
			{
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = "Fail";
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.MESSAGE, param );
			}
			return;
		}

		// Packet layout: remover serial (8 bytes), then target item serial (8 bytes), then slot
		// index (1 byte).
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_RemoveCubicRequest);
		packet.Encode8(itemList[0].FixedData.Srl);
		packet.Encode8(_TargetItemSrl);
		packet.Encode1((byte)_CubicSlotIndex);

		// The loading popup opens only when the send succeeds; the list window is closed either
		// way.
		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}

		CubicListPopupWindow cubicListPopupWindow = FindObjectOfType<CubicListPopupWindow>();
		if ( cubicListPopupWindow != null ) 
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow( cubicListPopupWindow );
	}

	public void	UpdateCubicSlot(long cubicSrl)
	{
		// A serial of 0 means the slot holds no cubic, so the equipped-cubic panel is hidden.
		if( cubicSrl == 0) // 비어있을경우
			NGUITools.SetActive(_EquippedCubicInfo.gameObject, false);
		else
		{
			NGUITools.SetActive(_EquippedCubicInfo.gameObject, true);
			CubicItem cubicItem = ClassSingleton<CubicItemManager>.Instance.GetItem(cubicSrl);
			if( cubicItem != null)
				_EquippedCubicInfo.SetData( cubicItem, _TargetItemSrl, _CubicSlotIndex);
		}
	}

	public void	UpdateCubicList()
	{
		// 타켓을 결정
		Item item = ClassSingleton<ItemManager>.Instance.GetItem(_TargetItemSrl);
		Constant.ITEM_TYPE testEnum = Constant.ITEM_TYPE.IT_NONE;
		if(item== null)
			return;

		testEnum = item.FixedData.ItemType;

		List<CubicItem> myCubicList = ClassSingleton<CubicItemManager>.Instance.ItemList;
		List<CubicItem> targetList = new List<CubicItem>();
		//적용 할수 있는 CubicList를 체크한다.
		for(int i=0;i<myCubicList.Count;i++)
		{
			// A non-zero UseEquipItemSrl means the cubic is already set in some item, so it is not
			// offered.
			if(myCubicList[i].LiquidData.UseEquipItemSrl!=0 )
				continue;

			if(ContainType(myCubicList[i].FixedData.EquipItemCategory, (int)testEnum))
			{
				targetList.Add(myCubicList[i]);
			}
		}

		// 버튼생성리스트를 만든다.
		int index = 0;
		// Each row container takes two cubics. With 5 matches the loop makes 3 rows, and the last
		// row gets null for its second button.
		while(index < targetList.Count)
		{
			GameObject temp =NGUITools.AddChild( _gird[0].gameObject, _CubicButtonContainer);
			CubicItem itemA = null;
			CubicItem itemB = null;
			itemA = targetList[index++];
			if(index<targetList.Count)
				itemB = targetList[index++];

			// 버튼시트에 뿌려준다.
			temp.GetComponent<CubicButtonContainer>().SetButtons(itemA, itemB, _TargetItemSrl, _CubicSlotIndex);
		}

		if(_scrollview[0].GetComponent<UIScrollView>()!=null)
		{
			_scrollview[0].GetComponent<UIScrollView>().SetDragAmount (0.0f,0.0f,true);
			_scrollview[0].GetComponent<UIScrollView>().ResetPosition();
		}

		//텍스트를 갱신한다.
		NGUITools.SetActive( _emptyCubicText.gameObject, targetList.Count == 0 );
	}

	bool ContainType(List<int> categoryList, int typeId)
	{
		bool result = false;

		for(int index = 0; index < categoryList.Count; ++index)
		{
			if(categoryList[index] != GetCategoryID((Constant.ITEM_TYPE)typeId))
				continue;

			if(categoryList[index] != typeId)
				result = true;
		}

		return result;
	}

	/// <summary>
	/// Maps an item type to a category number: weapons give 0, body armour 1, shield 2, horse 3,
	/// and bracelet, magic book and gloves 4. Each remaining listed type has its own number, with
	/// cubic at 32 and cubic remover at 33. Any unlisted type is logged as an error and gets 34.
	/// </summary>
	int GetCategoryID(Constant.ITEM_TYPE itemType)
	{
		switch(itemType)
		{
			case Constant.ITEM_TYPE.IT_SWORD:
			case Constant.ITEM_TYPE.IT_LANCE:
			case Constant.ITEM_TYPE.IT_AXE:
			case Constant.ITEM_TYPE.IT_BOW:
			case Constant.ITEM_TYPE.IT_STAFF:
			case Constant.ITEM_TYPE.IT_SCEPTRE:
				return 0;

			case Constant.ITEM_TYPE.IT_FENCERARMOR:
			case Constant.ITEM_TYPE.IT_KNIGHTARMOR:
			case Constant.ITEM_TYPE.IT_DWARFARMOR:
			case Constant.ITEM_TYPE.IT_ROBE:
			case Constant.ITEM_TYPE.IT_SOUTANE:
			case Constant.ITEM_TYPE.IT_BOWERARMOR:
				return 1;
			case Constant.ITEM_TYPE.IT_SHIELD:
				return 2;

			case Constant.ITEM_TYPE.IT_HORSE:
				return 3;

			case Constant.ITEM_TYPE.IT_BRACELET:
			case Constant.ITEM_TYPE.IT_MAGIC_BOOK:
			case Constant.ITEM_TYPE.IT_GLOVES:
				return 4;
			case Constant.ITEM_TYPE.IT_ARROWHEAD:
				return 5;
			case Constant.ITEM_TYPE.IT_RING:
				return 6;
			case Constant.ITEM_TYPE.IT_POTION:
				return 7;
			case Constant.ITEM_TYPE.IT_SCROLL:
				return 8;
			case Constant.ITEM_TYPE.IT_SIEGEWEAPON:
				return 9;
			case Constant.ITEM_TYPE.IT_SPAWN_OBJECT:
				return 10;

			case Constant.ITEM_TYPE.IT_CUBIC:
				return 32;
			case Constant.ITEM_TYPE.IT_CUBIC_REMOVER:
				return 33;

			default:
				Debug.LogError(string.Format("[GetItemCategoryByType]type is anomal. eType{0}", itemType));
				return 34;
		}


	}

	/// <summary>
	/// Drops the back-button handler before closing, so the back button no longer calls into this
	/// window.
	/// </summary>
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}

}
