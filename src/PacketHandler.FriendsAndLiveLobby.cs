/*
 * Handles server packets for the friend list and for the friend and PVP dual-control lobby. Each
 * handler decodes its InPacket in a fixed field order and writes the results into UserManager
 * state, open UI windows, or the DaulControlPacketManager queue. Most handlers close the loading
 * popup and then read a four-byte error code: zero goes on to decode the rest, and any other value
 * goes to Constants.PopupErrorMSG. Friend requests sit in the send and receive request
 * dictionaries, keyed by CSN, and move into FriendManager when accepted. The pCurrentPopup field
 * ties an incoming match invitation to the later match result, which closes it.
 */
using UnityEngine;

using System.Collections.Generic;

using static PacketProtocol;
using NetworkModule;

using System;
using System.Net.Sockets;
using System.Text;
using UnityEngine.SceneManagement;

public partial class PacketHandler : GSingleton<PacketHandler>
{
	/// <summary>
	/// Result of this user's own add-friend request. On success it decodes the CAddFriendRequest
	/// that follows the error code and stores it in the sent-request manager under nFriendCSN. If
	/// the friend window is open, it is then told to refresh.
	/// </summary>
	public void OnSendAddFriendResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// The UIManager instance can be null, so it is checked first. The popup is closed before
		// the error code is read, so it also closes when the server reports an error.
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		// The error code is always the first field. The remaining fields are decoded only on the
		// zero branch, so on error the packet's other bytes are never read.
		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			CAddFriendRequest request = new CAddFriendRequest();
			request.DecodeFrom(iPacket);

			CAddFriendRequestManager s_request_list = GSingleton<UserManager>.UniqueInstance.FriendSendRequestManager;
			// Dictionary.Add throws ArgumentException if the same nFriendCSN is already stored. A
			// second success for the same friend, before its entry is removed, would end this
			// handler at this line.
			s_request_list.dictRequest.Add(request.nFriendCSN, request);

			// GameObject.Find matches the exact name Unity gives an instantiated copy and finds
			// only active objects. When the window is not open, only the request data changes.
			GameObject go = GameObject.Find("FriendWindow(Clone)");

			if (go != null)
			{
				FriendWindow s_window = go.GetComponent<FriendWindow>();

				if (s_window != null)
				{
					s_window.ReceivedSendAdd();
				}
			}
		}else		
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// A friend request sent to this user by someone else. It is stored in the receive manager
	/// under the sender's CSN, and then the received-request count in BasicUI is refreshed. Adding
	/// a CSN that is already present throws, as in the send case.
	/// </summary>
	public void OnSendAddFriendResponse(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			CAddFriendRequest request = new CAddFriendRequest();
			request.DecodeFrom(iPacket);

			CAddFriendRequestManager s_request_list = GSingleton<UserManager>.UniqueInstance.FriendReceiveRequestManager;
			s_request_list.dictRequest.Add(request.nFriendCSN, request);

            LimitedSingleton<BasicUI>.Instance.RefreshFriendReceivedCount();
            
		}
		else
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// Result of this user's answer to a received friend request. The payload after the error code
	/// is an accept byte followed by a CFriend. The online and gift flags are forced locally, so
	/// the new friend shows as online with no gift sent.
	/// </summary>
	public void OnSendAddFriendResponseResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			byte bIsAccept = iPacket.Decode1();
			CFriend pFriendInfo = new CFriend();
			pFriendInfo.DecodeFrom(iPacket);

			pFriendInfo.btSendedGift = 0;
			pFriendInfo.btOnline = 1;

			CAddFriendRequestManager s_request_list = GSingleton<UserManager>.UniqueInstance.FriendReceiveRequestManager;
			// This new object is replaced by TryGetValue's out value. The popup appears only if
			// the request was still in the receive list.
			CAddFriendRequest request = new CAddFriendRequest();

			if (s_request_list.dictRequest.TryGetValue(pFriendInfo.nCSN, out request))
			{
				s_request_list.dictRequest.Remove(pFriendInfo.nCSN);
				MessagePopupWindowParam s_param = new MessagePopupWindowParam();

				// Only a byte value of exactly 1 counts as accept. For example, 1 formats string
				// 461 with the friend's name, while 0 or any other value formats string 462.
				if (bIsAccept == 1)
                {
                    s_param.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(461, false), pFriendInfo.struserName);
                }
				else
                {
                    s_param.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(462, false), pFriendInfo.struserName);
                }

				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, s_param);
			}

			// Insertion into FriendManager depends only on the accept byte, not on whether the
			// request was found in the receive list above.
			if (bIsAccept == 1)
			{
				CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
				s_friend_list.InsertFriend(pFriendInfo);
			}
			
			GameObject go = GameObject.Find("FriendWindow(Clone)");

			if (go != null)
			{
				FriendWindow s_window = go.GetComponent<FriendWindow>();

				if (s_window != null)
				{
					s_window.ReflashFriendReceivedList();
				}
			}
            // The received count is refreshed on every success, including when no matching request
            // was found.
            LimitedSingleton<BasicUI>.Instance.RefreshFriendReceivedCount();
        }
		else
			Constants.PopupErrorMSG(e_errorCode);
	}
	
	/// <summary>
	/// The other user's answer to a request this user sent. The request is dropped from the send
	/// manager; Dictionary.Remove returns false instead of throwing when the CSN is absent. The
	/// friend is inserted only on accept, and the friend list window is refreshed.
	/// </summary>
	public void OnSendAddFriendResponseResultToFriendResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			byte bIsAccept = iPacket.Decode1();
			CFriend pFriendInfo = new CFriend();
			pFriendInfo.DecodeFrom(iPacket);

			pFriendInfo.btSendedGift = 0;
			pFriendInfo.btOnline = 1;

			CAddFriendRequestManager s_request_list = GSingleton<UserManager>.UniqueInstance.FriendSendRequestManager;
			s_request_list.dictRequest.Remove(pFriendInfo.nCSN);
			

			if (bIsAccept == 1)
			{
				CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
				s_friend_list.InsertFriend(pFriendInfo);
			}

			GameObject go = GameObject.Find("FriendWindow(Clone)");

			if (go != null)
			{
                FriendWindow s_window = go.GetComponent<FriendWindow>();

                if (s_window != null)
                {
                    s_window.ReflashFriendList();
                }
            }
            
            // Unlike the receive-side handlers, BasicUI is null-checked here before the count
            // refresh.
            if(LimitedSingleton<BasicUI>.Instance != null)
                LimitedSingleton<BasicUI>.Instance.RefreshFriendReceivedCount();
        }
		else
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// Friend deletion result. The payload after the error code is only the removed friend's CSN.
	/// The friend entry is flagged with btIsRemoved = 1 rather than taken out of FriendManager, so
	/// the object returned by GetFriend carries the mark. The popup uses string 463 with that
	/// friend's name.
	/// </summary>
	public void OnDeleteFriendResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			int nCSN = (int)iPacket.Decode4();
			CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
			CFriend pFriendInfo = new CFriend();
			// The bool result of GetFriend is not checked. The code that follows reads pFriendInfo
			// directly.
			s_friend_list.GetFriend(nCSN, out pFriendInfo);
			pFriendInfo.btIsRemoved = 1;

			GameObject go = GameObject.Find("FriendWindow(Clone)");

			if (go != null)
			{
				FriendWindow s_window = go.GetComponent<FriendWindow>();

				if (s_window != null)
				{
					s_window.ReflashFriendList();
				}
			}

			MessagePopupWindowParam s_param = new MessagePopupWindowParam();
			s_param.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(463, false), pFriendInfo.struserName);
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, s_param);
		}
		else
		Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// Presence push with no error code and no loading popup to close. The payload is the CSN and
	/// an online byte, copied as-is into btOnline. A CSN that is not in FriendManager is ignored.
	/// </summary>
	public void OnFriendOnlineOffline(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		int nCSN = (int)iPacket.Decode4();
		byte bIsOnline = iPacket.Decode1();

		CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
		CFriend pFriend = new CFriend();

		if (s_friend_list.GetFriend(nCSN, out pFriend))
		{
			pFriend.btOnline = bIsOnline;
		}
	}

	/// <summary>
	/// Server result for this user's match invitation to a friend. A pending invitation popup is
	/// closed before the error code is read, so it closes on both success and error. On success, a
	/// one-line message names the friend.
	/// </summary>
	public void OnBattleWithFriendPVPMatchResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		if(pCurrentPopup != null)
        {
			// pCurrentPopup is cleared after closing, so a later result does not close the same
			// window twice.
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(pCurrentPopup);
			pCurrentPopup = null;
        }

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			int nCSN = (int)iPacket.Decode4();

			CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
			CFriend pFriend = new CFriend();
			s_friend_list.GetFriend(nCSN, out pFriend);

			MessagePopupWindowParam s_param = new MessagePopupWindowParam();
			s_param.Text = $"{pFriend.struserName} 님에게 요청을 보냈습니다.";
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, s_param);
		}
		else
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// A friend's match invitation to this user, read without an error code. It opens a yes/no
	/// popup whose two buttons send the same request-response packet, differing only in the answer
	/// byte.
	/// </summary>
	public void OnBattleWithFriendPVPMatchToFriend(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		int nCSN = (int)iPacket.Decode4();

		CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
		CFriend pFriend = new CFriend();
		s_friend_list.GetFriend(nCSN, out pFriend);

		MessageYesNoPopupWindowParam s_param = new MessageYesNoPopupWindowParam();
		s_param.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(723, false), pFriend.struserName);

		// The lambdas capture nCSN, so each button answers the invitation it was built for. The
		// outgoing layout is a four-byte CSN followed by one byte: 1 for yes, 0 for no.
		s_param.FuncClickYesBtn = () =>
								{
									OutPacket packet = new OutPacket(ECLIENTINTER.CI_BattleWithFriendPVPMatchRequestResponse);

									packet.Encode4(nCSN);
									packet.Encode1(1);

									MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
								};

		s_param.FuncClickNoBtn = () =>
								{
									OutPacket packet = new OutPacket(ECLIENTINTER.CI_BattleWithFriendPVPMatchRequestResponse);

									packet.Encode4(nCSN);
									packet.Encode1(0);

									MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
								};
		// The popup is kept in pCurrentPopup so OnBattleWithFriendPVPMatchResult can close it.
		// With no UIManager, no popup opens and pCurrentPopup is left unchanged.
		if (LimitedSingleton<UIManager>.Instance != null)
			pCurrentPopup = LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, s_param);
	}

	/// <summary>
	/// The friend's answer to this user's match invitation: a CSN, then an accept byte. A value of
	/// 1 shows string 725 with the friend's name. Any other value shows string 722's neighbour,
	/// string 724, which takes no name.
	/// </summary>
	public void OnBattleWithFriendPVPMatchToFriendResponse(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		int nCSN = (int)iPacket.Decode4();
		byte bIsAccept = iPacket.Decode1();

		CFriendManager s_friend_list = GSingleton<UserManager>.UniqueInstance.FriendManager;
		CFriend pFriend = new CFriend();
		s_friend_list.GetFriend(nCSN, out pFriend);

		MessageYesNoPopupWindowParam s_param = new MessageYesNoPopupWindowParam();

        if (bIsAccept == 1)
		{
			s_param.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(725, false), pFriend.struserName);
		}
		else
		{
			s_param.Text = GSingleton<StringTable>.UniqueInstance.GetString(724, false);
		}

		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, s_param);
	}

	/// <summary>
	/// Lobby creation result for a dual-control match. After the error code, the wire order is: an
	/// eight-byte lobby serial, an eight-byte session key, a four-byte IPv4 value, a string IP, a
	/// two-byte port, a four-byte attacker CSN and a PVE byte. Every field is read in that order,
	/// so changing one read shifts all the later ones.
	/// </summary>
	public void OnBattleWithFriendPVPMatchCreateLobbyResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Debug.Log("OnBattleWithFriendPVPMatchCreateLobbyResult");
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			long nLobbySrl = (long)iPacket.Decode8();
			long nSessionkey = (long)iPacket.Decode8();
			int nIPv4 = (int)iPacket.Decode4();
			string strIp = iPacket.DecodeStr();
			int nPort = iPacket.Decode2();
			int nAttackerCSN = (int)iPacket.Decode4();
			byte bIsPVE = iPacket.Decode1();

			// The lobby serial, attacker CSN and PVP-control flag are stored whether or not the
			// lobby is PVE.
			GSingleton<UserManager>.UniqueInstance.nLobbySrl = nLobbySrl;

            GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN = nAttackerCSN;

            GSingleton<UserManager>.UniqueInstance.bIsPVPControl = true;

			// The battle address is set up for any PVE byte other than 1, including 0 and 2.
			if (bIsPVE != 1)
			{
                // The cast from long to uint keeps only the low 32 bits in the default unchecked
                // context. For example, 0x1_0000_0005 becomes 5.
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.BATTLE_SESSIONKEY = (uint)nSessionkey;
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetAddressInfo(strIp, nPort);
				Debug.Log(GSingleton<UserManager>.UniqueInstance.nLobbySrl.ToString() + " : lobby id");
			}
		}
		else
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// Server request to switch servers for a PVP match. The start type is set to DUALCONTROL
	/// before MoveServer runs, so the value is already in place during the switch.
	/// </summary>
	public void OnMoveServerForPVP(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
        if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.DUALCONTROL;
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.MoveServer();
    }

	/// <summary>
	/// Starts loading the dual-control battle. It reads a four-byte map ID, then the friend-control
	/// byte, then the zero-rank byte; any nonzero byte counts as true. All state is set before
	/// LoadScene, so the battle scene sees the final values.
	/// </summary>
	public void OnStartLoadPVPControlLobby(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		GSingleton<UserManager>.UniqueInstance.pvpUserData.nMapID = (int)iPacket.Decode4();
        byte bIsFriendControl = iPacket.Decode1();
        byte bIsZeroRank = iPacket.Decode1(); // 아이언 랭크인지


        ClassSingleton<BattleInfoManager>.Instance.BattleStageID = GSingleton<UserManager>.UniqueInstance.pvpUserData.nMapID;
        Debug.Log($"BattleMap Id : {ClassSingleton<BattleInfoManager>.Instance.BattleStageID}");

		ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.DUALCONTROL;

        GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsFriendcontrol = (bIsFriendControl > 0) ? true : false;
        GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsZero = (bIsZeroRank > 0) ? true : false;

        // Friend-control matches use BT_NONE, and every other match uses BT_MATCH.
        if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsFriendcontrol)
            GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_NONE;
        else
            GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_MATCH;

        ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
	}

	/// <summary>
	/// Data about the other side for a dual-control match. The wire order is: a four-byte UID, a
	/// team byte, the fields consumed by DecodeFromForPVPControl, a four-byte win rate, and four
	/// two-byte values (user rank, opponent rank, win gain, lose gain). The rank gains are stored,
	/// and then a DPSetOtherUserData is queued.
	/// </summary>
	public void OnSendOtherUserData(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        int nUid = (int)iPacket.Decode4();
        byte nTeamID = iPacket.Decode1();

        GSingleton<UserManager>.UniqueInstance.pvpUserData.DecodeFromForPVPControl(iPacket);
        int nExpectWinRate = (int)iPacket.Decode4();
        short nUserRank = (short)iPacket.Decode2();
        short nOpponentTeamRank = (short)iPacket.Decode2();
		short nWinRankGain = (short)iPacket.Decode2();
		short nLoseRankGain = (short)iPacket.Decode2();

		GSingleton<UserManager>.UniqueInstance.pvpUserData.nWinGetRank = nWinRankGain;
		GSingleton<UserManager>.UniqueInstance.pvpUserData.nLoseGetRank = nLoseRankGain;
       
        // Team 1 compares ranks the other way round from any other team ID. For example, team 1
        // with ranks 1200 vs 1100 sets the flag, and team 2 with ranks 1000 vs 1100 sets it. The
        // flag is only ever set to true here, so an earlier true stays until pvpUserData.Reset.
        if (nTeamID == 1)
        {
            if (nUserRank > nOpponentTeamRank)
            {
                GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsLess = true;
            }
        }
        else
        {
            if (nUserRank < nOpponentTeamRank)
            {
                GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsLess = true;
            }
        }
        ClassSingleton<DaulControlPacketManager>.Instance.AddPacket(new DPSetOtherUserData());
    }

    /// <summary>
    /// Closes the loading popup and reads the four-byte error code. The packet has no other effect
    /// here.
    /// </summary>
    public void OnBattleWithFriendPVPMatchEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();
    }

    /// <summary>
    /// Someone gave up in the lobby. The given-up CSN is compared with this user's own CSN to pick
    /// the message text. With a UIManager, cleanup waits for the popup's delAction; without one, it
    /// runs at once. All four cleanup copies must be kept identical.
    /// </summary>
    public void OnLobbyGiveUpResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		int nCharSrl = (int)iPacket.Decode4();

        if (GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nCharSrl)
        {
			if (LimitedSingleton<UIManager>.Instance != null)
			{
				MessagePopupWindowParam s_param = new MessagePopupWindowParam();
				s_param.Text = "기권하였습니다.";
				s_param.delAction = () =>
				{
					// PreDestroy runs before Destroy. Unity's Destroy removes the object only at
					// the end of the frame.
					BattleMapPreLoader bc = UnityEngine.Object.FindObjectOfType<BattleMapPreLoader>();
					if (bc != null)
					{
						bc.PreDestroy();
						UnityEngine.Object.Destroy(bc.gameObject);
					}
					// bIsFriendcontrol is read before Reset clears pvpUserData, so the return
					// scene matches the match just left: TerritoryManage01 for friend control,
					// BattleTypeChoice otherwise.
					if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsFriendcontrol)
					{
						ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
					}
                    else
                    {
                        ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
                    }
                    // Reset and the bIsPVPControl flag are cleared after the scene load is
                    // requested, and they also clear any bIsRankIsLess flag left over from
                    // OnSendOtherUserData.
                    GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
                    GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
				};

				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, s_param);
			}
            else
            {
				BattleMapPreLoader bc = UnityEngine.Object.FindObjectOfType<BattleMapPreLoader>();
				if (bc != null)
				{
					bc.PreDestroy();
					UnityEngine.Object.Destroy(bc.gameObject);
				}
				if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsFriendcontrol)
				{
					ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
				}
				else
				{
					ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
				}
				GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
				GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
			}
		}
        else
        {
			if (LimitedSingleton<UIManager>.Instance != null)
			{
				MessagePopupWindowParam s_param = new MessagePopupWindowParam();
				// The opponent's name is read from PVPUserInfo when the message is built, before
				// the delAction later resets pvpUserData.
				s_param.Text = $"{GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.StrGameName} 님이 전투를 포기하였습니다.";
				s_param.delAction = () =>
				{
					BattleMapPreLoader bc = UnityEngine.Object.FindObjectOfType<BattleMapPreLoader>();
					if (bc != null)
					{
						bc.PreDestroy();
						UnityEngine.Object.Destroy(bc.gameObject);
					}
					if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsFriendcontrol)
					{
						ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
					}
					else
					{
						ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
					}
					GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
					GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
				};

				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, s_param);
			}
			else
			{
				BattleMapPreLoader bc = UnityEngine.Object.FindObjectOfType<BattleMapPreLoader>();
				if (bc != null)
				{
					bc.PreDestroy();
					UnityEngine.Object.Destroy(bc.gameObject);
				}
				if (GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsFriendcontrol)
				{
					ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
				}
				else
				{
					ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
				}
				GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
				GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
			}
		}
    }

    /// <summary>
    /// Deck change in the lobby. It reads a four-byte CSN, a one-byte deck index and exactly ten
    /// eight-byte equipment IDs (80 bytes). The change is queued only when the CSN matches
    /// pvpUserData.PVPUserInfo.CSN; updates for any other CSN are decoded and dropped.
    /// </summary>
    public void OnLobbyDeckUpdateResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (e_errorCode == 0)
        {
            int oCharSrl = (int)iPacket.Decode4();
            byte nIndex = iPacket.Decode1();

            // The count of 10 is fixed in the wire format. It has to match the server, or every
            // later field in the packet would be misread.
            long[] equipIndex = new long[10];

            for (int i = 0; i < 10; ++i)
            {
                equipIndex[i] = (long)iPacket.Decode8();
            }

			System.Collections.Generic.List<long> equipIndexList = new System.Collections.Generic.List<long>(equipIndex);

            if (oCharSrl == GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.CSN)
                ClassSingleton<DaulControlPacketManager>.Instance.AddPacket(new DPUpdateDeckNumber(nIndex, equipIndexList));
        }
        else
            Constants.PopupErrorMSG(e_errorCode);
    }

    /// <summary>
    /// Formation change. It reads a four-byte CSN and then exactly twelve two-byte hero slot
    /// values. A DPUpdateFormation is queued only for the CSN in pvpUserData.PVPUserInfo.
    /// </summary>
    public void OnLobbyFormationUpdateResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();
        if (e_errorCode == 0)
        {
            int oCharSrl = (int)iPacket.Decode4();

            int[] heroSlot = new int[12];

            for (int i = 0; i < 12; ++i)
            {
                heroSlot[i] = iPacket.Decode2();
            }
            System.Collections.Generic.List<int> heroSlotList = new System.Collections.Generic.List<int>(heroSlot);

            if (oCharSrl == GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.CSN)
                ClassSingleton<DaulControlPacketManager>.Instance.AddPacket(new DPUpdateFormation(heroSlotList));
		}
        else
            Constants.PopupErrorMSG(e_errorCode);
    }

    /// <summary>
    /// Formation-number change. It reads a four-byte CSN and a four-byte number, and queues the
    /// number only for pvpUserData.PVPUserInfo's CSN.
    /// </summary>
    public void OnLobbyFormationNumberUpdateResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (e_errorCode == 0)
        {
            int oCharSrl = (int)iPacket.Decode4();
            int nFormationNumber = (int)iPacket.Decode4();

            if (oCharSrl == GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.CSN)
                ClassSingleton<DaulControlPacketManager>.Instance.AddPacket(new DPSetFormationNumber(nFormationNumber));
        }
        else
            Constants.PopupErrorMSG(e_errorCode);
	}

    /// <summary>
    /// Item slot change. It reads a four-byte CSN and two eight-byte slot values, and changes no
    /// client state.
    /// </summary>
    public void OnLobbyItemUpdateResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (e_errorCode == 0)
        {
            int oCharSrl = (int)iPacket.Decode4();

            long[] itemSlot = new long[2];

            for (int i = 0; i < 2; ++i)
            {
                itemSlot[i] = (long)iPacket.Decode8();
            }
        }
        else
            Constants.PopupErrorMSG(e_errorCode);
    }

    /// <summary>
    /// Ready status. It reads the CSN and a ready byte. The byte is stored in btReadyOK only when
    /// the CSN is not this user's own, so btReadyOK tracks the other side's readiness.
    /// </summary>
    public void OnLobbyReadyToStartResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (e_errorCode == 0)
        {
            int sCharSrl = (int)iPacket.Decode4();  // 시작한 팀의 캐릭터 정보 -> 순서 확인
            byte bOK = iPacket.Decode1();

            if (GSingleton<UserManager>.UniqueInstance.UserInfo.CSN != sCharSrl)
            {
                GSingleton<UserManager>.UniqueInstance.pvpUserData.btReadyOK = bOK;
            }
            if (bOK == 1)
            {
                Debug.Log($"battle start  myteam {sCharSrl}");
            }
        }
        else
            Constants.PopupErrorMSG(e_errorCode);
    }

    /// <summary>
    /// Countdown start. On success it finds the dual-control info window and starts its count. If
    /// no such window exists, nothing further happens.
    /// </summary>
    public void OnLobbyCountdownToStart(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		Debug.Log("Count Start");
		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (e_errorCode == 0)
        {
            BattleInfoPvPDualControlWindow go = GameObject.FindObjectOfType<BattleInfoPvPDualControlWindow>();

            // 시간 측정 2초
            if (go != null) go.StartBattleCount(2);
        }
		else
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// Battle start for a friend-control match. The read position is saved before the error code so
	/// that EncodeForReplay can copy the packet from its start into the replay packet. The body
	/// then decodes the attacker CSN and the combat room. When not watching a replay, it needs a
	/// BattleMapPreLoader in the scene for GamePostLoad.
	/// </summary>
	public void OnFriendControlMatchStartBattleResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		int prevPos = iPacket.Position;
		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			int attackerCSN = (int)iPacket.Decode4();

			CBattleInfoManager s_battle_info = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;
			// combatRoom decodes its own fields from the current position, right after the
			// attacker CSN. Anything that replay encoding relies on has to follow this order.
			s_battle_info.combatRoom.DecodeFrom(iPacket);

			if (iPacketForReplay != null)
			{
				EncodeForReplay(iPacket, prevPos, iPacketForReplay);
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bReplaySettingUnit = true;
			}

			Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

			// While a replay is being watched, the PVP-control flags are not set and no post-load
			// is triggered; only the room data and replay setup change.
			if (!MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay)
			{
				BattleMapPreLoader bmpl = GameObject.FindObjectOfType<BattleMapPreLoader>();

                GSingleton<UserManager>.UniqueInstance.bIsPVPControl = true;
                GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN = attackerCSN;
                bmpl.GamePostLoad();
			}
		}
		else
			Constants.PopupErrorMSG(e_errorCode);
	}

	/// <summary>
	/// Battle start for a PVP-control match. The body matches OnFriendControlMatchStartBattleResult
	/// line for line, so changes to one usually belong in both.
	/// </summary>
	public void OnPVPControlMatchStartBattleResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		int prevPos = iPacket.Position;
		Constant.ErrorCode e_errorCode = (Constant.ErrorCode)iPacket.Decode4();

		if (e_errorCode == 0)
		{
			int attackerCSN = (int)iPacket.Decode4();

			CBattleInfoManager s_battle_info = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;
			s_battle_info.combatRoom.DecodeFrom(iPacket);

			if (iPacketForReplay != null)
			{
				EncodeForReplay(iPacket, prevPos, iPacketForReplay);
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bReplaySettingUnit = true;
			}

			Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

			if (!MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay)
			{
				BattleMapPreLoader bmpl = GameObject.FindObjectOfType<BattleMapPreLoader>();

                GSingleton<UserManager>.UniqueInstance.bIsPVPControl = true;
                GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN = attackerCSN;
                bmpl.GamePostLoad();
			}
		}
		else
			Constants.PopupErrorMSG(e_errorCode);
	}
}
