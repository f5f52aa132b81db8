using UnityEngine;

/// <summary>
/// A friend request received: the asker's name and level, accept and refuse.
/// </summary>
public class FriendReceivedListItem : MelmevoListItem<CAddFriendRequest>
{
	#region SERIALIZE
	[SerializeField]	UILabel _nameLabel;
	[SerializeField]	UILabel _levelLabel;
	#endregion SERIALIZE

	public override void ImportData(int index, CAddFriendRequest data)
	{
		base.ImportData(index, data);

		if (_data != null)
		{
			_nameLabel.text = _data.struserName;
			_levelLabel.text = string.Format("Lv. {0}", _data.nLevel);
		}
	}

	public void ClickAcceptBtn()
	{
		SendAnswer(1);
	}

	public void ClickRefuseBtn()
	{
		SendAnswer(0);
	}

	// the asker's csn and the answer (1 accepts); both sides get the result
	void SendAnswer(byte accept)
	{
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SendAddFriendResponseRequest);
		packet.Encode4(_data.nFriendCSN);
		packet.Encode1(accept);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
