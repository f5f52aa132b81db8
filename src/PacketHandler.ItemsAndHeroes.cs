/*
 * Applies server replies for crafting queues, item sale, enchant, transcend and combine, and hero
 * creation, sale, enchant, combine and equipping to the client's state. Each handler reads an
 * error code first. On NONE it decodes the remaining fields in the exact order the server wrote
 * them; on any other code it only shows an error popup. Most handlers keep two stores in step: the
 * serial-keyed dictionaries under UserManager (dictItem, dictHero, dictStructureMakedList) and the
 * Item, ConsumeItem and Hero objects held by the ClassSingleton managers. Resource changes go
 * through UserInfo.SetBenefit as a difference from the current amount, and most handlers end by
 * updating the open window or opening a result window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using NetworkModule;

public partial class PacketHandler : GSingleton<PacketHandler> {
    /// <summary>
    /// Handles a crafting progress update whose payload has three counted sections read in fixed
    /// order: finished queue entries, produced inventory items, and queue entries still running.
    /// The sections must be decoded in this order because each count is read from the stream right
    /// after the previous section ends. After all three, the open production window is refreshed
    /// and a TPUpdateCraft packet is queued for the territory packet manager.
    /// </summary>
    public void OnUpdateStructureMakedListResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            CInventoryManager cInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
            CStructureManager cStructureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

            // First section: one CStructureMakedList per finished unit. A count of zero skips
            // straight to the item section.
            int iStructureMakedItemListCount = (int)iPacket.Decode4();
            // Starts true and turns false once any trained soldier brings a hero to its max count;
            // the barrack window receives this value at the end. For example, a hero at 9 of 10
            // that gains one reaches 10 and sets this to false.
            bool bIsMaxSoldier = true;
            for (int i = 0; i < iStructureMakedItemListCount; i++) {
                CStructureMakedList cCompleteStructureMakedList = new CStructureMakedList();
                cCompleteStructureMakedList.DecodeFrom(iPacket);

                CStructureMakedList cOldStructureMakedList = null;
                // Entries are matched by Srl. A finished entry with no local match is still read
                // from the packet but changes nothing.
                cStructureManager.dictStructureMakedList.TryGetValue(cCompleteStructureMakedList.Srl, out cOldStructureMakedList);

                if (cOldStructureMakedList != null) {
                    // A nonzero TargetSrl marks an entry that trains soldiers for a hero. Both the
                    // CHero record and the Hero object gain one soldier so the two stores keep the
                    // same count.
                    if (cOldStructureMakedList.TargetSrl != 0) {
                        CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
                        CHero cHero = null;
                        if (cHeroManager.dictHero.TryGetValue(cOldStructureMakedList.TargetSrl, out cHero)) {
                            cHero.Soldier.CurrentCount++;

                            Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(cHero.Srl);
                            hero.Soldier.LiquidData.CurrentCount++;

                            // Equality is tested after the increment, so only the unit that fills
                            // the last slot flips the flag.
                            if (hero.Soldier.LiquidData.CurrentCount == hero.Soldier.LiquidData.MaxCount) {
                                bIsMaxSoldier = false;
                            }
                        }
                    }

                    // COUNT holds how many units remain in this queue entry. With 3 left, one
                    // finishes, COUNT becomes 2, and the entry takes the packet's timer for the
                    // next unit. With 1 left, the entry is removed instead.
                    if (cOldStructureMakedList.Param[(int)Constant.STRUCTURE_QUEUE_VARIABLE_ARG.COUNT] > 1) {
                        --cOldStructureMakedList.Param[(int)Constant.STRUCTURE_QUEUE_VARIABLE_ARG.COUNT];
                        cOldStructureMakedList.EffectRemainTime = cCompleteStructureMakedList.EffectRemainTime;
                        cOldStructureMakedList.dtEffectRemainTime = cCompleteStructureMakedList.dtEffectRemainTime;
                    } else {
                        cStructureManager.dictStructureMakedList.Remove(cCompleteStructureMakedList.Srl);
                    }
                }
            }

            // Second section: the items produced, each decoded as a CInventoryItem carrying its
            // new total Count.
            iStructureMakedItemListCount = (int)iPacket.Decode4();
            for (int i = 0; i < iStructureMakedItemListCount; i++) {
                CInventoryItem cCompleteStructureMakedItemList = new CInventoryItem();
                cCompleteStructureMakedItemList.Decodefrom(iPacket);

                // This instance is replaced by TryGetValue, which writes either the stored item or
                // null.
                CInventoryItem cOldInventoryItem = new CInventoryItem();

                // ITEM_TYPE from the item CSV table decides the store. A value of -1 sends the
                // item to ConsumeItemManager and marks it as consumable for the popup; any other
                // value sends it to ItemManager.
                CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
                int itemType = itemData.GetIntValue(cCompleteStructureMakedItemList.ID, "ITEM_TYPE");
                bool showMSG = false;
                if (cInventoryManager.dictItem.TryGetValue(cCompleteStructureMakedItemList.Srl, out cOldInventoryItem)) {
                    // An item already held takes the packet's Count as its new total rather than
                    // adding to it. The same total is written to the matching manager object's
                    // LiquidData.
                    cOldInventoryItem.Count = cCompleteStructureMakedItemList.Count;

                    if (itemType != -1) {
                        Item item = ClassSingleton<ItemManager>.Instance.GetItem(cCompleteStructureMakedItemList.Srl);
                        item.LiquidData.Count = cCompleteStructureMakedItemList.Count;
                    } else {
                        ConsumeItem item = ClassSingleton<ConsumeItemManager>.Instance.GetItem(cCompleteStructureMakedItemList.Srl);
                        item.LiquidData.Count = cCompleteStructureMakedItemList.Count;

                        showMSG = true;                    
                    }
                } else {
                    // A new serial is stored in dictItem and also wrapped in a fresh Item or
                    // ConsumeItem through ImportServerData, so both stores list it.
                    cInventoryManager.dictItem.Add(cCompleteStructureMakedItemList.Srl, cCompleteStructureMakedItemList);

                    if (itemType != -1) {
                        Item item = new Item();
                        item.ImportServerData(cCompleteStructureMakedItemList);
                        ClassSingleton<ItemManager>.Instance.AddItem(item);
                    } else {
                        ConsumeItem item = new ConsumeItem();
                        item.ImportServerData(cCompleteStructureMakedItemList);
                        ClassSingleton<ConsumeItemManager>.Instance.AddItem(item);

                        showMSG = true;
                    }
                }

                // One ITEM_GET popup opens per produced item, with bIsConsume carrying the
                // consumable flag.
                if (LimitedSingleton<UIManager>.Instance != null) {
                    ItemGetPopupWindowParam param = new ItemGetPopupWindowParam();
                    param.nID = cCompleteStructureMakedItemList.ID;
                    param.nSrl = cCompleteStructureMakedItemList.Srl;
                    param.bIsConsume = showMSG;
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_GET, param);
                }
            }

            // Third section: entries still in progress. Only their remaining time and end time are
            // copied, and serials not held locally are skipped.
            iStructureMakedItemListCount = (int)iPacket.Decode4();
            for (int i = 0; i < iStructureMakedItemListCount; i++) {
                CStructureMakedList cForwardStructureMakedList = new CStructureMakedList();
                cForwardStructureMakedList.DecodeFrom(iPacket);

                CStructureMakedList cOldStructureMakedList = new CStructureMakedList();
                if (cStructureManager.dictStructureMakedList.TryGetValue(cForwardStructureMakedList.Srl, out cOldStructureMakedList)) {
                    cOldStructureMakedList.EffectRemainTime = cForwardStructureMakedList.EffectRemainTime;
                    cOldStructureMakedList.dtEffectRemainTime = cForwardStructureMakedList.dtEffectRemainTime;
                }
            }

            // Refreshes the production window if one is on top. Equipment forges and the store
            // refresh with no argument, consumable producers with false, and the barrack with the
            // soldier-max flag. Any other window is left alone.
            if (LimitedSingleton<UIManager>.Instance != null) {
                UIWindowBase currWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
                if (currWindow != null) {
                    switch(currWindow.ID) {
                        case UIWindow.WEAPON_FORGE:
                        case UIWindow.ARMOR_FORGE:
                        case UIWindow.GOODS_STORE:
                        {
                            (currWindow as EquipItemProduceWindow).SetProducingItem();
                            break;
                        }
                        case UIWindow.WIZARD_TOWER:
                        case UIWindow.TEMPLE:
                        case UIWindow.CARPENTER:
                        {
                            (currWindow as ConsumeItemProduceWindow).SetProducingItem(false);
                            break;
                        }
                        case UIWindow.BARRACK:
                        {
                            (currWindow as TrainingSoldierWindow).SetProducingItem(bIsMaxSoldier);
                            break;
                        }
                    }
                }
            }

            // Queued only after all local state above is updated.
            var updateCraftPacket = new TPUpdateCraft();
            ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(updateCraftPacket);
        } else {
            // Any error code other than NONE skips all decoding and only shows the error popup.
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Applies the reply to a craft request. It charges the resource, then either opens a new
    /// production queue entry or changes the unit count of an existing one, and finally refreshes
    /// the open production window.
    /// </summary>
    public void OnCreateItemResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        // The loading popup closes before the error code is read, so it also closes when the
        // request failed.
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            // Fields are read in wire order. Reordering these reads would shift every later value.
            long lSlotSrl = (long)iPacket.Decode8();
            int iCount = (int)iPacket.Decode4();
            long lStructureSrl = (long)iPacket.Decode8();
            int iParam = (int)iPacket.Decode4();
            DateTime dtEndTime = iPacket.DecodeDateTime();
            long lRemainedTime = (long)iPacket.Decode8();
            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();
            long lBonusCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            // SetBenefit receives lCost minus the current amount. For example, with 1000 held and
            // 800 decoded, lRes is 200 and -200 is passed.
            userInfo.SetBenefit(eType, lRes * -1);

            CStructureManager cStructureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
            bool bIsNeedRefreshUI = false;
            // A zero slot serial means a new queue entry. It is built with COUNT 1 and keyed by
            // lBonusCost, which also becomes its Srl. Dictionary.Add throws if that key is already
            // present.
            if (lSlotSrl == 0) {
                CStructureMakedList cOldStructureMakedList = new CStructureMakedList();
                cOldStructureMakedList.EffectRemainTime = lRemainedTime;
                cOldStructureMakedList.Srl = lBonusCost;
                cOldStructureMakedList.StructureSrl = lStructureSrl;
                cOldStructureMakedList.dtEffectRemainTime = dtEndTime;
                cOldStructureMakedList.Param[(int)Constant.STRUCTURE_QUEUE_VARIABLE_ARG.TYPE] = iParam;
                cOldStructureMakedList.Param[(int)Constant.STRUCTURE_QUEUE_VARIABLE_ARG.COUNT] = 1;
                cStructureManager.dictStructureMakedList.Add(cOldStructureMakedList.Srl, cOldStructureMakedList);
            } else {
                // Otherwise the existing entry's COUNT is set to iCount, not incremented, and the
                // consumable window is told to refresh. An unknown serial changes nothing.
                CStructureMakedList cOldStructureMakedList = null;
                cStructureManager.dictStructureMakedList.TryGetValue(lSlotSrl, out cOldStructureMakedList);

                if (cOldStructureMakedList != null) {
                    cOldStructureMakedList.Param[(int)Constant.STRUCTURE_QUEUE_VARIABLE_ARG.COUNT] = iCount;
                    bIsNeedRefreshUI = true;
                }
            }

            // Only forge/store and consumable-producer windows are refreshed here; the barrack is
            // not part of this switch.
            UIWindowBase currWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
            if (currWindow != null) {
                switch(currWindow.ID) {
                    case UIWindow.WEAPON_FORGE:
                    case UIWindow.ARMOR_FORGE:
                    case UIWindow.GOODS_STORE:
                    {
                        (currWindow as EquipItemProduceWindow).SetProducingItem();
                        break;
                    }
                    case UIWindow.WIZARD_TOWER:
                    case UIWindow.TEMPLE:
                    case UIWindow.CARPENTER:
                    {
                        (currWindow as ConsumeItemProduceWindow).SetProducingItem(bIsNeedRefreshUI);
                        break;
                    }
                }
            }

            // BuildingManger.UpdateCraft runs after the queue dictionary has been updated.
            ClassSingleton<BuildingManger>.Instance.UpdateCraft();
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Applies a sale. It credits the resource, then either lowers the stack by one or, for the
    /// last unit, removes the item from both stores. In that case it first puts a base item back on
    /// the hero who wore it.
    /// </summary>
    public void OnSellItemResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }
        
        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            long lSrl = (long)iPacket.Decode8();
            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lRes = userInfo.GetResource(eType);
            // Passes lCost minus the current amount. For example, with 300 held and 450 decoded,
            // SetBenefit receives 150.
            lRes = lCost - lRes;
            userInfo.SetBenefit(eType, lRes);

            CInventoryManager cInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
            CInventoryItem cItem = new CInventoryItem();
            if (cInventoryManager.dictItem.TryGetValue(lSrl, out cItem)) {
                // A Count of 1 or less means this sale uses the last unit, so the item leaves both
                // dictItem and ItemManager.
                if (cItem.Count <= 1) {
                    cInventoryManager.dictItem.Remove(lSrl);

                    Item item = ClassSingleton<ItemManager>.Instance.GetItem(lSrl);
                    // A worn item is first cleared from the CHero slot matching its SlotType. The
                    // Hero then gets a base item from BaseItemManager for its job class, gender
                    // and slot, so the slot does not end up empty.
                    if (item.LiquidData.IsEquip) {
                        GSingleton<UserManager>.UniqueInstance.HeroManager.GetHeroBySrl(item.LiquidData.EquipHeroSrl).EquipItem[(int)item.FixedData.SlotType] = 0;
                        Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(item.LiquidData.EquipHeroSrl);

                        Item equipItem = ClassSingleton<BaseItemManager>.Instance.ExportItem(hero.FixedData.JobClass, hero.FixedData.Gender, item.FixedData.SlotType);
                        hero.EquipItem(equipItem);
                    }
                    // Removed from ItemManager only after the equip checks, since those read the
                    // item's LiquidData and FixedData.
                    ClassSingleton<ItemManager>.Instance.RemoveItem(item);

                    // Only the forge and store windows rebuild their sell list, and only when an
                    // item was fully removed.
                    UIWindowBase currWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
                    if (currWindow != null) {
                        switch(currWindow.ID) {
                            case UIWindow.WEAPON_FORGE:
                            case UIWindow.ARMOR_FORGE:
                            case UIWindow.GOODS_STORE:
                            {
                                (currWindow as EquipItemProduceWindow).ReflashSellItemList();
                                break;
                            }
                        }
                    }
                } else {
                    // For a stack above one, the CInventoryItem count drops by one and the item
                    // stays in both stores.
                    cItem.Count--;
                }
            }
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Applies an enchant or transcend result. It charges the resource and consumes the material
    /// item. On success it also replaces the target item's data with the decoded CInventoryItem
    /// before passing that item to the open window.
    /// </summary>
    public void OnItemReinforceResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            // A value of 1 means success. Any other value is handled as failure, and the windows
            // then receive null.
            byte bIsSuccess = iPacket.Decode1();
            CInventoryItem cInventoryItem = new CInventoryItem();
            cInventoryItem.Decodefrom(iPacket);

            long lMaterialSrl = (long)iPacket.Decode8();
            long lHeroSrl = (long)iPacket.Decode8();
            int iSlotIndex = (int)iPacket.Decode4();
            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            // A nonzero lHeroSrl, together with iSlotIndex, clears that hero's equip slot in its
            // CHero record. A nonzero serial must name a hero that GetHeroBySrl can return.
            if (lHeroSrl != 0) {
                CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
                CHero cHero = cHeroManager.GetHeroBySrl(lHeroSrl);
                cHero.EquipItem[iSlotIndex] = 0;
            }

            CInventoryManager cInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
            // The material leaves dictItem first. Its ItemManager object is still read below, for
            // its wearer and slot, before RemoveItem.
            cInventoryManager.dictItem.Remove(lMaterialSrl);

            // A second slot clear uses the wearer recorded on the material itself, indexed by the
            // material's SlotType. dictHero is read with the indexer, which throws
            // KeyNotFoundException for an unknown serial.
            long lHeroSrl2 = ClassSingleton<ItemManager>.Instance.GetItem(lMaterialSrl).LiquidData.EquipHeroSrl;
            Constant.EQUIP_SLOT slotType = ClassSingleton<ItemManager>.Instance.GetItem(lMaterialSrl).FixedData.SlotType;
            if (lHeroSrl2 != 0) {
                CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
                CHero cHero = cHeroManager.dictHero[lHeroSrl2];
                cHero.EquipItem[(int)slotType] = 0;
            }


            Item item = ClassSingleton<ItemManager>.Instance.GetItem(lMaterialSrl);
            // Both 0 and -1 count as not worn here. Only a real wearer has the item unequipped
            // from its Hero object before removal.
            if (item.LiquidData.EquipHeroSrl != 0 && item.LiquidData.EquipHeroSrl != -1) {
                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(item.LiquidData.EquipHeroSrl);
                hero.UnequipItem(item);
            }
            ClassSingleton<ItemManager>.Instance.RemoveItem(item);

            if (bIsSuccess == 1) {
                // UpdateItem applies the decoded item to the inventory only on success. Both the
                // enchant and transcend windows are checked, and whichever is on top receives the
                // result.
                cInventoryManager.UpdateItem(cInventoryItem);
                if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ITEM_ENCHANT) {
                    (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as EquipmentEnchantWindow).SetEnchantResult(cInventoryItem);
                }
                if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ITEM_TRANSCEND) {
                    (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as EquipmentTranscendWindow).SetEnchantResult(cInventoryItem);
                }
            } else {
                if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ITEM_ENCHANT) {
                    (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as EquipmentEnchantWindow).SetEnchantResult(null);
                }
                if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ITEM_TRANSCEND) {
                    (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as EquipmentTranscendWindow).SetEnchantResult(null);
                }
            }
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Applies a combine result. Each of the two material items is cleared from its wearer's slot
    /// and removed from both stores. The decoded new item is added to both stores and handed to the
    /// mix window.
    /// </summary>
    public void OnItemCombineResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            long lMaterialItemSrl1 = (long)iPacket.Decode8();   // 재료1
            long lHeroSrl1 = (long)iPacket.Decode8();   // 재료1
            int iSlotIndex1 = (int)iPacket.Decode4();    // 재료1

            long lMaterialItemSrl2 = (long)iPacket.Decode8();   // 재료2
            long lHeroSrl2 = (long)iPacket.Decode8();   // 재료2
            int iSlotIndex2 = (int)iPacket.Decode4();    // 재료2

            CInventoryItem cInventoryItem = new CInventoryItem();
            cInventoryItem.Decodefrom(iPacket);
            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            // A zero hero serial means that material was not worn. Otherwise the CHero slot named
            // by the packet is cleared.
            if (lHeroSrl1 != 0) {
                CHero cHero = cHeroManager.GetHeroBySrl(lHeroSrl1);
                cHero.EquipItem[iSlotIndex1] = 0;
            }

            if (lHeroSrl2 != 0) {
                CHero cHero = cHeroManager.GetHeroBySrl(lHeroSrl2);
                cHero.EquipItem[iSlotIndex2] = 0;
            }

            CInventoryManager cInventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
            cInventoryManager.dictItem.Remove(lMaterialItemSrl1);
            cInventoryManager.dictItem.Remove(lMaterialItemSrl2);
            // The new item is added after both removals. Dictionary.Add throws if its Srl is
            // already in dictItem.
            cInventoryManager.dictItem.Add(cInventoryItem.Srl, cInventoryItem);


            Item item1 = ClassSingleton<ItemManager>.Instance.GetItem(lMaterialItemSrl1);
            Item item2 = ClassSingleton<ItemManager>.Instance.GetItem(lMaterialItemSrl2);

            // Here only a positive wearer serial triggers an unequip, so 0 and negative values are
            // treated as unworn.
            if (0 < item1.LiquidData.EquipHeroSrl) {
                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(item1.LiquidData.EquipHeroSrl);
                hero.UnequipItem(item1);
            }
            if (0 < item2.LiquidData.EquipHeroSrl) {
                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(item2.LiquidData.EquipHeroSrl);
                hero.UnequipItem(item2);
            }

            // Both materials are read from ItemManager before either is removed. The new Item is
            // built from the same decoded record that was stored in dictItem.
            ClassSingleton<ItemManager>.Instance.RemoveItem(item1);
            ClassSingleton<ItemManager>.Instance.RemoveItem(item2);

            Item item = new Item();
            item.ImportServerData(cInventoryItem);
            ClassSingleton<ItemManager>.Instance.AddItem(item);

            if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ITEM_MIX) {
                (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as EquipmentMixWindow).SetMixResult(cInventoryItem);
            }
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Charges the resource, adds a newly created hero to both hero stores, then opens the GET_HERO
    /// window for it.
    /// </summary>
    public void OnCreateHeroResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            CHero cHero = new CHero();
            cHero.Decodefrom(iPacket);

            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            // Read in wire order: the gem flag byte, then the create-plus count, which is used
            // only for the gem display.
            byte bIsJewelHero = iPacket.Decode1();
            short shCreatePlus = (short)iPacket.Decode2();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            // Dictionary.Add throws if the serial is already in dictHero, and the throw would skip
            // the Hero object and the window below.
            cHeroManager.dictHero.Add(cHero.Srl, cHero);

            Hero hero = new Hero();
            hero.ImportServerData(cHero);
            ClassSingleton<HeroManager>.Instance.AddHero(hero);

            GetHeroWindowParam param = new GetHeroWindowParam();
            param.Srl = cHero.Srl;
            // Only a flag value of 2 fills the gem fields. The rank sprite name and the remaining
            // count are both derived from shCreatePlus by Util.
            if (bIsJewelHero == 2) {
                param.btIsGem = 1;
                param.strRankSpriteName = Util.GetTextureNameStringByCreatePlusCount(shCreatePlus);
                param.btRemainCount = Util.GetHeroCreatePlusRemainByCreatePlusCount(shCreatePlus);
            }
            LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.GET_HERO, param);
        } else {
            Constants.PopupErrorMSG(error);
        }
    }



    /// <summary>
    /// Same flow as OnCreateHeroResult, with one extra flag byte after the create-plus count. When
    /// that flag is 1, a MailInfo follows in the stream; it is added to the mailbox and a message
    /// popup is shown.
    /// </summary>
    public void OnCreateHeroPlusResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            CHero cHero = new CHero();
            cHero.Decodefrom(iPacket);

            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            byte bIsJewelHero = iPacket.Decode1();
            short shCreatePlus = (short)iPacket.Decode2();

            byte bIsDeadGrade = iPacket.Decode1();
            // The mail is decoded only when the flag is 1. With any other value nothing more is
            // read from the packet.
            if (bIsDeadGrade == 1) {
                MailInfo mailInfo = new MailInfo();
                mailInfo.Decodefrom(iPacket);
                CMailManager cMailManager = GSingleton<UserManager>.UniqueInstance.MailManager;
                cMailManager.InsertMail(mailInfo);

                MessagePopupWindowParam messageParam = new MessagePopupWindowParam();
                // String 738 is formatted with the rank mark for the mail's btGradeRandom, cast to
                // COMMON_RANK.
                messageParam.Text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(738), Util.GetStringByRankOnlyMark((Constant.COMMON_RANK)mailInfo.btGradeRandom));
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, messageParam);
            }

            // From here on the steps match OnCreateHeroResult, so this popup opens before the
            // GET_HERO window.
            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            cHeroManager.dictHero.Add(cHero.Srl, cHero);

            Hero hero = new Hero();
            hero.ImportServerData(cHero);
            ClassSingleton<HeroManager>.Instance.AddHero(hero);

            GetHeroWindowParam param = new GetHeroWindowParam();
            param.Srl = cHero.Srl;
            if (bIsJewelHero == 2) {
                param.btIsGem = 1;
                param.strRankSpriteName = Util.GetTextureNameStringByCreatePlusCount(shCreatePlus);
                param.btRemainCount = Util.GetHeroCreatePlusRemainByCreatePlusCount(shCreatePlus);
            }
            LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.GET_HERO, param);
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Removes a sold hero. It credits the resource and drops the hero from both hero stores and
    /// the deck. It then refreshes the hero inventory or opens deck editing, and shows a one-line
    /// sale message.
    /// </summary>
    public void OnSellHeroResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }
        
        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            long lSrl = (long)iPacket.Decode8();
            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lRes = userInfo.GetResource(eType);
            // Same difference rule as item selling: lCost minus the current amount is passed to
            // SetBenefit.
            lRes = lCost - lRes;
            userInfo.SetBenefit(eType, lRes);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            cHeroManager.dictHero.Remove(lSrl);

            // Every slot from 0 up to EQUIP_SLOT.MAX minus one is unequipped by slot value before
            // the Hero is removed, so its items are released first.
            Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(lSrl);
            for (int i = 0; i < (int)Constant.EQUIP_SLOT.MAX; i++) {
                hero.UnequipItem((Constant.EQUIP_SLOT)i);
            }
            ClassSingleton<HeroManager>.Instance.RemoveHero(hero);

            // The serial comes from the Hero reference fetched before RemoveHero, which is still
            // held here.
            ClassSingleton<DeckManager>.Instance.RemoveHeroInDeck(hero.FixedData.Srl);

            // FindObjectOfType searches the loaded scene, so this tests whether a hero inventory
            // exists, not whether it is on top of the UI. If none exists, the deck edit camera and
            // window open instead.
            HeroInventoryWindow cHeroInventoryWindow = GameObject.FindObjectOfType<HeroInventoryWindow>();
            if(cHeroInventoryWindow != null)
            {
                cHeroInventoryWindow.OnHeroSellResult();
            }
            else
            {
                LimitedSingleton<VillageController>.Instance.OpenDeckEditCamera();
                LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.DECK_EDIT, null);
            }


            // The sale message opens in both cases, after the window change.
            MessagePopupWindowParam param2 = new MessagePopupWindowParam();
            param2.Text = ServiceText.GetSerivceText(ServiceText.eTextID.SELL_HERO_MESSAGE);

            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, param2);
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Charges the resource, adds a hero received from the inn shop to both hero stores, and opens
    /// GET_HERO with no gem fields set.
    /// </summary>
    public void OnUseInnShopResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            CHero cHero = new CHero();
            cHero.Decodefrom(iPacket);

            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            cHeroManager.dictHero.Add(cHero.Srl, cHero);

            Hero hero = new Hero();
            hero.ImportServerData(cHero);
            ClassSingleton<HeroManager>.Instance.AddHero(hero);

            GetHeroWindowParam param = new GetHeroWindowParam();
            param.Srl = cHero.Srl;
            LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.GET_HERO, param);
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Applies a hero enchant or transcend result. It charges the resource, unequips the material
    /// hero's items, and removes that hero from both stores and the deck. On success it also
    /// replaces the target hero's data and passes it to the open window.
    /// </summary>
    public void OnHeroReinforceResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            byte bIsSuccess = iPacket.Decode1();
            CHero cHero = new CHero();
            cHero.Decodefrom(iPacket);

            // Serial of the hero consumed as material; the target hero arrives as the decoded
            // CHero above.
            long lDeleteHeroSrl = (long)iPacket.Decode8();
            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            // The material hero leaves dictHero first. Its Hero object is then fetched by the same
            // serial to release its items.
            cHeroManager.dictHero.Remove(lDeleteHeroSrl);

            Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(lDeleteHeroSrl);
            // Only filled slots are unequipped, so empty slots cause no call.
            for (int i = 0; i < hero.ItemSlotList.Count; ++i) {
                if(hero.ItemSlotList[i].Item != null)
                {
                    hero.UnequipItem(hero.ItemSlotList[i].Item);
                }                
            }
            ClassSingleton<HeroManager>.Instance.RemoveHero(hero);

            ClassSingleton<DeckManager>.Instance.RemoveHeroInDeck(hero.FixedData.Srl);

            // The result goes to the window that sent the request: transcend or enchant.
            UIWindowBase currWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
            // Any window that is not a HeroTranscendWindow takes the enchant path. There the
            // as-cast yields null unless the window really is a HeroEnchantWindow, so other
            // windows receive no result.
            bool bIsCraftWeapon = currWindow is HeroTranscendWindow;
            if (bIsSuccess == 1) {
                // UpdateHero runs only on success. On failure the material hero is still gone, but
                // the target's record is unchanged.
                cHeroManager.UpdateHero(cHero);

                if(bIsCraftWeapon == false) {
                    HeroEnchantWindow window = currWindow as HeroEnchantWindow;
                    if (window != null) {
                        window.SetEnchantResult(cHero);
                    }
                } else {
                    HeroTranscendWindow window = currWindow as HeroTranscendWindow;
                    if (window != null) {
                        window.SetEnchantResult(cHero);
                    }
                }
            } else {
                if (bIsCraftWeapon == false) {
                    HeroEnchantWindow window = currWindow as HeroEnchantWindow;
                    if (window != null) {
                        window.SetEnchantResult(null);
                    }
                } else {
                    HeroTranscendWindow window = currWindow as HeroTranscendWindow;
                    if (window != null) {
                        window.SetEnchantResult(null);
                    }
                }
            }
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Merges two material heroes into the decoded new hero. Both materials lose their equipment
    /// and leave both stores and the deck. The new hero is added to both stores and given to the
    /// mix window.
    /// </summary>
    public void OnHeroCombineResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            long lMaterialHeroSrl1 = (long)iPacket.Decode8();
            long lMaterialHeroSrl2 = (long)iPacket.Decode8();
            CHero cHero = new CHero();
            cHero.Decodefrom(iPacket);

            Constant.RESOURCE_TYPE eType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
            long lCost = (long)iPacket.Decode8();

            UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
            long lPrevCost = userInfo.GetResource(eType);
            long lRes = lPrevCost - lCost;
            userInfo.SetBenefit(eType, lRes * -1);

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
            cHeroManager.dictHero.Remove(lMaterialHeroSrl1);
            cHeroManager.dictHero.Remove(lMaterialHeroSrl2);
            // Added after the removals, so a result that reuses a material's serial does not
            // collide. Any other serial already present makes Add throw.
            cHeroManager.dictHero.Add(cHero.Srl, cHero);

            Hero hero1 = ClassSingleton<HeroManager>.Instance.GetHero(lMaterialHeroSrl1);
            Hero hero2 = ClassSingleton<HeroManager>.Instance.GetHero(lMaterialHeroSrl2);
            // The loop bound comes from hero2's slot list but also indexes hero1's, so both lists
            // must have at least that many slots. Each filled slot is unequipped.
            for (int i = 0; i < hero2.ItemSlotList.Count; ++i) {
                if (hero1.ItemSlotList[i].Item != null) {
                    hero1.UnequipItem(hero1.ItemSlotList[i].Item);
                }
                if (hero2.ItemSlotList[i].Item != null) {
                    hero2.UnequipItem(hero2.ItemSlotList[i].Item);
                }
            }
            ClassSingleton<HeroManager>.Instance.RemoveHero(hero1);
            ClassSingleton<HeroManager>.Instance.RemoveHero(hero2);

            // Deck removal uses serials read from the Hero objects fetched before RemoveHero.
            ClassSingleton<DeckManager>.Instance.RemoveHeroInDeck(hero1.FixedData.Srl);
            ClassSingleton<DeckManager>.Instance.RemoveHeroInDeck(hero2.FixedData.Srl);

            Hero hero = new Hero();
            hero.ImportServerData(cHero);
            ClassSingleton<HeroManager>.Instance.AddHero(hero);

            if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.HERO_MIX) {
                (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as HeroMixWindow).SetMixResult(cHero);
            }
        } else {
            Constants.PopupErrorMSG(error);
        }
    }

    /// <summary>
    /// Applies an equip result to the CHero records. The first hero's slot gets the equipped item;
    /// when a second hero is named, its slot gets the other item. The squad info or hero inventory
    /// window is then told.
    /// </summary>
    public void OnHeroEquipItemResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false) {
        if (LimitedSingleton<UIManager>.Instance != null) {
            LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
        }

        Constant.ErrorCode error = (Constant.ErrorCode)iPacket.Decode4();
        if (error == Constant.ErrorCode.NONE) {
            // The hero named first receives lEquipItemSrl in slot iSlotIndex.
            long lUnequipHeroSrl = (long)iPacket.Decode8();
            int iSlotIndex = (int)iPacket.Decode4();
            long lEquipItemSrl = (long)iPacket.Decode8();
            long lElseHeroSrl = (long)iPacket.Decode8();
            long lElseItemSrl = (long)iPacket.Decode8();

            CHeroManager cHeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;

            CHero cHero = new CHero();
            if(cHeroManager.dictHero.TryGetValue(lUnequipHeroSrl, out cHero)) {
                cHero.EquipItem[iSlotIndex] = lEquipItemSrl;
            }

            // A zero second serial means no other hero is affected. Otherwise that hero gets
            // lElseItemSrl, and the same iSlotIndex is used for both heroes.
            if (lElseHeroSrl != 0) {
                cHero = new CHero();
                if (cHeroManager.dictHero.TryGetValue(lElseHeroSrl, out cHero)) {
                    cHero.EquipItem[iSlotIndex] = lElseItemSrl;
                }
            }

            HeroInventoryWindow cHeroInventoryWindow = GameObject.FindObjectOfType<HeroInventoryWindow>();

            // A SquadInfoWindow on top takes priority. The hero inventory found in the scene is
            // updated only otherwise, and if neither applies no window is told.
            if (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.SQUAD_INFO)
            {
                (LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as SquadInfoWindow).EquipItem(lEquipItemSrl, lElseHeroSrl, lElseItemSrl, iSlotIndex);
            }
            else if(cHeroInventoryWindow != null)
            {
                cHeroInventoryWindow.EquipItem(lEquipItemSrl, lElseHeroSrl, lElseItemSrl, iSlotIndex);
            }          
        } else {
            Constants.PopupErrorMSG(error);
        }
    }
 }
