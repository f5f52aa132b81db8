/*
 * Handles the server's responses for battle replays, friends and gifts, invitations, battles
 * against a friend's castle or match, coupons, in-app start, channel chat and mail. Most handlers
 * read a four-byte error code first, decode the rest of the packet only on success, and otherwise
 * show the error popup. Decoded results go into shared singleton state (UserManager's user info
 * and friend, mail, hero and inventory managers, BattleInfoManager, the client item managers). Any
 * open window, looked up by its cloned prefab name, is then refreshed. StartReplay is a coroutine
 * that plays back a recorded packet stream, waiting for each record's time offset before it
 * handles or forwards that record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class PacketHandler : GSingleton<PacketHandler>
{
	/// <summary>
	/// Reads records laid out as a two-byte second offset, a two-byte packet id, then the packet's
	/// own payload, until the stream position reaches its length. Each record's body is read from
	/// wherever the previous one left the position, so every branch must consume exactly its
	/// payload or later records are misread. As a coroutine it must be started with StartCoroutine
	/// and yields once per record.
	/// </summary>
	private IEnumerator StartReplay(ReplayStruct replay)
	{
		// Picks which battle-end packet is decoded inline here: with 1 only the siege end, with 0
		// only the match end; any other battle-end packet is forwarded like any other record.
		byte btIsSiege 						= replay.btIsSiege;
		NetworkModule.InPacket iPacket 		= replay.replayBinary;
		// Holds a tick count, not seconds, taken once; every wait below is measured from this
		// start so the delays do not add up.
		long nStartSecond		 	 		= System.DateTime.Now.Ticks;

		while (iPacket.Position < iPacket.Length)
		{
			// Offset in seconds from replay start at which this record should play; 0 means play
			// it at once.
			int nSecond 					= iPacket.Decode2();
			PacketProtocol.EINTERCLIENT ePacket	= (PacketProtocol.EINTERCLIENT)iPacket.Decode2();

			float fWait = 0.0f;
			// Only a non-zero offset reads the clock; a zero offset keeps fWait at 0.
			if (0 != nSecond)
			{
				long nCurrent 	= System.DateTime.Now.Ticks;
				// Ticks are 100 ns units, so dividing by 10,000,000 gives whole elapsed seconds,
				// and the long division truncates before it is subtracted from nSecond. For example,
				// 25,000,000 ticks is 2 s, and with nSecond 3 the wait is 1.
				fWait 			= nSecond - (nCurrent - nStartSecond) / 10000000;
			}

			// If playback has fallen behind, the computed wait is zero or negative, and the next
			// record goes out at the earliest resume instead of being delayed further.
			yield return new UnityEngine.WaitForSeconds(fWait);

			// Siege end layout: result and attacker (4 bytes each), fame for both sides, end state
			// and star (1 byte each), fight money (2), ally dead and ally total (1 each),
			// remaining time (2), then two resource arrays.
			if (1 == btIsSiege && PacketProtocol.EINTERCLIENT.IC_PVPSiegeBattleEnd == ePacket)
			{
				int nRes 							= (int)iPacket.Decode4();
				int nAttacker						= (int)iPacket.Decode4();
				sbyte btGetFame						= (sbyte)iPacket.Decode1();
				sbyte btTargetGetFame				= (sbyte)iPacket.Decode1();
				Constant.COMBAT_END_STATE eEndState	= (Constant.COMBAT_END_STATE)iPacket.Decode1();
				Constant.COMBAT_END_STAR eStar	 	= (Constant.COMBAT_END_STAR)iPacket.Decode1();
				short nEarnFightMoney 				= (short)iPacket.Decode2();
				byte btTotalAllyDeadCount 			= (byte)iPacket.Decode1();
				byte btTotalAllyCount 				= (byte)iPacket.Decode1();
				short nRemainTime					= (short)iPacket.Decode2();
				
				// Both arrays are sized RT_COUNT, but the loops start at RT_GOLD, so any slots
				// below RT_GOLD keep their zero.
				int [] nrgTotalSteal				= new int [(int)ResConstant.RESOURCE_TYPE.RT_COUNT];
				int [] nrgBonus						= new int [(int)ResConstant.RESOURCE_TYPE.RT_COUNT];
				
				for (int i = (int)ResConstant.RESOURCE_TYPE.RT_GOLD ; i < (int)ResConstant.RESOURCE_TYPE.RT_COUNT ; ++i)
				{
					// All steal amounts come first, one four-byte value per resource type,
					// followed by all bonus amounts in the same type order.
					nrgTotalSteal[i] 	= (int)iPacket.Decode4(); 
				}

				for (int i = (int)ResConstant.RESOURCE_TYPE.RT_GOLD ; i < (int)ResConstant.RESOURCE_TYPE.RT_COUNT ; ++i)
				{
					nrgBonus[i]			= (int)iPacket.Decode4(); 
				}
			}
			else if (0 == btIsSiege && PacketProtocol.EINTERCLIENT.IC_PVPMatchBattleEnd == ePacket)
			{
				sbyte btGetFame						= (sbyte)iPacket.Decode1();
				sbyte btTargetGetFame				= (sbyte)iPacket.Decode1();
				Constant.COMBAT_END_STATE eEndState	= (Constant.COMBAT_END_STATE)iPacket.Decode1();
				Constant.COMBAT_END_STAR eStar	 	= (Constant.COMBAT_END_STAR)iPacket.Decode1();
				short nEarnFightMoney 				= (short)iPacket.Decode2();
				byte btTotalAllyDeadCount 			= (byte)iPacket.Decode1();
				byte btTotalEnemyDeadCount			= (byte)iPacket.Decode1();
				byte btTotalAllyCount 				= (byte)iPacket.Decode1();
				byte btTotalEnemyCount				= (byte)iPacket.Decode1();
				short nRemainTime					= (short)iPacket.Decode2();

				int [] nrgBonus						= new int [(int)ResConstant.RESOURCE_TYPE.RT_COUNT];
				for (int i = (int)ResConstant.RESOURCE_TYPE.RT_GOLD ; i < (int)ResConstant.RESOURCE_TYPE.RT_COUNT ; ++i)
				{
					nrgBonus[i]			= (int)iPacket.Decode4(); 
				}
			}
			else
			{
				// Every other record, including a battle end of the kind btIsSiege did not select,
				// is forwarded with a null replay packet; that call must leave the position at the
				// start of the next record.
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.HandleReplayPacket(ePacket, iPacket, null);
			}
		}
	}

	/// <summary>
	/// 전투 리플레이 요청 : 응답
	/// </summary>
	public void OnGetBattleReplayResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// Entry point for a normal battle replay; the payload after the error code is handed on
		// untouched to ReplayPacketSaveTransfer.
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();

		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// The transfer object is created before the scene load and is then found again by type
			// rather than kept in a local.
			GameObject obj 				= new GameObject("ReplayPacketSaveTransfer");
			obj.AddComponent<ReplayPacketSaveTransfer>();

			// Scene load is requested first; the watching flag and the data loading follow within
			// this same call.
			ClassSingleton<SceneLoader>.Instance.LoadScene("ReplayScene");

			//리플레이 보고 있다고 알려 주어야 에러 방지
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay 	= true;

			ReplayPacketSaveTransfer replay 		= GameObject.FindObjectOfType<ReplayPacketSaveTransfer>();
			// The packet's position is just past the error code, so DataLoading receives the
			// replay body; false marks a normal battle, while the control-battle handler below
			// passes true and otherwise matches this one.
			replay.DataLoading (iPacket, false);
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 컨트롤 전투 리플레이 요청 : 응답
	/// </summary>
	public void OnGetControlBattleReplayResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// Same sequence as OnGetBattleReplayResult; only the flag passed to DataLoading differs.
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();

		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			GameObject obj 				= new GameObject("ReplayPacketSaveTransfer");
			obj.AddComponent<ReplayPacketSaveTransfer>();

			ClassSingleton<SceneLoader>.Instance.LoadScene("ReplayScene");

			//리플레이 보고 있다고 알려 주어야 에러 방지
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay 	= true;

			ReplayPacketSaveTransfer replay 		= GameObject.FindObjectOfType<ReplayPacketSaveTransfer>();
			replay.DataLoading (iPacket, true);
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 친구 목록 갱신 요청 : 응답
	/// </summary>
	public void OnUpdateFriendListResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// The list is decoded into a fresh manager and then handed to the user's own manager
		// through UpdateFriendList, rather than decoding straight into the live list.
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			CFriendManager friendManager = new CFriendManager();
			friendManager.DecodeFrom(iPacket);
			CFriendManager pMyFriendManager = GSingleton<UserManager>.UniqueInstance.FriendManager;
			pMyFriendManager.UpdateFriendList(friendManager);
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 친구 목록 갱신(타겟 유저에게) : 응답
	/// </summary>
	public void OnUpdateFriendListToTargetUser(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// Pushed by the server with no error code: the packet starts directly with one friend
		// record, which is inserted into the user's friend list.
		CFriend friend = new CFriend();
		friend.DecodeFrom(iPacket);
		CFriendManager pMyFriendManager = GSingleton<UserManager>.UniqueInstance.FriendManager;
		pMyFriendManager.InsertFriend(friend);
	}

	/// <summary>
	/// 대상 유저에게 선물 요청 : 응답
	/// </summary>
	public void OnSendGiftToFriendResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// On success the payload is the CSN of the friend who received the gift.
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();

		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			if(null != LimitedSingleton<UIManager>.Instance)
			{
				LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
			}
			
			// Unlike the handlers below, this one closes the loading popup only after checking the
			// error code, before reading the friend's CSN.
			int CSN = (int)iPacket.Decode4();

			CFriendManager pMyFriendManager = GSingleton<UserManager>.UniqueInstance.FriendManager;

			CFriend friend = null;
			// GetFriend leaves friend null when the CSN is not in the list; the null check below
			// handles that case.
			pMyFriendManager.GetFriend(CSN, out friend);

			UserInfo pMyInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			if(null != friend)
			{
				// Marks the friend as already gifted and counts one more sent gift for the user.
				friend.btSendedGift = 1;

				pMyInfo.SendGiftToFriendCount++;

				// The friend window is found by its instantiated prefab name; if it is not open,
				// only the data changes.
				GameObject obj = GameObject.Find("FriendWindow(Clone)");
				if(null != obj)
				{
					FriendWindow friendWindow = obj.GetComponent<FriendWindow>();
					if(null != friendWindow)
					{
						friendWindow.ReflashFriendList();
					}
				}

				MessagePopupWindowParam messageParam = new MessagePopupWindowParam();
				// The friend's name fills the placeholder of the FRIEND_MESSAGE_0 format string.
				messageParam.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.FRIEND_MESSAGE_0, false), friend.struserName);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, messageParam);
			}
			else
			{
				// An unknown CSN changes no state and shows no popup; it logs the CSN and every
				// CSN currently held, as a diagnostic.
				UnityEngine.Debug.LogWarning("not exist friend csn:" + CSN);

				foreach(KeyValuePair<int, CFriend> single in pMyFriendManager.dictFriendByCSN)
				{
					UnityEngine.Debug.LogWarning("current friend csn:" + single.Value.nCSN);
				}
			}
		}
		else
		{
			if(null != LimitedSingleton<UIManager>.Instance)
			{
				LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
			}
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 대상 유저에게 선물 요청 : 받는 사람이 온라인이었을 때
	/// </summary>
	public void OnSendGiftToFriendOnline(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// Pushed when a friend sends this user a gift while online: no error code, just the
		// sender's CSN.
		int CSN = (int)iPacket.Decode4();

		CFriendManager pMyFriendManager = GSingleton<UserManager>.UniqueInstance.FriendManager;
		CFriend friend = null;
		pMyFriendManager.GetFriend(CSN, out friend);

		// An unknown CSN is ignored; otherwise the received flag is set and the received-gift
		// counter on the basic UI is redrawn.
		if(null != friend)
		{
			friend.btReceivedGift = 1;
			LimitedSingleton<BasicUI>.Instance.RefreshFriendReceivedCount();
		}
	}

	/// <summary>
	/// 대상 유저에게 받은 선물을 수령 : 응답
	/// </summary>
	public void OnReceiveGiftFromFriendResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// The loading popup is closed before anything is decoded, so it closes on both success and
		// error.
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}
		
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			int CSN = (int)iPacket.Decode4();
			// The server sends the user's fight money total after receiving the gift, not the gift
			// amount.
			long nReceivedFightMoney = (long)iPacket.Decode8();
			
			CFriendManager pMyFriendManager = GSingleton<UserManager>.UniqueInstance.FriendManager;

			CFriend friend = null;
			pMyFriendManager.GetFriend(CSN, out friend);

			if(null != friend)
			{
				// Clears the pending flag so the gift can no longer be collected.
				friend.btReceivedGift = 0;

				UserInfo pMyInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
				// SetBenefit receives the difference from the current total: holding 100 with a
				// new total of 150 passes 50.
				pMyInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_FIGHT_MONEY, nReceivedFightMoney - pMyInfo.FightMoney);
				
				GameObject obj = GameObject.Find("FriendWindow(Clone)");
				if(null != obj)
				{
					FriendWindow friendWindow = obj.GetComponent<FriendWindow>();
					if(null != friendWindow)
					{
						friendWindow.ReflashFriendGiftList();
					}
				}
				
				if(null != LimitedSingleton<BasicUI>.Instance)
				{
					LimitedSingleton<BasicUI>.Instance.UpdateResource();
				}
				
				MessagePopupWindowParam messageParam = new MessagePopupWindowParam();
				messageParam.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.FRIEND_MESSAGE_2, false), friend.struserName);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, messageParam);

				LimitedSingleton<BasicUI>.Instance.RefreshFriendReceivedCount();
			}
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 초대 메시지 발송 : 응답
	/// </summary>
	public void OnSendInvitationToFriendResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// The two counters arrive as absolute values and replace the local ones; only the
			// reward is added to Gem.
			byte byteSendButtonCount = iPacket.Decode1();
			short nAccmulateSendButtonCount = (short)iPacket.Decode2();
			short nApplyReward = (short)iPacket.Decode2();
			
			UserInfo pMyInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			pMyInfo.SendInvitationMessageCount = byteSendButtonCount;
			pMyInfo.AccumulateSendInvitationCount = nAccmulateSendButtonCount;
			pMyInfo.Gem += nApplyReward;
			
			// A zero reward means no milestone was reached this time, so no message is shown and
			// the resource UI is not refreshed.
			if(0 != nApplyReward)
			{
				//마일스톤 달성 메시지 띄워줌
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.INVITE_EVENT_REWARD_MESSAGE, null);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
				
				ClassSingleton<LordManager>.Instance.ReflashResourceUI();
			}
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}
	
	/// <summary>
	/// 강제 추방후 자동 접속 : 응답
	/// </summary>
	public void OnDropOutResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// The only action on success is switching to the start scene.
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene(); 
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 필드에 있는 친구 성 공격 : 응답
	/// </summary>
	public void OnBattleWithFriendSiegeResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}
		
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// The opponent's data is decoded in the server's order: user info, structures, runes,
			// then one eight-byte amount per resource type, castle level, and trap charge counts.
			UserInfo pvpUserInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
			CStructureManager pvpStructureInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
			RuneInfoManager pvpRuneInfoManager = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPRuneInfo;

			pvpUserInfo.DecodeFromForPVP(iPacket);
			pvpStructureInfo.DecodefromForPVP(iPacket);
			pvpRuneInfoManager.Decodefrom(iPacket);
			
			long[] arrPvpResource = new long[(int)ResConstant.RESOURCE_TYPE.RT_COUNT];
			for(int i = (int)ResConstant.RESOURCE_TYPE.RT_GOLD; i < (int)ResConstant.RESOURCE_TYPE.RT_COUNT; ++i)
			{
				arrPvpResource[i] = (long)iPacket.Decode8();
			}
			
			ClassSingleton<BattleInfoManager>.Instance.CastleLevel = (short)iPacket.Decode2();
			pvpStructureInfo.DecodeTrapChargeCount(iPacket);
			// The resource array is stored only after every read is done; the battle scene is
			// loaded last, so all opponent data is in place before it starts.
			ClassSingleton<BattleInfoManager>.Instance.PvPResource = arrPvpResource;
			
			ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}
	
	/// <summary>
	/// 매칭 대기중인 친구와 매칭 : 응답
	/// </summary>
	public void OnBattleWithFriendMatchResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}
		
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// Match layout: opponent user info, deck, heroes and inventory, then castle level (2
			// bytes) and battle stage id (4 bytes).
			UserInfo pvpUserInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
			CDeck pvpDeck = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck;
			CHeroManager pvpHeroManager = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager;
			CInventoryManager pvpInventoryManager = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPInventory;

			pvpUserInfo.DecodeFromForPVP(iPacket);
			pvpDeck.Decodefrom(iPacket);
			pvpHeroManager.Decodefrom(iPacket);
			pvpInventoryManager.Decodefrom(iPacket);
			
			ClassSingleton<BattleInfoManager>.Instance.CastleLevel = (short)iPacket.Decode2();
			ClassSingleton<BattleInfoManager>.Instance.BattleStageID = (int)iPacket.Decode4();
			
			ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}
	
	public void OnUseCouponResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// The server sends the new gem total; the amount gained is that total minus the gems
			// held now.
			long nGem = (long)iPacket.Decode8();

			UserInfo pMyInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			long nPrevGem = pMyInfo.GetResource(Constant.RESOURCE_TYPE.RT_GEM);
			// Example: 500 held and a new total of 800 gives 300, applied through SetBenefit and
			// shown as "+300".
			long nDiffGem = nGem - nPrevGem;
			pMyInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GEM, nDiffGem);

			ResourceGetWindowParam param = new ResourceGetWindowParam();
			param.strTitle = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_GEM, false);
			param.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.COUPON_ACHIEVE, false);
			// The "N0" format adds thousands separators from the current culture with no decimals,
			// e.g. 1200 becomes "1,200" under an English culture.
			param.strName = "+" + nDiffGem.ToString("N0");
			param.strAssetPath = "ArtAsset/UI/ResourceIcon";
			param.TextureIcon = "g1";
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.RESOURCE_GET, param);
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	public void OnStartUseInAppResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();

		// A successful reply has no payload and no effect here; only an error is reported.
		if (Constant.ErrorCode.ERR_SUCCESS != nError)
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 누군가가 채팅 했다 (IC_RegistChannelReq 패킷에 대한 응답)
	/// </summary>
	public void OnChatToChannelBroadcast(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// Broadcast packet with no error code: sender name, two-byte level, then the message text,
		// decoded in that order.
		string strUserName 	= iPacket.DecodeStr();
		short LV 			= (short)iPacket.Decode2();
		string strData 		= iPacket.DecodeStr();

		ChatData chatData = new ChatData(strUserName, LV, strData);
		
		GSingleton<UserManager>.UniqueInstance.InsertChatData(chatData);
	}

	/// <summary>
	/// 쪽지 리스트 요청 : 응답
	/// </summary>
	public void OnMailListResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			CMailManager pMyMailManager = GSingleton<UserManager>.UniqueInstance.MailManager;
			// The mail list is decoded directly into the user's existing mail manager.
			pMyMailManager.Decodefrom(iPacket);
			
			//UI 갱신해준다
			GameObject obj = GameObject.Find("PvPBattleHistoryWindow(Clone)");
			if(null != obj)
			{
				PvPBattleHistoryWindow pvpHistoryWindow = obj.GetComponent<PvPBattleHistoryWindow>();
				if(null != pvpHistoryWindow)
				{
					// The history window, if open, is reset to its first page because the whole
					// list was replaced.
					pvpHistoryWindow.SetMailData((int)PvPBattleHistoryWindow.PAGE_NUM.FIRST);
				}
			}

			if(null != LimitedSingleton<BasicUI>.Instance)
			{
				LimitedSingleton<BasicUI>.Instance.RefreshMailRecvCount();
			}
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}

	/// <summary>
	/// 쪽지 수령 : 응답
	/// </summary>
	public void OnMailReceiveGiftResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// Layout: mail serial (8 bytes), present type (1 byte), then a type-specific payload.
			// The switch fills the popup's text, asset path and texture; a type matching no case
			// reads nothing further and still opens the popup, with empty strings.
			string strText = string.Empty;
			string strName = string.Empty;
			UserInfo pMyUser = GSingleton<UserManager>.UniqueInstance.UserInfo;
			
			long n64MailSerial 					= (long)iPacket.Decode8();
			Constant.MAIL_PRESENT_TYPE type 	= (Constant.MAIL_PRESENT_TYPE)iPacket.Decode1();
			
			// Defaults to true; only the hero case clears it, because it opens its own window
			// instead.
			bool bOpenResourcePopup 	= true;
			string strAssetPath 		= string.Empty;
			string strTexture			= string.Empty;
			
			switch(type)
			{
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EXP:
				{
				// The old level is read before it is overwritten so a level-up can be detected
				// below.
				short levelPrev = pMyUser.Level;
				
				short level = (short)iPacket.Decode2();
				long exp = (long)iPacket.Decode8();
				
				pMyUser.Level = level;
				// Level and experience arrive as absolute values; the gain shown is the new value
				// minus the old, e.g. 40 going to 90 shows "+50".
				long diff = exp - pMyUser.Exp;
				pMyUser.Exp = exp;

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_LV, false);
				strName = strText + " +" + diff.ToString();
				strAssetPath = "ArtAsset/UI/NUIAssetsTexture";
				strTexture = "img_userlever_crown_b";
				
				// Only a rise in level queues a level-up territory packet with the new level.
				if(level > levelPrev)
				{
					TPLevelUp packet = new TPLevelUp(pMyUser.Level);
					ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);
				}
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_FOOD:
				{
				// Resource cases carry the amount granted, not a total; it is queued as a gather
				// packet tagged with the mail serial rather than added to the user here.
				long addResource 			= (long)iPacket.Decode8();
				TPGatherResource packet 	= new TPGatherResource(n64MailSerial, addResource, Constant.RESOURCE_TYPE.RT_FOOD);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RESOURCE, false);
				strName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_FOOD, false) + " +" + addResource.ToString();
				strAssetPath = "ArtAsset/UI/ResourceIcon";
				strTexture = "bread2";
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_GOLD:
				{
				long addResource 			= (long)iPacket.Decode8();
				TPGatherResource packet 	= new TPGatherResource(n64MailSerial, addResource, Constant.RESOURCE_TYPE.RT_GOLD);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RESOURCE, false);
				strName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_GOLD, false) + " +" + addResource.ToString();
				strAssetPath = "ArtAsset/UI/ResourceIcon";
				strTexture = "gold2";
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_MANASTONE:
				{
				long addResource 			= (long)iPacket.Decode8();
				TPGatherResource packet 	= new TPGatherResource(n64MailSerial, addResource, Constant.RESOURCE_TYPE.RT_MANASTONE);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RESOURCE, false);
				strName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_MANASTONE, false) + " +" + addResource.ToString();
				strAssetPath = "ArtAsset/UI/ResourceIcon";
				strTexture = "mana2";
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_GEM:
				{
				long addResource 			= (long)iPacket.Decode8();
				TPGatherResource packet 	= new TPGatherResource(n64MailSerial, addResource, Constant.RESOURCE_TYPE.RT_GEM);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RESOURCE, false);
				strName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_GEM, false) + " +" + addResource.ToString();
				strAssetPath = "ArtAsset/UI/ResourceIcon";
				strTexture = "g2";
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_FIGHT_MONEY:
				{
				long addResource 			= (long)iPacket.Decode8();
				TPGatherResource packet 	= new TPGatherResource(n64MailSerial, addResource, Constant.RESOURCE_TYPE.RT_FIGHT_MONEY);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RESOURCE, false);
				strName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_FIGHT_MONEY, false) + " +" + addResource.ToString();
				strAssetPath = "ArtAsset/UI/NUIAssetsTexture";
				strTexture = "icon_social_m";
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_HERO:
				{
				// The hero is decoded and stored twice: as server data in the user's hero
				// dictionary under its Srl, and as a client Hero in HeroManager.
				CHero cHero = new CHero();
				cHero.Decodefrom(iPacket);
			
				CHeroManager pMyHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
				pMyHeroManager.dictHero.Add(cHero.Srl, cHero);

				CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
				// The display name is looked up in the hero CSV table by the hero's ID through its
				// NAME_ID column.
				string strHeroName = Util.GetTextFromCSV(heroData, cHero.ID, "NAME_ID");

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_HERO, false);
				strName = strHeroName;

				Hero hero = new Hero ();
				hero.ImportServerData(cHero);
				ClassSingleton<HeroManager>.Instance.AddHero (hero);
				
				GetHeroWindowParam param = new GetHeroWindowParam();
				param.Srl = cHero.Srl; 
				param.btIsGem = 0;
				param.btOpenBattleHistory = 1;
				LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.GET_HERO, param);
				// The hero window replaces the generic resource popup for this type.
				bOpenResourcePopup = false;
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_KEY:
				{
				byte count = (byte)iPacket.Decode1();
				// The key count is absolute; the gain is computed before the assignment, e.g. 3
				// becoming 5 shows "+2".
				int diff = count - pMyUser.EntryTicketCount;
				pMyUser.EntryTicketCount = count;

				strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_LABEL_RT_ENTRY_TICKET, false);
				strName = strText + " +" + diff.ToString();
				strAssetPath = "ArtAsset/UI/ResourceIcon";
				strTexture = "goldkey";
				bOpenResourcePopup = true;
				break;
				}
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EQUIPITEM:
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_PIECE:
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_RUNE:
			case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_CONSUME:
				{
				CInventoryManager pMyInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
				// Operation 0 inserts the item as new; any other value updates the count of an
				// item already held.
				byte Operation = (byte)iPacket.Decode1();
				
				CInventoryItem cItem = new CInventoryItem();
				cItem.Decodefrom(iPacket);
				
				if(0 == Operation)
				{
					pMyInventoryManager.InsertItem(cItem);
				}
				else
				{
					pMyInventoryManager.UpdateCount(cItem);
				}
				
				// This default icon path is used by every item type except pieces, which overwrite
				// it below.
				strAssetPath = "ArtAsset/UI/ItemIcon";
				
				// After the inventory change, each item type is also imported into its own client
				// manager and named from its own CSV table.
				if(Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EQUIPITEM == type)
				{
					strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_EQUIPITEM, false);
				
					CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
					string strItemName = Util.GetTextFromCSV(itemData, cItem.ID, "NAME_ID");
					strName = strItemName;
					strTexture = itemData.GetStringValue(cItem.ID, "ICON");
				
					Item item = new Item();
					item.ImportServerData(cItem);
					ClassSingleton<ItemManager>.Instance.AddItem(item);
				}
				else if(Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_CONSUME == type)
				{
					strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_CONSUME, false);
				
					CSVData consume_itemData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
					string strConsumeItemName = Util.GetTextFromCSV(consume_itemData, cItem.ID, "NAME_ID");
					strName = strConsumeItemName;
					strTexture = consume_itemData.GetStringValue(cItem.ID, "ICON");

					ConsumeItem consumeItem = new ConsumeItem ();
					consumeItem.ImportServerData (cItem);
					ClassSingleton<ConsumeItemManager>.Instance.AddItem (consumeItem);
				}
				else if(Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_RUNE == type)
				{
					strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_RUNE, false);
				
					CSVData runeData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
					string strRuneItemName = Util.GetTextFromCSV(runeData, cItem.ID, "NAME_ID");
					strName = strRuneItemName;
					strTexture = runeData.GetStringValue(cItem.ID, "ICON");

					RuneItem rune = new RuneItem ();
					rune.ImportServerData (cItem);
					ClassSingleton<RuneItemManager>.Instance.AddItem (rune);
				}
				else if(Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_PIECE == type)
				{
					strText = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.MAIL_PRESENT_TYPE_MAIL_PRESENT_TYPE_PIECE, false);
				
					CSVData pieceData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
					CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
					string strPieceItemName = Util.GetTextFromCSV(pieceData, cItem.ID, "NAME_ID");
					strName = strPieceItemName;
					// A piece has no icon of its own here: its COMPLETE_ID names a hero, and that
					// hero's portrait from the hero table is shown.
					int nHeroID = pieceData.GetIntValue(cItem.ID, "COMPLETE_ID");
					strTexture = heroData.GetStringValue(nHeroID, "PORTRAIT");
					strAssetPath = "ArtAsset/UI/portraitui108";

					MaterialItem material = new MaterialItem ();
					material.ImportServerData (cItem);
					ClassSingleton<MaterialItemManager>.Instance.AddItem (material);
				}
				
				break;
				}
			}
			
			if(true == bOpenResourcePopup)
			{
				ResourceGetWindowParam param = new ResourceGetWindowParam();
				param.strTitle = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.RESOURCE_GET, false);
				param.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString((int)StringTable.TEXT_STRING_INDEX.STRING_SHEET, false);
				param.strName = strName;
				param.strAssetPath = strAssetPath;
				param.TextureIcon = strTexture;
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.RESOURCE_GET, param);
			}
			
			//UI 갱신해준다
			CMailManager pMyMailManager = GSingleton<UserManager>.UniqueInstance.MailManager;
			// The mail is removed by serial only after its reward has been applied, and the
			// history window redraws the page it was on.
			pMyMailManager.Remove(n64MailSerial);
			
			GameObject obj = GameObject.Find("PvPBattleHistoryWindow(Clone)");
			if(null != obj)
			{
				PvPBattleHistoryWindow pvpHistoryWindow = obj.GetComponent<PvPBattleHistoryWindow>();
				if(null != pvpHistoryWindow)
				{
					pvpHistoryWindow.SetMailDataWithCurrentPage();
				}
			}

			if(null != LimitedSingleton<BasicUI>.Instance)
			{
				LimitedSingleton<BasicUI>.Instance.RefreshMailRecvCount();
			}
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}
	

	/// <summary>
	/// 친구 검색 요청 : 응답
	/// </summary>
	public void OnSearchFriendResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}
		
		Constant.ErrorCode nError = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Constant.ErrorCode.ERR_SUCCESS == nError)
		{
			// A non-zero flag means a matching user was found and a record follows; otherwise data
			// stays null.
			byte btExist = (byte)iPacket.Decode1();

			CSearchFriend data = null;

			if(0 < btExist)
			{
				data = new CSearchFriend();
				data.DecodeFrom(iPacket);
			}

			GameObject obj = GameObject.Find("FriendWindow(Clone)");
			if(null != obj)
			{
				FriendWindow friendWindow = obj.GetComponent<FriendWindow>();
				if(null != friendWindow)
				{
					// The window receives null when no user was found.
					friendWindow.ImportSearchData(data);
				}
			}
		}
		else
		{
			Constants.PopupErrorMSG(nError);
		}
	}
}
