/*
 * Handles server reply packets for saved battle slots and formations, PVP lobby entry, exit,
 * re-search and give-up, treasure opening, rewarded ad views, cubic insert and remove, account
 * linking, and commuter, daily gift and timer events. Each handler takes an InPacket and first
 * closes the loading popup when a UIManager exists. It then decodes fields in the fixed order the
 * server writes them, often starting with a 4-byte error code, and updates state held by the
 * UserManager and the item managers before opening popups or loading scenes. The saved-slot and
 * formation handlers pass their results to one-shot delegate fields that are set before the
 * request and cleared after they fire.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using NetworkModule;
/// <summary>
/// Pairs a one-byte flag with a stored InPacket. Both fields are public and start as zero and null.
/// </summary>
public class ReplayStruct
{
    #region Properties

    public byte btIsSiege;
    public InPacket replayBinary;

    #endregion
}


public partial class PacketHandler : GSingleton<PacketHandler>
{
    #region Enumerations

    public delegate void OnBuyResourceWithCustomAction();

    #endregion

    #region Fields

    /// <summary>
    /// Callback type that receives the ConsumeItem whose serial matches the one the server reports
    /// for a saved item slot.
    /// </summary>
    public delegate void FuncResultProcess(ConsumeItem item);

    /// <summary>
    /// Callback type that receives the slot number when the server reports that slot as holding no
    /// item (serial 0).
    /// </summary>
    public delegate void FuncResultProcessEmpty(int nSlot);

    /// <summary>
    /// Callback type that receives the formation ID decoded from a successful saved-formation
    /// reply.
    /// </summary>
    public delegate void FuncBattleSavedFormationIDResult(int nFormationID);

    #endregion

    #region Methods

    /// <summary>
    /// After a SUCCESS code the packet carries a 1-byte slot and an 8-byte item serial. A nonzero
    /// serial is looked up in the ConsumeItemManager list and the match goes to
    /// funcBattleSavedItemSlotResult. A zero serial goes to funcBattleSaveItemSlotResultEmpty with
    /// the slot number. On any other code only the error popup shows and neither callback fires.
    /// </summary>
    public void OnBattleSavedItemSlotResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            byte btSlot = iPacket.Decode1();
            long nSrc = (long)iPacket.Decode8();
            // Serial 0 marks an empty slot. If no item in the list matches a nonzero serial, the
            // callback is neither called nor cleared and stays set for a later reply.
            if (nSrc != 0)
            {
                List<ConsumeItem> listItem = ClassSingleton<ConsumeItemManager>.Instance.ItemList;
                for (int i = 0; i < listItem.Count; ++i)
                {
                    if (listItem[i].FixedData.Srl == nSrc)
                    {
                        if (funcBattleSavedItemSlotResult != null)
                        {
                            funcBattleSavedItemSlotResult(listItem[i]);
                            // The callback is cleared inside the loop, so if the list holds the
                            // serial more than once, only the first match is delivered.
                            funcBattleSavedItemSlotResult = null;
                        }
                    }
                }
            }
            else
            {
                if (funcBattleSaveItemSlotResultEmpty != null)
                {
                    funcBattleSaveItemSlotResultEmpty(btSlot);
                    funcBattleSaveItemSlotResultEmpty = null;
                }
            }
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// On SUCCESS a 4-byte formation ID is passed once to funcBattleSavedFormationIDResult, which
    /// is then cleared. A failure code leaves the callback set and shows the error popup.
    /// </summary>
    public void OnBattleSavedFormationIDResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        int nFormationSavedID;
        if (err == Constant.ErrorCode.SUCCESS)
        {
            nFormationSavedID = (int)iPacket.Decode4();
            if (funcBattleSavedFormationIDResult != null)
            {
                funcBattleSavedFormationIDResult(nFormationSavedID);
                funcBattleSavedFormationIDResult = null;
            }
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// This packet has no error code. It carries twelve consecutive 16-bit values, read into a
    /// local array in packet order.
    /// </summary>
    public void OnBattleSavedPosIndexResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        short[] nIndex = new short[12];
        for (int nIndex1 = 0; nIndex1 < 12; ++nIndex1)
        {
            nIndex[nIndex1] = (short)iPacket.Decode2();
        }
    }

    /// <summary>
    /// Two error codes are read in sequence: the request result, then a battle-side result.
    /// BattleLobby loads only when both are SUCCESS, and the first code that is not SUCCESS is the
    /// one shown.
    /// </summary>
    public void OnEntryPVPLobbyResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            Constant.ErrorCode battleErr = (Constant.ErrorCode)iPacket.Decode4();
            if (battleErr == Constant.ErrorCode.SUCCESS)
            {
                ClassSingleton<SceneLoader>.Instance.LoadScene("BattleLobby");
            }
            else
                Constants.PopupErrorMSG(battleErr);
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }


    /// <summary>
    /// A SUCCESS reply changes no scene or state here; the handler only logs that it is waiting.
    /// </summary>
    public void OnEntryPVPLobbySceneLoadCompleteResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            Debug.Log("waiting");
        }
        else
            Constants.PopupErrorMSG(err);
    }

    /// <summary>
    /// Success returns the player to the BattleTypeChoice scene.
    /// </summary>
    public void OnEntryPVPLobbyCancelResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            Debug.Log("Lobby Out");
            ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
        }
        else
            Constants.PopupErrorMSG(err);
    }

    /// <summary>
    /// The packet holds a single 4-byte csn and no error code.
    /// </summary>
    public void OnLobbyRescreening(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( LimitedSingleton<UIManager>.Instance != null )
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Debug.Log("OnLobbyRescreening");
        int csn = (int)iPacket.Decode4();
    } 

    // The message, where a UIManager is there to show it; without one its action runs at once.
    void OpenMessageOrRun(MessagePopupWindowParam param)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        else
            param.delAction();
    }

    /// <summary>
    /// The packet is an 8-byte needAmount followed by a 4-byte csn, with no error code. Whichever
    /// branch runs, the confirm action performs the same teardown: destroy the map preloader, load
    /// BattleLobby, reset pvpUserData and clear bIsPVPControl. The branches differ only in the
    /// message text.
    /// </summary>
    public void OnLobbyRescreeningResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( LimitedSingleton<UIManager>.Instance != null )
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        long needAmount = (long)iPacket.Decode8();
        int csn = (int)iPacket.Decode4();
        // The food left is the current food minus the server's needAmount. With 500 food and
        // needAmount 200, food becomes 300. It is only applied when the result is not negative
        // and the csn in the packet matches this user's CSN.
        long regainAmount = GSingleton<UserManager>.UniqueInstance.UserInfo.GetResource(Constant.RESOURCE_TYPE.RT_FOOD) - needAmount;
        if (regainAmount >= 0 && GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == (ulong)csn)
        {
            GSingleton<UserManager>.UniqueInstance.UserInfo.SetResource(Constant.RESOURCE_TYPE.RT_FOOD, regainAmount);
        }

        Debug.Log("OnLobbyRescreeningResult");
        // The int csn is widened to ulong before the comparison, so a csn of 42 matches a CSN of
        // 42. A negative csn becomes a very large value and matches no ordinary CSN, which sends
        // the handler to the second message.
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.CSN == (ulong)csn)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();

            param.Text = "다른 유저를 검색합니다..";
            param.delAction = () =>
            {
                // FindObjectOfType returns one active BattleMapPreLoader, if any. PreDestroy is
                // called on it before its GameObject is passed to Destroy.
                BattleMapPreLoader instance = GameObject.FindObjectOfType<BattleMapPreLoader>();
                if ( instance != null )
                {
                    instance.PreDestroy();
                    GameObject.Destroy(instance.gameObject);
                }

                // Within the action, the scene load is requested before pvpUserData is reset and
                // the PVP control flag is cleared.
                ClassSingleton<SceneLoader>.Instance.LoadScene("BattleLobby");
                GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
                GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
            };
            OpenMessageOrRun(param);
        }
        else
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();

            param.Text = "유저가 나갔습니다.";
            param.delAction = () =>
            {
                BattleMapPreLoader instance = GameObject.FindObjectOfType<BattleMapPreLoader>();
                if (instance != null)
                {
                    instance.PreDestroy();
                    GameObject.Destroy(instance.gameObject);
                }

                ClassSingleton<SceneLoader>.Instance.LoadScene("BattleLobby");
                GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
                GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
            };
            OpenMessageOrRun(param);
        }        
    }

    /// <summary>
    /// A single byte decides the outcome, with no error code. The value 1 shows the give-up message
    /// and leaves for TerritoryManage01 or BattleTypeChoice. Any other value is handled as the
    /// opponent having left and returns to BattleLobby.
    /// </summary>
    public void OnPVPControlLobbyGiveUpResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( LimitedSingleton<UIManager>.Instance != null )
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        byte isWinner = iPacket.Decode1();

        Debug.Log("OnPVPControlLobbyGiveUpResult");
        if ( isWinner == 1 )
        {
            // With a UIManager, the teardown waits for the message to be confirmed. Without one,
            // the same teardown runs inline at once.
            if (LimitedSingleton<UIManager>.Instance != null)
            {
                MessagePopupWindowParam param = new MessagePopupWindowParam();

                param.Text = "기권하였습니다.";
                param.delAction = () =>
                {
                    BattleMapPreLoader load = GameObject.FindObjectOfType<BattleMapPreLoader>();
                    if (load != null)
                    {
                        load.PreDestroy();
                        GameObject.Destroy(load.gameObject);
                    }

                    // bIsFriendcontrol is read before pvpUserData.Reset, which runs at the end of
                    // this action, and selects the territory scene over the battle-type scene.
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
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            }
            else
            {
                BattleMapPreLoader load = GameObject.FindObjectOfType<BattleMapPreLoader>();
                if (load != null)
                {
                    load.PreDestroy();
                    GameObject.Destroy(load.gameObject);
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
            MessagePopupWindowParam param = new MessagePopupWindowParam();

            param.Text = "유저가 나갔습니다.";
            param.delAction = () =>
            {
                BattleMapPreLoader instance = GameObject.FindObjectOfType<BattleMapPreLoader>();
                if (instance != null)
                {
                    instance.PreDestroy();
                    GameObject.Destroy(instance.gameObject);
                }

                ClassSingleton<SceneLoader>.Instance.LoadScene("BattleLobby");
                GSingleton<UserManager>.UniqueInstance.pvpUserData.Reset();
                GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;
            };
            OpenMessageOrRun(param);
        }

    }

    /// <summary>
    /// After SUCCESS the packet holds an 8-byte building SN, a 1-byte reward type and an 8-byte
    /// amount, then a tail whose layout depends on the type. For an unlisted type no tail is read.
    /// The treasure building is then removed and a removal packet is queued, and the reward popup
    /// opens only when that removal's animation ends.
    /// </summary>
    public void OnTreasureOpenResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {

            long nBuildingSN = (long)iPacket.Decode8();
            Constant.TREASURE_REWARD_TYPE eType = (Constant.TREASURE_REWARD_TYPE)iPacket.Decode1();
            long nAmount = (long)iPacket.Decode8();

            Constant.RESOURCE_TYPE eFromResDir = Constant.RESOURCE_TYPE.RT_NONE;
            UserInfo info = GSingleton<UserManager>.UniqueInstance.UserInfo;

            short nLevel = 0;
            // For the resource types (food, gold, manastone, gem, fight money), the tail's 8-byte
            // value replaces the earlier amount. For example, a head amount of 100 with a food
            // tail of 350 shows 350. The EXP case keeps the head amount and passes the decoded
            // level to the popup.
            switch (eType)
            {
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_EXP:
                    nLevel = (short)iPacket.Decode2();
                    long nExp = (long)iPacket.Decode8();
                    break;
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_FOOD:
                    long nFood = (long)iPacket.Decode8();
                    nAmount = nFood;
                    break;
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_GOLD:
                    long nGold = (long)iPacket.Decode8();
                    nAmount = nGold;
                    break;                
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_MANASTONE:
                    long nMana = (long)iPacket.Decode8();
                    nAmount = nMana;
                    break;
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_GEM:
                    long nGem = (long)iPacket.Decode8();
                    nAmount = nGem;
                    break;
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_FIGHT_MONEY:
                    long nFightMoney = (long)iPacket.Decode8();
                    nAmount = nFightMoney;
                    break;
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_KEY:
                    byte nKeyCount = iPacket.Decode1();
                    // The key case sets EntryTicketCount to the absolute count sent by the server
                    // rather than adding to it. For example, a count of 5 replaces 3.
                    int nGap = nKeyCount - info.EntryTicketCount;
                    info.EntryTicketCount = nKeyCount;
                    break;
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_PIECE:
                case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_RUNE:
                    CInventoryManager mgr = GSingleton<UserManager>.UniqueInstance.InventoryManager;

                    byte isNew = iPacket.Decode1();
                    CInventoryItem item = new CInventoryItem();
                    item.Decodefrom(iPacket);

                    // An isNew byte of 0 sends the decoded item to InsertItem. Any other value
                    // sends it to UpdateCount.
                    if (isNew == 0)
                    {
                        mgr.InsertItem(item);
                    }
                    else
                    {
                        mgr.UpdateCount(item);
                    }
                    break;
                default:
                    break;
            }

            CStructureManager structureMgr = GSingleton<UserManager>.UniqueInstance.StructureManager;

            CStructure refStructure = new CStructure();
            // If the building SN is not in dictStructure, or the removal fails, the handler
            // returns early. In that case no removal packet is queued and no reward popup opens,
            // although the inventory and key changes above are already applied.
            bool bGetStructureValueResult = structureMgr.dictStructure.TryGetValue(nBuildingSN, out refStructure);
            if (!bGetStructureValueResult)
                return;

            bool bRemoveStructureResult = structureMgr.dictStructure.Remove(nBuildingSN);
            if (!bRemoveStructureResult)
                return;

            // eFromResDir is still RT_NONE at this point; no case above changes it.
            TPRemoveBuilding removePacket = new TPRemoveBuilding(nBuildingSN, 0, eFromResDir);
            // The lambda captures eType, nAmount and nLevel as they stand after the switch, so the
            // popup shows the values decoded from the tail.
            removePacket.DoOnAnimEndAction = () => 
            {
                TreasureReceivePopupWindowParam param = new TreasureReceivePopupWindowParam();
                param.eTreasureType = eType;
                param.nAmount = nAmount;
                param.nLevel = nLevel;
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.TREASURE_INFO, param);
            };
            ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(removePacket);

        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// On SUCCESS the packet holds a 1-byte ad-view value, stored as is, and the server's current
    /// gem total.
    /// </summary>
    public void OnViewUnityAdResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            byte nViewUnityAd = iPacket.Decode1();
            long nCurGem = (long)iPacket.Decode8();
            UserInfo info = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long nBefGem = info.Gem;
            info.ViewUnityAd = nViewUnityAd;

            // The gain is the server's gem total minus the locally held Gem. For example, a local
            // 50 and a server total of 51 pass 1 to SetBenefit for RT_GEM.
            long gab = nCurGem - nBefGem;
            info.SetBenefit(Constant.RESOURCE_TYPE.RT_GEM, gab);


            ResourceGetWindowParam param = new ResourceGetWindowParam();
            param.strTitle = GSingleton<StringTable>.UniqueInstance.GetString(617);
            param.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString(77025);

            // The popup label is fixed text and is not derived from the gab value.
            param.strName = "+1";
            param.strAssetPath = "ArtAsset/UI/ResourceIcon";
            param.TextureIcon = "g0";

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.RESOURCE_GET, param);
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// No fields are decoded; the reply only tells the NetworkChecker that a response arrived.
    /// </summary>
    public void OnPingResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        MonoSingleton<NetworkChecker>.UniqueInstance.ReceivedResult();
    }
    
    /// <summary>
    /// After SUCCESS the packet holds the serial of the item receiving the cubic (nUsedCubicSrl),
    /// the cubic's serial and a 1-byte slot. The link is written into four places: the host's slot
    /// array in the inventory, the cubic's back-reference in the inventory, the ItemManager's
    /// equipped list and the CubicItemManager's liquid data. Any open ItemInfoPopupWindow is then
    /// refreshed.
    /// </summary>
    public void OnInsertCubicResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            long nUsedCubicSrl = (long)iPacket.Decode8();
            long nCubicSrl = (long)iPacket.Decode8();
            byte nSlot = iPacket.Decode1();

            CInventoryManager inven = GSingleton<UserManager>.UniqueInstance.InventoryManager;
            CInventoryItem cube = inven.GetItem(nUsedCubicSrl);
            if (cube != null)
                cube.nrgCubicSrl[nSlot] = nCubicSrl;

            CInventoryItem item = inven.GetItem(nCubicSrl);
            if (item != null)
                item.nUseEquipItemSrl = nUsedCubicSrl;
          
            Debug.Log("Cubic Succes");
            Item equipItem = ClassSingleton<ItemManager>.Instance.GetItem(nUsedCubicSrl);
            if(equipItem != null)
            {
                List<long> itemList = equipItem.GetEquippedCubicSrl;
                // Only the ItemManager list is bounds-checked; the write is skipped if that list
                // is not longer than nSlot.
                if(itemList.Count > nSlot)
                {
                    itemList[nSlot] = nCubicSrl;
                }
            }
            CubicItem cubicItem = ClassSingleton<CubicItemManager>.Instance.GetItem(nCubicSrl);
            if(cubicItem != null)
            {
                cubicItem.LiquidData.UseEquipItemSrl = nUsedCubicSrl;
            }

            ItemInfoPopupWindow info = GameObject.FindObjectOfType<ItemInfoPopupWindow>();
            if (info != null)
                info.UpdateCubicSlot();
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// After SUCCESS the packet holds the serial of the consumed item, the host serial, the cubic
    /// serial and a 1-byte slot. The slot and the cubic's back-reference are set to 0 in the same
    /// four places that OnInsertCubicResult fills.
    /// </summary>
    public void OnRemoveCubicResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            long nRemovedCubicSrl = (long)iPacket.Decode8();
            long nUsedCubicSrl = (long)iPacket.Decode8();
            long nCubicSrl = (long)iPacket.Decode8();
            byte nSlot = iPacket.Decode1();

            CInventoryManager inven = GSingleton<UserManager>.UniqueInstance.InventoryManager;
            CInventoryItem cube = inven.GetItem(nUsedCubicSrl);
            if (cube != null)
                cube.nrgCubicSrl[nSlot] = 0;

            CInventoryItem item = inven.GetItem(nCubicSrl);
            if (item != null)
                item.nUseEquipItemSrl = 0;

            CInventoryItem removeItem = inven.GetItem(nRemovedCubicSrl);
            if (removeItem != null)
            {
                // The consumed item loses one unit: a count of 3 becomes 2, while a count of 1 or
                // less removes the entry from the inventory.
                if (removeItem.Count <= 1)
                {
                    inven.Remove(nRemovedCubicSrl);
                }
                else
                {
                    removeItem.Count--;
                }
            }
            
            Debug.Log("Remove Succes");
            // This call runs whether or not the consumed item was found in the inventory.
            ClassSingleton<ConsumeItemManager>.Instance.RemoveItem(nRemovedCubicSrl);
            Item equipItem = ClassSingleton<ItemManager>.Instance.GetItem(nUsedCubicSrl);
            if (equipItem != null)
            {
                List<long> itemList = equipItem.GetEquippedCubicSrl;
                if (itemList.Count > nSlot)
                {
                    itemList[nSlot] = 0;
                }
            }
            CubicItem cubicItem = ClassSingleton<CubicItemManager>.Instance.GetItem(nCubicSrl);
            if (cubicItem != null)
            {
                cubicItem.LiquidData.UseEquipItemSrl = 0;
            }

            ItemInfoPopupWindow info = GameObject.FindObjectOfType<ItemInfoPopupWindow>();
            if (info != null)
                info.UpdateCubicSlot();
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// On SUCCESS the user ID from the Facebook SDK's current access token is stored, and the login
    /// type is saved to PlayerPrefs. PlayerPrefs.Save writes it out at once.
    /// </summary>
    public void OnConnectFacebookResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            GSingleton<UserManager>.UniqueInstance.UserInfo.strFacebookID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            PlayerPrefs.SetString("logintype", "facebook");
            PlayerPrefs.Save();
        }
        else if (err == Constant.ErrorCode.CONNECT_FACEBOOK_ALREADY_CONNECTED_FACEBOOK_ID)
        {
            MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
            param.Text = GSingleton<StringTable>.UniqueInstance.GetString(705);
            param.FuncClickYesBtn = () => 
            {
                PlayerPrefs.SetString("logintype", "facebook");
                PlayerPrefs.Save();
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
            };
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
        }        
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    /// <summary>
    /// Success shows a message, and confirming it calls ChangeStartScene to reload from the start
    /// scene.
    /// </summary>
    public void OnConnectDeviceResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        if (err == Constant.ErrorCode.SUCCESS)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "확인을 누르시면 영지를 다시 불러옵니다.";
            param.delAction = () =>
            {
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
            };
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        }
        else
        {
            Constants.PopupErrorMSG(err);
        }
    }

    public void OnCommuterCheckResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        // The commuter state is decoded before the error code is checked, so the manager is
        // updated even when the code is not SUCCESS.
        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        CommuterManager manager = GSingleton<UserManager>.UniqueInstance.commuterManager;
        manager.Decodefrom(iPacket);

        // A nonzero nShopID refreshes the commuter day display whenever BasicUI exists, regardless
        // of the error code.
        if (manager.nShopID != 0 && LimitedSingleton<BasicUI>.Instance != null)
        {
            LimitedSingleton<BasicUI>.Instance.SetCommuterDay();
        }


        if (err == Constant.ErrorCode.SUCCESS)
        {
            CSVData shopData = ClassSingleton<CSVDataManager>.Instance.GetData("shop");

            ResourceGetWindowParam param = new ResourceGetWindowParam();
            param.strTitle = GSingleton<StringTable>.UniqueInstance.GetString(762);
            param.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString(767);

            // The progress label is the days used over the total. For example, a total of 30 with
            // 12 remaining gives 18/30. The byte operands are promoted to int, so a remaining
            // count above the total yields a negative number rather than wrapping.
            param.strName = GSingleton<StringTable>.UniqueInstance.GetString(766) + " " + (manager.btTotalDay - manager.btRemainDay).ToString() + "/" + manager.btTotalDay.ToString();
            param.strAssetPath = "ArtAsset/UI/ResourceIcon";
            // The icon name comes from the ICON column of the shop CSV row keyed by nShopID.
            param.TextureIcon = shopData.GetStringValue(manager.nShopID, "ICON");

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.RESOURCE_GET, param);
        }
    }

    public void OnDailyGiftCheckResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        Constant.ErrorCode err = (Constant.ErrorCode)iPacket.Decode4();
        DailyGiftInfo manager = GSingleton<UserManager>.UniqueInstance.dailyGiftManager;
        // As in the commuter handler, the daily gift state is decoded before the error code is
        // checked.
        manager.Decodefrom(iPacket);

        if (err == Constant.ErrorCode.SUCCESS)
        {
            // Below tutorial grade 12 the handler returns without a popup, although the decoded
            // state is already stored.
            if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade < 12)
                return;

            DailyGiftPopupWindowParam param = new DailyGiftPopupWindowParam();
            param.bIsReceivedToday = true;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.DAILY_GIFT, param);
        }
    }

    /// <summary>
    /// No error code is sent. The packet holds a 4-byte event ID, a 1-byte add flag and a 16-bit
    /// duration in minutes.
    /// </summary>
    public void OnUpdateTimerEvent(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

        int eventId = (int)iPacket.Decode4();
        byte buff_add = iPacket.Decode1();
        short duringMin = (short)iPacket.Decode2();

        TimerEventManager manager = GSingleton<UserManager>.UniqueInstance.timerEventManager;

        // A flag of 1 adds the event. Dictionary.Add throws if that ID is already present, which
        // would stop the handler before SetTimerEvent runs.
        if (buff_add == (byte)1)
        {
            TimerEvent evt = new TimerEvent();
            evt.nID = eventId;
            evt.nDuringMinute = duringMin;
            manager.m_dictEvent.Add(eventId, evt);
        }
        else
        {
            // Any flag other than 1 removes the event, and an ID that is not present is ignored.
            if (manager.m_dictEvent.ContainsKey(eventId))
                manager.m_dictEvent.Remove(eventId);
        }
        // The timer display is refreshed after every add or remove, as long as BasicUI exists.
        if (LimitedSingleton<BasicUI>.Instance != null)
        {
            LimitedSingleton<BasicUI>.Instance.SetTimerEvent();
        }
    }    


    #endregion
}
