/*
 * Quest information panel. Open copies the user's battles into a list, fills one choice button per
 * battle and selects one. ClickQuestChoiceBtn then writes the title, the dialogue and two reward
 * views for the selected battle's current stage. The other handlers act on
 * _battleList[_currentBattleIndex]: one loads BattleScene to start the battle, and another gives
 * up the quest for a gold cost, opening a purchase window first when gold is short. Two
 * GetParamText overloads fill the title and dialogue placeholders from CSV tables. Open must run
 * before the handlers, since Close clears the list they index.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestInfoSubWindow : MonoBehaviour
{
	/// <summary>
	/// Indexed in step with _battleList, so it needs at least as many buttons as the user has
	/// battles.
	/// </summary>
	[SerializeField] private List<QuestChoiceBtn> _questChoiceBtnList; 
	
	[SerializeField] private UILabel _questTitleLabel;

    /// <summary>
    /// _battleReward shows the current stage's reward, and _questReward shows the reward of the
    /// battle as a whole.
    /// </summary>
    [SerializeField] private BattleReward _battleReward; 
    [SerializeField] private BattleReward _questReward; 

    [SerializeField] private UILabel _questDialogueLabel; 

	/// <summary>
	/// Give-up confirmation popup. It is hidden on Open, before the buy window opens and on No.
	/// </summary>
	[SerializeField] private GameObject _questGiveUpPopupPanel;
	[SerializeField] private UILabel _questGiveUpCostLabel;
    [SerializeField] private UIButton _questGiveUpYesBtn;

    /// <summary>
    /// Snapshot taken in Open and set to null by Close.
    /// </summary>
    List<BattleInfo> _battleList;
    /// <summary>
    /// Kept through Close, so reopening restores the last selection while it is still in range.
    /// </summary>
    int _currentBattleIndex = -1;

	public void Open()
	{
		CBattleInfoManager battleInfoManager = GSingleton<UserManager>.UniqueInstance.BattleInfoManager;
        // Order follows the dictionary's Values enumeration. Each battle's position in this copy
        // becomes its button's index.
        _battleList = new List<BattleInfo>(battleInfoManager.m_mapBattleInfo.Values);

        for(int i = 0; i < _battleList.Count; ++i)
        {
            // Each button shows the stage at its battle's m_nCurrentIndex.
            _questChoiceBtnList[i].SetData(i, _battleList[i].m_mapStage[_battleList[i].m_nCurrentIndex]);
        }

        // Restores the previous choice if it still exists and otherwise selects the first battle.
        // With no battles, nothing is selected and the labels keep their old text.
        if(_currentBattleIndex != -1 && _currentBattleIndex < _battleList.Count)
		{
            ClickQuestChoiceBtn(_currentBattleIndex);
		}
		else if(_battleList.Count > 0)
		{
			ClickQuestChoiceBtn(0);
		}
		
		NGUITools.SetActive(_questGiveUpPopupPanel, false);
	}

	/// <summary>
	/// Drops only the list; _currentBattleIndex is left for the next Open.
	/// </summary>
	public void Close()
	{
        _battleList = null;
	}

	/// <summary>
	/// index is a position in _battleList, the same one Open gave the button.
	/// </summary>
	public void ClickQuestChoiceBtn(int index) 
	{
		// Stored before the title check, so even after an early return this battle is the current
		// one for the other handlers.
		_currentBattleIndex = index; 

        BattleInfo battleInfo = _battleList[_currentBattleIndex];
        BattleStageInfo battleStageInfo = battleInfo.m_mapStage[battleInfo.m_nCurrentIndex];  

        CSVData dataBattleTitle = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_title");
        CSVData dataBattleDialog = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_dialogue");

        Constant.BATTLE_TITLE_PARAM titleParam1 = Constant.BATTLE_TITLE_PARAM.BTP_NONE;
        Constant.BATTLE_TITLE_PARAM titleParam2 = Constant.BATTLE_TITLE_PARAM.BTP_NONE;

        string title = string.Empty;
        string param1 = string.Empty;
        string param2 = string.Empty;

        // The title text is a format string with up to two placeholders, filled by GetParamText
        // below.
        title = Util.GetTextFromCSV(dataBattleTitle, battleInfo.m_nBattleTitleID, "Subject_ID");

        // If the title row has no text, the method returns before touching any label or reward
        // view, so they keep the previous battle's content.
        if (string.IsNullOrEmpty(title)) 
        {
            Debug.LogError("QuestInfoSubWindow.ClickQuestChoiceBtn 1, dataid:" + ((battleInfo.m_nBattleTitleID)) + ", key column:Subject_ID");
            return;
        }

        titleParam1 = (Constant.BATTLE_TITLE_PARAM)dataBattleTitle.GetIntValue(battleInfo.m_nBattleTitleID, "Param1");
        titleParam2 = (Constant.BATTLE_TITLE_PARAM)dataBattleTitle.GetIntValue(battleInfo.m_nBattleTitleID, "Param2");
        
        param1 = GetParamText(titleParam1);
        param2 = GetParamText(titleParam2);

        // Example: title "Hunt {0}" with NPC name "Orc" at m_nCurrentIndex 1 of 3 stages gives
        // "Hunt Orc (2/3)" after the next line.
        _questTitleLabel.text = string.Format(title, param1, param2);
        _questTitleLabel.text = string.Format("{0} ({1}/{2})", _questTitleLabel.text, battleInfo.m_nCurrentIndex + 1, battleInfo.m_mapStage.Count);

		// Cleared first, because each dialogue line is appended with +=.
		_questDialogueLabel.text = string.Empty;
        // Dialogue placeholders use the overload that takes the dialogue entry, so each line draws
        // on its own NPC, map, hero and soldier IDs rather than the battle's.
        for(int i=0; i<battleStageInfo.m_DialogManager.Length; i++)
        {
            title = Util.GetTextFromCSV(dataBattleDialog, battleStageInfo.m_DialogManager[i].m_nBattleDialogID, "Subject_ID");
            
            titleParam1 = (Constant.BATTLE_TITLE_PARAM)dataBattleDialog.GetIntValue(battleStageInfo.m_DialogManager[i].m_nBattleDialogID, "Param1");
            titleParam2 = (Constant.BATTLE_TITLE_PARAM)dataBattleDialog.GetIntValue(battleStageInfo.m_DialogManager[i].m_nBattleDialogID, "Param2");
            
            param1 = GetParamText(titleParam1, battleStageInfo.m_DialogManager[i+0]);
            param2 = GetParamText(titleParam2, battleStageInfo.m_DialogManager[i+0]);
            
            string titleDialog = string.Format(title, param1, param2);
            
			// A newline follows every entry except the one at index 2, so with three entries the
			// text ends without a trailing newline.
			if (i != 2) 
			    _questDialogueLabel.text += string.Format("{0}\n", titleDialog);
			else
				_questDialogueLabel.text += titleDialog;
        }

        _battleReward.SetData(battleStageInfo.m_eRewardType, battleStageInfo.m_nRewardAmount);
        _questReward.SetData(battleInfo.m_eRewardType, battleInfo.m_nRewardAmount); 
	}
	
	/// <summary>
	/// Cost is Lord level times 500, e.g. level 12 costs 6,000, shown next to current gold. The Yes
	/// handler repeats this formula, so both must change together.
	/// </summary>
	public void ClickQuestGiveUpBtn()
	{
		int cost = ClassSingleton<LordManager>.Instance.Level * 500;  
		_questGiveUpCostLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.RETAIN_GOLD), 
		                                           Constants.ConvertCommaNnumber(cost), 
		                                           Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold));
		NGUITools.SetActive(_questGiveUpPopupPanel, true);  
	}  
	
	/// <summary>
	/// BattleInfoManager and UserManager are given the battle, its battle type and the stage map ID
	/// before LoadScene, so the new scene can read them.
	/// </summary>
	public void ClickBattleReadyBtn() 
	{
		ClassSingleton<BattleInfoManager>.Instance.SelectBattle = _battleList[_currentBattleIndex];
        GSingleton<UserManager>.UniqueInstance.BattleType = _battleList[_currentBattleIndex].m_mapStage[_battleList[_currentBattleIndex].m_nCurrentIndex].m_eSelectedBattleType;
        BattleStageInfo bInfo = _battleList[_currentBattleIndex].m_mapStage[_battleList[_currentBattleIndex].m_nCurrentIndex];
        ClassSingleton<BattleInfoManager>.Instance.BattleStageID = bInfo.m_nBattleMapID;
        ClassSingleton<SceneLoader>.Instance.LoadScene("BattleScene");
	}
	
	/// <summary>
	/// Compares cost against gold on every run, including the retry after a purchase.
	/// </summary>
	public void ClickQuestGiveUpPopupPanelYesBtn()
	{
		int cost = ClassSingleton<LordManager>.Instance.Level * 500;          
		
		// Short on gold opens the buy window for only the shortfall: a cost of 6,000 with 4,500
		// gold asks for 1,500. _delOK points back to this method, so a confirmed purchase retries
		// the give-up.
		if(cost > ClassSingleton<LordManager>.Instance.Gold) 
		{
			BuyResourceRaram param = new BuyResourceRaram();  
			param.Amount = cost - (int)ClassSingleton<LordManager>.Instance.Gold;
			param.ResourceType = (int)Constant.RESOURCE_TYPE.RT_GOLD;  
			NGUITools.SetActive(_questGiveUpPopupPanel, false);   
			param._delOK = ClickQuestGiveUpPopupPanelYesBtn;          
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
		 	
			return;
		}
		
		// With enough gold, the renewal request carries only the battle's m_nSrl; no gold is
		// deducted in this method.
		NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleRenewal);
        outPacket.Encode8(_battleList[_currentBattleIndex].m_nSrl);
		
		// The loading popup opens only when SendPacket reports success.
		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup(); 
	}
	
	public void ClickQuestGiveUpPopupPanelNoBtn()
	{
		NGUITools.SetActive(_questGiveUpPopupPanel, false); 
	}

	/// <summary>
	/// Fills one title placeholder from the battle-level IDs of _battleList[_currentBattleIndex].
	/// Each case logs and returns an empty string when its text is missing. BTP_NONE and any value
	/// not in the switch also give an empty string.
	/// </summary>
	private string GetParamText(Constant.BATTLE_TITLE_PARAM param)
	{
		string paramText = string.Empty;

        // All tables are fetched before the switch, though each case reads at most two of them.
        BattleInfo battleInfo = _battleList[_currentBattleIndex];
		CSVData battleMapName = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_MapName");
	    CSVData battleMapType = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_MapType");
        CSVData battleNPCName = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_NPCName");
        CSVData battleNPCRank = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_NPCRank");
        CSVData dataBattleMap = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_map");
        CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");   
		CSVData monsterHeroData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");  
		CSVData monsterSoldierData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_soldier");   
        CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
		
		switch(param)
        {
            case Constant.BATTLE_TITLE_PARAM.BTP_NONE:
                {
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_NPC_NAME:
                {
                    paramText = Util.GetTextFromCSV(battleNPCName, battleInfo.m_nNPCNameID, "NAME_ID"); 

			        if (string.IsNullOrEmpty(paramText)) 
			        {
			            Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((battleInfo.m_nNPCNameID)) + ", key column:NAME_ID");
			
                        return string.Empty; 
			        }
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_NPC_RANK:
                {
                    paramText = Util.GetTextFromCSV(battleNPCRank, battleInfo.m_nNPCRankID, "RANK_NAME_ID"); 

			        if (string.IsNullOrEmpty(paramText)) 
			        {
				        Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((battleInfo.m_nNPCRankID)) + ", key column:RANK_NAME_ID");
				
                        return string.Empty; 
				    }
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_MAP_NAME:
                {
                    paramText = Util.GetTextFromCSV(battleMapName, battleInfo.m_nFieldNameID, "BATTLEFIELD_NAME_ID");

			        if (string.IsNullOrEmpty(paramText)) 
			        {
				        Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((battleInfo.m_nFieldNameID)) + ", key column:BATTLEFIELD_NAME_ID");
				
                        return string.Empty; 
				    }
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_MAP_TYPE:
                {
                    paramText = Util.GetTextFromCSV(battleMapType, battleInfo.m_nFieldTypeID, "BATTLEFIELD_TYPE_ID"); 

			        if (string.IsNullOrEmpty(paramText)) 
			        {
				        Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((battleInfo.m_nFieldTypeID)) + ", key column:BATTLEFIELD_TYPE_ID");
				
                        return string.Empty; 
				    }
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_HERO_NAME:
                {
                    // Hero IDs below 20000000 are looked up in the hero table and others in
                    // monster_hero, e.g. 20000005 goes to monster_hero. Soldiers split the same
                    // way at 30000000.
                    if (battleInfo.m_nHeroID < 20000000) 
                    {
                        paramText = Util.GetTextFromCSV(heroData, battleInfo.m_nHeroID, "NAME_ID"); 
				
                        if (string.IsNullOrEmpty(paramText)) 
                        {
					        Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((battleInfo.m_nHeroID)) + ", key column:NAME_ID");
					
                            return string.Empty; 
					    }
                    }
                    else
                    {
						paramText = Util.GetTextFromCSV(monsterHeroData, battleInfo.m_nHeroID, "NAME_ID"); 
				
						if (string.IsNullOrEmpty(paramText)) 
						{
							Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((battleInfo.m_nHeroID)) + ", key column:NAME_ID");
					
							return string.Empty; 
						}
                    }
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_SOLDIER_NAME:
                {
                    if (battleInfo.m_nSoldierID < 30000000) 
                    {
                        paramText = Util.GetTextFromCSV(soldierData, battleInfo.m_nSoldierID, "NAME_ID"); 
				
                        if (string.IsNullOrEmpty(paramText)) 
                        {
					        Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((battleInfo.m_nSoldierID)) + ", key column:NAME_ID");
					
                            return string.Empty; 
					    }
                    }
                    else
                    {
						paramText = Util.GetTextFromCSV(monsterSoldierData, battleInfo.m_nSoldierID, "NAME_ID"); 
				
						if (string.IsNullOrEmpty(paramText)) 
						{
							Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((battleInfo.m_nSoldierID)) + ", key column:NAME_ID");
					
							return string.Empty; 
						}
                    }
                }
                break;
            case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_ITEM_NAME:
                {
                    // m_nRewardAmount is used as the item row ID, cast to int.
                    paramText = Util.GetTextFromCSV(itemData, (int)battleInfo.m_nRewardAmount, "NAME_ID"); 
				
                    if (string.IsNullOrEmpty(paramText)) 
                    {
				        Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((int)battleInfo.m_nRewardAmount) + ", key column:NAME_ID");
				
                        return string.Empty; 
				    }
                }
                break;
			case Constant.BATTLE_TITLE_PARAM.BTP_RACE_TYPE_FOR_SIEGE:   
			{  
				// The race comes from the DATA_battle_map row for the current stage's map ID.
				// Races other than monster and undead leave the text empty without logging.
				int battleStageId = battleInfo.m_mapStage[battleInfo.m_nCurrentIndex].m_nBattleMapID;  
				Constant.RACE_TYPE raceType = (Constant.RACE_TYPE)dataBattleMap.GetIntValue(battleStageId, "RACE_TYPE");   
				switch(raceType)  
				{  
				case Constant.RACE_TYPE.RAT_MONSTER:    
					paramText = ServiceText.GetSerivceText(ServiceText.eTextID.MONSTER);    
					break;  
				case Constant.RACE_TYPE.RAT_UNDEAD:     
					paramText = ServiceText.GetSerivceText(ServiceText.eTextID.UNDEAD);     
					break;  
				}  
			}  
			break;
        } 

		return paramText;
	}

	/// <summary>
	/// Same lookups as the battle-level overload, but fed by one dialogue entry's IDs. There is no
	/// item-name or siege-race case, so those params give an empty string here.
	/// </summary>
	private string GetParamText(Constant.BATTLE_TITLE_PARAM param, CDialogManager dialogManager)
	{
		string paramText = string.Empty;
		
		CSVData battleMapName = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_MapName");
        CSVData battleMapType = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_MapType");
        CSVData battleNPCName = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_NPCName");
        CSVData battleNPCRank = ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_NPCRank"); 		
        CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        CSVData monsterHeroData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_hero");  
		CSVData monsterSoldierData = ClassSingleton<CSVDataManager>.Instance.GetData("monster_soldier");   
		
		switch(param)
		{
		case Constant.BATTLE_TITLE_PARAM.BTP_NONE:
		{
		}
			break;
		case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_NPC_NAME:
		{
			paramText = Util.GetTextFromCSV(battleNPCName, dialogManager.m_nNPCNameID, "NAME_ID"); 
			
			if (string.IsNullOrEmpty(paramText)) 
			{
				Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((dialogManager.m_nNPCNameID)) + ", key column:NAME_ID");
				
				return string.Empty; 
			}
		}
			break;
		case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_NPC_RANK:
		{
			paramText = Util.GetTextFromCSV(battleNPCRank, dialogManager.m_nNPCRankID, "RANK_NAME_ID"); 
			
			if (string.IsNullOrEmpty(paramText)) 
			{
				Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((dialogManager.m_nNPCRankID)) + ", key column:RANK_NAME_ID");
				
				return string.Empty; 
			}
		}
			break;
		case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_MAP_NAME:
		{
			paramText = Util.GetTextFromCSV(battleMapName, dialogManager.m_nFieldNameID, "BATTLEFIELD_NAME_ID"); 
			
			if (string.IsNullOrEmpty(paramText)) 
			{
				Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((dialogManager.m_nFieldNameID)) + ", key column:BATTLEFIELD_NAME_ID");
				
				return string.Empty; 
			}
		}
			break;
		case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_MAP_TYPE:
		{
			paramText = Util.GetTextFromCSV(battleMapType, dialogManager.m_nFieldTypeID, "BATTLEFIELD_TYPE_ID"); 
			
			if (string.IsNullOrEmpty(paramText)) 
			{
				Debug.LogError("QuestInfoSubWindow.GetParamText 1, dataid:" + ((dialogManager.m_nFieldTypeID)) + ", key column:BATTLEFIELD_TYPE_ID");
				
				return string.Empty; 
			}
		}
			break;
		case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_HERO_NAME:
		{
			// Same split as the battle-level overload: below 20000000 uses the hero table,
			// anything else monster_hero. Soldiers split at 30000000.
			if (dialogManager.m_nHeroID < 20000000) 
			{
				paramText = Util.GetTextFromCSV(heroData, dialogManager.m_nHeroID, "NAME_ID"); 
				
				if (string.IsNullOrEmpty(paramText)) 
				{
					Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((dialogManager.m_nHeroID)) + ", key column:NAME_ID");
					
					return string.Empty; 
				}
			}
			else
			{
				paramText = Util.GetTextFromCSV(monsterHeroData, dialogManager.m_nHeroID, "NAME_ID"); 
				
				if (string.IsNullOrEmpty(paramText)) 
				{
					Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((dialogManager.m_nHeroID)) + ", key column:NAME_ID");
					
					return string.Empty; 
				}
			}
		}
			break;
		case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_SOLDIER_NAME:
		{
			if (dialogManager.m_nSoldierID < 30000000) 
			{
				paramText = Util.GetTextFromCSV(soldierData, dialogManager.m_nSoldierID, "NAME_ID"); 
				
				if (string.IsNullOrEmpty(paramText)) 
				{
					Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((dialogManager.m_nSoldierID)) + ", key column:NAME_ID");
					
					return string.Empty; 
				}
			}
			else
			{
				paramText = Util.GetTextFromCSV(monsterSoldierData, dialogManager.m_nSoldierID, "NAME_ID"); 
				
				if (string.IsNullOrEmpty(paramText)) 
				{
					Debug.LogError("QuestInfoSubWindow.GetParamText, dataid:" + ((dialogManager.m_nSoldierID)) + ", key column:NAME_ID");
					
					return string.Empty; 
				}
			}
		}
			break;
		}
	

		return paramText;
	}
}
