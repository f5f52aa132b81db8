/*
 * Wires incoming server-to-client packet ids to the methods of this partial class that handle
 * them. The constructor is the only code shown, and every statement in it does the same thing: it
 * asks the network manager singleton to associate one PacketProtocol.EINTERCLIENT value with one
 * handler method group. Nothing is sent and no state is read here, so the order of the calls
 * changes nothing visible in this file. The order only matters if AddPacketHandler itself treats a
 * repeated id specially. Blank lines and the two short tags group the calls by the feature their
 * names point to.
 */
using UnityEngine;

public partial class PacketHandler : GSingleton<PacketHandler>
{
    /// <summary>
    /// All registration happens inside this constructor, so the handlers are attached only once a
    /// PacketHandler instance has been built through its GSingleton base or otherwise. Any packet
    /// that arrives before then has no route to these methods from this code. When a handler is an
    /// instance method, the method group conversion makes a delegate whose target is the object
    /// being constructed. A second PacketHandler built later would therefore register delegates
    /// bound to that second object as well.
    /// </summary>
    public PacketHandler()
    {
        // Every line looks up MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance again rather
        // than caching it. The network manager must already be reachable when this constructor
        // runs. This first group covers the account login, character login and migrate-out ids. To
        // add a packet, add one more call in the same form: pass the enum id and a method whose
        // signature fits the delegate type AddPacketHandler expects, or the code will not compile.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_AccountLogin, OnLogin);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CharacterLogin, OnPostLogin);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_MigrateOut, OnMigrateOut);

        // This block maps the user-data and new-character ids, then the structure operations and
        // their result ids. These cover creating, timing, upgrading, moving, cancelling, removing,
        // boosting and gathering from structures, plus the produced-item list, trap recharge and
        // item create and sell. Each handler name here matches its id with the IC_ prefix replaced
        // by On, so a search by either name finds the pairing.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DBUser, OnDBUser);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_NewChar, OnNewCharacter);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CreateStructureResult, OnCreateStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateStructureTimeResult, OnUpdateStructureTimeResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpgradeStructureResult, OnUpgradeStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_MoveStructureResult, OnMoveStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CancelStructureResult, OnCancelStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_RemoveStructureResult, OnRemoveStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BoostStructureResult, OnBoostStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GatherResourceFromStructureResult, OnGatherResourceFromStructureResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CancelStructureMakedListResult, OnCancelStructureMakedListResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BoostStructureMakedListResult, OnBoostStructureMakedListResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_TrapRechargeResult, OnTrapRechargeResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CreateItemResult, OnCreateItemResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SellItemResult, OnSellItemResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateStructureMakedListResult, OnUpdateStructureMakedListResult);

        // Hero, soldier, item-reinforce, combine, equip, training, piece-combine and deck result
        // ids are grouped here. The two deck ids, deck update and current deck number update, are
        // separate entries with separate handlers. A change to one of them does not reroute the
        // other.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CreateHeroResult, OnCreateHeroResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CreateHeroPlusResult, OnCreateHeroPlusResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SellHeroResult, OnSellHeroResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UseInnShopResult, OnUseInnShopResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CreateSoldierResult, OnCreateSoldierResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ItemReinforceResult, OnItemReinforceResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ItemCombineResult, OnItemCombineResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_HeroReinforceResult, OnHeroReinforceResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_HeroCombineResult, OnHeroCombineResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_HeroEquipItemResult, OnHeroEquipItemResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_HeroTrainingResult, OnHeroTrainingResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_HeroTrainingEndResult, OnHeroTrainingEndResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CombinePieceResult, OnCombinePieceResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SoldierReinforceResult, OnSoldierReinforceResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SoldierIncreaseMaxCountResult, OnSoldierIncreaseMaxCountResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SoldierChangeClassResult, OnSoldierChangeClassResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DeckUpdateResult, OnDeckUpdateResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CurrentDeckNumUpdateResult, OnCurrentDeckNumUpdateResult);

        // This block registers the results for fetching battle info and for starting the various
        // battle kinds: plain, search, PVP siege, PVP match and friend siege and match. It also
        // registers the id that sets the next battle stage. Several of these lines pair an id with
        // a handler whose name differs from it, so match them by the exact pair written here.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetBattleInfoResult, OnGetBattleInfoResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_StartBattleResult, OnStartBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_StartSearchBattleResult, OnStartSearchBattleResult);
        // The id IC_PVPSiegeStartBattleResult goes to OnStartPvpBattleResult, and the next line
        // sends IC_PVPMatchStartBattleResult to OnStartPvpMatchBattleResult. Neither handler name
        // contains the id's own wording. Searching the code for the id's name alone will not
        // reveal which method handles it.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPSiegeStartBattleResult, OnStartPvpBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPMatchStartBattleResult, OnStartPvpMatchBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSendPacketToDefendingResult, OnBattleSendPacketToDefendingResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_FriendSiegeStartBattleResult, OnFriendSiegeStartBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_FriendMatchStartBattleResult, OnFriendMatchStartBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SetNextBattleStage, OnSetNextBattleStage);

        // This block registers the in-battle event ids: combat playing, actor movement and
        // stopping, knockback, stun, unit combat and state updates, group change and spawn, and
        // unit spawn. It also covers star updates, buffs, skill casting, use, cancel and cooldown
        // add, auto result, group start, resource steal, trap hit and battle end. Each is bound to
        // the On method of the same name.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DoCombatPlaying, OnDoCombatPlaying);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleActorMove, OnBattleActorMove);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleStopMove, OnBattleStopMove);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleKnockback, OnBattleKnockback);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleStun, OnBattleStun);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleUnitCombat, OnBattleUnitCombat);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleUnitStateUpdate, OnBattleUnitStateUpdate);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleChangeGroup, OnBattleChangeGroup);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSpawnGroup, OnBattleSpawnGroup);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSpawnUnit, OnBattleSpawnUnit);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleUpdateStar, OnBattleUpdateStar);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleBuffUpdate, OnBattleBuffUpdate);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleCastingSkill, OnBattleCastingSkill);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleUseSkill, OnBattleUseSkill);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleAutoResult, OnBattleAutoResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleCancelCastingSkill, OnBattleCancelCastingSkill);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleGroupStart, OnBattleGroupStart);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleStealResource, OnBattleStealResource);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSkillCooltimeAdd, OnBattleSkillCooltimeAdd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleTraped, OnBattleTraped);
        // IC_BattleEnd is listed here with the other in-battle events. It is kept apart from the
        // mode-specific end ids further down, such as PVP siege, PVP match, search, friend, friend
        // control and PVP control match end. Each of those has its own id and handler, so a change
        // to one of these end paths does not touch the others.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleEnd, OnBattleEnd);

        // The defending-side ids are kept together here: room accept on the defending player's
        // start, release of the defending target and the battle renewal result. They are related
        // to IC_BattleSendPacketToDefendingResult, which is registered in the start-battle block
        // above.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DefendingPlayerStartRoomAccept, OnDefendingPlayerStartRoomAccept);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ReleaseDefendingTarget, OnReleaseDefendingTarget);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleRenewalResult, OnBattleRenewalResult);

        // This block registers the research ids for the start, boost and cancel results. It also
        // registers IC_ResearchComplete, which has no Result suffix, and its handler
        // OnResearchComplete.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ResearchStartResult, OnResearchStartResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ResearchBoostResult, OnResearchBoostResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ResearchComplete, OnResearchComplete);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CancelResearchResult, OnCancelResearchResult);

        // This block covers the battle-history fetch, the random PVP target lookups, revenge and
        // removal of a PVP siege target. Two of these registrations do not follow the
        // id-to-handler naming pattern.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetBattleHistoryResult, OnGetBattleHistoryResult);
        // IC_GetRandomPVPSiegeTargetResult is handled by OnRandomPVPSiegeTargetResult, and the
        // next line sends IC_GetRandomPVPMatchTargetResult to OnRandomPVPMatchTargetResult. In
        // both cases the handler name drops the Get from the id.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetRandomPVPSiegeTargetResult, OnRandomPVPSiegeTargetResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetRandomPVPMatchTargetResult, OnRandomPVPMatchTargetResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_RevengePVPResult, OnRevengePVPResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPSiegeTargetRemoveResult, OnPVPSiegeTargetRemoveResult);

        // This block holds one end id per battle mode: PVP siege, PVP match, search and friend.
        // Each goes to its own handler, separate from the generic IC_BattleEnd registered above.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPSiegeBattleEnd, OnPVPSiegeBattleEnd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPMatchBattleEnd, OnPVPMatchBattleEnd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SearchBattleEnd, OnSearchBattleEnd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_FriendBattleEnd, OnFriendBattleEnd);

        // This block registers the entry-key count update alongside the shop, the custom-count
        // resource purchase and the rune-equip results.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateEntryKeyCount, OnUpdateEntryKeyCount);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UseShopResult, OnUseShopResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BuyResourceWithCustomCountResult, OnBuyResourceWithCustomCountResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_EquipRuneResult, OnEquipRuneResult);

        // This block registers the ranking fetches, which come in a normal kind and a control
        // kind, the tutorial save result and the achievement count update and reward ids.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetRankingResult, OnGetRankingResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetControlRankingResult, OnGetControlRankingResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SaveTutorialResult, OnSaveTutorialResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateAchievementCount, OnUpdateAchievementCount);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetAchievementRewardResult, OnGetAchievementRewardResult);

        // This block registers the daily quest completion and daily work update ids. Neither id
        // carries a Result suffix.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CompleteDailyQuest, OnCompleteDailyQuest);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateDailyWork, OnUpdateDailyWork);

        // This block registers the album ids for inserting heroes and items and for raising a
        // hero's recorded max level.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_InsertHeroAlbum, OnInsertHeroAlbum);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_InsertItemAlbum, OnInsertItemAlbum);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateMaxLevelHeroAlbum, OnUpdateMaxLevelHeroAlbum);

        //FUNCTION INSPECTOR(유저정보 타갯 유저 조회)
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetTargetUserStructureResult, OnGetTargetUserStructureResult);

        // The normal and control replay fetches use separate ids and separate handlers, which
        // parallels the split between the two ranking fetches above.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetBattleReplayResult, OnGetBattleReplayResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_GetControlBattleReplayResult, OnGetControlBattleReplayResult);

        // This block registers the connection-level ids: the alive request, the
        // server-disconnected notice and the client network check. Their handlers are attached in
        // the same constructor as the game handlers, so they are registered at the same moment.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_AliveReq, OnAliveReq);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DisconnectedServer, OnDisconnectedServer);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ClientNetworkCheck, OnClientNetworkCheck);

        // This block covers the friend-list update for the local user and for a target user, and
        // gifts sent, sent while the friend is online and received. It also covers the invitation,
        // drop-out and friend siege battle results.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateFriendListResult, OnUpdateFriendListResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateFriendListToTargetUser, OnUpdateFriendListToTargetUser);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendGiftToFriendResult, OnSendGiftToFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendGiftToFriendOnline, OnSendGiftToFriendOnline);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ReceiveGiftFromFriendResult, OnReceiveGiftFromFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendInvitationToFriendResult, OnSendInvitationToFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DropOutResult, OnDropOutResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendSiegeResult, OnBattleWithFriendSiegeResult);

        // This block registers the friend match battle result, the coupon result and the in-app
        // start result.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendMatchResult, OnBattleWithFriendMatchResult);
        // The enum member is spelled IC_UserCouponResult while its handler is OnUseCouponResult.
        // Keep both spellings exactly as they are when searching for either one.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UserCouponResult, OnUseCouponResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_StartUseInAppResult, OnStartUseInAppResult);

        // This block registers the channel chat broadcast and the mail list and mail gift-receive
        // results.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ChatToChannelBroadcast, OnChatToChannelBroadcast);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_MailListResult, OnMailListResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_MailReceiveGiftResult, OnMailReceiveGiftResult);

        // This block covers the friend search and the add-friend exchange, which uses four
        // separate ids for the request, the response and the two result notices. It also covers
        // deletion and the online/offline status notice. Each step of the exchange has its own
        // handler, so any one of them can change without affecting the others.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SearchFriendResult, OnSearchFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendAddFriendResult, OnSendAddFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendAddFriendResponse, OnSendAddFriendResponse);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendAddFriendResponseResult, OnSendAddFriendResponseResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendAddFriendResponseResultToFriendResult, OnSendAddFriendResponseResultToFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DeleteFriendResult, OnDeleteFriendResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_FriendOnlineOffline, OnFriendOnlineOffline);

        // This block registers the friend PVP match flow: the result, the notice to the friend,
        // the friend's response, the lobby creation result, the server move for PVP and the start
        // of the PVP control lobby load. It also registers the other user's data, the match end
        // and the lobby give-up, deck, formation, formation number, item, ready and countdown ids.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendPVPMatchResult, OnBattleWithFriendPVPMatchResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendPVPMatchToFriend, OnBattleWithFriendPVPMatchToFriend);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendPVPMatchToFriendResponse, OnBattleWithFriendPVPMatchToFriendResponse);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendPVPMatchCreateLobbyResult, OnBattleWithFriendPVPMatchCreateLobbyResult);
        // IC_MoveServerForPVP and IC_StartLoadPVPControlLobby have no Result suffix. They sit in
        // the middle of the friend PVP lobby ids, and each is still bound to the handler of the
        // same name.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_MoveServerForPVP, OnMoveServerForPVP);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_StartLoadPVPControlLobby, OnStartLoadPVPControlLobby);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_SendOtherUserData, OnSendOtherUserData);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleWithFriendPVPMatchEnd, OnBattleWithFriendPVPMatchEnd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyGiveUpResult, OnLobbyGiveUpResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyDeckUpdateResult, OnLobbyDeckUpdateResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyFormationUpdateResult, OnLobbyFormationUpdateResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyFormationNumberUpdateResult, OnLobbyFormationNumberUpdateResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyItemUpdateResult, OnLobbyItemUpdateResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyReadyToStartResult, OnLobbyReadyToStartResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyCountdownToStart, OnLobbyCountdownToStart);

        // This block registers the friend control match and PVP control match start results and
        // their end ids. It also registers the results for saving the battle item slot, the
        // formation id and the position index.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_FriendControlMatchStartBattleResult, OnFriendControlMatchStartBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_FriendControlMatchEnd, OnFriendControlMatchEnd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPControlMatchStartBattleResult, OnPVPControlMatchStartBattleResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPControlMatchEnd, OnPVPControlMatchEnd);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSavedItemSlotResult, OnBattleSavedItemSlotResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSavedFormationIDResult, OnBattleSavedFormationIDResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_BattleSavedPosIndexResult, OnBattleSavedPosIndexResult);

        // This block covers entering the PVP lobby, finishing its scene load and cancelling entry.
        // It also registers the rescreening notice with its result and the give-up result for the
        // PVP control lobby.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_EntryPVPLobbyResult, OnEntryPVPLobbyResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_EntryPVPLobbySceneLoadCompleteResult, OnEntryPVPLobbySceneLoadCompleteResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_EntryPVPLobbyCancelResult, OnEntryPVPLobbyCancelResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyRescreening, OnLobbyRescreening);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_LobbyRescreeningResult, OnLobbyRescreeningResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PVPControlLobbyGiveUpResult, OnPVPControlLobbyGiveUpResult);



        // This block registers the treasure open, the ad-view result and the ping result ids.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_TreasureOpenResult, OnTreasureOpenResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ViewUnityAdResult, OnViewUnityAdResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_PingResult, OnPingResult);

        // The cubic insert and remove results are registered as a pair, each with its own handler.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_InsertCubicResult, OnInsertCubicResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_RemoveCubicResult, OnRemoveCubicResult);

        // This block registers the results for linking the account to Facebook and to the device.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ConnectFacebookResult, OnConnectFacebookResult);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_ConnectDeviceResult, OnConnectDeviceResult);

        //COMMUTER
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_CommuterCheckResult, OnCommuterCheckResult);

        // The timer event update and the daily gift check result are the last registrations in the
        // constructor. Because the calls are independent of one another, their position at the end
        // has no effect of its own within this file.
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_UpdateTimerEvent, OnUpdateTimerEvent);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.AddPacketHandler(PacketProtocol.EINTERCLIENT.IC_DailyGiftCheckResult, OnDailyGiftCheckResult);
    }
}
