/*
 * Handles server replies for revenge battles, shop purchases, custom resource buys, rune
 * equipping, rankings, tutorial saves, achievements, daily quests and resets, album entries, base
 * visits and connection checks. Each handler reads fields from the InPacket in a fixed order, most
 * starting with a 4-byte error code and reading the rest only when it is NONE. Results are written
 * into shared singleton state, mainly UserManager.UniqueInstance, then the open window is
 * refreshed, popups are opened, TerritoryPacketManager packets are queued or BattleScene is
 * loaded. Failures go to Constants.PopupErrorMSG. Reads must follow the server's field order,
 * because reading out of order shifts every later field.
 */
using System;
using System.Collections.Generic;
using static PacketProtocol;
using UnityEngine;

public partial class PacketHandler : GSingleton<PacketHandler>
{
	/// <summary>
	/// Starts a revenge battle. On success it flags the matching defence history entry, clears the
	/// local shield, decodes the opponent into pvpUserData and loads BattleScene.
	/// </summary>
	public void OnRevengePVPResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		// The loading popup is closed before any decoding, so it goes away on both the success and
		// the error path.
		if( LimitedSingleton<UIManager>.Instance != null )
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			UserManager.UniqueInstance.bIsDefendingView = false;

			// A second error code follows the first. Both must be NONE for the battle to load, and
			// each failure shows its own popup.
			Constant.ErrorCode eRevengeErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
			Constant.BATTLE_TYPE eBattleType = (Constant.BATTLE_TYPE)(int)iPacket.Decode4();
			// This serial is the history dictionary key. Siege battles look it up in the siege
			// defence history, and every other battle type uses the match defence history.
			long nPVPBattleHistorySrl = (long)iPacket.Decode8();

            if (eRevengeErrorCode == Constant.ErrorCode.NONE)
			{
                if (eBattleType == Constant.BATTLE_TYPE.BT_SIEGE)
                {
                    CBattlePVPSiegeHistoryManager kManager = UserManager.UniqueInstance.BattlePVPSiegeDefenseHistoryManager;
                    CBattlePVPSiegeHistoryInfo kInfo;
                    // If the serial is not in the local history, nothing is flagged and the battle
                    // still loads.
                    if (kManager.dictHistory.TryGetValue(nPVPBattleHistorySrl, out kInfo))
                    {
                        kInfo.btRevenge = 1;
                    }
                }
                else
                {
                    CBattlePVPMatchHistoryManager kManager = UserManager.UniqueInstance.BattlePVPMatchDefenseHistoryManager;
                    CBattlePVPMatchHistoryInfo kInfo;
                    if (kManager.dictHistory.TryGetValue(nPVPBattleHistorySrl, out kInfo))
                    {
                        kInfo.btRevenge = 1;
                    }
                }

                UserInfo kTempUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
                // The local shield is cleared: ShieldTime becomes zero and its timestamp is reset
                // to now.
                kTempUserInfo.ShieldTime = 0;
                kTempUserInfo.dtShieldTime = DateTime.Now;
				UserInfo kPVPUserInfo = UserManager.UniqueInstance.pvpUserData.PVPUserInfo as UserInfo;
				CStructureManager kPVPStructureManager = UserManager.UniqueInstance.pvpUserData.PVPStructureManager;
				RuneInfoManager kPVPRuneInfoManager = UserManager.UniqueInstance.pvpUserData.PVPRuneInfo;
				CHeroManager kPVPHeroManager = UserManager.UniqueInstance.pvpUserData.PVPHeroManager;
				CDeck kPVPDeck = UserManager.UniqueInstance.pvpUserData.PVPDeck;
				CInventoryManager kPVPInventory = UserManager.UniqueInstance.pvpUserData.PVPInventory;

				// Index 0 is never filled from the packet, so it stays 0. For non-siege battles
				// all four slots stay 0.
				long[] PvPResource = new long[4];
				
				// Field order after the user info: for siege, structures, runes and then three
				// resource values; otherwise deck, heroes, inventory and stage ID. Both paths then
				// end with the castle level.
				kPVPUserInfo.DecodeFromForPVP( iPacket );
				if( eBattleType == Constant.BATTLE_TYPE.BT_SIEGE )
				{
					kPVPStructureManager.DecodefromForPVP( iPacket );
					kPVPRuneInfoManager.Decodefrom( iPacket );
					
					// The loop runs for i = 1, 2 and 3, giving three 8-byte reads into slots 1 to
					// 3.
					for( int i = 1 ; i < 4; i++)
						PvPResource[i] = (long)iPacket.Decode8();
				}
				else
				{
					kPVPDeck.Decodefrom( iPacket );
					kPVPHeroManager.Decodefrom( iPacket );
					kPVPInventory.Decodefrom( iPacket );
					ClassSingleton<BattleInfoManager>.Instance.BattleStageID = (int)iPacket.Decode4();
				}

				// The castle level is read after the branch, so both battle types carry it as
				// their last field.
				ClassSingleton<BattleInfoManager>.Instance.CastleLevel = (short)iPacket.Decode2();
				ClassSingleton<BattleInfoManager>.Instance.PvPResource = PvPResource;

				// The scene is loaded last, once every opponent field and BattleInfoManager value
				// above has been written.
				ClassSingleton<SceneLoader>.Instance.LoadScene( "BattleScene" );
			}
			else
			{
				Constants.PopupErrorMSG( eRevengeErrorCode );
			}
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}
	}
	/// <summary>
	/// Overwrites the entry ticket count, the refill timer and its timestamp with the server's
	/// values. No error code is read and no UI is refreshed here.
	/// </summary>
	public void OnUpdateEntryKeyCount(NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		int EntryTicketCount = (int)iPacket.Decode4();
		long UpdateTicketTimer = (long)iPacket.Decode8();

        DateTime dtUpdateTime = iPacket.DecodeDateTime();
		
		UserInfo kUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
		kUserInfo.EntryTicketCount = EntryTicketCount;
		kUserInfo.UpdateTicketTimer = UpdateTicketTimer;
	    kUserInfo.dtUpdateTicketTimer = dtUpdateTime;
	}
	/// <summary>
	/// Applies a shop purchase. Resources rise only where the server total exceeds the local one,
	/// then tickets are added, spent gems subtracted, owned items updated and new items added. It
	/// also shows refill coupon progress, sets the VIP level and queues TPUseShop. A RESOURCE_GET
	/// popup opens for each gained resource and each item.
	/// </summary>
	public void OnUseShopResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		// The stored purchase ID is deleted before the error check, so it is cleared whether the
		// purchase succeeded or failed.
		if( UnityEngine.PlayerPrefs.HasKey("purchaseID") )
		{
			UnityEngine.PlayerPrefs.DeleteKey("purchaseID");
			UnityEngine.PlayerPrefs.Save();
		}
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			// Header order: shop ID, gems used, shield time, shield timestamp, the food, gold,
			// manastone and gem totals, then a ticket byte.
			int nShopID = (int)iPacket.Decode4();
			long nUseGem = (long)iPacket.Decode8();
			long nUpdatedShiledTime = (long)iPacket.Decode8();
		    DateTime dtUpdatedTime = iPacket.DecodeDateTime();
			long nUpdateFoodValue = (long)iPacket.Decode8();
			long nUpdateGoldValue = (long)iPacket.Decode8();
			long nUpdateManastoneValue = (long)iPacket.Decode8();
			long nUpdateGemValue = (long)iPacket.Decode8();
		    byte bytNeedSend = iPacket.Decode1();
			
			UserInfo kUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
			CInventoryManager kInventoryManager = UserManager.UniqueInstance.InventoryManager;
			CSVData shopCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("shop");
			CSVData productCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("shop_product");
			// A shield time above zero takes both the time and the timestamp from the server and
			// opens a popup. Zero leaves the current shield untouched.
			if( nUpdatedShiledTime > 0 )
			{
    			kUserInfo.ShieldTime = nUpdatedShiledTime;
    			kUserInfo.dtShieldTime = dtUpdatedTime;

				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString( 78007 );
				kParam.strName = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
				kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
			}
			
			// The server sends totals, not deltas, so the gain is the server total minus the local
			// value. Example: local food 1,000 and server 1,500 gives a "+500" popup, and Food
			// becomes 1,500. A zero or negative gain opens no popup and leaves the local value
			// unchanged.
			long nValue = kUserInfo.GetResource( Constant.RESOURCE_TYPE.RT_FOOD );
			long nObtained = nUpdateFoodValue - nValue;
			if( nObtained > 0 )
			{
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
				kParam.strName = "+" + nObtained.ToString("N0");
				kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
			                
                kUserInfo.Food = nUpdateFoodValue;
			}
			                        
			// Gold follows the same rule: popup and overwrite only when the server total is
			// higher.
			nValue = kUserInfo.GetResource( Constant.RESOURCE_TYPE.RT_GOLD );
			nObtained = nUpdateGoldValue - nValue;
			if( nObtained > 0 )
			{
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
				kParam.strName = "+" + nObtained.ToString("N0");
				kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
				                        
                kUserInfo.Gold = nUpdateGoldValue;
			}
			                        
			// Manastone follows the same rule as food and gold.
			nValue = kUserInfo.GetResource( Constant.RESOURCE_TYPE.RT_MANASTONE );
			nObtained = nUpdateManastoneValue - nValue;
			if( nObtained > 0 )
			{
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
				kParam.strName = "+" + nObtained.ToString("N0");
				kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
				                
				kUserInfo.ManaStone = nUpdateManastoneValue;
			}
			                        
			// Gems follow the same rule, but the inner title comes from the string table instead
			// of the shop name.
			nValue = kUserInfo.GetResource( Constant.RESOURCE_TYPE.RT_GEM );
			nObtained = nUpdateGemValue - nValue;
			if( nObtained > 0 )
			{
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString( 78001 );
				kParam.strName = "+" + nObtained.ToString("N0");
				kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );

				kUserInfo.Gem = nUpdateGemValue;
			}
		            
			// The byte's value is added to both the entry ticket count and the buying count, yet
			// the popup text is always "+1".
			if( bytNeedSend > 0 )
			{
				kUserInfo.EntryTicketCount += bytNeedSend;
                kUserInfo.TicketBuyingCount += bytNeedSend;

				// When BasicUI exists a popup opens. Otherwise the scene is searched for a
				// BattleTypeChoiceWindow to refresh its buttons, and if none is found nothing is
				// shown.
				if( BasicUI.Instance != null )
				{
					ResourceGetWindowParam kParam = new ResourceGetWindowParam();
					kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
					kParam.strInnerTitle = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
					kParam.strName = "+1";
					kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
					kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
					LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
				}
				else
				{
					BattleTypeChoiceWindow kWindow = UnityEngine.Object.FindObjectOfType<BattleTypeChoiceWindow>();
					if( kWindow != null )
						kWindow.RefreshButtons();
				}
			}

			if( nUseGem > 0 )
				kUserInfo.Gem -= nUseGem;
			
			// Keyed on the scene loader's target name. In BattleTypeChoice, the lord's gem copy
			// and the window's gem label are updated too.
			if( ClassSingleton<SceneLoader>.Instance.TargetSceneName == "BattleTypeChoice" )
			{
				ClassSingleton<LordManager>.Instance.Gem = kUserInfo.Gem;
				BattleTypeChoiceWindow kBattleChoiceWindow = UnityEngine.Object.FindObjectOfType<BattleTypeChoiceWindow>();
				if( kBattleChoiceWindow != null )
					kBattleChoiceWindow.UpdateGemLabel();
			}
		            
			// The first list holds items already owned. The inventory count is updated, then the
			// typed manager entry with that serial gets the same count.
			byte bytItemCount = iPacket.Decode1();
			for( int i = 0 ; i < bytItemCount ; i++ )
			{                                
				CInventoryItem invenItem = new CInventoryItem();
				invenItem.Decodefrom( iPacket );
				
				kInventoryManager.UpdateCount( invenItem );
				            
				ItemManager kItemManager = ClassSingleton<ItemManager >.Instance;
				ConsumeItemManager kConsumeItemManager = ClassSingleton<ConsumeItemManager>.Instance;
				MaterialItemManager kMaterialItemManager = ClassSingleton<MaterialItemManager>.Instance;
				RuneItemManager kRuneItemManager = ClassSingleton<RuneItemManager>.Instance;
				// The ID thresholds, checked from highest down, pick the manager. 60000000 and up
				// is rune, 50000000 to 59999999 is material, 10080000 to 49999999 is consume, and
				// anything lower is a general item. Example: ID 55000000 goes to the material
				// manager.
				if( 60000000 <= invenItem.ID )
				{
					RuneItem kRune = kRuneItemManager.GetItem( invenItem.Srl );
					kRune.LiquidData.Count = invenItem.Count;
				}
				else if( 50000000 <= invenItem.ID )
				{
					MaterialItem kMaterial = kMaterialItemManager.GetItem( invenItem.Srl );
					kMaterial.LiquidData.Count = invenItem.Count;
				}
				else if( 10080000 <= invenItem.ID )
				{
					ConsumeItem kConsumeItem = kConsumeItemManager.GetItem( invenItem.Srl );
					kConsumeItem.LiquidData.Count = invenItem.Count;
				}
				else
				{
					Item kItem = kItemManager.GetItem( invenItem.Srl );
					kItem.LiquidData.Count = invenItem.Count;
				}

				// One popup opens per item, so N items give N popups. Each shows the shop entry's
				// name and icon, not the item's.
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString( 675 );
				kParam.strName = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
				kParam.strAssetPath = "ArtAsset/UI/ItemIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
			}

			// The second list holds new items. dictItem.Add throws if the serial is already
			// present. Each item is built from server data and added to a typed manager chosen by
			// the same ID ranges.
			bytItemCount = iPacket.Decode1();
			for( int i = 0 ; i < bytItemCount ; i++ )
			{                         
				CInventoryItem invenItem = new CInventoryItem();
				invenItem.Decodefrom( iPacket );
				kInventoryManager.dictItem.Add( invenItem.Srl, invenItem );
				
				ItemManager kItemManager = ClassSingleton<ItemManager >.Instance;
				ConsumeItemManager kConsumeItemManager = ClassSingleton<ConsumeItemManager>.Instance;
				MaterialItemManager kMaterialItemManager = ClassSingleton<MaterialItemManager>.Instance;
				RuneItemManager kRuneItemManager = ClassSingleton<RuneItemManager>.Instance;
				if( 60000000 <= invenItem.ID )
				{	
					RuneItem kRune = new RuneItem();
					kRune.ImportServerData( invenItem );
					kRuneItemManager.AddItem( kRune );
				}
				else if( 50000000 <= invenItem.ID )
				{
					MaterialItem kMaterial = new MaterialItem();
					kMaterial.ImportServerData( invenItem );
					kMaterialItemManager.AddItem( kMaterial );
				}
				else if( 10080000 <= invenItem.ID )
				{
					ConsumeItem kConsumeItem = new ConsumeItem();
					kConsumeItem.ImportServerData( invenItem );
					kConsumeItemManager.AddItem( kConsumeItem );
				}
				else
				{
					Item kItem = new Item();
					kItem.ImportServerData( invenItem );
					kItemManager.AddItem( kItem );
				}
				
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 718 );
				kParam.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString( 675 );
				kParam.strName = Util.GetTextFromCSV(shopCSVData, nShopID, "NAME_ID");
				kParam.strAssetPath = "ArtAsset/UI/ItemIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
			}
			
			// A coupon byte of exactly 1 shows "1/" plus the PARAM2 value from this shop's
			// shop_product row. Example: PARAM2 of 30 shows "1/30". Any other value skips this
			// block.
			byte bytCoupon = iPacket.Decode1();
			if( bytCoupon == 1 )
			{
				int nTotalRefillCouponCount = productCSVData.GetIntValue( nShopID, "PARAM2" );
				
				ResourceGetWindowParam kParam = new ResourceGetWindowParam();
				kParam.strTitle = GSingleton<StringTable>.UniqueInstance.GetString( 762 );
				kParam.strInnerTitle = GSingleton<StringTable>.UniqueInstance.GetString( 767 );
				kParam.strName = GSingleton<StringTable>.UniqueInstance.GetString( 766 ) + " 1/" + nTotalRefillCouponCount.ToString();
				kParam.strAssetPath = "ArtAsset/UI/ResourceIcon";
				kParam.TextureIcon = shopCSVData.GetStringValue( nShopID, "ICON" );
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.RESOURCE_GET, kParam );
				
				Util.SendCommuterCheck();	// check			            
			}

            // The VIP level is the last field of the reply, read after the coupon byte.
            int nUpdatedVIPLevel = (int)iPacket.Decode4();
            GSingleton<UserManager>.UniqueInstance.UserInfo.nVIPLevel = nUpdatedVIPLevel;

			// TPUseShop is queued only after every local update above has been applied.
			TPUseShop kPacket = new TPUseShop();
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket( kPacket );
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}
		
		// Runs on both paths, after any popups above have been opened.
		LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
	}
	/// <summary>
	/// Applies a gem purchase of a chosen resource amount. Changes go through SetBenefit instead of
	/// direct assignment, then the UI is refreshed.
	/// </summary>
	public void OnBuyResourceWithCustomCountResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			// Field order: gem value (8 bytes), resource type (1 byte), resource total (8 bytes,
			// narrowed to int).
			long nCostGem = (long)iPacket.Decode8();
			Constant.RESOURCE_TYPE eResType = (Constant.RESOURCE_TYPE)iPacket.Decode1();
		    int nValue = (int)iPacket.Decode8();

		    UserInfo kUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
            
		    // The benefit is the server total minus the current amount. Example: 500 held and 800
		    // sent passes +300.
		    long myResource = kUserInfo.GetResource(eResType);
		    long nObtainResource = nValue - myResource;
            kUserInfo.SetBenefit(eResType, nObtainResource);
            
            // The gem benefit is the negation of (gems held minus nCostGem). Example: 100 held and
            // nCostGem 70 passes -30.
            myResource = kUserInfo.GetResource(Constant.RESOURCE_TYPE.RT_GEM);
            long nObtainGem = myResource - nCostGem;
            kUserInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GEM, -nObtainGem);
            
            UIController.Instance.UpdateUI();

			// If the callback is set it runs; otherwise a BUY_RESOURCE_TRY_AGAIN message opens.
			// Exactly one of the two happens.
			if(_delBuyResourceWithCustomAction != null) 
				_delBuyResourceWithCustomAction();

            else
            {
				MessagePopupWindowParam messagePopupWindowParam = new MessagePopupWindowParam();
				messagePopupWindowParam.Text = ServiceText.GetSerivceText(ServiceText.eTextID.BUY_RESOURCE_TRY_AGAIN);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.MESSAGE, messagePopupWindowParam );
            }
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}		
	}
	/// <summary>
	/// Replaces the local rune record for one structure with the server's. It then refreshes the
	/// equip-rune panel if that window is in front and updates the magic tower.
	/// </summary>
	public void OnEquipRuneResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		if( LimitedSingleton<UIManager>.Instance != null )
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			RuneInfoManager kManager = UserManager.UniqueInstance.RuneManager;
			
			RuneInfo rune = new RuneInfo();
			rune.Decodefrom( iPacket );
			// Remove then Add, keyed by structure serial, replaces an existing entry. Remove does
			// nothing for a missing key, so a structure's first rune is simply added.
			kManager.dictRune.Remove( rune.nStructureSrl );
			kManager.dictRune.Add( rune.nStructureSrl, rune );
		
			// The cast happens only after the window ID check, so the panel refreshes only when
			// EQUIP_RUNE is the current window.
			if( LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null &&
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.EQUIP_RUNE )
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as EquipRuneWindow).OpenEquipRunePanel();

            ClassSingleton<BuildingManger>.Instance.UpdateMagicTower();
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}
	}
	/// <summary>
	/// Decodes ranking data for the given battle and ranking type into RankingManager, then redraws
	/// RankingWindow if it is in front.
	/// </summary>
	public void OnGetRankingResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		if( LimitedSingleton<UIManager>.Instance != null )
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			Constant.BATTLE_TYPE eBattleType = (Constant.BATTLE_TYPE)(int)iPacket.Decode4();
			Constant.PVP_RANKING_TYPE eRankingType = (Constant.PVP_RANKING_TYPE)(int)iPacket.Decode4();
			CPVPRankingManager kManager = UserManager.UniqueInstance.RankingManager;
			kManager.DecodeFromForType( iPacket, eBattleType, eRankingType );
			
			if( LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && 
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.RANKING )
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as RankingWindow).SetRankingData( eRankingType, eBattleType );
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}		
	}
	/// <summary>
	/// Same flow as OnGetRankingResult, except the data goes to ControlRankingManager and only the
	/// RANKING_DUAL window is redrawn.
	/// </summary>
	public void OnGetControlRankingResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		if( LimitedSingleton<UIManager>.Instance != null )
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			Constant.BATTLE_TYPE eBattleType = (Constant.BATTLE_TYPE)(int)iPacket.Decode4();
			Constant.PVP_RANKING_TYPE eRankingType = (Constant.PVP_RANKING_TYPE)(int)iPacket.Decode4();
			CPVPRankingManager kManager = UserManager.UniqueInstance.ControlRankingManager;
			kManager.DecodeFromForType( iPacket, eBattleType, eRankingType );
			
			if( LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null && 
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.RANKING_DUAL )
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as RankingDualWindow).SetRankingData( eRankingType, eBattleType );
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}		
	}
	/// <summary>
	/// Stores the server's tutorial grade byte. On an error code nothing is changed and no popup is
	/// shown.
	/// </summary>
	public void OnSaveTutorialResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			byte bytComplete = iPacket.Decode1();
			
			UserInfo kUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
			kUserInfo.TutorialGrade = bytComplete;
		}
	}
	/// <summary>
	/// Sets an achievement group's progress: the count is replaced, not added to. An unknown group
	/// gets a new entry at step 1 with the reward not yet received.
	/// </summary>
	public void OnUpdateAchievementCount( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			Constant.ACHIEVEMENT_TYPE eGroup = (Constant.ACHIEVEMENT_TYPE)(int)iPacket.Decode4();
			int nUpdateCount = (int)iPacket.Decode4();

            CAchievementManager kManager = UserManager.UniqueInstance.AchievementManager;
			
			CAchievement kAchievement;
			if( kManager.dictAchievement.TryGetValue( eGroup, out kAchievement ) == true )
			{
				kAchievement.nCount = nUpdateCount;				
			}
			else
			{
				kAchievement = new CAchievement();
				kAchievement.eGroup = eGroup;
				kAchievement.btStep = 1;
				kAchievement.btReceiveReward = 0;
				kAchievement.nCount = nUpdateCount;
				// The ID is group times 100 plus step: group 3 at step 1 gives 301.
				kAchievement.nID = (int)eGroup * 100 + 1;
				kManager.dictAchievement.Add( eGroup, kAchievement );
			}
            
			// Queued whether the entry was updated or newly created.
			TPUpdateAchievementCount kPacket = new TPUpdateAchievementCount();
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket( kPacket );
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}		
	}
	/// <summary>
	/// Applies an achievement reward claim. The server sends level, exp, the gem total and then the
	/// achievement's new state.
	/// </summary>
	public void OnGetAchievementRewardResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		if( LimitedSingleton<UIManager>.Instance != null )
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			short nLevel = (short)iPacket.Decode2();
			long nExp = (long)iPacket.Decode8();
			long nGem = (long)iPacket.Decode8();

			CAchievement kAchievement = new CAchievement();
			kAchievement.DecodeFrom( iPacket );
			
			UserInfo kUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
			
			// The gem gain is the server total minus the local gems. Example: 200 held and 250
			// sent passes +50 to SetBenefit.
			long nResource = (long)kUserInfo.GetResource(Constant.RESOURCE_TYPE.RT_GEM);
			long nObtained = nGem - nResource;
			kUserInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GEM, nObtained);
			
			// The level is compared before it is overwritten, so TPLevelUp is queued only on a
			// change. A same-level reply only updates exp.
			short nBeforeLevel = kUserInfo.Level;
			if( nLevel != nBeforeLevel )
			{
				kUserInfo.Level = nLevel;
				ClassSingleton<LordManager>.Instance.Level = nLevel;

                TPLevelUp kPacket = new TPLevelUp(kUserInfo.Level);
			    ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(kPacket);
			}
		
			kUserInfo.Level = nLevel;
			kUserInfo.Exp = nExp;
			ClassSingleton<LordManager>.Instance.Exp = nExp;
			
			CAchievementManager kAchievementManager = UserManager.UniqueInstance.AchievementManager;
			CAchievement kData;
			// Only an achievement already in the manager is updated; if the group is absent, the
			// decoded state is dropped. The ID is recomputed, so group 3 at step 2 becomes 302.
			if(kAchievementManager.dictAchievement.TryGetValue(kAchievement.eGroup, out kData) == true )
			{
				kData.btStep = kAchievement.btStep;
				kData.nCount = kAchievement.nCount;
				kData.btReceiveReward = kAchievement.btReceiveReward;
				kData.nID = (int)kAchievement.eGroup * 100 + kAchievement.btStep;
			}
		
			// AchievementWindow refreshes only if it is in front. The message-line popup always
			// opens, followed by a BasicUI resource update.
			if( LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null &&
				LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ACHIEVEMENT )
				(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as AchievementWindow).Reflash();

			MessagePopupWindowParam messagePopupWindowParam = new MessagePopupWindowParam();
			messagePopupWindowParam.Text = ServiceText.GetSerivceText(ServiceText.eTextID.GET_ACHIEVEMENT_REWARD_MESSAGE);
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.MESSAGE_LINE, messagePopupWindowParam );

            BasicUI.Instance.UpdateResource();
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}		
	}
	/// <summary>
	/// Level and exp are overwritten with the server totals, the lord's too (its exp bar, a level-up
	/// queuing its notice), before the quest is marked complete.
	/// </summary>
	public void OnCompleteDailyQuest( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		if( eErrorCode == Constant.ErrorCode.NONE )
		{    
		    short nLevel = (short)iPacket.Decode2();
            long exp = (long)iPacket.Decode8();

            UserInfo kUserInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
		    if( nLevel != kUserInfo.Level )
		    {
		        ClassSingleton<LordManager>.Instance.Level = nLevel;
		        ClassSingleton<TerritoryPacketManager>.Instance.AddPacket( new TPLevelUp( nLevel ) );
		    }
		    kUserInfo.Level = nLevel;
		    kUserInfo.Exp = exp;
		    ClassSingleton<LordManager>.Instance.Exp = exp;
		    ClassSingleton<LordManager>.Instance.ReflashResourceUI();

			CDailyQuest kDailyQuest = UserManager.UniqueInstance.DailyQuest;
			kDailyQuest.btCompleted = 1;
			
			TPCompleteDailyQuest kPacket = new TPCompleteDailyQuest();
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket( kPacket );
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}		
	}
	/// <summary>
	/// Daily reset with no packet fields read. It zeroes the ticket buying count, the quest
	/// completion flag, the gift and invitation counts and the ad view counter, then runs the
	/// friend manager's daily init.
	/// </summary>
	public void OnUpdateDailyWork( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		UserInfo kUserInfo = UserManager.UniqueInstance.UserInfo as UserInfo;
		kUserInfo.TicketBuyingCount = 0;
		CDailyQuest kDailyQuest = UserManager.UniqueInstance.DailyQuest;
		kDailyQuest.btCompleted = 0;
		kUserInfo.SendGiftToFriendCount = 0;
		kUserInfo.SendInvitationMessageCount = 0;
		kUserInfo.ViewUnityAd = 0;
		
		CFriendManager kFriendManager = UserManager.UniqueInstance.FriendManager;
		kFriendManager.DailyInit();
	}
	/// <summary>
	/// Adds a hero album entry for the ID. Dictionary.Add throws if that ID is already recorded.
	/// </summary>
	public void OnInsertHeroAlbum( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		int nAlbelID = (int)iPacket.Decode4();
		
		CHeroAlbumManager kManager = UserManager.UniqueInstance.HeroAlbumManager;
		CHeroAlbum kAlbum = new CHeroAlbum();
		kAlbum.nID = nAlbelID;
		kManager.dictAlbum.Add( nAlbelID, kAlbum );
	}
	/// <summary>
	/// Adds an item album entry the same way and throws on a duplicate ID.
	/// </summary>
	public void OnInsertItemAlbum( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		int nAlbelID = (int)iPacket.Decode4();
		
		CItemAlbumManager kManager = UserManager.UniqueInstance.ItemAlbumManager;
		CItemAlbum kAlbum = new CItemAlbum();
		kAlbum.nID = nAlbelID;
		kManager.dictAlbum.Add( nAlbelID, kAlbum );
	}
	/// <summary>
	/// A count byte (0 to 255) is followed by that many IDs. Each known hero album entry's
	/// max-level counter goes up by one, and unknown IDs are read and skipped.
	/// </summary>
	public void OnUpdateMaxLevelHeroAlbum( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		CHeroAlbumManager kManager = UserManager.UniqueInstance.HeroAlbumManager;
		
		byte nCount = iPacket.Decode1();
		for(byte i = 0 ; i < nCount ; i++)
			{
				int nID = (int)iPacket.Decode4();
				CHeroAlbum kAlbum;
				if( kManager.dictAlbum.TryGetValue( nID, out kAlbum ) == true )
					{
						kAlbum.nMaxLevelCount++;
					}
			}
	}
	/// <summary>
	/// Loads a visit to another player's base. Freshly decoded user info and structures replace
	/// those in pvpUserData, the start type is set to VISIT and BattleScene is loaded. Other
	/// pvpUserData fields are left as they were.
	/// </summary>
	public void OnGetTargetUserStructureResult( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		if( LimitedSingleton<UIManager>.Instance != null )
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
		
		Constant.ErrorCode eErrorCode = (Constant.ErrorCode)(int)iPacket.Decode4();
		
		if( eErrorCode == Constant.ErrorCode.NONE )
		{
			UserInfo kUserInfo = new UserInfo();
			CStructureManager kStructureManager = new CStructureManager();
			int nUserSrl = (int)iPacket.Decode4();
			
			kUserInfo.Decodefrom(iPacket);
			kStructureManager.Decodefrom(iPacket);
			
			ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.VISIT;
			
			UserManager.UniqueInstance.pvpUserData.PVPStructureManager = kStructureManager;
			UserManager.UniqueInstance.pvpUserData.PVPUserInfo = kUserInfo;
			ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
		}
		else
		{
			Constants.PopupErrorMSG( eErrorCode );
		}
		
		return;
	}
	/// <summary>
	/// Answers a server liveness check. In battle, CI_AliveAck goes out at once. Elsewhere a popup
	/// opens and the ack is sent only when its action runs. With no UIManager, neither popup nor
	/// ack happens.
	/// </summary>
	public void OnAliveReq( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		if(ClassSingleton<SceneLoader>.Instance.IsBattle)
		{
			NetworkModule.OutPacket oPOut = new NetworkModule.OutPacket(ECLIENTINTER.CI_AliveAck);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPOut);
		}
		else
		{
			MessagePopupWindowParam param = new MessagePopupWindowParam();
			param.Text = GSingleton<StringTable>.UniqueInstance.GetString(748);
			param.delAction = (() =>
			{
				NetworkModule.OutPacket oPOut = new NetworkModule.OutPacket(ECLIENTINTER.CI_AliveAck);
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPOut);
			});
			
			if(LimitedSingleton<UIManager>.Instance != null)
			{
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
			}
		}
	}
	/// <summary>
	/// All popups are closed first. The error code here is a single byte cast to ErrorCode.
	/// ANOTHER_PLATFORM_ACCESS shows a message whose action loads 1_Login. Any other code shows the
	/// generic error popup with no scene change.
	/// </summary>
	public void OnDisconnectedServer( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		LimitedSingleton<UIManager>.Instance.ClosePopupWindows();
		byte errorCode = iPacket.Decode1();
		
		if((Constant.ErrorCode)errorCode == Constant.ErrorCode.ANOTHER_PLATFORM_ACCESS)
		{
			MessagePopupWindowParam param = new MessagePopupWindowParam();
			param.Text = GSingleton<StringTable>.UniqueInstance.GetString(1004);
			param.delAction = (() =>
			{
				ClassSingleton<SceneLoader>.Instance.LoadScene("1_Login");
			});
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
		}
		else
		{
		    Constants.PopupErrorMSG((Constant.ErrorCode)errorCode);
		}
	}
	
	/// <summary>
	/// Replies to the server's network check at once with an empty CI_ClientNetworkCheckResponse.
	/// Nothing is read from the incoming packet.
	/// </summary>
	public void OnClientNetworkCheck( NetworkModule.InPacket iPacket, NetworkModule.InPacket iPacketForReplay = null, bool bIsBattle = false )
	{
		NetworkModule.OutPacket oPOut = new NetworkModule.OutPacket(ECLIENTINTER.CI_ClientNetworkCheckResponse);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPOut);
	}
}
