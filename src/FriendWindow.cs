using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friends screen (UIWindow.FRIEND). It shows the friend list, the friends whose gifts wait to be
/// taken, the friend requests received and sent, and the result of a user search. The friend
/// reply handlers (PacketHandler.ReplayFriendsAndMail/FriendsAndLiveLobby) find it as "FriendWindow(Clone)" and ask it to refresh.
/// </summary>
public class FriendWindow : UIWindowBase
{
	[SerializeField] private UILabel _friendCountLabel;
	[SerializeField] private UILabel _giftCountLabel;
	[SerializeField] private UILabel _receivedCountLabel;
	[SerializeField] private UILabel _sendCountLabel;

	[SerializeField] private GameObject _searchResult;
	[SerializeField] private GameObject _searchEmpty;
	[SerializeField] private UILabel _searchNameLabel;
	[SerializeField] private UILabel _searchLevelLabel;
	[SerializeField] private UIInput _searchInput;

	[SerializeField] private FriendList _friendListView;
	[SerializeField] private FriendGiftList _friendGiftListView;
	[SerializeField] private FriendReceivedList _receivedListView;

	private List<CFriend> _friendList = new List<CFriend>();
	private List<CFriend> _friendGiftList = new List<CFriend>();
	private List<CAddFriendRequest> _receivedList = new List<CAddFriendRequest>();
	private List<CAddFriendRequest> _sendList = new List<CAddFriendRequest>();
	private CSearchFriend _searchData = null;

	/// <summary> Friends not removed, by name. </summary>
	public List<CFriend> FriendList { get { return _friendList; } }
	/// <summary> Friends whose gift waits to be taken, by name. </summary>
	public List<CFriend> FriendGiftList { get { return _friendGiftList; } }
	/// <summary> Friend requests other players sent to this one, by name. </summary>
	public List<CAddFriendRequest> ReceivedList { get { return _receivedList; } }
	/// <summary> Friend requests this player sent, by name. </summary>
	public List<CAddFriendRequest> SendList { get { return _sendList; } }
	/// <summary> The last search result; null when nothing was found or nothing searched. </summary>
	public CSearchFriend SearchData { get { return _searchData; } }

	public override void Open(UIParam param)
	{
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);

		ReflashFriendList();
		ReflashFriendGiftList();
		ReflashFriendReceivedList();
		ReceivedSendAdd();

		_searchData = null;
		NGUITools.SetActive(_searchResult, false);
		NGUITools.SetActive(_searchEmpty, false);

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
	}

	public override void Close()
	{
		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
	}

	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	#region refresh (friend replies)
	public void ReflashFriendList()
	{
		_friendList = GSingleton<UserManager>.UniqueInstance.FriendManager.GetList();
		SetCount(_friendCountLabel, _friendList.Count);
		_friendListView.SetData(_friendList);

		// A friend removed or added changes who can send a gift too, and an answered request leaves
		// the sent list.
		ReflashFriendGiftList();
		ReceivedSendAdd();
	}

	public void ReflashFriendGiftList()
	{
		_friendGiftList = GSingleton<UserManager>.UniqueInstance.FriendManager.GetSendGiftList();
		SetCount(_giftCountLabel, _friendGiftList.Count);
		_friendGiftListView.SetData(_friendGiftList);
	}

	public void ReflashFriendReceivedList()
	{
		_receivedList = GSingleton<UserManager>.UniqueInstance.FriendReceiveRequestManager.GetList();
		SetCount(_receivedCountLabel, _receivedList.Count);
		_receivedListView.SetData(_receivedList);

		// An accepted request adds a friend.
		ReflashFriendList();
	}

	/// <summary>
	/// A friend request was sent: the sent list grows.
	/// </summary>
	public void ReceivedSendAdd()
	{
		_sendList = GSingleton<UserManager>.UniqueInstance.FriendSendRequestManager.GetList();
		SetCount(_sendCountLabel, _sendList.Count);
	}

	/// <summary>
	/// Shows the found user, or the "not found" text for null.
	/// </summary>
	public void ImportSearchData(CSearchFriend data)
	{
		_searchData = data;

		NGUITools.SetActive(_searchResult, _searchData != null);
		NGUITools.SetActive(_searchEmpty, _searchData == null);

		if (_searchData != null)
		{
			if (_searchNameLabel != null)
				_searchNameLabel.text = _searchData.struserName;
			if (_searchLevelLabel != null)
				_searchLevelLabel.text = string.Format("Lv. {0}", _searchData.nLevel);
		}
	}
	#endregion

	#region search
	/// <summary>
	/// Looks for the user of the name typed in the search field; the reply shows it (ImportSearchData).
	/// </summary>
	public void ClickSearchBtn()
	{
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SearchFriendRequest);
		packet.EncodeStr(_searchInput.value);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}

	/// <summary>
	/// The found user's add button: a friend request to that user, which joins the sent list.
	/// </summary>
	public void ClickAddFriendBtn()
	{
		if (_searchData == null)
			return;

		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SendAddFriendRequest);
		packet.Encode4(_searchData.nCSN);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
	#endregion

	/// <summary>
	/// A friend's row asks for a battle with that friend: a match against the friend's deck
	/// (BT_MATCH) or a siege of the friend's territory (BT_SIEGE). As the revenge buttons do, the
	/// start and battle types are set before the send; the reply loads the battle scene, which
	/// opens the friend's pre-battle window for them.
	/// </summary>
	public void ClickFriendBattleBtn(CFriend friend, Constant.BATTLE_TYPE type)
	{
		ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.FRIEND;
		GSingleton<UserManager>.UniqueInstance.BattleType = type;

		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(type == Constant.BATTLE_TYPE.BT_SIEGE
			? PacketProtocol.ECLIENTINTER.CI_BattleWithFriendSiegeRequest
			: PacketProtocol.ECLIENTINTER.CI_BattleWithFriendMatchRequest);
		packet.Encode4(friend.nCSN);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}

	private void SetCount(UILabel label, int count)
	{
		if (label != null)
			label.text = count.ToString("N0");
	}
}
