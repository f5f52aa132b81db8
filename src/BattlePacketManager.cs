/*
 * Receives battle packets from the server, decodes their fields in wire order, and turns them into
 * calls on the unit controller, the stage manager and the user's data managers; it also sends the
 * client's own battle actions back. Handlers are reached in two ways: Awake registers most of them
 * as delegates on PacketHandler, and InsertPacket queues packets that FixedUpdate drains one per
 * fixed step through DoPacketProcess. Each handler reads its InPacket strictly in sequence, so a
 * skipped field or one read at the wrong width shifts every later field. The battle-end handlers
 * update heroes, inventory, resources, history and fame, fill BattleResultReceiver, and then call
 * SetGameEnd.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using static PacketProtocol;
using NetworkModule;


/// <summary>
/// Awake points the shared PacketHandler delegates and _battlePacketManager at this instance, and
/// OnDestroy clears them. So whichever instance woke last receives the delegated packets, and
/// destroying any instance clears the registration for all of them.
/// </summary>
public class BattlePacketManager : MonoBehaviour
{

	/// <summary>
	/// Receives GameStart, first-move starts and the end-of-battle SetGameEnd and SetBonusResource
	/// calls; its _battleUI gets auto flags, stolen resources and star counts. Awake fills it from
	/// the scene when it is not assigned in the inspector.
	/// </summary>
	public BattleStageManager _battleStageManager;
	/// <summary>
	/// Target of every per-unit handler: movement, attacks, damage, skills, buffs and spawning.
	/// Awake looks it up in the scene if it is left empty.
	/// </summary>
	public UnitControllerManager _unitControllerManager;
	/// <summary>
	/// Packets waiting for FixedUpdate, first in, first out, so queued packets are applied in
	/// arrival order.
	/// </summary>
	public Queue<BattleInPacket>	_queueOnPacket = new Queue<BattleInPacket>();
	/// <summary>
	/// Only consulted in defending view: while it is false there, FixedUpdate leaves the queue
	/// untouched. Nothing in this class sets it.
	/// </summary>
	public bool bUpdate;


	/// <summary>
	/// Wraps a received packet with its type and flag and appends it to the queue. Nothing is
	/// decoded until FixedUpdate dequeues it, so the InPacket must still hold its unread bytes at
	/// that point.
	/// </summary>
	public void InsertPacket(EINTERCLIENT ePacket, InPacket pPacket, bool bIsBattle)
	{
		BattleInPacket Insertpacket = new BattleInPacket();
		Insertpacket.ePacket = ePacket;
		Insertpacket.packet = pPacket;
		Insertpacket.bIsBattle = bIsBattle;
		_queueOnPacket.Enqueue(Insertpacket);
	}

	// Use this for initialization
	void Awake()
	{

		// Inspector-assigned references take precedence; FindObjectOfType is only a fallback and
		// leaves the field null if no such component exists in the scene.
		if (_battleStageManager == null)
		{
			_battleStageManager = GameObject.FindObjectOfType<BattleStageManager>();
		}
		if (_unitControllerManager == null)
		{
			_unitControllerManager = GameObject.FindObjectOfType<UnitControllerManager>();
		}

		// Delegates are registered before this instance is published to PacketHandler and before
		// the loading notice is sent, so the handlers are already in place when that notice goes
		// out.
		NetworkFunctionInit();

		PacketHandler.UniqueInstance._battlePacketManager = this;

		// In defending view the server is told that this client started loading resources.
		// FixedUpdate also holds the queue in this mode until bUpdate becomes true.
		if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView)
		{
			OutPacket	pPacket = new OutPacket(ECLIENTINTER.CI_BattleDefendingPlayerResourceLoading);
			DRAMERIXNetworkManager.UniqueInstance.SendPacket(pPacket);
		}
	}
	void FixedUpdate()
	{
		// In defending view nothing is processed while bUpdate is false, and queued packets keep
		// waiting. Outside defending view bUpdate has no effect.
		if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView && bUpdate == false)
		{
			return;
		}
		
		// At most one packet is handled per fixed step. A burst of five queued packets is
		// therefore applied over five FixedUpdate calls.
		if(_queueOnPacket.Count > 0)
		{
			BattleInPacket Insertpacket = _queueOnPacket.Dequeue();
			DoPacketProcess(Insertpacket);		
		}
	}
	
	/// <summary>
	/// Routes a queued packet to the same handler a PacketHandler delegate would call, always
	/// passing a null replay packet and a false flag. Types not listed are dropped without being
	/// decoded. The cooldown, trap, auto-result and PVP control end cases have no delegate set in
	/// NetworkFunctionInit, so within this class they are reached only through the queue.
	/// </summary>
	void DoPacketProcess(BattleInPacket pPacket)
	{
		switch (pPacket.ePacket)
		{
			case EINTERCLIENT.IC_DoCombatPlaying: {	OnGameStart(pPacket.packet, null, false);				} break;
			case EINTERCLIENT.IC_BattleActorMove: {	OnUnitControl(pPacket.packet, null, false);				} break;
			case EINTERCLIENT.IC_BattleUnitCombat: { OnUnitAttack(pPacket.packet, null, false);				} break;
			case EINTERCLIENT.IC_BattleUnitStateUpdate: { OnUnitStateUpdate(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleEnd: { OnGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_SearchBattleEnd: { OnSearchGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_FriendBattleEnd: { OnFriendGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_FriendControlMatchEnd: { OnFriendControlGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_PVPControlMatchEnd: { OnPVPControlGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_PVPSiegeTargetRemoveResult: { OnPVPSiegeTargetRemove(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_PVPSiegeBattleEnd: { OnPVPSiegeEndGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_PVPMatchBattleEnd: { OnPVPMatchEndGameEnd(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleStopMove: { OnStopMove(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleKnockback: { OnKnockback(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleStun: { OnStun(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleChangeGroup: { OnUnitChange(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleBuffUpdate: { OnUnitBuff(pPacket.packet, null, false);	} break;
			case EINTERCLIENT.IC_BattleCastingSkill: { OnUnitCastingSkill(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleCancelCastingSkill: { OnUnitCancelCastingSkill(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleUseSkill: { OnUseSkill(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleSkillCooltimeAdd: { SkillCooltimeAdd(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleTraped: { UnitTraped(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleAutoResult: { OnAutoResult(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleGroupStart: { OnUnitGroupStart(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleStealResource: { OnStealResource(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleSpawnGroup: { OnUnitSpawn(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleSpawnUnit: { OnOneUnitSpawn(pPacket.packet, null, false);		} break;
			case EINTERCLIENT.IC_BattleUpdateStar: { OnBattleUpdateStar(pPacket.packet, null, false);		} break;
		}
	}
	/// <summary>
	/// Binds each PacketHandler delegate to its handler. OnDestroy resets exactly this set to null,
	/// so any delegate added here needs a matching line there.
	/// </summary>
	void NetworkFunctionInit()
	{
		PacketHandler.UniqueInstance.delDoCombatPlaying = OnGameStart;
		PacketHandler.UniqueInstance.delBattleActorMove = OnUnitControl;
		PacketHandler.UniqueInstance.delBattleUnitCombat = OnUnitAttack;
		PacketHandler.UniqueInstance.delBattleUnitStateUpdate = OnUnitStateUpdate;
		PacketHandler.UniqueInstance.delBattleEnd = OnGameEnd;
		PacketHandler.UniqueInstance.delSearchBattleEnd = OnSearchGameEnd;
		PacketHandler.UniqueInstance.delFriendBattleEnd = OnFriendGameEnd;
		PacketHandler.UniqueInstance.delFriendControlMatchEnd = OnFriendControlGameEnd;
		PacketHandler.UniqueInstance.delPVPSiegeTargetRemove = OnPVPSiegeTargetRemove;
		PacketHandler.UniqueInstance.delPVPSiegeEnd = OnPVPSiegeEndGameEnd;
		PacketHandler.UniqueInstance.delPVPMatchEnd = OnPVPMatchEndGameEnd;
		PacketHandler.UniqueInstance.delBattleStopMove = OnStopMove;
		PacketHandler.UniqueInstance.delBattleKnockback = OnKnockback;
		PacketHandler.UniqueInstance.delBattleStun = OnStun;
		PacketHandler.UniqueInstance.delBattleUnitChangeGroup = OnUnitChange;
		PacketHandler.UniqueInstance.delBattleBuffUpdate = OnUnitBuff;
		PacketHandler.UniqueInstance.delBattleCastingSkill = OnUnitCastingSkill;
		PacketHandler.UniqueInstance.delBattleCancelCastingSkill = OnUnitCancelCastingSkill;
		PacketHandler.UniqueInstance.delBattleUseSkill = OnUseSkill;
		PacketHandler.UniqueInstance.delBattleGroupStart = OnUnitGroupStart;
		PacketHandler.UniqueInstance.delBattleStealResource = OnStealResource;
		PacketHandler.UniqueInstance.delBattleUnitSpawnGroup = OnUnitSpawn;
		PacketHandler.UniqueInstance.delBattleUnitSpawnUnit = OnOneUnitSpawn;
		PacketHandler.UniqueInstance.delBattleUpdateStar = OnBattleUpdateStar;
	}
	/// <summary>
	/// Unhooks every delegate bound in NetworkFunctionInit, plus the manager reference, so
	/// PacketHandler no longer calls into this object after it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		PacketHandler.UniqueInstance.delDoCombatPlaying = null;
		PacketHandler.UniqueInstance.delBattleActorMove = null;
		PacketHandler.UniqueInstance.delBattleUnitCombat = null;
		PacketHandler.UniqueInstance.delBattleUnitStateUpdate = null;
		PacketHandler.UniqueInstance.delBattleEnd = null;
		PacketHandler.UniqueInstance.delSearchBattleEnd = null;
		PacketHandler.UniqueInstance.delFriendBattleEnd = null;
		PacketHandler.UniqueInstance.delFriendControlMatchEnd = null;
		PacketHandler.UniqueInstance.delPVPSiegeTargetRemove = null;
		PacketHandler.UniqueInstance.delPVPSiegeEnd = null;
		PacketHandler.UniqueInstance.delPVPMatchEnd = null;
		PacketHandler.UniqueInstance.delBattleStopMove = null;
		PacketHandler.UniqueInstance.delBattleKnockback = null;
		PacketHandler.UniqueInstance.delBattleStun = null;
		PacketHandler.UniqueInstance.delBattleUnitChangeGroup = null;
		PacketHandler.UniqueInstance.delBattleBuffUpdate = null;
		PacketHandler.UniqueInstance.delBattleCastingSkill = null;
		PacketHandler.UniqueInstance.delBattleCancelCastingSkill = null;
		PacketHandler.UniqueInstance.delBattleUseSkill = null;
		PacketHandler.UniqueInstance.delBattleGroupStart = null;
		PacketHandler.UniqueInstance.delBattleStealResource = null;
		PacketHandler.UniqueInstance.delBattleUnitSpawnGroup = null;
		PacketHandler.UniqueInstance.delBattleUnitSpawnUnit = null;
		PacketHandler.UniqueInstance.delBattleUpdateStar = null;
		PacketHandler.UniqueInstance._battlePacketManager = null;
	}

	/// <summary>
	/// Ignores the packet body and only starts the stage.
	/// </summary>
	public void	OnGameStart(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		_battleStageManager.GameStart();
	}

	/// <summary>
	/// A batch of unit moves: a one-byte count, then for each unit an ally flag, a two-byte serial,
	/// a move mode and a position.
	/// </summary>
	public void OnUnitControl(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		short nSize = (short)iPacket.Decode1();
		for (int i = 0; i < nSize; ++i)
		{
			byte    nvIsAlly        = iPacket.Decode1();
			int     nvSrl           = iPacket.Decode2();
			byte    nMoveMode       = iPacket.Decode1();

			Vector3 nvPos           = new Vector3();

			// Positions travel as signed 16-bit tenths of a unit, so a raw 125 becomes 12.5 and a
			// raw -40 becomes -4.0. The y axis is not sent and is set to 0.
			nvPos.x = ((Int16)(iPacket.Decode2())) / 10f;

			nvPos.y = 0;

			nvPos.z = ((Int16)(iPacket.Decode2())) / 10f;
			// Only the move-attack mode carries a second position. Reading it only in that mode
			// keeps the next unit's fields aligned.
			if (nMoveMode == (byte)Constant.COMBAT_ACTOR_MOVE_MODE.CAMM_MOVE_ATTACK)
			{
				Vector3 nvAttackPos = new Vector3();

				nvAttackPos.x = ((Int16)(iPacket.Decode2())) / 10f;

				nvAttackPos.y = 0;

				nvAttackPos.z = ((Int16)(iPacket.Decode2())) / 10f;
				// An ally flag of exactly 1 means ally and any other value means enemy; every
				// handler here follows this convention.
				_unitControllerManager.SetUnitRun(nvSrl, (nvIsAlly == 1) ? true : false, nvPos, nvAttackPos);
			}
			else
			{
				// Any other move mode is handled as a stop at the decoded position.
				_unitControllerManager.SetStopMove(nvSrl, (nvIsAlly == 1) ? true : false, nvPos);
			}
		}
	}

	/// <summary>
	/// A batch of combat events. Each entry begins with message, attack type, ally flag, serial and
	/// position, and what follows depends on the message.
	/// </summary>
	public void OnUnitAttack(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		short nSize = (short)iPacket.Decode1();
		for (int i = 0; i < nSize; ++i)
		{
			Constant.UNIT_COMBAT_MESSAGE eUnitCombatMessage	= (Constant.UNIT_COMBAT_MESSAGE)iPacket.Decode1();
			int nvAttackType                                = iPacket.Decode1();
			byte nvIsAlly                                   = iPacket.Decode1();
			int nvSrl                                       = iPacket.Decode2();
			Vector3 nvPos = new Vector3();
			nvPos.x = ((Int16)(iPacket.Decode2())) / 10f;
			nvPos.y = 0;
			nvPos.z = ((Int16)(iPacket.Decode2())) / 10f;
			// Attack-type messages carry the target's ally flag, serial and position. The message
			// itself is forwarded, so the controller can tell the kinds apart.
			if (eUnitCombatMessage != Constant.UNIT_COMBAT_MESSAGE.UCM_DIE && eUnitCombatMessage != Constant.UNIT_COMBAT_MESSAGE.UCM_WITHDRAW)
			{
				byte    nvIsTargetAlly      = iPacket.Decode1();
				int     nvTargetSrl         = iPacket.Decode2();
				Vector3 nvTargetPos         = new Vector3();
				nvTargetPos.x               = ((Int16)(iPacket.Decode2())) / 10f;
				nvTargetPos.y               = 0;
				nvTargetPos.z               = ((Int16)(iPacket.Decode2())) / 10f;
				_unitControllerManager.SetUnitAttack(nvSrl, (nvIsAlly == 1) ? true : false, nvPos, nvAttackType, nvTargetSrl, (nvIsTargetAlly == 1) ? true : false, nvTargetPos, eUnitCombatMessage);
			}
			else
			{
				// Death and withdraw entries both carry a four-byte death type. It is read in both
				// cases, though only death uses it, so the next entry starts at the right byte.
				int             nvDieType           = (int)iPacket.Decode4();
				if (eUnitCombatMessage == Constant.UNIT_COMBAT_MESSAGE.UCM_DIE)
				{
					_unitControllerManager.SetDie(nvSrl, (nvIsAlly == 1) ? true : false, nvDieType, nvPos);
				}
				else if (eUnitCombatMessage == Constant.UNIT_COMBAT_MESSAGE.UCM_WITHDRAW)
				{
					_unitControllerManager.SetUnitFallBack(nvSrl, (nvIsAlly == 1) ? true : false);
				}
			}
		}
	}
	/// <summary>
	/// A batch of HP changes. Every entry has an update type, ally flag, serial and a four-byte HP
	/// value before its type-specific fields.
	/// </summary>
	public void OnUnitStateUpdate(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		short nSize = (short)iPacket.Decode1();
		for (int i = 0; i < nSize; ++i)
		{
			Constant.COMBAT_UNIT_STATE_UPDATE eCombatUnitStateUpdate = (Constant.COMBAT_UNIT_STATE_UPDATE)iPacket.Decode1();
			byte nvIsAlly = iPacket.Decode1();
			int nvSrl = iPacket.Decode2();

			int nvHP = (int)iPacket.Decode4();

			if ((int)eCombatUnitStateUpdate == (int)Constant.COMBAT_UNIT_STATE_UPDATE.COMBAT_UNIT_STATE_UPDATE_DAMAGE)
			{
				// Damage entries carry a one-byte value, a four-byte damage amount, a critical
				// flag, a position and a two-byte coin value. SetUnitDamage receives the one-byte
				// value and the four-byte HP as its sixth and seventh arguments.
				int nvAfterHP = (int)iPacket.Decode1();
				int nvAfterDamage = (int)iPacket.Decode4();
				
				byte IsCiritical = iPacket.Decode1();
				Vector3 nvPos = new Vector3();
				nvPos.x = ((Int16)(iPacket.Decode2())) / 10f;
				nvPos.y = 0;
				nvPos.z = ((Int16)(iPacket.Decode2())) / 10f;
				short nvBoundCoin = (short)iPacket.Decode2();
				_unitControllerManager.SetUnitDamage(nvSrl, (nvIsAlly == 1) ? true : false, nvAfterDamage, nvPos, (IsCiritical == 1) ? true : false, nvAfterHP,nvHP, nvBoundCoin);
			}
			else if (eCombatUnitStateUpdate == Constant.COMBAT_UNIT_STATE_UPDATE.COMBAT_UNIT_STATE_UPDATE_HEAL)
			{
				// Heals send before and after values, and the amount healed is their difference.
				// For example, 300 before and 450 after passes 150, along with 450 and the HP
				// field. Other update types read only the common fields and make no call.
				int nvBeforeHeal = (int)iPacket.Decode4();
				int nvAfterHeal = (int)iPacket.Decode4();
				_unitControllerManager.SetHeal(nvSrl, (nvIsAlly == 1) ? true : false, nvAfterHeal - nvBeforeHeal, nvAfterHeal,nvHP);
			}
		}
	}

	/// <summary>
	/// A single unit rather than a batch: an ally flag, a serial and the tenths-encoded position
	/// where it halts.
	/// </summary>
	public void OnStopMove(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		Vector3 nvPosition = new Vector3();
		nvPosition.x = ((Int16)(iPacket.Decode2())) / 10f;
		nvPosition.y = 0;
		nvPosition.z = ((Int16)(iPacket.Decode2())) / 10f;
		_unitControllerManager.SetStopMove(nvSrl, (nvIsAlly == 1) ? true : false, nvPosition);
	}

	/// <summary>
	/// Same layout as OnStopMove; the controller receives the decoded position through
	/// SetKnockback.
	/// </summary>
	public void OnKnockback(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		Vector3 nvPosition = new Vector3();
		nvPosition.x = ((Int16)(iPacket.Decode2())) / 10f;
		nvPosition.y = 0;
		nvPosition.z = ((Int16)(iPacket.Decode2())) / 10f;
		_unitControllerManager.SetKnockback(nvSrl, (nvIsAlly == 1) ? true : false, nvPosition);
	}

	/// <summary>
	/// One duration, read first, applies to every unit in the list that follows. SetUnitStun takes
	/// the ally flag before the serial, the reverse of most controller calls here.
	/// </summary>
	public void OnStun(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		int nvStunDuration	= (int)iPacket.Decode4();
		short  nSize		= (short)iPacket.Decode1();
		for (int i = 0; i < nSize; ++i)
		{
			byte nvIsAlly	= iPacket.Decode1();
			int nvSrl		= iPacket.Decode2();
			_unitControllerManager.SetUnitStun((nvIsAlly == 1) ? true : false, nvSrl, nvStunDuration);
		}
	}

	/// <summary>
	/// Reads only the ally flag and serial; SetActiveTraped takes them in that order.
	/// </summary>
	public void UnitTraped(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		_unitControllerManager.SetActiveTraped((nvIsAlly == 1) ? true : false, nvSrl);
	}

	/// <summary>
	/// Reply to a skill use. The error code and skill ID are always present. Target, position,
	/// skill type and kind follow only on success, so a failed reply ends after the skill ID.
	/// </summary>
	public void OnUseSkill(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		Constant.ErrorCode nvErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		long nvSkillId = iPacket.Decode4();
		// Zero is the success value here, compared numerically rather than by enum name.
		if ((int)nvErrorCode == 0)
		{
			if (nvIsAlly == 1)
			{
				UnityEngine.Debug.Log("userskill ally:" + nvIsAlly + ",srl:" + nvSrl);
			}
			Vector3 nvPosition = new Vector3();
			int nvTargetSrl = (int)iPacket.Decode4();
			nvPosition.x = ((Int16)(iPacket.Decode2())) / 10f;
			nvPosition.y = 0;
			nvPosition.z = ((Int16)(iPacket.Decode2())) / 10f;
			byte skilltype = iPacket.Decode1();
			byte nvskillkind = iPacket.Decode1();
			// Skill type 0 routes to the per-unit overload, tagged as an attack message. Any other
			// type calls the overload keyed by target serial, skill kind and position, which
			// leaves out the caster's serial and ally flag.
			if (skilltype == 0)
			{
				_unitControllerManager.SetUseSkill(nvSrl, nvTargetSrl, (nvIsAlly == 1) ? true : false, nvSkillId, nvPosition, Constant.UNIT_COMBAT_MESSAGE.UCM_ATTACK);
			}
			else
			{
				_unitControllerManager.SetUseSkill(nvTargetSrl, (int)nvskillkind, nvPosition);
			}

		}
		else
		{
			UnityEngine.Debug.LogError("skill fail");
			// Failure reaches the controller only when the ally flag maps to the attacker group.
			// For the other side the error is logged and nothing else happens.
			Constant.COMBAT_UNIT_GROUP eGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)nvIsAlly);
			if (eGroup == Constant.COMBAT_UNIT_GROUP.CUG_ATTACKER)
			{

				_unitControllerManager.SetUseSkillFail(nvSrl, (nvIsAlly == 1) ? true : false);
			}
		}
	}

	/// <summary>
	/// Adds cooldown to one skill of one unit; the skill ID is narrowed to int and the cooldown
	/// kept as long.
	/// </summary>
	public void SkillCooltimeAdd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		int nvSkillID = (int)iPacket.Decode4();
		long nvSkillCooltime = iPacket.Decode4();
		_unitControllerManager.AddSkillCooltime(nvSrl, (nvIsAlly == 1) ? true : false, nvSkillID, nvSkillCooltime);
	}

	/// <summary>
	/// The ally flag is turned into the local group. SetAutoFlag gets true when that group is the
	/// attacker, along with the raw auto byte.
	/// </summary>
	public void OnAutoResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		byte IsAuto = iPacket.Decode1();
		Constant.COMBAT_UNIT_GROUP eGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)nvIsAlly);
		_battleStageManager._battleUI.SetAutoFlag((eGroup == Constant.COMBAT_UNIT_GROUP.CUG_ATTACKER) ? true : false, IsAuto);
	}

	/// <summary>
	/// Start of a skill cast: target serial, skill ID and cast time are four-byte fields, followed
	/// by the position in tenths.
	/// </summary>
	public void OnUnitCastingSkill(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		int nvTargetSrl = (int)iPacket.Decode4();
		long nvSkillId = iPacket.Decode4();
		long nvSkillCastingTime = iPacket.Decode4();
		Vector3 nvPosition = new Vector3();
		nvPosition.x = ((Int16)(iPacket.Decode2())) / 10f;
		nvPosition.y = 0;
		nvPosition.z = ((Int16)(iPacket.Decode2())) / 10f;
		_unitControllerManager.SetUseSkillStart(nvSrl, (nvIsAlly == 1) ? true : false, nvSkillId,nvSkillCastingTime,nvPosition);
	}
	/// <summary>
	/// Cancels a cast in progress; only the ally flag and serial are sent.
	/// </summary>
	public void OnUnitCancelCastingSkill(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		_unitControllerManager.SetUseSkillStartCancel( (nvIsAlly == 1) ? true : false, nvSrl);
		
	}

	/// <summary>
	/// A batch of first-move starts. Here the serial is a single byte, unlike the two-byte serials
	/// in the other unit packets.
	/// </summary>
	public void OnUnitGroupStart(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		short nSize = (short)iPacket.Decode1();
		for (int i = 0; i < nSize; ++i)
		{
			byte nvIsAlly = iPacket.Decode1();
			int nvSrl = (int)iPacket.Decode1();
			_battleStageManager.SetUnitFirstMoveStart((nvIsAlly == 1) ? true : false, nvSrl);
		}
	}

	/// <summary>
	/// Plays the resource effect on the unit, then passes the two-byte amount and resource type to
	/// the battle UI.
	/// </summary>
	public void OnStealResource(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		Constant.RESOURCE_TYPE resourcetype = (Constant.RESOURCE_TYPE)iPacket.Decode1();
		int nvStealResource = iPacket.Decode2();
		_unitControllerManager.ResourceEffect((nvIsAlly == 1) ? true : false, nvSrl,resourcetype);
		_battleStageManager._battleUI.SetStealResource(resourcetype, nvStealResource);

	}

	/// <summary>
	/// Buff change: message type, skill ID, buff ID, active flag, a float duration and a four-byte
	/// first-target serial. All of them are forwarded unchanged to the controller.
	/// </summary>
	public void OnUnitBuff(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nvSrl = iPacket.Decode2();
		Constant.COMBAT_BUFF_MESSAGE_TYPE nvMessageType = (Constant.COMBAT_BUFF_MESSAGE_TYPE)iPacket.Decode1();
		int nvSkillID = (int)iPacket.Decode4();
		int nvBuffID = (int)iPacket.Decode4();
		byte IsActive = iPacket.Decode1();
		float fBuffTime = iPacket.DecodeFloat();
		int nFirstTargetSrl = (int)iPacket.Decode4();
		_unitControllerManager.SetUnitAttributeUpdate((nvIsAlly == 1) ? true : false, nvSrl, nvBuffID, nvSkillID, nvMessageType, fBuffTime, (IsActive==1) ? true : false, nFirstTargetSrl);

	}

	/// <summary>
	/// Group change result. Its error code is two bytes, not four as in the battle-end packets, and
	/// on failure nothing further is read.
	/// </summary>
	public void OnUnitChange(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode2();
		if (nErrorCode == Constant.ErrorCode.EC_SUCCESS)
		{
			byte nvIsAlly = iPacket.Decode1();
			int nFallBackGroup = (int)iPacket.Decode4();
			int nAppendGroup = (int)iPacket.Decode4();
			
			int nAppendCount = (int)iPacket.Decode1();
			Vector3[] nvPositions = new Vector3[nAppendCount];
			int[] nAppendType = new int[nAppendCount];

			// Append types and positions are decoded to move past them in the packet; only the two
			// group numbers are passed on.
			for (int i = 0; i < nAppendCount; ++i)
			{
				nAppendType[i] = iPacket.Decode2();
				nvPositions[i].x = ((Int16)(iPacket.Decode2())) / 10f;
				nvPositions[i].y = 0;
				nvPositions[i].z = ((Int16)(iPacket.Decode2())) / 10f;
			}
			Constant.COMBAT_UNIT_GROUP eGroup = GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)nvIsAlly);
			// Only the attacker side starts the change; for the other group the packet is consumed
			// and nothing else happens.
			if (eGroup != Constant.COMBAT_UNIT_GROUP.CUG_ATTACKER)
			{
				return;
			}
			_unitControllerManager.SetUnitChangeStart((int)nFallBackGroup, (int)nAppendGroup);
		}
	}

	/// <summary>
	/// Team respawn. The per-unit types and positions are read to consume them, and the controller
	/// receives only the ally flag and team number.
	/// </summary>
	public void OnUnitSpawn(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		byte nvIsAlly = iPacket.Decode1();
		int nTeam = (int)iPacket.Decode1();
		int nAppendCount = (int)iPacket.Decode1();
		Vector3[] nvPositions = new Vector3[nAppendCount];
		int[] nAppendType = new int[nAppendCount];

		for (int i = 0; i < nAppendCount; ++i)
		{
			nAppendType[i] = iPacket.Decode2();
			nvPositions[i].x = ((Int16)(iPacket.Decode2())) / 10f;
			nvPositions[i].y = 0;
			nvPositions[i].z = ((Int16)(iPacket.Decode2())) / 10f;
		}
		_unitControllerManager.SetUnitRespawn((nvIsAlly == 1) ? true : false, nTeam);
	}

	/// <summary>
	/// Single-unit spawn: CCombatUnit decodes its own layout from the packet, and the controller
	/// builds the unit from it.
	/// </summary>
	public void OnOneUnitSpawn(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		CCombatUnit	vUnit = new CCombatUnit();
		vUnit.Decodefrom(iPacket);
		_unitControllerManager.MakeItemUnit(vUnit);
	}


	/// <summary>
	/// Maps a battle reward type to a resource type. Only gold, food, manastone and gem have a
	/// counterpart, so hero, item and any other reward give RT_NONE.
	/// </summary>
	public Constant.RESOURCE_TYPE GetResourceTypeFromBattleResource(Constant.BATTLE_REWARD_TYPE eType)
	{
		Constant.RESOURCE_TYPE result = Constant.RESOURCE_TYPE.RT_NONE;
		if(eType == Constant.BATTLE_REWARD_TYPE.BRT_GOLD){
			result = Constant.RESOURCE_TYPE.RT_GOLD;
		}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_FOOD){
			result = Constant.RESOURCE_TYPE.RT_FOOD;
		}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_MANASTONE){
			result = Constant.RESOURCE_TYPE.RT_MANASTONE;
		}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_GEM){
			result = Constant.RESOURCE_TYPE.RT_GEM;
		}
		return result;
	}

	/// <summary>
	/// Forwards the star count to the battle UI while the battle runs.
	/// </summary>
	public void OnBattleUpdateStar(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.COMBAT_END_STAR eEndStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();
		_battleStageManager._battleUI.ShowStarCount((int)eEndStar);
	}



	/// <summary>
	/// End of a stage battle. It reads, in order: error code, outcome, stars, a date, an open type
	/// and ID, two material IDs, the soldier report and the updated heroes. On a win it then reads
	/// the stage index, an optional reward, the gained resources, a history record and the resource
	/// totals.
	/// </summary>
	public void OnGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// Any error stops the handler before BattleResultReceiver or any manager is touched.
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		if (nErrorCode != Constant.ErrorCode.EC_SUCCESS)
		{
			return;
		}

		UserInfo pInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
		CHeroManager pHeroMgr = GSingleton<UserManager>.UniqueInstance.HeroManager;
		CInventoryManager pInvenMgr = GSingleton<UserManager>.UniqueInstance.InventoryManager;
		CBattleInfoManager pBattleInfoMgr = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;
		ConsumeItemManager pConsumeMgr = ClassSingleton<ConsumeItemManager>.Instance;
		
		BattleResultReceiver pBRR = ClassSingleton<BattleResultReceiver>.Instance;
		// Result data is collected in the shared BattleResultReceiver; IsBattleWin is set only in
		// the win branch below.
		pBRR.IsBattleEnd = true;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		Constant.COMBAT_END_STATE eState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		Constant.COMBAT_END_STAR eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();

		// The date, open type, open ID and derived resource type are read in sequence but not
		// applied in this handler; they must still be read to reach the material fields.
		System.DateTime dtUdpateTicketTime = new System.DateTime();
		dtUdpateTicketTime = iPacket.DecodeDateTime();

		Constant.BATTLE_REWARD_TYPE nBattleOpenType = (Constant.BATTLE_REWARD_TYPE)iPacket.Decode1();

		long nBattleOpenID = (long)iPacket.Decode8();

		Constant.RESOURCE_TYPE resType = GetResourceTypeFromBattleResource(nBattleOpenType);

		// A material ID above zero names a consumed item, which is removed from both the inventory
		// and the consumables list. Zero or a negative value means there is none.
		long guidMaterial = (long)iPacket.Decode8();
		{
			CInventoryManager pCInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
			if(guidMaterial > 0)
			{
				pCInventoryManager.Remove(guidMaterial);
				pConsumeMgr.RemoveItem(guidMaterial);
			}
		}

		long guidKeyMaterial = (long)iPacket.Decode8();
		{
			CInventoryManager pCInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
			if(guidKeyMaterial > 0)
			{
				pCInventoryManager.Remove(guidKeyMaterial);
				pConsumeMgr.RemoveItem(guidKeyMaterial);
			}
		}


		int remaincount = 0;
		int deadcount = 0;
		// Soldier report: each hero has a serial and its soldier count after battle. With 20
		// soldiers stored and 14 reported, remaincount gains 20 and deadcount gains 6. Heroes not
		// found by serial add nothing.
		byte nHero = iPacket.Decode1();
		long[] nHeroSrls = new long[nHero];
		byte[] nHeroSoldierCount = new byte[nHero];

		for (int i = 0; i < nHero; ++i)
		{
			nHeroSrls[i] = (long)iPacket.Decode8();
			nHeroSoldierCount[i] = iPacket.Decode1();

			CHero hero = pHeroMgr.GetHeroBySrl(nHeroSrls[i]);
			
			if(hero != null){
				remaincount += hero.Soldier.CurrentCount;
				deadcount+= (hero.Soldier.CurrentCount - nHeroSoldierCount[i]);

			}

		}

		// Updated heroes replace the stored ones. Removing first lets Add succeed when the serial
		// already exists, and the same object is also listed in UpdateHeroTable.
		byte nHeroCount = iPacket.Decode1();

		for (int i = 0; i < nHeroCount; ++i)
		{

			CHero hero = new CHero();
			hero.Decodefrom(iPacket);
			pHeroMgr.dictHero.Remove(hero.Srl);
			pHeroMgr.dictHero.Add(hero.Srl,hero);
			pBRR.UpdateHeroTable.Remove (hero.Srl);
			pBRR.UpdateHeroTable.Add (hero.Srl,hero);

		}

		long[] newResource = new long[4];
		// Everything below, up to SetGameEnd, is present only for a win; on a loss newResource
		// stays all zeros.
		if ((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN)
		{
			pBRR.IsBattleWin = true;
			long nvID = (long)iPacket.Decode8();
			int nHardIndex = (int)iPacket.Decode4();

			BattleInfo q;
			// Sets the matching battle's current index; an unknown battle ID is skipped.
			if (pBattleInfoMgr.m_mapBattleInfo.TryGetValue(nvID, out q))
			{
				q.m_nCurrentIndex = nHardIndex;
			}
			// A flag of 1 means one reward follows. Its type decides how the rest is decoded and
			// which receiver list gets it: heroes and equipment are added to their dictionaries
			// directly, and the other item kinds go through InsertItem.
			bool bCanRet = (iPacket.Decode1() == 1) ? true : false;
			if (bCanRet)
			{

				Constant.BATTLE_REWARD_TYPE eType = (Constant.BATTLE_REWARD_TYPE)iPacket.Decode1();
				long nvID2 = (long)iPacket.Decode8();

				Constant.RESOURCE_TYPE res_type = GetResourceTypeFromBattleResource(eType);

				if(eType == Constant.BATTLE_REWARD_TYPE.BRT_HERO){
					CHero pUnit = new CHero();
					pUnit.Decodefrom(iPacket);
					pHeroMgr.dictHero.Add(pUnit.Srl, pUnit);
					pBRR.NewHeroList.Add(pUnit);
				}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_EQUIPITEM){
					CInventoryItem pCInventoryItem = new CInventoryItem();
					pCInventoryItem.Decodefrom(iPacket);
					pInvenMgr.dictItem.Add(pCInventoryItem.Srl, pCInventoryItem);
					pBRR.NewItemList.Add(pCInventoryItem);
				}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_PIECE){
					CInventoryItem pCInventoryItem = new CInventoryItem();
					pCInventoryItem.Decodefrom(iPacket);
					pInvenMgr.InsertItem(pCInventoryItem);
					pBRR.NewMaterialItemList.Add(pCInventoryItem);
				}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_RUNE){
					CInventoryItem pCInventoryItem = new CInventoryItem();
					pCInventoryItem.Decodefrom(iPacket);
					pInvenMgr.InsertItem(pCInventoryItem);
					pBRR.NewRuneItemList.Add(pCInventoryItem);
				}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_CUBIC){
					CInventoryItem pCInventoryItem = new CInventoryItem();
					pCInventoryItem.Decodefrom(iPacket);
					pInvenMgr.InsertItem(pCInventoryItem);
					pBRR.NewCubicItemList.Add(pCInventoryItem);
				}else if(eType == Constant.BATTLE_REWARD_TYPE.BRT_CUBIC_REMOVER){
					CInventoryItem pCInventoryItem = new CInventoryItem();
					pCInventoryItem.Decodefrom(iPacket);
					pInvenMgr.InsertItem(pCInventoryItem);
					pBRR.NewConsumeItemList.Add(pCInventoryItem);
				}
			}
			
			// Indices 1 to 3 are cast to resource types; index 0 is never read and stays 0. Each
			// positive amount is recorded through SetBenefit.
			for (int i = 1; i < 4; ++i)
			{
				newResource[i] = (long)iPacket.Decode8();
				if (newResource[i] > 0)
				{
					pInfo.SetBenefit((Constant.RESOURCE_TYPE)i, newResource[i]);
				}
			}

			// The new history record is marked received and keyed by its serial.
			CBattleHistory pHistory = new CBattleHistory();
			pHistory.DecodeFrom(iPacket);
			pHistory.bReceived = true;
			CBattleHistoryManager pHistoryMgr = GSingleton<UserManager>.UniqueInstance.BattleHistoryManager;
			pHistoryMgr.dictBattleHistory.Add(pHistory.nSrl, pHistory);

			long[] newCalcResource = new long[5];
			// Final resource totals: only a rise over the current amount is recorded. With 1500
			// sent and 1200 held, SetBenefit gets 300; with 1000 sent, nothing is recorded.
			for (int i = 1; i < 4; ++i)
			{
				newCalcResource[i] = (long)iPacket.Decode8();
				long nCurres = pInfo.GetResource((Constant.RESOURCE_TYPE)i);
				long diffCurrentRes = newCalcResource[i] - nCurres;

				if (diffCurrentRes > 0)
				{
					pInfo.SetBenefit((Constant.RESOURCE_TYPE)i, diffCurrentRes);
				}
			}
		}

		// Resources are passed in index order 2, 1, 3. The two zeros fill the slots that the PVP
		// handlers fill with fame and reward values.
		this._battleStageManager.SetGameEnd( (((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN) ? true : false), (int)eStar, (int)newResource[2],(int)newResource[1], (int)newResource[3], 0,0,deadcount,remaincount);
	}

	/// <summary>
	/// End of a search battle: outcome, stars, lord level, experience and unlocked stage, an
	/// optional item, two material IDs, the updated heroes and the entry ticket data.
	/// </summary>
	public void OnSearchGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		if (nErrorCode != Constant.ErrorCode.EC_SUCCESS)
		{
			return;
		}

		UserInfo pInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
		CHeroManager pHeroMgr = GSingleton<UserManager>.UniqueInstance.HeroManager;
		CInventoryManager pCInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
		CBattleInfoManager pBattleInfoMgr = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;

		BattleResultReceiver pBRR = ClassSingleton<BattleResultReceiver>.Instance;
		pBRR.IsBattleEnd = true;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		Constant.COMBAT_END_STATE eState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		Constant.COMBAT_END_STAR eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();

		Int16 nLevel								= (Int16)iPacket.Decode2();
		long nExp									= (long)iPacket.Decode8();	
		Int32 nCurStage								= (Int32)iPacket.Decode4();


		// A slot value above zero means an item record follows; it is added to the inventory and
		// to the receiver's material list.
		int		nvItemSlot							= (int)iPacket.Decode4();
		if (nvItemSlot > 0)
		{
			CInventoryItem pItem					= new CInventoryItem();
			pItem.Decodefrom(iPacket);
			pCInventoryManager.InsertItem(pItem);
			pBRR.NewMaterialItemList.Add(pItem);
		}
		if ((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN)
		{
			// Experience gained is computed against the stored value before pInfo.Exp is
			// overwritten below: 5400 sent with 5000 stored gives 400.
			pBRR.NewLordExp = (int)(nExp - GSingleton<UserManager>.UniqueInstance.UserInfo.Exp);
			ClassSingleton<LordManager>.Instance.Exp		= nExp;
			// The check runs before LordManager.Level is updated, so any level difference queues
			// one TPLevelUp on the territory packet manager.
			if (ClassSingleton<LordManager>.Instance.Level != nLevel)
			{
				TPLevelUp tLP	= new TPLevelUp(nLevel);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(tLP);
			}
			// Level, experience and stage are written only when positive, so a zero field leaves
			// the stored value.
			if (nLevel > 0)
			{
				pInfo.Level		= nLevel;
				ClassSingleton<LordManager>.Instance.Level = pInfo.Level;
			}

			if (nExp > 0)
				pInfo.Exp = nExp;

			if (nCurStage > 0)
			{
				pInfo.UnlockStageNum = nCurStage;
				ClassSingleton<LordManager>.Instance.CurrentHeroQuestIndex 	= pInfo.UnlockStageNum;
			}
			pBRR.IsBattleWin = true;
		}

		long guidMaterial							= (long)iPacket.Decode8();
		pCInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
		ConsumeItemManager pConsumeMgr = ClassSingleton<ConsumeItemManager>.Instance;
		if(guidMaterial > 0)
		{
			pCInventoryManager.Remove(guidMaterial);
			pConsumeMgr.RemoveItem(guidMaterial);
		}

		long guidKeyMaterial = (long)iPacket.Decode8();
		if(guidKeyMaterial > 0)
		{
			pCInventoryManager.Remove(guidKeyMaterial);
			pConsumeMgr.RemoveItem(guidKeyMaterial);
		}

		int remaincount = 0;
		int deadcount =0;
		// Each hero is looked up by serial before replacement: remaincount sums the stored soldier
		// counts and deadcount sums the counts in the decoded heroes.
		byte nHeroCount = (byte)iPacket.Decode1();
		for (int i = 0; i < nHeroCount; ++i)
		{
			CHero hero = new CHero();
			hero.Decodefrom(iPacket);
			CHero hero1 = null;
			pHeroMgr.dictHero.TryGetValue(hero.Srl, out hero1);
			remaincount += hero1.Soldier.CurrentCount;
			deadcount += hero.Soldier.CurrentCount;
			pHeroMgr.dictHero.Remove(hero.Srl);
			pHeroMgr.dictHero.Add(hero.Srl,hero);
			pBRR.UpdateHeroTable.Remove (hero.Srl);
			pBRR.UpdateHeroTable.Add (hero.Srl,hero);
		}

		// Ticket count, timer and its date are stored on UserInfo whatever the outcome.
		int ticketCount = ( int )iPacket.Decode4();
		long UpdateTicketTimer = ( long )iPacket.Decode8();
		System.DateTime dtUpdateTicketTimer = iPacket.DecodeDateTime();

		pInfo.EntryTicketCount = ticketCount;
		pInfo.UpdateTicketTimer = UpdateTicketTimer;
		pInfo.dtUpdateTicketTimer = dtUpdateTicketTimer;

		// No resource figures are passed for this mode, only outcome, stars and the two soldier
		// sums.
		this._battleStageManager.SetGameEnd( (((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN) ? true : false), (int)eStar,0,0,0,0,0,deadcount,remaincount);
	}


	/// <summary>
	/// Friend battle end: outcome, stars and two scores. IsBattleEnd is set to false, and
	/// IsBattleWin is only ever set to true here.
	/// </summary>
	public void OnFriendGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		if (nErrorCode != Constant.ErrorCode.EC_SUCCESS)
		{
			return;
		}

		UserInfo pInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
		CHeroManager pHeroMgr = GSingleton<UserManager>.UniqueInstance.HeroManager;
		CInventoryManager pCInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
		CBattleInfoManager pBattleInfoMgr = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;

		BattleResultReceiver pBRR = ClassSingleton<BattleResultReceiver>.Instance;
		pBRR.IsBattleEnd = false;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		Constant.COMBAT_END_STATE eState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		Constant.COMBAT_END_STAR eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();


		
		if ((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN)
		{
			pBRR.IsBattleWin = true;
		}
		short nMyScore = (short)iPacket.Decode2();
		short nEnemyScore = (short)iPacket.Decode2();

		// The last two arguments, which other handlers fill with soldier sums, get the score gap
		// and the enemy score: my 3 against enemy 5 passes 2 and 5.
		_battleStageManager.SetGameEnd((((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN) ? true : false), (int)eStar,0,0,0,0,0,nEnemyScore -nMyScore, nEnemyScore);
		
	}

	/// <summary>
	/// Same layout and handling as OnFriendGameEnd.
	/// </summary>
	public void OnFriendControlGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		if (nErrorCode != Constant.ErrorCode.EC_SUCCESS)
		{
			return;
		}

		UserInfo pInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
		CHeroManager pHeroMgr = GSingleton<UserManager>.UniqueInstance.HeroManager;
		CInventoryManager pCInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
		CBattleInfoManager pBattleInfoMgr = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;

		BattleResultReceiver pBRR = ClassSingleton<BattleResultReceiver>.Instance;
		pBRR.IsBattleEnd = false;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		Constant.COMBAT_END_STATE eState = (Constant.COMBAT_END_STATE)iPacket.Decode1();
		Constant.COMBAT_END_STAR eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();



		if ((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN)
		{
			pBRR.IsBattleWin = true;
		}
		short nMyScore = (short)iPacket.Decode2();
		short nEnemyScore = (short)iPacket.Decode2();

		_battleStageManager.SetGameEnd((((int)eState == (int)Constant.COMBAT_END_STATE.CES_WIN) ? true : false), (int)eStar, 0, 0, 0, 0, 0, nEnemyScore - nMyScore, nEnemyScore);

	}


	/// <summary>
	/// End of a controlled PVP match. Many header fields (CSNs, structure serials, fame before,
	/// points, counts and flags) are read only to move through the packet. What gets applied comes
	/// from the reward ticket, territory resources, materials, heroes and the history record.
	/// </summary>
	public void OnPVPControlGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
		Constant.ErrorCode nErrorCode = ( Constant.ErrorCode )iPacket.Decode4();
		if( nErrorCode != Constant.ErrorCode.EC_SUCCESS ) {
			return;
		}

		UserInfo						pInfo						= GSingleton<UserManager>.UniqueInstance.UserInfo;
		CInventoryManager				pCInventoryManager			= GSingleton<UserManager>.UniqueInstance.InventoryManager;
		ConsumeItemManager              pConsumeMgr			        = ClassSingleton<ConsumeItemManager>.Instance;
		CHeroManager					pHeroMgr					= GSingleton<UserManager>.UniqueInstance.HeroManager;
		BattleResultReceiver			pBRR						= ClassSingleton<BattleResultReceiver>.Instance;
		
		int nvAttackerCSN				= ( int )iPacket.Decode4();
		int nvDefenderCSN				= ( int )iPacket.Decode4();
		long nvAttackerStructureSrl		= ( long )iPacket.Decode8();
		long nvDefenderStructureSrl		= ( long )iPacket.Decode8();
		long nAttackerBeforeFame		= ( long )iPacket.Decode8();
		long nDefenderBeforeFame		= ( long )iPacket.Decode8();
		short nAttackerAddPoint			= ( short )iPacket.Decode2();
		short nDefenderAddPoint			= ( short )iPacket.Decode2();
		Constant.COMBAT_END_STATE eState = ( Constant.COMBAT_END_STATE )iPacket.Decode1();

		byte nvEndTerritory             = (byte)iPacket.Decode1();
		Int16 nRewardTicket             = (Int16)iPacket.Decode2();

		// The ticket reward is added to FightMoney before the outcome is worked out, so it applies
		// to a win and a loss alike.
		pInfo.FightMoney += nRewardTicket;

		byte nCount             = (byte)iPacket.Decode1();
		byte nLastAttackPlayerSN   = (byte)iPacket.Decode1();
		byte nLastDefendPlayerSN    = (byte)iPacket.Decode1();
		byte nLastAttackerFlag     = (byte)iPacket.Decode1();
		
		Int16 nTerOwnerAddHonor = (Int16)iPacket.Decode2();

		long[] nTerritoryResource = new long[4];
		// Territory resources use four-byte fields here, at indices 1 to 3; they are credited only
		// on victory, below.
		for (int i = 1; i < 4; ++i)
		{
			nTerritoryResource[i] = iPacket.Decode4();
		}
		


		long guidMaterial							= (long)iPacket.Decode8();
		long guidKeyMaterial						= (long)iPacket.Decode8();
		if(guidMaterial > 0){
			pCInventoryManager.Remove(guidMaterial);
			pConsumeMgr.RemoveItem(guidMaterial);
		}
		if(guidKeyMaterial>0){
			pCInventoryManager.Remove(guidKeyMaterial);
			pConsumeMgr.RemoveItem(guidKeyMaterial);
		}

		CBattlePVPMatchHistoryManager pControlHistoryMgr = GSingleton<UserManager>.UniqueInstance.BattlePVPControlMatchHistoryManager;

		int remaincount = 0;
		int deadcount =0;
		int nHeroCount =  (int)iPacket.Decode4();
		for (int i = 0; i < nHeroCount; ++i) {
			CHero hero = new CHero();
			hero.Decodefrom(iPacket);
			CHero hero1 = null;
			pHeroMgr.dictHero.TryGetValue(hero.Srl, out hero1);
			remaincount += hero1.Soldier.CurrentCount;
			deadcount += hero.Soldier.CurrentCount;
			pHeroMgr.dictHero.Remove(hero.Srl);
			pHeroMgr.dictHero.Add(hero.Srl,hero);
			pBRR.UpdateHeroTable.Remove (hero.Srl);
			pBRR.UpdateHeroTable.Add (hero.Srl,hero);
		}

		CBattlePVPMatchHistoryInfo hisinfo = new CBattlePVPMatchHistoryInfo();
		hisinfo.DecodeFrom(iPacket);
		pControlHistoryMgr.dictHistory.Add(hisinfo.nSrl, hisinfo);

		// The cached opponent PVP data is wiped: CSN zeroed, structures and heroes cleared, and
		// the match entries removed from the control ranking.
		UserInfo pOwnerInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		pOwnerInfo.CSN = 0;
		CStructureManager pOwnerStructureMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
		pOwnerStructureMgr.dictStructure.Clear();
		CHeroManager pOwnerHeroMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager;
		pOwnerHeroMgr.dictHero.Clear();

		CPVPRankingManager pRankingMgr = GSingleton<UserManager>.UniqueInstance.ControlRankingManager;
		pRankingMgr.RemoveType(Constant.BATTLE_TYPE.BT_MATCH);

		bool isVictory = false;
		// Outcome and fame depend on whether the local CSN equals the defender CSN from the
		// packet. On a match, the attacker-win flag is taken as is and the attacker fame applies;
		// otherwise the flag is inverted and the defender fame applies.
		if ( (long)GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvDefenderCSN ) {
			isVictory = (hisinfo.btIsAttacketWin == 1) ? true : false;
		} else {
			isVictory = (hisinfo.btIsAttacketWin == 1) ? false : true;
		}

		if ( isVictory ) {
			for (int i = 1; i < 4; ++i) {
				if ( nTerritoryResource[i] > 0 ) {
					pInfo.SetBenefit((Constant.RESOURCE_TYPE)i, nTerritoryResource[i] );

				}
			}
		}

		pBRR.IsBattleWin = isVictory;
		pBRR.IsBattleEnd = isVictory;

		if ((long)GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvDefenderCSN) {
			pInfo.RankPoint += hisinfo.nAttackerAddFame;
		} else {
			pInfo.RankPoint += hisinfo.nDefenderAddFame;
		}

		// Rank points never drop below zero: 10 points with a -25 change gives 0. The previous
		// rank is copied to BeforeBattleRank before Rank takes the new total.
		if (pInfo.RankPoint < 0) pInfo.RankPoint = 0;
		ClassSingleton<LordManager>.Instance.BeforeBattleRank = ClassSingleton<LordManager>.Instance.Rank;
		ClassSingleton<LordManager>.Instance.Rank = pInfo.RankPoint;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		// Both branches pass resources in order 2, 1, 3, and stars count only when that side is
		// treated as the winner. SetBonusResource receives the rank point total in the first
		// branch and the defender fame in the second.
		if ( (long)GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvDefenderCSN ) {
			_battleStageManager.SetGameEnd( ( hisinfo.btIsAttacketWin == 1) ? true : false, ( hisinfo.btIsAttacketWin == 1 ) ? ( int )hisinfo.btStarCount : 0, ( int )nTerritoryResource[2], ( int )nTerritoryResource[1], ( int )nTerritoryResource[3], hisinfo.nAttackerAddFame, nRewardTicket, deadcount, remaincount );
			_battleStageManager.SetBonusResource( ( int )nTerritoryResource[2], ( int )nTerritoryResource[1], ( int )nTerritoryResource[3], hisinfo.nAttackerAddFame, pInfo.RankPoint );
		} else {
			_battleStageManager.SetGameEnd( ( hisinfo.btIsAttacketWin == 1 ) ? false : true, ( hisinfo.btIsAttacketWin == 1 ) ? 0 : hisinfo.btStarCount, ( int )nTerritoryResource[2], ( int )nTerritoryResource[1], ( int )nTerritoryResource[3], hisinfo.nDefenderAddFame, nRewardTicket, deadcount, remaincount );
			_battleStageManager.SetBonusResource( ( int )nTerritoryResource[2], ( int )nTerritoryResource[1], ( int )nTerritoryResource[3], 0,hisinfo.nDefenderAddFame );
		}
	}

	/// <summary>
	/// After a successful reply, clears the cached opponent CSN, structures and runes; nothing else
	/// is read from the packet.
	/// </summary>
	public void OnPVPSiegeTargetRemove(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
		Constant.ErrorCode nErrorCode = ( Constant.ErrorCode )iPacket.Decode4();
		if ( nErrorCode != Constant.ErrorCode.EC_SUCCESS ) {
			return;
		}

		UserInfo pInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		pInfo.CSN = 0;
		CStructureManager pControlStructureMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
		pControlStructureMgr.dictStructure.Clear();
		RuneInfoManager pRuneMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPRuneInfo;
		pRuneMgr.dictRune.Clear();
	}

	/// <summary>
	/// End of a siege. nvCSN is compared with the local CSN throughout: on a match this client
	/// takes the attacker path, otherwise the defender path.
	/// </summary>
	public void OnPVPSiegeEndGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		if ( nErrorCode != Constant.ErrorCode.EC_SUCCESS ) {
			return;
		}

		UserInfo                        pInfo						= GSingleton<UserManager>.UniqueInstance.UserInfo;
		CInventoryManager               pCInventoryManager			= GSingleton<UserManager>.UniqueInstance.InventoryManager;
		ConsumeItemManager              pConsumeMgr			        = ClassSingleton<ConsumeItemManager>.Instance;
		CHeroManager                    pHeroMgr                    = GSingleton<UserManager>.UniqueInstance.HeroManager;
		BattleResultReceiver			pBRR						= ClassSingleton<BattleResultReceiver>.Instance;

		int nvCSN = (int)iPacket.Decode4();
		short nAddFame = ( short )iPacket.Decode2();
		long guidMaterial	= (long)iPacket.Decode8();
		long guidKeyMaterial = ( long )iPacket.Decode8();
		

		CBattlePVPSiegeHistoryManager pControlHistoryMgr;
		// The history record goes to the attack list when this client is nvCSN, and to the defense
		// list otherwise.
		if ( nvCSN == ( long )GSingleton<UserManager>.UniqueInstance.UserInfo.CSN ) {
			pControlHistoryMgr = GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeAttackHistoryManager;
		} else {
			pControlHistoryMgr = GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeDefenseHistoryManager;
		}

		pBRR.IsBattleEnd = true;
		int remaincount = 0;
		int deadcount = 0;
		int nHeroCount = (int)iPacket.Decode4();
		// Every hero is decoded so the stream advances, but only the attacker path updates its
		// heroes and soldier sums.
		for ( int i = 0; i < nHeroCount; ++i ) {
			CHero hero = new CHero();
			hero.Decodefrom( iPacket );
			if ( GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
				CHero hero1 = null;
				pHeroMgr.dictHero.TryGetValue(hero.Srl, out hero1);
				remaincount += hero1.Soldier.CurrentCount;
				deadcount += hero.Soldier.CurrentCount;
				pHeroMgr.dictHero.Remove(hero.Srl);
				pHeroMgr.dictHero.Add(hero.Srl,hero);
				pBRR.UpdateHeroTable.Remove (hero.Srl);
				pBRR.UpdateHeroTable.Add (hero.Srl,hero);
			}
		}

		// Five blocks of three eight-byte values each, at indices 1 to 3. Only the artifact and
		// attack-buff blocks reach the stage manager.
		long[] nResource = new long[4];
		for ( int i = 1; i < 4; ++i ) {
			nResource[i] = (long)iPacket.Decode8();
		}

		long[] newResourceDefender = new long[4];
		for (int i = 1; i < 4; ++i) {
			newResourceDefender[i] = (long)iPacket.Decode8();
		}

		long[] newArtifactEffectBuff = new long[4];
		for (int i = 1; i < 4; ++i) {
			newArtifactEffectBuff[i] = (long)iPacket.Decode8();
		}

		long[] newDefendBufferValueList = new long[4];
		for (int i = 1; i < 4; ++i) {
			newDefendBufferValueList[i] = (long)iPacket.Decode8();
		}

		long[] newAttackBufValueList = new long[4];
		for (int i = 1; i < 4; ++i) {
			newAttackBufValueList[i] = (long)iPacket.Decode8();
		}

		CBattlePVPSiegeHistoryInfo hisinfo = new CBattlePVPSiegeHistoryInfo();
		hisinfo.DecodeFrom(iPacket);
		pControlHistoryMgr.dictHistory.Add(hisinfo.nSrl, hisinfo);

		// Read only to reach the final resource totals.
		byte nBrokenCount = (byte)iPacket.Decode1();

		// Four totals at indices 1 to 4, unlike the three elsewhere. The attacker records any rise
		// as a benefit, and the defender records any fall as a negative one: 1000 held and 800
		// sent gives SetBenefit of -200.
		for (int i = 1; i <= 4; ++i) {
			long _receiveResource = (long)iPacket.Decode8();
			if ( GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
				long nCurres				= pInfo.GetResource( ( Constant.RESOURCE_TYPE )i );
				long diffCurrentRes			= _receiveResource - nCurres;
				if (diffCurrentRes > 0) {
					pInfo.SetBenefit( ( Constant.RESOURCE_TYPE )i, diffCurrentRes );
				}
			} else {
				long nCurres				= pInfo.GetResource( ( Constant.RESOURCE_TYPE )i );
				long diffCurrentRes			= nCurres - _receiveResource;
				if (diffCurrentRes > 0) {
					pInfo.SetBenefit( ( Constant.RESOURCE_TYPE )i, -diffCurrentRes );
				}
			}
		}

		// Opponent CSN and structures are cleared; cached heroes are kept here, unlike in the
		// match handlers.
		UserInfo pOwnerInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		pOwnerInfo.CSN = 0;
		CStructureManager pOwnerStructureMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
		pOwnerStructureMgr.dictStructure.Clear();

		// Siege ranking entries are removed only when the attacker won.
		if ( hisinfo.btIsAttacketWin == 1 ) {
			CPVPRankingManager pRankingMgr = GSingleton<UserManager>.UniqueInstance.RankingManager;
			pRankingMgr.RemoveType( Constant.BATTLE_TYPE.BT_SIEGE );
		}

		// Only the attacker path gains FightMoney, removes the materials and floors fame at zero.
		// The defender path adds the defender fame and reports a win when the attacker lost.
		if ( ( long )GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
			pInfo.FightMoney += nAddFame;
			pInfo.Fame += hisinfo.nAttackerAddFame;
			if ( pInfo.Fame < 0 ) pInfo.Fame = 0;

			if(guidMaterial > 0){
				pCInventoryManager.Remove(guidMaterial);
				pConsumeMgr.RemoveItem(guidMaterial);
			}
			if(guidKeyMaterial>0){
				pCInventoryManager.Remove(guidKeyMaterial);
				pConsumeMgr.RemoveItem(guidKeyMaterial);
			}

			pBRR.IsBattleWin = ( hisinfo.btIsAttacketWin == 1 ) ? true : false;
			pBRR.IsBattleEnd = true;
		} else {
			pBRR.IsBattleEnd = false;
			pInfo.Fame += hisinfo.nDefenderAddFame;
			pBRR.IsBattleWin = ( hisinfo.btIsAttacketWin == 1 ) ? false : true;
		}
		// The previous fame is saved before the new value is copied to LordManager.
		ClassSingleton<LordManager>.Instance.BeforeBattleFame = ClassSingleton<LordManager>.Instance.Fame;
		ClassSingleton<LordManager>.Instance.Fame = pInfo.Fame;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		// The attacker gets the artifact-buff amounts and the attack-buff bonus, each in order 2,
		// 1, 3; the defender gets only outcome, stars and fame.
		if ( nvCSN == ( long )GSingleton<UserManager>.UniqueInstance.UserInfo.CSN ) {
			_battleStageManager.SetGameEnd( ( hisinfo.btIsAttacketWin == 1 ) ? true : false, hisinfo.btStarCount, ( int )newArtifactEffectBuff[2], ( int )newArtifactEffectBuff[1], ( int )newArtifactEffectBuff[3], hisinfo.nAttackerAddFame, nAddFame, deadcount, remaincount );
			_battleStageManager.SetBonusResource( ( int )newAttackBufValueList[2], ( int )newAttackBufValueList[1], ( int )newAttackBufValueList[3], hisinfo.nAttackerAddFame, pInfo.RankPoint );
		} else {
			_battleStageManager.SetGameEnd( pBRR.IsBattleWin, ( hisinfo.btIsAttacketWin == 1 ) ? 0 : hisinfo.btStarCount, 0, 0, 0, hisinfo.nDefenderAddFame, 0, 0, 0 );
		}
	}

	/// <summary>
	/// End of a PVP match, laid out like the siege end but with one resource block and no broken
	/// count. The attacker path is again chosen by matching nvCSN to the local CSN.
	/// </summary>
	public void OnPVPMatchEndGameEnd(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
		Constant.ErrorCode nErrorCode = (Constant.ErrorCode)iPacket.Decode4();
		if ( nErrorCode != Constant.ErrorCode.EC_SUCCESS ) {
			return;
		}

		UserInfo                        pInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
		CInventoryManager               pCInventoryManager          = GSingleton<UserManager>.UniqueInstance.InventoryManager;
		ConsumeItemManager              pConsumeMgr			        = ClassSingleton<ConsumeItemManager>.Instance;
		CHeroManager                    pHeroMgr                    = GSingleton<UserManager>.UniqueInstance.HeroManager;
		BattleResultReceiver			pBRR						= ClassSingleton<BattleResultReceiver>.Instance;

		int nvCSN = (int)iPacket.Decode4();
		short nAddFame = (short)iPacket.Decode2();
		long guidMaterial = (long)iPacket.Decode8();
		long guidKeyMaterial = (long)iPacket.Decode8();

		CBattlePVPMatchHistoryManager pControlHistoryMgr;
		if ( nvCSN == ( long )GSingleton<UserManager>.UniqueInstance.UserInfo.CSN ) {
			pControlHistoryMgr = GSingleton<UserManager>.UniqueInstance.BattlePVPMatchAttackHistoryManager;
		} else {
			pControlHistoryMgr = GSingleton<UserManager>.UniqueInstance.BattlePVPMatchDefenseHistoryManager;
		}

		int remaincount = 0;
		int deadcount =0;
		int nHeroCount =  (int)iPacket.Decode4();
		for (int i = 0; i < nHeroCount; ++i) {
			CHero hero = new CHero();
			hero.Decodefrom(iPacket);
			if ( GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
				CHero hero1 = null;
				pHeroMgr.dictHero.TryGetValue(hero.Srl, out hero1);
				remaincount += hero1.Soldier.CurrentCount;
				deadcount += hero.Soldier.CurrentCount;
				pHeroMgr.dictHero.Remove(hero.Srl);
				pHeroMgr.dictHero.Add(hero.Srl,hero);
				pBRR.UpdateHeroTable.Remove (hero.Srl);
				pBRR.UpdateHeroTable.Add (hero.Srl,hero);
			}
		}

		long[] nResource = new long[4];
		for (int i = 1; i < 4; ++i) {
			nResource[i] = (long)iPacket.Decode8();
		}

		CBattlePVPMatchHistoryInfo hisinfo = new CBattlePVPMatchHistoryInfo();
		hisinfo.DecodeFrom(iPacket);
		pControlHistoryMgr.dictHistory.Add(hisinfo.nSrl, hisinfo);
		// Four totals are always read. Only the attacker records increases; on the defender path
		// they are read and nothing is recorded.
		for ( int i = 1; i <= 4; ++i ) {
			long _receiveResource = (long)iPacket.Decode8();
			if ( GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
				long nCurres = pInfo.GetResource((Constant.RESOURCE_TYPE)i);
				long diffCurrentRes = _receiveResource - nCurres;

				if (diffCurrentRes > 0) {
					pInfo.SetBenefit((Constant.RESOURCE_TYPE)i, diffCurrentRes);
				}
			}
		}

		// The opponent cache is cleared, including heroes, and match ranking entries are removed
		// when the attacker won.
		UserInfo pOwnerInfo = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo;
		pOwnerInfo.CSN = 0;
		CStructureManager pOwnerStructureMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPStructureManager;
		pOwnerStructureMgr.dictStructure.Clear();
		CHeroManager pOwnerHeroMgr = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager;
		pOwnerHeroMgr.dictHero.Clear();

		if ( hisinfo.btIsAttacketWin == 1 ) {
			CPVPRankingManager pRankingMgr = GSingleton<UserManager>.UniqueInstance.RankingManager;
			pRankingMgr.RemoveType( Constant.BATTLE_TYPE.BT_MATCH );
		}

		if ( ( long )GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
			pInfo.FightMoney += nAddFame;
			pInfo.Fame += hisinfo.nAttackerAddFame;

			if(guidMaterial > 0){
				pCInventoryManager.Remove(guidMaterial);
				pConsumeMgr.RemoveItem(guidMaterial);
			}
			if(guidKeyMaterial>0){
				pCInventoryManager.Remove(guidKeyMaterial);
				pConsumeMgr.RemoveItem(guidKeyMaterial);
			}

			pBRR.IsBattleWin = ( hisinfo.btIsAttacketWin == 1 ) ? true : false;
			pBRR.IsBattleEnd = true;
		} else {
			pBRR.IsBattleEnd = false;
			pInfo.Fame += hisinfo.nDefenderAddFame;
			pBRR.IsBattleWin = ( hisinfo.btIsAttacketWin == 1 ) ? false : true;
		}
		// Here the zero floor applies on both paths.
		if (pInfo.Fame < 0) pInfo.Fame = 0;

		ClassSingleton<LordManager>.Instance.BeforeBattleFame = ClassSingleton<LordManager>.Instance.Fame;
		ClassSingleton<LordManager>.Instance.Fame = pInfo.Fame;
		pBRR.BattleType = GSingleton<UserManager>.UniqueInstance.BattleType;
		// The attacker's bonus call receives total fame and rank points rather than the fame
		// change.
		if ( ( long )GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == nvCSN ) {
			_battleStageManager.SetGameEnd( ( hisinfo.btIsAttacketWin == 1 ) ? true : false, hisinfo.btStarCount, 0, 0, 0, hisinfo.nAttackerAddFame, nAddFame, deadcount, remaincount );
			_battleStageManager.SetBonusResource( ( int )nResource[2], ( int )nResource[1], ( int )nResource[3], pInfo.Fame, pInfo.RankPoint );
		} else {
			_battleStageManager.SetGameEnd( pBRR.IsBattleWin, ( hisinfo.btIsAttacketWin == 1 ) ? 0 : hisinfo.btStarCount, 0, 0, 0, hisinfo.nDefenderAddFame, 0, 0, 0 );
		}
	}

	/// <summary>
	/// Every outbound battle packet in this class goes through here to the network manager.
	/// </summary>
	public void	SendPacket(OutPacket packet)
	{
		DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);
	}

	/// <summary>
	/// Reports that loading finished. The only payload is the controlled-attacker CSN, which every
	/// send in this class appends last.
	/// </summary>
	public void	SendReady()
	{
		CBattleInfoManager pBattleManager = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;

		OutPacket		pPacket			= new OutPacket(ECLIENTINTER.CI_ResourceLoadComplete);
		pPacket.Encode4(GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN);
		SendPacket(pPacket);
	}

	/// <summary>
	/// Outbound positions are raw floats for x and z, and serials are four bytes, unlike the
	/// tenths-encoded shorts in inbound packets.
	/// </summary>
	public void	SendMovePosition(int srl,Vector3 position,Constant.COMBAT_ACTOR_MOVE_MODE eMode,int nTargetSrl)
	{
		OutPacket		pPacket		= new OutPacket(ECLIENTINTER.CI_BattleActorMove);
		pPacket.Encode1((byte)eMode);
		pPacket.Encode4(srl);
		pPacket.Encode4(nTargetSrl);
		pPacket.EncodeFloat(position.x);
		pPacket.EncodeFloat(position.z);
		pPacket.Encode4(GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN);
		SendPacket(pPacket);
	}
	/// <summary>
	/// The auto flag is sent as 1 or 0.
	/// </summary>
	public void	SendUseSkill(int srl,Vector3 position, bool bAuto)
	{
		OutPacket		pPacket		= new OutPacket(ECLIENTINTER.CI_BattleUseSkill);
		pPacket.Encode4(srl);
		pPacket.EncodeFloat(position.x);
		pPacket.EncodeFloat(position.z);
		byte IsAuto = (byte)((bAuto) ? 1 : 0);
		pPacket.Encode1(IsAuto);
		pPacket.Encode4(GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN);
		SendPacket(pPacket);
	}

	/// <summary>
	/// Sends a start notice carrying one unit serial.
	/// </summary>
	public void SeneUnitMoveStart(int srl)
	{
		OutPacket pPacket = new OutPacket(ECLIENTINTER.CI_BattleActorStart);
		pPacket.Encode4(srl);
		pPacket.Encode4(GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN);
		SendPacket(pPacket);
	}

	public void SendUseAuto(bool auto)
	{
	}

	/// <summary>
	/// Sends the fall-back group first and then the group to append.
	/// </summary>
	public void SendUnitChange(int fallBackGroup,int appendGroup)
	{
		OutPacket pPacket = new OutPacket(ECLIENTINTER.CI_BattleGroupChange);
		pPacket.Encode4(fallBackGroup);
		pPacket.Encode4(appendGroup);
		pPacket.Encode4(GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN);
		SendPacket(pPacket);
	}

	/// <summary>
	/// Sends an item slot with a ground point; only x and z are encoded.
	/// </summary>
	public void SendUseItem(byte slot,float x, float z)
	{
		OutPacket pPacket = new OutPacket(ECLIENTINTER.CI_BattleUseItem);
		pPacket.Encode1(slot);
		pPacket.EncodeFloat(x);
		pPacket.EncodeFloat(z);
		pPacket.Encode4(GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN);
		SendPacket(pPacket);
	}
}
