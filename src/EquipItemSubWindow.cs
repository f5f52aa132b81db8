/*
 * Lists the items a hero could swap into one slot and sends the swap request to the server. Open
 * shows the current item, filters the player's items of the same type, and packs them two per row
 * for the list. Picking one sends an equip packet for the hero remembered at Open, and Close
 * clears that state. Back-button handling is registered and removed only once the tutorial grade
 * is at least 12.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EquipItemSubWindow : MonoBehaviour
{
	[SerializeField] private UILabel _titleLabel = null;
	[SerializeField] private EquipItemSlot _currentEquipItemSlot = null;
	[SerializeField] private HaveEquipmentList _haveEquipmentList = null;
	[SerializeField] private GameObject _emptyMessage = null;

	private Item _currentItem = null;
	/// <summary>
	/// -1 while closed; Open takes it from the current item's wearer.
	/// </summary>
	private Int64 _currentHeroSrl = -1;
	public Item CurrentItem { get { return _currentItem; } }

	public void Open(Item item)
	{
		NGUITools.SetActive(gameObject, true);
		_currentItem = item;
		_currentHeroSrl = _currentItem.LiquidData.EquipHeroSrl;

		_titleLabel.text = _currentItem.FixedData.ItemTypeName;
		_currentEquipItemSlot.SetItem(_currentItem);

		HaveEquipmentListData currentListData = null;
		List<HaveEquipmentListData> haveEquipmentDataList = new List<HaveEquipmentListData>();

		List<Item> itemList = ClassSingleton<ItemManager>.Instance.GetItemList(_currentItem.FixedData.ItemType);
		for( int i=0; i<itemList.Count; i++)
		{
			// Keeps non-base items not worn by this same hero whose gender matches the current
			// item's or is "N".
			if(itemList[i].FixedData.IsBaseItem == false &&
			   itemList[i].LiquidData.EquipHeroSrl != _currentItem.LiquidData.EquipHeroSrl &&
			   (_currentItem.FixedData.Gender == itemList[i].FixedData.Gender || itemList[i].FixedData.Gender == "N"))
			{
				// Pairs items into rows: one item starts a row as Equipment1 and the next
				// completes it, so five items give three rows and the last row has only
				// Equipment1.
				if(currentListData == null)
				{
					currentListData = new HaveEquipmentListData();
					currentListData.Equipment1 = itemList[i];
				}
				else
				{
					currentListData.Equipment2 = itemList[i];
					haveEquipmentDataList.Add(currentListData);
					currentListData = null;
				}
			}
		}

		if(currentListData != null)
		{
			haveEquipmentDataList.Add(currentListData);
		}

		_haveEquipmentList.SetData(haveEquipmentDataList, -1);

		if(haveEquipmentDataList.Count != 0)
		{
			NGUITools.SetActive(_emptyMessage, false);
		}
		else
		{
			NGUITools.SetActive(_emptyMessage, true);
		}

        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
        {
            Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(Close, gameObject.name);
        }
	}

	public void Close()
	{
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
        {
            Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(Close);
        }
		_currentHeroSrl = -1;
		_currentItem = null;
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Encodes the hero Srl, then the picked item Srl, as 8-byte values, and shows the loading
	/// popup only if the send was accepted.
	/// </summary>
	public void ClickHaveEquipment(Int64 itemSrl)
	{
		NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_HeroEquipItem);
		outPacket.Encode8(_currentHeroSrl);
		outPacket.Encode8(itemSrl);
		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
	}
}


public class HaveEquipmentListData
{
	public HaveEquipmentListData()
	{
		Equipment1 = null;
		Equipment2 = null;
	}

	public Item Equipment1 { get; set; }
	public Item Equipment2 { get; set; }
}


public class HaveEquipmentList : MelmevoList<HaveEquipmentListData>
{
}
