/*
 * Shows the rune slots of one structure and sends CI_EquipRune packets that always carry the
 * structure serial followed by one serial per slot, zero meaning empty. Open fills the slot
 * containers from RuneManager's cached entry for the structure. If there is no cached entry, Open
 * instead sends a request with three zero slots and shows a loading popup. EquipRune and
 * UnequipRune rebuild the whole slot list from what the containers hold, change only the selected
 * slot, and adjust that rune's UsingCount locally before sending. The loading popup opens only
 * when SendPacket returns true.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
class EquipRunePanel
{
	[SerializeField]
	private GameObject _equipRunePanel;
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private List<RuneInfoContainer> _runeInfoContainerList;

	public void Open(long structureSrl)
	{
		NGUITools.SetActive(_equipRunePanel, true);
		_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.EQUIP_RUNE);

		if (GSingleton<UserManager>.UniqueInstance.RuneManager.dictRune.ContainsKey(structureSrl))
		{
			var runeInfo = GSingleton<UserManager>.UniqueInstance.RuneManager.dictRune[structureSrl];
			var bEmptyInfo = false;
			// Slot i reads nrgSlot[i], so the cached slot array must be at least as long as the
			// container list.
			for (int i = 0; i < _runeInfoContainerList.Count; i++)
			{
				var runeItem = ClassSingleton<RuneItemManager>.Instance.GetItem(runeInfo.nrgSlot[i]);
				if (runeItem != null)
				{
					_runeInfoContainerList[i].SetData(runeItem, false);
				}
				else if (false == bEmptyInfo)
				{
					_runeInfoContainerList[i].SetData(runeItem, true);
					bEmptyInfo = true;
				}
				else
				{
					_runeInfoContainerList[i].SetData(runeItem, false);
				}
			}
		}
		else
		{
			var outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_EquipRune);
			outPacket.Encode8(structureSrl);
			outPacket.Encode8(0);
			outPacket.Encode8(0);
			outPacket.Encode8(0);
			if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}
	}

	public void Close()
	{
		NGUITools.SetActive(_equipRunePanel, false);
	}

	public void EquipRune(long structureSrl, int _selectRuneInfoContainerIndex, RuneItem data)
	{
		var outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_EquipRune);
		outPacket.Encode8(structureSrl);
		for (int i = 0; i < _runeInfoContainerList.Count; i++)
		{
			if (i == _selectRuneInfoContainerIndex)
			{
				// The count is raised before the send, whether or not the packet goes out.
				data.LiquidData.UsingCount++;
				outPacket.Encode8(data.FixedData.Srl);
			}
			else if (null != _runeInfoContainerList[i].Data)
			{
				outPacket.Encode8(_runeInfoContainerList[i].Data.FixedData.Srl);
			}
			else
			{
				outPacket.Encode8(0);
			}
		}
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}

	public void UnequipRune(long structureSrl, int _selectRuneInfoContainerIndex)
	{
		var liquidSrl = new List<long>();
		var outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_EquipRune);
		outPacket.Encode8(structureSrl);
		for (int i = 0; i < _runeInfoContainerList.Count; i++)
		{
			if (i == _selectRuneInfoContainerIndex)
			{
				// The selected slot must hold a rune, since its Data is dereferenced here.
				_runeInfoContainerList[i].Data.LiquidData.UsingCount--;
				liquidSrl.Add(0);
			}
			else if (null != _runeInfoContainerList[i].Data)
			{
				liquidSrl.Add(_runeInfoContainerList[i].Data.FixedData.Srl);
			}
			else
			{
				liquidSrl.Add(0);
			}
		}
		// Descending order moves zeros behind the real serials, so slots [5, 9, 12] with index 1
		// removed become [5, 0, 12] and are sent as [12, 5, 0], no longer in slot order.
		liquidSrl.Sort((long a, long b) => { return b.CompareTo(a); });
		for (var i = 0; i < liquidSrl.Count; i++)
		{
			outPacket.Encode8(liquidSrl[i]);
		}
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
