using UnityEngine;

/// <summary>
/// A friend whose gift waits: name, and the button that takes the gift (fight money).
/// </summary>
public class FriendGiftListItem : MelmevoListItem<CFriend>
{
	#region SERIALIZE
	[SerializeField]	UILabel _nameLabel;
	#endregion SERIALIZE

	public override void ImportData(int index, CFriend data)
	{
		base.ImportData(index, data);

		if (_data != null)
		{
			_nameLabel.text = _data.struserName;
		}
	}

	public void ClickReceiveGiftBtn()
	{
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_ReceiveGiftFromFriendRequest);
		packet.Encode4(_data.nCSN);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
