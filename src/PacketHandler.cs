/*
 * Holds state for the singleton packet handler: a battle packet manager, per-packet callback slots
 * for battle events and battle endings, popup references, and callbacks for item slot and
 * formation results. No logic runs here, and every field starts null or zero.
 */
using UnityEngine;


using NetworkModule;

public partial class PacketHandler : GSingleton<PacketHandler>
{
	int nGetMyLeagueInfo = 0;

	/// <summary>
	/// The battle packet manager
	/// </summary>
	public BattlePacketManager _battlePacketManager = null;

	/// <summary>
	/// Each slot holds the handler for one battle packet kind; a slot left null must be checked
	/// before calling, or the call throws NullReferenceException.
	/// </summary>
	public NetworkModule.OnPacket delDoCombatPlaying = null;
	public NetworkModule.OnPacket delBattleActorMove = null;
	public NetworkModule.OnPacket delBattleStopMove = null;
	public NetworkModule.OnPacket delBattleKnockback = null;
	public NetworkModule.OnPacket delBattleStun = null;
	public NetworkModule.OnPacket delBattleUnitCombat = null;
	public NetworkModule.OnPacket delBattleUnitStateUpdate = null;
	public NetworkModule.OnPacket delBattleUnitChangeGroup = null;
	public NetworkModule.OnPacket delBattleUnitSpawnGroup = null;
	public NetworkModule.OnPacket delBattleUnitSpawnUnit = null;
	public NetworkModule.OnPacket delBattleUpdateStar = null;
	public NetworkModule.OnPacket delBattleBuffUpdate = null;
	public NetworkModule.OnPacket delBattleCastingSkill = null;
	public NetworkModule.OnPacket delBattleCancelCastingSkill = null;
	public NetworkModule.OnPacket delBattleUseSkill = null;
	public NetworkModule.OnPacket delBattleGroupStart = null;
	public NetworkModule.OnPacket delBattleStealResource = null;
	public NetworkModule.OnPacket delBattleEnd = null;
	/// <summary>
	/// Separate end slots for search, friend, siege, match and friend-control battles let each mode
	/// carry its own finish handler beside delBattleEnd.
	/// </summary>
	public NetworkModule.OnPacket delSearchBattleEnd = null;
	public NetworkModule.OnPacket delFriendBattleEnd = null;
	public NetworkModule.OnPacket delPVPSiegeEnd = null;
	public NetworkModule.OnPacket delPVPMatchEnd = null;
	public NetworkModule.OnPacket delFriendControlMatchEnd = null;
	public NetworkModule.OnPacket delPVPSiegeTargetRemove = null;

	public UnityEngine.GameObject objectWaitRoomAcceptPopup = null;

	public OnBuyResourceWithCustomAction _delBuyResourceWithCustomAction = null;

	/// <summary>
	/// A single reference, so at most one popup is tracked at a time.
	/// </summary>
	PopupUIWindowBase pCurrentPopup = null;

	public FuncResultProcess funcBattleSavedItemSlotResult;
	public FuncResultProcessEmpty funcBattleSaveItemSlotResultEmpty;

	public FuncBattleSavedFormationIDResult funcBattleSavedFormationIDResult;
}
