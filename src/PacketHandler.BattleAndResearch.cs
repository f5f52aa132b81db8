/*
 * Handles server packets for battle events, post-battle results, research, battle history, random
 * opponent search and defence selection, all as members of the PacketHandler singleton. Each
 * battle handler forwards the raw packet, tagged with its protocol value and bIsBattle, to
 * _battlePacketManager whenever that manager exists. Otherwise it reads the fields in wire order
 * and passes the position where reading began to EncodeForReplay together with iPacketForReplay.
 * The other handlers usually close the loading popup and read a 4-byte error code. On success they
 * update state held by UserManager or other singletons and then refresh the UI or load a scene;
 * any other code goes to Constants.PopupErrorMSG. The research handlers share CResearchManager's
 * dictResearch, dictResearchByGroup and pCurrentUpdate, keyed by decimal digit groups of the
 * research ID.
 */
using System.Collections.Generic;
using System;
using System.Text;
using NetworkModule;
using Constant;
using UnityEngine;

public partial class PacketHandler : GSingleton<PacketHandler> 
{
	#region 인터클라이언트 패킷

	/// <summary>
	/// Reads the error code as 2 bytes, unlike the later handlers that read 4. On any non-NONE code
	/// nothing past it is read, so the replay copy receives only that code. The per-troop loop runs
	/// up to 255 times, because its count is a single byte.
	/// </summary>
	public void OnBattleChangeGroup(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleChangeGroup, iPacket, bIsBattle);
		}
		else
		{
			// The position is captured before any Decode call, so EncodeForReplay receives the
			// offset where this packet's body starts.
			int nStartPos = iPacket.Position;

			Constant.ErrorCode errorCode = (Constant.ErrorCode)iPacket.Decode2();
			if ( errorCode == ErrorCode.NONE)
			{	
				byte nPlayerBattleGroup = iPacket.Decode1();
				int nTroopUnitID = (int)iPacket.Decode4();
				int nTroopCount = (int)iPacket.Decode4();

				int nTroopListCount = (int)iPacket.Decode1();
				Vector3[] vecTroopList = new Vector3[nTroopListCount];
				int[] nLocationTroopUnitID = new int[nTroopListCount];


				for (int i = 0; i < nTroopListCount; i++)
				{
					nLocationTroopUnitID[i] = (int)iPacket.Decode2();
					// A coordinate travels as a signed 16-bit value in tenths. For example, a raw
					// 125 becomes 12.5 and 65526 becomes -10 and then -1.0, which gives a range of
					// -3276.8 to 3276.7. Height is fixed at zero.
					vecTroopList[i].x = (float)((Int16)iPacket.Decode2()) / 10f;
					vecTroopList[i].y = 0.0f;
					vecTroopList[i].z = (float)((Int16)iPacket.Decode2()) / 10f;		
				}
			}

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}

	/// <summary>
	/// Unlike the group-change packet, this one carries no error code and goes straight to the
	/// battle group, army group ID and troop list. Each troop entry takes six bytes: unit ID, x and
	/// z.
	/// </summary>
	public void OnBattleSpawnGroup(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleSpawnGroup, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;

			byte nPlayerBattleGroup = iPacket.Decode1();

			int nArmyGroupID = (int)iPacket.Decode1();
			int nTroopListCount = (int)iPacket.Decode1();

			Vector3[] vecTroopList = new Vector3[nTroopListCount];
			int[] nLocationTroopUnitID = new int[nTroopListCount];
			for (int i = 0; i < nTroopListCount; i++)
			{
				nLocationTroopUnitID[i] = (int)iPacket.Decode2();
				vecTroopList[i].x = (float)((Int16)iPacket.Decode2()) / 10f;
				vecTroopList[i].y = 0.0f;
				vecTroopList[i].z = (float)((Int16)iPacket.Decode2()) / 10f;
			}

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}

	/// <summary>
	/// The whole payload is one combat unit. CCombatUnit.Decodefrom consumes it, which leaves the
	/// packet position at the end before the replay encode.
	/// </summary>
	public void OnBattleSpawnUnit(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleSpawnUnit, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;

			CCombatUnit combatUnit = new CCombatUnit();
			combatUnit.Decodefrom(iPacket);
			
			
			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// The body is a single byte, read as a COMBAT_END_STAR value.
	/// </summary>
	public void OnBattleUpdateStar(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleUpdateStar, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			Constant.COMBAT_END_STAR combatEndstar = (Constant.COMBAT_END_STAR)iPacket.Decode1();

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// Fields are read in a fixed order: group (1 byte), buff ID (2), message type (1), extra stat
	/// (4), stack count (4), buff type (1), a float percentage and remaining time (4). Reordering
	/// any read shifts every later field.
	/// </summary>
	public void OnBattleBuffUpdate(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleBuffUpdate, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;

			byte nPlayerBattleGroup = iPacket.Decode1(); 

			int nBuffID = (int)iPacket.Decode2();						// 어빌리티 ID

			Constant.COMBAT_BUFF_MESSAGE_TYPE nBuffMessageType = (Constant.COMBAT_BUFF_MESSAGE_TYPE)iPacket.Decode1();	// 체력 증가 / 스택 증가

			int nExtraStat = (int)iPacket.Decode4();					// 버프 수치 (체력 관련 버프일 경우)
			int nAddNum = (int)iPacket.Decode4();						// 버프 스택 (실패시 0)

			byte nBuffType = iPacket.Decode1();							// 1:공격력 증가, 2:방어력 증가
			float fPersentValue = iPacket.DecodeFloat();

			int nRemainTime = (int)iPacket.Decode4();

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}

	/// <summary>
	/// Start and hit times arrive as 4-byte values widened to long. They are followed by a summon
	/// position in the same tenths encoding as the troop lists.
	/// </summary>
	public void OnBattleCastingSkill(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleCastingSkill, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			
			byte nPlayerBattleGroup = iPacket.Decode1();
			int nSkillID = (int)iPacket.Decode2();

			int nUseSkillCoolTime = (int)iPacket.Decode4();
			long skillStartTime = iPacket.Decode4();
			long skillHitTime = iPacket.Decode4();

			Vector3 vSummonArmyPos;
			vSummonArmyPos.x = (float)((Int16)iPacket.Decode2()) / 10f;
			vSummonArmyPos.y = 0.0f;
			vSummonArmyPos.z = (float)((Int16)iPacket.Decode2()) / 10f;

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// Carries only the battle group and a 2-byte skill ID.
	/// </summary>
	public void OnBattleCancelCastingSkill(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleCancelCastingSkill, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			
			byte nPlayerBattleGroup = iPacket.Decode1();
			int nSkillID = (int)iPacket.Decode2();

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// The 4-byte error code and the cooldown are read whatever the result. The troop ID, position,
	/// army count and heal count follow only when the code is NONE, so a failed use is a shorter
	/// packet.
	/// </summary>
	public void OnBattleUseSkill(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleUseSkill, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			
			byte nPlayerBattleGroup = iPacket.Decode1();
			int nSkillID = (int)iPacket.Decode2();
			Constant.ErrorCode errorCode = (Constant.ErrorCode)iPacket.Decode4();
			
			long nUseSkillCoolTime = iPacket.Decode4();

			if (errorCode == ErrorCode.NONE)
			{
				int nTroopID = (int)iPacket.Decode4();
				Vector3 vTroopPos;
				vTroopPos.x = (float)((Int16)iPacket.Decode2()) / 10f;
				vTroopPos.y = 0.0f;
				vTroopPos.z = (float)((Int16)iPacket.Decode2()) / 10f;

				byte nArmyCount = iPacket.Decode1();
				byte nHealCount = iPacket.Decode1();
			}
			
			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}

	/// <summary>
	/// Has no fallback branch. Without a battle packet manager the packet is left unread and
	/// nothing reaches the replay.
	/// </summary>
	public void OnBattleAutoResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleAutoResult, iPacket, bIsBattle);
		}
	}
	
	/// <summary>
	/// Same layout as a skill cancel, plus a 4-byte added cooldown and a 4-byte current cooldown
	/// widened to long. The fallback path also writes a log line.
	/// </summary>
	public void OnBattleSkillCooltimeAdd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleSkillCooltimeAdd, iPacket, bIsBattle);
		}
		else
		{
			Debug.Log("OnBattleSkillCooltimeAdd received");
			int nStartPos = iPacket.Position;
			
			byte nPlayerBattleGroup = iPacket.Decode1();
			int nSkillID = (int)iPacket.Decode2();
			int nAddSkillCoolTime = (int)iPacket.Decode4();
			long nCurSkillCoolTime = iPacket.Decode4();

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// Carries the battle group and a 2-byte trap ID.
	/// </summary>
	public void OnBattleTraped(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleTraped, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			
			byte nPlayerBattleGroup = iPacket.Decode1();
			int nTrapID = (int)iPacket.Decode2();

			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// A 1-byte count is followed by that many (battle group, army group) byte pairs. With a count
	/// of 3, six bytes follow.
	/// </summary>
	public void OnBattleGroupStart(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleGroupStart, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			
			int nArmyGroupCount = (int)iPacket.Decode1();
			for (int i = 0; i < nArmyGroupCount; i++)
			{
				byte nPlayerBattleGroup = iPacket.Decode1();
				int nArmyGroupID = (int)iPacket.Decode1();
			}
			
			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// Resource amount is read as 2 bytes, so it lies between 0 and 65535 if Decode2 is unsigned.
	/// </summary>
	public void OnBattleStealResource(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleStealResource, iPacket, bIsBattle);
		}
		else
		{
			int nStartPos = iPacket.Position;
			
			byte nPlayerBattleGroup = iPacket.Decode1();
			int nTroopID = (int)iPacket.Decode2();
			Constant.RESOURCE_TYPE nResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode1();
			int nResourceAmount = (int)iPacket.Decode2();
			
			EncodeForReplay(iPacket, nStartPos, iPacketForReplay);
		}
	}
	
	/// <summary>
	/// This handler and the other battle-end handlers below only queue the packet. With no battle
	/// packet manager, the packet is dropped.
	/// </summary>
	public void OnBattleEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleEnd, iPacket, bIsBattle);
		}
	}
	
	public void OnSearchBattleEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_SearchBattleEnd, iPacket, bIsBattle);
		}
	}
	
	public void OnFriendBattleEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_FriendBattleEnd, iPacket, bIsBattle);
		}
	}
	
	public void OnPVPSiegeBattleEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_PVPSiegeBattleEnd, iPacket, bIsBattle);
		}
	}
	
	public void OnPVPMatchBattleEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_PVPMatchBattleEnd, iPacket, bIsBattle);
		}
	}

	/// <summary>
	/// bIsPVPControl is reset only when the packet could be queued. Without a manager the flag
	/// keeps its previous value.
	/// </summary>
	public void OnFriendControlMatchEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_FriendControlMatchEnd, iPacket, bIsBattle);

			GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
		}
	}
	
	/// <summary>
	/// Same rule as the friend control match end: the control flag is cleared only alongside a
	/// successful queue.
	/// </summary>
	public void OnPVPControlMatchEnd(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if (null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_PVPControlMatchEnd, iPacket, bIsBattle);

			GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
		}
	}

	#endregion

	#region 인터클라이언트 전투 후 패킷
	/// <summary>
	/// The loading popup is closed and the packet is queued when those objects exist. The scene
	/// then changes according to how the battle was started.
	/// </summary>
	public void OnPVPSiegeTargetRemoveResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		if(null != _battlePacketManager)
		{
			_battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_PVPSiegeTargetRemoveResult, iPacket, bIsBattle);
		}

		// DUAL and TERRITORY starts return to the battle type choice scene, and REVENGE returns to
		// territory management. Any other start type loads no scene here.
		switch(ClassSingleton<BattleInfoManager>.Instance.BattleStartType)
		{
			case BattleStartType.DUAL:
			case BattleStartType.TERRITORY:
				ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
				break;
			case BattleStartType.REVENGE:
				ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
				break;
		}
	}

	#endregion

	#region 연구
	/// <summary>
	/// Success adds a new research entry and makes it the current update. It then folds the entry
	/// into the per-group table and refreshes the academy window and building craft state.
	/// </summary>
	public void OnResearchStartResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{		
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nErrorCode = (ErrorCode)iPacket.Decode4();

		if(ErrorCode.NONE == nErrorCode)
		{
			int nOnResearchMaxID = (int)iPacket.Decode4();

			// A zero ID on success ends handling early. In that case the start time and resource
			// fields are not read.
			if(0 == nOnResearchMaxID)
			{
				return;
			}

			// 첫번째 자리는 연구소 건물 주인 아이디
			// 두,세번째 자리는 연구 그룹
			// 네번째 자리는 순서
			int nGroup = nOnResearchMaxID / 100000;
			// The ID splits by decimal division. For 315003, nGroup is 315003 / 100000 = 3 and
			// nA_Group is 15003 / 1000 = 15.
			int nA_Group = (nOnResearchMaxID % 100000) / 1000;

			// Start time arrives twice, as an 8-byte number and as an encoded DateTime, and both
			// are stored on the entry.
			long nStartTime = (long)iPacket.Decode8();
			DateTime dtStartTime = iPacket.DecodeDateTime();

			Constant.RESOURCE_TYPE nResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long nUsedAmount = (long)iPacket.Decode8();
			UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			// The value passed to SetBenefit is the negated difference between the held amount and
			// the used amount taken from the packet.
			long nAmount = userInfo.GetResource(nResourceType);
			long nReduceAmount = nAmount - nUsedAmount;

			userInfo.SetBenefit(nResourceType, nReduceAmount * -1);


			CResearchManager researchManager = GSingleton<UserManager>.UniqueInstance.ResearchManager;
			ResearchInfo stResearchInfo = new ResearchInfo();
			stResearchInfo.nID = nOnResearchMaxID;
			stResearchInfo.nMakedTime = nStartTime;
			stResearchInfo.dtMakedTime = dtStartTime;
			stResearchInfo.nGroup = nA_Group;

			
			// OnResearch
			researchManager.dictResearch.Add(nOnResearchMaxID, stResearchInfo);
			researchManager.pCurrentUpdate = stResearchInfo;

			// 리스트 구성
			// group  ==  [ groupA == list(a,a), groupB == list(),  ] 
			ResearchInfo stTempInfo = null;
			// The outer slot for nGroup is created on demand when it holds null, so the
			// TryGetValue below always has a dictionary to search.
			if (null == researchManager.dictResearchByGroup[nGroup])
			{
				researchManager.dictResearchByGroup[nGroup] = new Dictionary<int, ResearchInfo>();
			}
			
			// Each subgroup keeps one entry, the highest ID seen. A larger new ID is copied into
			// the existing object rather than replacing it. A smaller or equal ID leaves the entry
			// unchanged.
			if(researchManager.dictResearchByGroup[nGroup].TryGetValue(nA_Group, out stTempInfo))
			{
				if(stResearchInfo.nID > stTempInfo.nID)
				{
					stTempInfo.nID = nOnResearchMaxID;
					stTempInfo.nMakedTime = nStartTime;
					stTempInfo.dtMakedTime = dtStartTime;
				}
			}
			else
			{				
				// For a new subgroup, the same ResearchInfo object is stored here and in
				// dictResearch, so later edits through either table reach both.
				researchManager.dictResearchByGroup[nGroup].Add(nA_Group, stResearchInfo);
			}

			// The academy window is refreshed only when it is the current window. The cast relies
			// on an ACADEMY window being an AcademyWindow.
			if(null != LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() &&
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ACADEMY)
			{
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as AcademyWindow).OpenDevelopingPanel();
			}

			ClassSingleton<BuildingManger>.Instance.UpdateCraft();
		}
		else
		{
			Constants.PopupErrorMSG(nErrorCode);
		}
	}

	/// <summary>
	/// Success deducts gems by the boost value, rewrites the entry's time fields and clears
	/// pCurrentUpdate. It then renews DevelopManager and refreshes the UI.
	/// </summary>
	public void OnResearchBoostResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}
		
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		
		if(Constant.ErrorCode.NONE == nErrorCode)
		{
			// 개발 아이디
			int nResearchID = (int)iPacket.Decode4();
			// A zero ID returns before the boost value and new times are read, so no gems are
			// deducted.
			if (nResearchID == 0)					
			{
				return;
			}

			// 연구 그룹 아이디
			int nGroup = (nResearchID % 100000) / 1000;
		
			// 부스트 수치
			long nBoostValue = (long)iPacket.Decode8();
			// 변경 쿨시간
			long nNewCoolTime = (long)iPacket.Decode8();
			// 변경 쿨시간 기준 날짜
			System.DateTime dtMakedTime = iPacket.DecodeDateTime();

			// Gems are adjusted in the same way as resources at research start: the negated
			// difference between held gems and nBoostValue goes to SetBenefit.
			UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			
			long nAmount = userInfo.GetResource(Constant.RESOURCE_TYPE.RT_GEM);
			long nReduceAmount = nAmount - nBoostValue;
			
			userInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GEM, nReduceAmount * -1);

			CResearchManager researchManager = GSingleton<UserManager>.UniqueInstance.ResearchManager;

			ResearchInfo researchInfo = null;
			// 변경 개체 불러오기
			if(researchManager.dictResearch.TryGetValue(nResearchID, out researchInfo))
			{
				// The new cooldown and its reference date overwrite the entry only if the ID is
				// already in dictResearch. pCurrentUpdate is cleared only in that case.
				researchInfo.nMakedTime = nNewCoolTime;
				researchInfo.dtMakedTime = dtMakedTime;
				researchManager.pCurrentUpdate = null;
			}
			

			// DevelopManager is renewed even when the research ID was not found.
			ClassSingleton<DevelopManager>.Instance.Renewal();

			if(null != LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() && 
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ACADEMY)
			{
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as AcademyWindow).OpenDevelopPanel();
			}

			ClassSingleton<BuildingManger>.Instance.UpdateCraft();
		}
		else
		{				
			Constants.PopupErrorMSG(nErrorCode);
		}
	}
	
	/// <summary>
	/// The packet holds no error code, only the research ID. The loading popup is not touched here.
	/// </summary>
	public void OnResearchComplete(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// 개발 아이디
		int nResearchID = (int)iPacket.Decode4();
		if (nResearchID == 0)
		{
			return;
		}

		CResearchManager researchManager = GSingleton<UserManager>.UniqueInstance.ResearchManager;
		// Completion clears the current update but leaves dictResearch and the group table as they
		// are.
		researchManager.pCurrentUpdate = null;

		if(null != ClassSingleton<DevelopManager>.Instance)
		{
			ClassSingleton<DevelopManager>.Instance.Renewal();
		}

		if(null != LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() && 
			LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ACADEMY)
		{
			(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as AcademyWindow).OpenDevelopPanel();
		}

		// The craft refresh is queued as a TPUpdateCraft territory packet instead of calling
		// BuildingManger.UpdateCraft directly as the other research handlers do.
		if(null != ClassSingleton<TerritoryPacketManager>.Instance)
		{
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(new TPUpdateCraft());
		}
	}
	
	
	/// <summary>
	/// Cancelling removes the research from dictResearch, refunds the used resource and steps the
	/// subgroup's entry back by one.
	/// </summary>
	public void OnCancelResearchResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{	
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		
		if(Constant.ErrorCode.NONE == nErrorCode)
		{
			// 개발 연구 아이디
			int nResearchID = (int)iPacket.Decode4();
			if (nResearchID == 0)
				return;

			// 그룹 아이디
			int nGroupID = nResearchID / 100000;
			int nA_GroupID = (nResearchID % 100000) / 1000;
			// The last three digits give the position in the subgroup. For 315003 the values are
			// group 3, subgroup 15 and position 3.
			int nB_GroupID = nResearchID % 1000;

			

			// 재료 종류
			Constant.RESOURCE_TYPE nUsedResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			// 재료 갯수
			long nUsedResourceCount = (long)iPacket.Decode8();

			UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			long nAmount = userInfo.GetResource(nUsedResourceType);
			// Here the value passed to SetBenefit is positive: the used count from the packet
			// minus the held amount.
			long nReduceAmount = nUsedResourceCount - nAmount;

			userInfo.SetBenefit(nUsedResourceType, nReduceAmount);


			CResearchManager researchManager = GSingleton<UserManager>.UniqueInstance.ResearchManager;

			// Cancelling position 1 removes the subgroup's entry altogether. Any other position
			// lowers the stored ID by one, so cancelling 315003 leaves the entry at 315002, with
			// its time set to the local clock.
			if(1 == nB_GroupID)
			{
				researchManager.dictResearchByGroup[nGroupID].Remove(nA_GroupID);
			}
			else
			{
				ResearchInfo researchInfo = null;
				if (researchManager.dictResearchByGroup[nGroupID].TryGetValue(nA_GroupID, out researchInfo))
				{
					researchInfo.nID--;
					researchInfo.dtMakedTime = System.DateTime.Now;
				}
			}

			// The cancelled ID is always removed from dictResearch, whichever branch ran above.
			researchManager.dictResearch.Remove(nResearchID);
			researchManager.pCurrentUpdate = null;

			if(null != LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() && 
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ACADEMY)
			{
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as AcademyWindow).OpenDevelopPanel();
			}

			ClassSingleton<BuildingManger>.Instance.UpdateCraft();
		}
		else
		{				
			Constants.PopupErrorMSG(nErrorCode);
		}
	}
	#endregion

	#region 전투 기록
	/// <summary>
	/// On success the decoded history is handed to BattleHistoryManager.UpdateData before the info
	/// sub-window opens with the same object.
	/// </summary>
	public void OnGetBattleHistoryResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{		
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		
		if(Constant.ErrorCode.NONE == nErrorCode)
		{
			CBattleHistory battleHistory = new CBattleHistory();
			battleHistory.DecodeFrom(iPacket);

			CBattleHistoryManager battleHistoryManager = GSingleton<UserManager>.UniqueInstance.BattleHistoryManager;
			battleHistoryManager.UpdateData(battleHistory);

			LimitedSingleton<BattleQuestWindow>.Instance.OpenBattleHistoryInfoSubWindow(battleHistory);
		}
		else
		{				
			Constants.PopupErrorMSG(nErrorCode);
		}
	}
	#endregion

	#region 랜덤 유저 검색
	/// <summary>
	/// Success charges the gold cost and clears the shield. It then loads the opponent through the
	/// siege decoder and enters the battle scene in attacking view.
	/// </summary>
	public void OnRandomPVPSiegeTargetResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{		
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();

		if(Constant.ErrorCode.NONE == nErrorCode)
		{
			long nMinusGold = (long)iPacket.Decode8();
			// The decoded cost is negated before SetBenefit, so a cost of 500 is passed as -500.
			GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GOLD, -nMinusGold);

			GSingleton<UserManager>.UniqueInstance.UserInfo.ShieldTime = 0;
			// The shield is reset by a zero duration and a reference time of now.
			GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime = System.DateTime.Now;

			GSingleton<UserManager>.UniqueInstance.pvpUserData.DecodeFromForPVPSiege(iPacket);
			GSingleton<UserManager>.UniqueInstance.bIsDefendingView = false;

			ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
		}
		else
		{				
			Constants.PopupErrorMSG(nErrorCode);
		}
	}
	
	/// <summary>
	/// Mirrors the siege search, except that it charges food, uses the match decoder and reads four
	/// 2-byte rank values after the opponent data.
	/// </summary>
	public void OnRandomPVPMatchTargetResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{		
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();

		if(Constant.ErrorCode.NONE == nErrorCode)
		{
			long nMinusFood = (long)iPacket.Decode8();
			GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_FOOD, -nMinusFood);

			GSingleton<UserManager>.UniqueInstance.UserInfo.ShieldTime = 0;
			GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime = System.DateTime.Now;
			
			GSingleton<UserManager>.UniqueInstance.pvpUserData.DecodeFromForPVPMatch(iPacket);
			
			// The ranks are read in the order target, own, win gain, loss gain, and only the win
			// and loss gains are stored.
			short nTargetRank = (short)iPacket.Decode2();
			short nMyRank = (short)iPacket.Decode2();
			
			short nWinPlusRank = (short)iPacket.Decode2();
			short nLosePlusRank = (short)iPacket.Decode2();
			
			GSingleton<UserManager>.UniqueInstance.pvpUserData.nWinGetRank = nWinPlusRank;
			GSingleton<UserManager>.UniqueInstance.pvpUserData.nLoseGetRank = nLosePlusRank;
			
			// The flag is set true only when the target's rank number is greater than the user's
			// own. Nothing in this handler sets it back to false.
			if(nTargetRank > nMyRank)
			{
				// 상대방이 내 등수보다 낮을 경우
				GSingleton<UserManager>.UniqueInstance.pvpUserData.bIsRankIsLess = true;
			}
			
			GSingleton<UserManager>.UniqueInstance.bIsDefendingView = false;

			ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
		}
		else
		{				
			Constants.PopupErrorMSG(nErrorCode);
		}
	}
	#endregion

	#region 방어 유저 선정
	/// <summary>
	/// Puts the user into defending view and picks the start type, battle type and decoder from a
	/// 1-byte battle type.
	/// </summary>
	public void OnBattleSendPacketToDefendingResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		
		if(Constant.ErrorCode.NONE == nErrorCode)
		{
			// The view flag is set before the battle type is read, so it is true on every success
			// path.
			GSingleton<UserManager>.UniqueInstance.bIsDefendingView = true;
			Constant.BATTLE_TYPE battleType = (Constant.BATTLE_TYPE)iPacket.Decode1();

			// Only BT_SIEGE selects territory and the siege decoder. Every other battle type is
			// treated as a match.
			if(Constant.BATTLE_TYPE.BT_SIEGE == battleType)
			{
				ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.TERRITORY;
				GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_SIEGE;
				GSingleton<UserManager>.UniqueInstance.pvpUserData.DecodeFromForPVPSiege(iPacket);
			}
			else
			{
				ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.DUAL;
				GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_MATCH;
				GSingleton<UserManager>.UniqueInstance.pvpUserData.DecodeFromForPVPMatch(iPacket);
			}

			ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
		}
		else
		{				
			Constants.PopupErrorMSG(nErrorCode);
		}
	}
	
	/// <summary>
	/// Marks the user as defending. The build scene is told only if a BuildControl object is
	/// currently loaded.
	/// </summary>
	public void OnDefendingPlayerStartRoomAccept(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		GSingleton<UserManager>.UniqueInstance.bIsDefending = true;

		BuildControl buildControl = GameObject.FindObjectOfType<BuildControl>();
	
		if(buildControl != null)
		{
			buildControl.SetIsDefending();
		}
	}
	
	/// <summary>
	/// Clears all three defence flags and any defence target popup.
	/// </summary>
	public void OnReleaseDefendingTarget(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		if(null != LimitedSingleton<UIManager>.Instance)
		{
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		}

		// The view flag is captured before the reset, because the notice below depends on whether
		// the user was watching the defence.
		bool bIsPrevView = GSingleton<UserManager>.UniqueInstance.bIsDefendingView;

		GSingleton<UserManager>.UniqueInstance.bIsDefending = false;
		GSingleton<UserManager>.UniqueInstance.bIsTargetted = false;
		GSingleton<UserManager>.UniqueInstance.bIsDefendingView = false;

		BuildControl buildControl = GameObject.FindObjectOfType<BuildControl>();
		
		if(buildControl != null)
		{	
			buildControl.ClearDefendingTargetPopup();
		}

		if(true == bIsPrevView)
		{
			// The message text comes from string table entry 662, and confirming the popup runs an
			// empty action.
			MessagePopupWindowParam popupParam = new MessagePopupWindowParam();
			popupParam.Text = GSingleton<StringTable>.UniqueInstance.GetString(662, false);
		    popupParam.delAction = () => { };
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, popupParam);
		}
	}

	#endregion
}
