using UnityEngine;

/// <summary>
/// A friend's row: name and level, a battle with the friend (match or siege), a live-match
/// invitation, a gift (once a day: the button shows while none was sent today) and removal.
/// </summary>
public class FriendListItem : MelmevoListItem<CFriend>
{
	#region SERIALIZE
	[SerializeField]	UILabel _nameLabel;
	[SerializeField]	UILabel _levelLabel;
	[SerializeField]	GameObject _sendGiftBtn;
	#endregion SERIALIZE

	public override void ImportData(int index, CFriend data)
	{
		base.ImportData(index, data);

		if (_data != null)
		{
			_nameLabel.text = _data.struserName;
			_levelLabel.text = string.Format("Lv. {0}", _data.nLevel);
			NGUITools.SetActive(_sendGiftBtn, _data.btSendedGift == 0);
		}
	}

	public void ClickMatchBtn()
	{
		GetComponentInParent<FriendWindow>().ClickFriendBattleBtn(_data, Constant.BATTLE_TYPE.BT_MATCH);
	}

	public void ClickSiegeBtn()
	{
		GetComponentInParent<FriendWindow>().ClickFriendBattleBtn(_data, Constant.BATTLE_TYPE.BT_SIEGE);
	}

	/// <summary>
	/// Invites the friend to a live match; the friend's answer comes as a popup
	/// (OnBattleWithFriendPVPMatchToFriendResponse).
	/// </summary>
	public void ClickLiveMatchBtn()
	{
		Send(PacketProtocol.ECLIENTINTER.CI_BattleWithFriendPVPMatchRequest);
	}

	public void ClickSendGiftBtn()
	{
		Send(PacketProtocol.ECLIENTINTER.CI_SendGiftToFriendRequest);
	}

	public void ClickDeleteBtn()
	{
		Send(PacketProtocol.ECLIENTINTER.CI_DeleteFriendRequest);
	}

	// the friend's csn to the server; the loading popup waits for the reply
	void Send(PacketProtocol.ECLIENTINTER type)
	{
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(type);
		packet.Encode4(_data.nCSN);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
