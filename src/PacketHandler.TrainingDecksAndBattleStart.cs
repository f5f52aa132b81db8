/*
 * Applies server replies for hero training, soldier production and upgrades, piece combining, deck
 * selection and battle setup to the client's cached state, and relays in-battle combat messages.
 * Most reply handlers close the loading popup and read a 4-byte error code. On success they decode
 * the remaining fields strictly in wire order into UserManager.UniqueInstance managers and the
 * matching client-side singletons, then refresh whichever window is open; on failure they call
 * Constants.PopupErrorMSG. Battle-start handlers fill combatRoom and then call
 * BattleMapPreLoader.GamePostLoad. In-battle handlers either queue the packet on
 * _battlePacketManager or step through its fields and pass the start position to EncodeForReplay.
 */
using UnityEngine;

public partial class PacketHandler : GSingleton<PacketHandler> {

	/// <summary>
	/// Handles the reply to starting a hero's training. The decoded CTraining record is inserted
	/// into the training manager. The hero training panel is reopened only when TRAINING_HERO is
	/// the front window, and the building's training display is refreshed whichever window is open.
	/// </summary>
	public void OnHeroTrainingResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }


        Constant.ErrorCode eErrorCode;

        // The error code is the first field. The rest of the packet is read only when the code
        // equals COMMON_SUCCESS, so on failure nothing else is consumed.
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            CTraining cTraining = new CTraining();
            // Decodefrom reads the training record starting right after the error code.
            cTraining.Decodefrom(iPacket);
            CTrainingManager cTrainingManager = UserManager.UniqueInstance.TrainingManager;
            cTrainingManager.Insert(cTraining);

            // GetCurrentUIWindow is tested for null before its ID is read. The cast to
            // TrainingHeroWindow relies on the TRAINING_HERO id belonging to that window type.
            if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null
               && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.TRAINING_HERO)
            {
                (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as TrainingHeroWindow).OpenTrainingHeroPanel();
            }

            // Runs on every successful reply, even with the training window closed, so the
            // building's training state follows the new record.
            ClassSingleton<BuildingManger>.Instance.UpdateHeroTraing();

        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Handles the end of a hero's training. The returned hero snapshot replaces the cached one,
    /// and the gold figure decoded after it goes to the training manager along with the hero's
    /// serial.
    /// </summary>
    public void OnHeroTrainingEndResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            CHero cHero = new CHero();
            cHero.Decodefrom(iPacket);
            // The gold amount follows the full hero record, so cHero.Decodefrom must consume
            // exactly the hero's fields before this read.
            long nBenefitGold = (long)iPacket.Decode8();
            CTrainingManager cTrainingManager = UserManager.UniqueInstance.TrainingManager;
            // The training manager receives only the serial and the gold figure; the hero cache is
            // updated separately below.
            cTrainingManager.Remove(cHero.Srl, nBenefitGold);


            CHeroManager cHeroManager = UserManager.UniqueInstance.HeroManager;
            // Remove before Add makes this a replace. Add would throw on a key that is still
            // present, while Remove on a missing key just returns false, so a hero absent from the
            // cache is simply added.
            cHeroManager.dictHero.Remove(cHero.Srl);
            cHeroManager.dictHero.Add(cHero.Srl, cHero);

            if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null
               && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.TRAINING_HERO)
            {
                (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as TrainingHeroWindow).OpenTrainingEndPanel(cHero);
                // The training-ended message line is shown only alongside the end panel, that is,
                // only while TRAINING_HERO is in front.
                MessagePopupWindowParam param = new MessagePopupWindowParam();
                param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.TRAINING_ENDED_MESSAGE);
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, param);
            }

            ClassSingleton<BuildingManger>.Instance.UpdateHeroTraing();

        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Handles a soldier production order. Nine fields follow the error code in fixed order. The
    /// resource cost is applied first; then the production list is either created or has its
    /// in-progress count updated.
    /// </summary>
    public void OnCreateSoldierResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            // lngSrl selects an existing production list. lngListSrl, read last, is the serial
            // given to a newly created list and is used only when lngSrl is zero.
            long lngSrl = (long)iPacket.Decode8();
            int nCount = (int)iPacket.Decode4();
            long lngStructureSrl = (long)iPacket.Decode8();
            long lngTargetSrl = (long)iPacket.Decode8();
            // The remaining effect time arrives twice, first as a DateTime and then as an 8-byte
            // number, and a new list stores both.
            System.DateTime dtEffectRemainTime = iPacket.DecodeDateTime();
            long lngEffectTime = (long)iPacket.Decode8();
            Constant.RESOURCE_TYPE eResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lngUsedResource = (long)iPacket.Decode8();
            long lngListSrl = (long)iPacket.Decode8(); //StructureMakedList Srl


            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            long lngResource = userInfo.GetResource(eResourceType);
            // Worked example: with 1000 of the resource held and 700 decoded as used, lngBenefit
            // is 300 and SetBenefit receives -300, which is the decoded value minus the held
            // amount.
            long lngBenefit = lngResource - lngUsedResource;
            userInfo.SetBenefit(eResourceType, lngBenefit * -1);


            CStructureManager cStructureManager = UserManager.UniqueInstance.StructureManager;

            // 최초 생성
            if (lngSrl == 0)
            {
                // A new list starts with zero completed and one in progress whatever nCount holds.
                // Its serial, structure serial, target serial and both effect-time forms come from
                // the packet.
                CStructureMakedList cList = new CStructureMakedList();
                cList.EffectRemainTime = lngEffectTime;
                cList.Srl = lngListSrl;
                cList.StructureSrl = lngStructureSrl;
                cList.dtEffectRemainTime = dtEffectRemainTime;

                cList.Param[0] = 0; //Complete Count
                cList.Param[1] = 1; //Ing Count
                cList.TargetSrl = lngTargetSrl;

                // Dictionary.Add throws if a list with this serial is already cached.
                cStructureManager.dictStructureMakedList.Add(cList.Srl, cList);
            }
            else
            {
                CStructureMakedList cList = null;
                // If the serial is unknown, cList stays null and the order leaves the cache
                // unchanged; this branch never creates a list.
                cStructureManager.dictStructureMakedList.TryGetValue(lngSrl, out cList);

                if (cList != null)
                {
                    // Only the in-progress count is overwritten with nCount; the completed count
                    // in Param[0] is kept.
                    cList.Param[1] = nCount; // ING Count
                }
            }


            UIWindowBase cUIWindowBase = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
            // The 'is' test is false for a null current window, so no separate null check is
            // needed.
            if (cUIWindowBase is TrainingSoldierWindow)
            {
                (cUIWindowBase as TrainingSoldierWindow).SetProducingItem(true);
            }

            // Runs whether or not the soldier window is open, so the building's craft display
            // reflects the updated list.
            ClassSingleton<BuildingManger>.Instance.UpdateCraft();
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }

    }

    /// <summary>
    /// Handles raising a hero's soldier maximum. The cost is applied, then the new maximum is
    /// written into both the cached CHero and the client-side Hero from HeroManager. A confirmation
    /// appears only if the squad info window or a hero inventory window can show it.
    /// </summary>
    public void OnSoldierIncreaseMaxCountResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            long lngHeroSrl = (long)iPacket.Decode8();
            int nMaxCount = (int)iPacket.Decode4();
            // This new CHero is replaced by TryGetValue below, which sets cHero to null when the
            // serial is not cached. In that case no count is updated and no window is touched,
            // although the resource cost has already been applied.
            CHero cHero = new CHero();
            Constant.RESOURCE_TYPE eResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lngUsedResource = (long)iPacket.Decode8();


            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            long lngResource = userInfo.GetResource(eResourceType);
            long lngBenefit = lngResource - lngUsedResource;
            userInfo.SetBenefit(eResourceType, lngBenefit * -1);

            CHeroManager cHeroManager = UserManager.UniqueInstance.HeroManager;
            if (cHeroManager.dictHero.TryGetValue(lngHeroSrl, out cHero))
            {
                cHero.Soldier.MaxCount = nMaxCount;


                // The client-side Hero is fetched by the same serial so that both copies of the
                // maximum match.
                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(cHero.Srl);
                hero.Soldier.LiquidData.MaxCount = nMaxCount;

                // FindObjectOfType searches the loaded scene, so the inventory window is found
                // even when it isn't the current UI window. SQUAD_INFO being in front still takes
                // priority over it.
                HeroInventoryWindow cWindow = Object.FindObjectOfType<HeroInventoryWindow>();
                if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null
                    && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.SQUAD_INFO)
                {
                    (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as SquadInfoWindow).Reflash();

                    {
                        MessagePopupWindowParam param = new MessagePopupWindowParam();
                        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.INCREASE_SOIDIER_NUMBER);
                        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, param);
                    }
                }
                else if (cWindow != null)
                {
                    cWindow.SoldierIncrease();

                    {
                        MessagePopupWindowParam param = new MessagePopupWindowParam();
                        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.INCREASE_SOIDIER_NUMBER);
                        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, param);
                    }
                }
            }
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Handles a soldier reinforcement result. No loading popup is closed here and a non-success
    /// code produces no message. On success the decoded soldier is passed to the cached hero's
    /// soldier through Reinforce.
    /// </summary>
    public void OnSoldierReinforceResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            byte ubtResult = iPacket.Decode1();
            long lngHeroSrl = (long)iPacket.Decode8();

            CSoldier cNewSoldier = new CSoldier();
            cNewSoldier.Decodefrom(iPacket);


            CHero cHero = new CHero();

            Constant.RESOURCE_TYPE eResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lngUsedResource = (long)iPacket.Decode8();


            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            // Unlike the other cost handlers, this one negates the decoded amount directly, with
            // no reference to the held amount: a decoded 700 passes -700 to SetBenefit.
            userInfo.SetBenefit(eResourceType, lngUsedResource*-1);

            CHeroManager cHeroManager = UserManager.UniqueInstance.HeroManager;
            if (cHeroManager.dictHero.TryGetValue(lngHeroSrl, out cHero))
            {
                // Only the cached CHero's soldier receives the new data in this handler.
                cHero.Soldier.Reinforce(cNewSoldier);
            }
        }
    }

    /// <summary>
    /// Handles a soldier class change. The cost is applied, the cached soldier is changed and the
    /// client-side Hero's soldier re-imports the same data. Then either the preferment window or
    /// the hero inventory is told the result.
    /// </summary>
    public void OnSoldierChangeClassResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            long lngHeroSrl = (long)iPacket.Decode8();

            CSoldier cNewSoldier = new CSoldier();
            cNewSoldier.Decodefrom(iPacket);


            CHero cHero = new CHero();

            Constant.RESOURCE_TYPE eResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lngUsedResource = (long)iPacket.Decode8();

            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            long lngResource = userInfo.GetResource(eResourceType);
            long lngBenefit = lngResource - lngUsedResource;
            userInfo.SetBenefit(eResourceType, lngBenefit * -1);

            CHeroManager cHeroManager = UserManager.UniqueInstance.HeroManager;
            if (cHeroManager.dictHero.TryGetValue(lngHeroSrl, out cHero))
            {
                // Change updates the cached record. ImportServerData then rebuilds the client-side
                // soldier from the same decoded CSoldier, keyed by the hero's serial.
                cHero.Soldier.Change(cNewSoldier);


                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(cHero.Srl);
                hero.Soldier.ImportServerData(cHero.Srl, cNewSoldier);
            }


            // Looked up up front so the inventory can be notified when the preferment window is
            // not in front. If neither window is present, the change is applied without any UI
            // update.
            HeroInventoryWindow cHeroInven = Object.FindObjectOfType<HeroInventoryWindow>();

            if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null
                && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.SOLDIER_PREFERMENT)
            {
                (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as SoldierPrefermentWindow).CompleteSoldierPreferment();
            }
            else if (cHeroInven != null)
            {
                cHeroInven.OnSoldierPrefermentResult();
            }
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Handles combining pieces. First the consumed piece stack is updated or removed; then a type
    /// tag tells whether a finished item or a new hero follows in the packet.
    /// </summary>
    public void OnCombinePieceResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();


        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            long lngItemSrl = (long)iPacket.Decode8();
            int nCount = (int)iPacket.Decode4();
            CInventoryManager cInventoryManager = UserManager.UniqueInstance.InventoryManager;
            


            // The returned count replaces the cached one. For example, 3 sets both the inventory
            // item and the MaterialItem to 3, while 0 or less removes the stack from the inventory
            // dictionary and MaterialItemManager.
            if (nCount > 0)
            {
                CInventoryItem item;
                // If the serial isn't cached, no count is written and the material manager isn't
                // touched.
                if (cInventoryManager.dictItem.TryGetValue(lngItemSrl, out item))
                {
                    item.Count = nCount;
                    MaterialItem cMaterialItem = ClassSingleton<MaterialItemManager>.Instance.GetItem(lngItemSrl);
                    cMaterialItem.LiquidData.Count = nCount;
                }
            }
            else
            {
                cInventoryManager.dictItem.Remove(lngItemSrl);
                ClassSingleton<MaterialItemManager>.Instance.RemoveItem(lngItemSrl);
            }

            // The item type is read after the stack update in both branches. For types other than
            // the two handled below, nothing further is decoded and no window opens.
            Constant.ITEM_TYPE eItemType = (Constant.ITEM_TYPE)iPacket.Decode4();
            if (eItemType == Constant.ITEM_TYPE.IT_ITEM_PIECE)
            {
                CInventoryItem cInvenItem = new CInventoryItem();
                cInvenItem.Decodefrom(iPacket);
                // Add throws if an item with this serial is already in the inventory dictionary.
                cInventoryManager.dictItem.Add(cInvenItem.Srl, cInvenItem);
               

                // The client-side Item is built from the same decoded record and registered before
                // the ITEM_GET popup opens with its ID and serial.
                Item cItem = new Item();
                cItem.ImportServerData(cInvenItem);
                ClassSingleton<ItemManager>.Instance.AddItem(cItem);
                

                ItemGetPopupWindowParam param = new ItemGetPopupWindowParam();
                param.nID = cInvenItem.ID;
                param.nSrl = cInvenItem.Srl;
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_GET, param);

                CompleteItemDrawingWindow cCompleteItemDrawingWindow = Object.FindObjectOfType<CompleteItemDrawingWindow>();
                if (cCompleteItemDrawingWindow != null)
                {
                    cCompleteItemDrawingWindow.Reflash();
                }
            }
            else if (eItemType == Constant.ITEM_TYPE.IT_HERO_PIECE)
            {
                CHero cHero = new CHero();
                cHero.Decodefrom(iPacket);
                
                CHeroManager cHeroManager = UserManager.UniqueInstance.HeroManager;
                // Add throws if the hero's serial is already cached, so this path requires a hero
                // the client does not yet hold.
                cHeroManager.dictHero.Add(cHero.Srl, cHero);

                Hero hero = new Hero();
                hero.ImportServerData(cHero);
                ClassSingleton<HeroManager>.Instance.AddHero(hero);

                GetHeroWindowParam param = new GetHeroWindowParam();
                param.Srl = cHero.Srl;
                // GET_HERO opens as a full window, not a popup, with the new hero's serial as its
                // only parameter.
                LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.GET_HERO, param);
            }
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Passes the decoded deck to the deck manager's UpdateData; no window is refreshed here.
    /// </summary>
    public void OnDeckUpdateResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            CDeck cDeck = new CDeck();
            cDeck.Decodefrom(iPacket);

            CDeckManager cDeckManager = UserManager.UniqueInstance.DeckManager;
            cDeckManager.UpdateData(cDeck);
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }

    }
    /// <summary>
    /// The selected deck number is a single byte, so the stored value ranges from 0 to 255.
    /// </summary>
    public void OnCurrentDeckNumUpdateResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            byte ubtCurrentSelectDeckNum = iPacket.Decode1();

            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            userInfo.CurrentSelectedDeckNum = ubtCurrentSelectDeckNum;
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }

    }

    /// <summary>
    /// Handles the battle list reply. The cached battle map is emptied before decoding, so entries
    /// missing from this reply do not survive. Then the BattleQuest scene is loaded.
    /// </summary>
    public void OnGetBattleInfoResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            cBattleInfoManager.m_mapBattleInfo.Clear();

            cBattleInfoManager.DecodeFrom(iPacket);

            // Loaded only after decoding, so the scene starts with the new map already filled.
            ClassSingleton<SceneLoader>.Instance.LoadScene("BattleQuest");
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }
    /// <summary>
    /// Handles re-rolling a battle entry for gold. The gold cost is applied, the single returned
    /// BattleInfo replaces the cached entry with the same serial, and the quest info sub-window is
    /// reopened.
    /// </summary>
    public void OnBattleRenewalResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            long lngUsedGold = (long)iPacket.Decode8();

            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            long lngBenefitGold = 0;
           
            long lngGold = userInfo.GetResource(Constant.RESOURCE_TYPE.RT_GOLD);
            // Example: with 5000 gold held and 4200 decoded, lngBenefitGold is 800, so SetBenefit
            // receives -800.
            lngBenefitGold = lngGold - lngUsedGold;
            
            


            userInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GOLD, lngBenefitGold*-1);


            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;

            BattleInfo cBattleInfo = new BattleInfo();
            cBattleInfo.Decodefrom(iPacket);

            // Remove then Add keeps the map keyed by m_nSrl and avoids the exception Add throws on
            // an existing key.
            cBattleInfoManager.m_mapBattleInfo.Remove(cBattleInfo.m_nSrl);
            cBattleInfoManager.m_mapBattleInfo.Add(cBattleInfo.m_nSrl, cBattleInfo);


            // Goes through the BattleQuestWindow singleton rather than the UIManager's current
            // window.
            LimitedSingleton<BattleQuestWindow>.Instance.OpenQuestInfoSubWindow();
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Handles the start of a regular battle. The combat room is decoded into the shared
    /// CBattleInfoManager, back-button handling is cleared, and the scene's BattleMapPreLoader
    /// continues loading.
    /// </summary>
    public void OnStartBattleResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            //result
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            // Room data goes into the combatRoom object held by the shared manager, not into a
            // local object.
            cBattleInfoManager.combatRoom.DecodeFrom(iPacket);


            Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

            BattleMapPreLoader cBattleMapPreLoader = Object.FindObjectOfType<BattleMapPreLoader>();
            // The lookup result is used directly, so the loaded scene must contain a
            // BattleMapPreLoader.
            cBattleMapPreLoader.GamePostLoad();
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Handles the start of a searched battle. Entry-ticket fields come before the combat room in
    /// the packet, so all four must be read before combatRoom.DecodeFrom.
    /// </summary>
    public void OnStartSearchBattleResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            //ticket
            int nEntryTicketCount = (int)iPacket.Decode4();
            // The ticket timer arrives both as an 8-byte number and as a DateTime, and UserInfo
            // keeps both.
            long lngUpdateTicketTimer = (long)iPacket.Decode8();
            System.DateTime dtTicketTimer = iPacket.DecodeDateTime();
            int nUsedTicketCount = (int)iPacket.Decode4();


            //responcetable
            UserInfo userInfo = UserManager.UniqueInstance.UserInfo;
            userInfo.EntryTicketCount = nEntryTicketCount;
            userInfo.UpdateTicketTimer = lngUpdateTicketTimer;
            userInfo.dtUpdateTicketTimer = dtTicketTimer;



            //result
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            cBattleInfoManager.combatRoom.DecodeFrom(iPacket);
 
            Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

            BattleMapPreLoader cBattleMapPreLoader = Object.FindObjectOfType<BattleMapPreLoader>();
            // If no BattleMapPreLoader is found, GamePostLoad is skipped; the room data has
            // already been decoded.
            if (cBattleMapPreLoader != null)
            {
                cBattleMapPreLoader.GamePostLoad();
            }
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }
    /// <summary>
    /// Handles the start of a PvP battle and, when a replay packet is supplied, records the reply
    /// for replay.
    /// </summary>
    public void OnStartPvpBattleResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        // Taken before the error code is read, so the span passed to EncodeForReplay begins at the
        // error code and includes the room data.
        int nPosBeforeEncoding = iPacket.Position;

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            //result
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            cBattleInfoManager.combatRoom.DecodeFrom(iPacket);


            // Recording happens only on success and only when the caller passes a replay packet;
            // m_bReplaySettingUnit is set in the same step.
            if (iPacketForReplay != null )
            {
                EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bReplaySettingUnit = true;
            }


            Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

            // The room decode and replay recording above run in both cases; only the map load
            // depends on this flag.
            if( !MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay )
            {
                // 리플레이가 아닌 경우에만 아래 메서드를 실행하도록 한다
                BattleMapPreLoader cBattleMapPreLoader = Object.FindObjectOfType<BattleMapPreLoader>();
                if (cBattleMapPreLoader != null)
                {
                    cBattleMapPreLoader.GamePostLoad();
                }
            }

        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Same flow as OnStartPvpBattleResult, replay recording included. Here the preloader lookup
    /// result is used directly, so outside replay viewing the scene must contain a
    /// BattleMapPreLoader.
    /// </summary>
    public void OnStartPvpMatchBattleResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        int nPosBeforeEncoding = iPacket.Position;

        Constant.ErrorCode eErrorCode;

        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            //result
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            cBattleInfoManager.combatRoom.DecodeFrom(iPacket);


            if (iPacketForReplay != null)
            {
                EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
                MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bReplaySettingUnit = true;
            }


            Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

            if (!MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay)
            {
                // 리플레이가 아닌 경우에만 아래 메서드를 실행하도록 한다
                BattleMapPreLoader cBattleMapPreLoader = Object.FindObjectOfType<BattleMapPreLoader>();
                cBattleMapPreLoader.GamePostLoad();
            }


        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Starts a friend siege battle. It decodes the combat room and, outside replay viewing,
    /// continues the map load; this handler writes no replay packet.
    /// </summary>
    public void OnFriendSiegeStartBattleResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }
        int nPosBeforeEncoding = iPacket.Position;
        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            //result
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            cBattleInfoManager.combatRoom.DecodeFrom(iPacket);

            Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

            if (!MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay)
            {
                // 리플레이가 아닌 경우에만 아래 메서드를 실행하도록 한다
                BattleMapPreLoader cBattleMapPreLoader = Object.FindObjectOfType<BattleMapPreLoader>();
                cBattleMapPreLoader.GamePostLoad();
            }
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// Same steps as OnFriendSiegeStartBattleResult, for a friend match battle.
    /// </summary>
    public void OnFriendMatchStartBattleResult(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (LimitedSingleton<UIManager>.Instance != null)
        {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }
        int nPosBeforeEncoding = iPacket.Position;
        Constant.ErrorCode eErrorCode;
        eErrorCode = (Constant.ErrorCode)iPacket.Decode4();

        if (eErrorCode == Constant.ErrorCode.COMMON_SUCCESS)
        {
            //result
            CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
            cBattleInfoManager.combatRoom.DecodeFrom(iPacket);



            Singleton<OptionManager>.Instance.ClearFuncProcessingBackBtn();

            if (!MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.m_bWatchingReplay)
            {
                // 리플레이가 아닌 경우에만 아래 메서드를 실행하도록 한다
                BattleMapPreLoader cBattleMapPreLoader = Object.FindObjectOfType<BattleMapPreLoader>();
                cBattleMapPreLoader.GamePostLoad();
            }
        }
        else
        {
            Constants.PopupErrorMSG(eErrorCode);
        }
    }

    /// <summary>
    /// A server push that moves a cached battle to another stage. The packet carries no error code,
    /// and a serial not in m_mapBattleInfo is ignored.
    /// </summary>
    public void OnSetNextBattleStage(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        long lngBattleInfoSrl = (long)iPacket.Decode8();
        int nNextStageIdx = (int)iPacket.Decode4();



        CBattleInfoManager cBattleInfoManager = UserManager.UniqueInstance.BattleInfoManager;
        BattleInfo cBattleInfo = null;
        if (cBattleInfoManager.m_mapBattleInfo.TryGetValue(lngBattleInfoSrl, out cBattleInfo))
        {
            cBattleInfo.m_nCurrentIndex = nNextStageIdx;
        }
    }

    /// <summary>
    /// When a battle packet manager exists, the packet is queued under its protocol id together
    /// with bIsBattle. Otherwise the fields are read here and the message goes to EncodeForReplay;
    /// the handlers below follow the same split.
    /// </summary>
    public void OnDoCombatPlaying(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( _battlePacketManager != null )
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_DoCombatPlaying, iPacket, bIsBattle);
        }
        else
        {
            // The saved position precedes the room serial, which is the only field of this
            // message.
            int nPosBeforeEncoding = iPacket.Position;
            long lngCombatRoomSrl = (long)iPacket.Decode8(); 

            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
        }
    }

    public void OnBattleActorMove(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( _battlePacketManager != null )
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleActorMove, iPacket, bIsBattle);
        }
        else
        {
            int nPosBeforeEncoding = iPacket.Position;

            // The count is one byte, so there are at most 255 moves. Each move takes 8 bytes, plus
            // 4 more when ubtType is 2. Example: two moves, one of type 2, span 1 + 8 + 12 = 21
            // bytes.
            int nMoveCount = iPacket.Decode1();
            for (int i = 0; i < nMoveCount; ++i)
            {
                byte ubtUnitType = iPacket.Decode1();
                int nUnitSrl = iPacket.Decode2();

                byte ubtType = iPacket.Decode1();
                Vector3 vecPosition;
                // Coordinates are signed tenths. The 16-bit value is cast to short before
                // dividing, so 0xFFF6 becomes -10 and then -1.0, while 125 becomes 12.5; y is
                // always 0.
                vecPosition.x = (short)iPacket.Decode2() / 10.0f;
                vecPosition.y = 0.0f;
                vecPosition.z = (short)iPacket.Decode2() / 10.0f;

                // Only type 2 carries a direction pair; any other type ends the entry after its
                // position.
                if (ubtType == 2)
                {
                    Vector3 vecDirection;
                    vecDirection.x = (short)iPacket.Decode2() / 10.0f;
                    vecDirection.y = 0.0f;
                    vecDirection.z = (short)iPacket.Decode2() / 10.0f;
                }
            }

            // Reached after every move entry has been read, so the packet position marks the end
            // of this message.
            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
        }
    }

    public void OnBattleStopMove(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( _battlePacketManager != null )
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleStopMove, iPacket, bIsBattle);
        }
        else
        {
            // A stop message is a fixed 7 bytes: unit type, 2-byte serial and one position pair,
            // scaled like the move coordinates.
            int nPosBeforeEncoding = iPacket.Position;

            byte ubtUnitType = iPacket.Decode1();
            int nUnitSrl = iPacket.Decode2();
            {
                Vector3 vecPosition;
                vecPosition.x = (short)iPacket.Decode2() / 10.0f;
                vecPosition.y = 0.0f;
                vecPosition.z = (short)iPacket.Decode2() / 10.0f;
            }

            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
        }
    }

    public void OnBattleKnockback(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( _battlePacketManager != null )
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleKnockback, iPacket, bIsBattle);
        }
        else
        {
            int nPosBeforeEncoding = iPacket.Position;

            // Uses the same 7-byte layout as a stop: unit type, 2-byte serial and a position pair.
            byte ubtUnitType = iPacket.Decode1();
            int nUnitSrl = iPacket.Decode2();

            Vector3 vecPosition;
            vecPosition.x = (short)iPacket.Decode2() / 10.0f;
            vecPosition.y = 0;
            vecPosition.z = (short)iPacket.Decode2() / 10.0f;

            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
        }
    }

    public void OnBattleStun(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( _battlePacketManager != null )
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleStun, iPacket, bIsBattle);
        }
        else
        {
            int nPosBeforeEncoding = iPacket.Position;

            // Layout: 4-byte game time, 1-byte unit count, then 3 bytes per stunned unit. Example:
            // 3 units make 4 + 1 + 9 = 14 bytes.
            int nCurrentGameTime = (int)iPacket.Decode4();
            short nStunUnitCount = iPacket.Decode1();
            {
                for (int i = 0; i < nStunUnitCount; ++i)
                {
                    byte ubtUnitType = iPacket.Decode1();

                    int nUnitSrl = iPacket.Decode2();
                }
            }

            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
        }
    }

    public void OnBattleUnitCombat(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if ( _battlePacketManager != null )
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleUnitCombat, iPacket, bIsBattle);
        }
        else
        {
            int nPosBeforeEncoding = iPacket.Position;

            // Each message starts with 9 fixed bytes: type, aggressor serial, unit type, 2-byte
            // key and a direction pair. Example: one attack and one death make 1 + (9 + 7) + (9 +
            // 4) = 30 bytes.
            int nMessageCount = iPacket.Decode1();
            for (int i = 0; i < nMessageCount; ++i)
            {
                Constant.UNIT_COMBAT_MESSAGE eMessageType = (Constant.UNIT_COMBAT_MESSAGE)iPacket.Decode1();
                int nAggressionSrl = iPacket.Decode1();
                byte ubtAggressionUnitType = iPacket.Decode1();
                int nAggressionUnitKey = iPacket.Decode2();
                Vector3 vecAggressOldDirection;
                vecAggressOldDirection.x = (short)iPacket.Decode2() / 10.0f;
                vecAggressOldDirection.y = 0.0f;
                vecAggressOldDirection.z = (short)iPacket.Decode2() / 10.0f;

                // Death and withdrawal carry only a 4-byte skill id. Every other message type
                // carries the defender's 7 bytes: unit type, key and a direction pair.
                if (eMessageType == Constant.UNIT_COMBAT_MESSAGE.UCM_DIE || eMessageType == Constant.UNIT_COMBAT_MESSAGE.UCM_WITHDRAW)
                {
                    //Death & Withdrawal
                    int nCallerSkillId = (int)iPacket.Decode4();
                }
                else
                {
                    // Attack
                    byte ubtDefenceUnitType = iPacket.Decode1();
                    int nDefenceUnitKey = iPacket.Decode2();
                    {
                        Vector3 vecDefenceOldDirection;
                        vecDefenceOldDirection.x = (short)iPacket.Decode2() / 10.0f;
                        vecDefenceOldDirection.y = 0.0f;
                        vecDefenceOldDirection.z = (short)iPacket.Decode2() / 10.0f;
                    }
                }
            }

            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);
        }
    }

    public void OnBattleUnitStateUpdate(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        if (_battlePacketManager != null)
        {
            _battlePacketManager.InsertPacket(PacketProtocol.EINTERCLIENT.IC_BattleUnitStateUpdate, iPacket, bIsBattle);
        }
        else
        {
            int nPosBeforeEncoding = iPacket.Position;

            // Each update has 8 fixed bytes: state, unit type, 2-byte key and 4-byte value.
            // ATTACKED adds 12 bytes, HEAL adds 8 and other states add none. Example: one ATTACKED
            // and one HEAL update make 1 + 20 + 16 = 37 bytes.
            int nUpdateCount = iPacket.Decode1();

            for (int j = 0; j < nUpdateCount; j++)
            {
                Constant.COMBAT_UNIT_STATE_UPDATE eUpdateState = (Constant.COMBAT_UNIT_STATE_UPDATE)iPacket.Decode1();


                byte ubtUnitType = iPacket.Decode1();
                int nUnitKey = iPacket.Decode2();


                int nUpdateValue = (int)iPacket.Decode4();

                if (eUpdateState == Constant.COMBAT_UNIT_STATE_UPDATE.COMBAT_UNIT_STATE_UPDATE_ATTACKED)
                {
                    // Attack
                    byte ubtAttackSrl = iPacket.Decode1();
                    int nCallerSkillId = (int)iPacket.Decode4();
                    byte ubtDefenceSrl = iPacket.Decode1();
                    {
                        Vector3 vecDirection;
                        vecDirection.x = (short)iPacket.Decode2() / 10.0f;
                        vecDirection.y = 0.0f;
                        vecDirection.z = (short)iPacket.Decode2() / 10.0f;
                    }

                    // The knockback time is a signed 16-bit value and the last field of an
                    // ATTACKED update.
                    short nKnockbackTime = (short)iPacket.Decode2();
                }
                else if (eUpdateState == Constant.COMBAT_UNIT_STATE_UPDATE.COMBAT_UNIT_STATE_UPDATE_HEAL)
                {
                    // Heal
                    int nCallerSkillId = (int)iPacket.Decode4();
                    int nHealValue = (int)iPacket.Decode4();
                }
            }

            // Called once, after the whole update list has been read.
            EncodeForReplay(iPacket, nPosBeforeEncoding, iPacketForReplay);

        }
    }


}
