/*
 * Screen that lays out the battle history map and switches its side panel between the current
 * quest and a past battle's details. Start builds 1000 slots from the user's stored history,
 * groups them four per row, and opens the current-quest panel. _isActivateCurrentBattle records
 * which of the two panels is showing. Clicking a past battle shows its details at once if they
 * were already received; otherwise it requests them from the server and shows a loading popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleQuestWindow : LimitedSingleton<BattleQuestWindow>
{
	[SerializeField]
	private BattleHistoryList _battleHistoryList;

	[SerializeField]
	private QuestInfoSubWindow _questInfoSubWindow;

	[SerializeField]
	private BattleHistoryInfoSubWindow _battleHistoryInfoSubWindow;

	bool _isActivateCurrentBattle;

	// Use this for initialization
	void Start () 
	{
		BattleHistoryListData battleHistoryListData = null;
		List< BattleHistoryListData > battleHistoryListDataList = new List<BattleHistoryListData>();
		List< CBattleHistory > battleHistoryDataList = new List< CBattleHistory >( GSingleton<UserManager>.UniqueInstance.BattleHistoryManager.dictBattleHistory.Values );
		int currentBattleRoad = -1;
		// Always creates 1000 slots. History entries fill the first slots in the dictionary's
		// value order, and the remaining slots keep Srl -1.
		for( int historyIndex = 0; 1000 > historyIndex; ++historyIndex )
		{
			BattleHistoryServerData battleHistoryData = new BattleHistoryServerData();

			if( null == battleHistoryListData )
			{
				battleHistoryListData = new BattleHistoryListData();
			}

			if( historyIndex < battleHistoryDataList.Count )
			{
				battleHistoryData.Index = historyIndex;
				battleHistoryData.Srl = battleHistoryDataList[historyIndex].nSrl;
				battleHistoryData.BattleType = ( Constant.BATTLE_TYPE )battleHistoryDataList[historyIndex].nBattleType;
			}
			else
			{
				battleHistoryData.Index = historyIndex;
			}

			// The slot right after the last recorded battle is the current one. With 10 entries,
			// slot 10 is current and currentBattleRoad is (10+1)/4 = 2, capped at 250. With 1000
			// or more entries no slot is current and the road stays -1.
			if( historyIndex == battleHistoryDataList.Count )
			{
				battleHistoryData.IsCurrent = true;
				currentBattleRoad = Mathf.FloorToInt( ( historyIndex + 1 ) / 4 );
				if( 250 < currentBattleRoad )
					currentBattleRoad = 250;
			}

			battleHistoryListData.BattleHistoryServerDataList.Add( battleHistoryData );
			// Every fourth slot closes a row, so 1000 slots give 250 rows of exactly four, which
			// BattleHistoryListItem needs.
			if( 3 == historyIndex % 4 )
			{
				battleHistoryListDataList.Add( battleHistoryListData );
				battleHistoryListData = null;
			}
		}

		_battleHistoryList.SetData( battleHistoryListDataList, currentBattleRoad );


		ClickCurrentBattleBtn();

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn( ClickBackBtn, gameObject.name );
	}

	protected override void OnDestroy()
	{
		_questInfoSubWindow.Close();
	}

	public void ClickBackBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn( ClickBackBtn );
		ClassSingleton<SceneLoader>.Instance.LoadScene( "BattleTypeChoice" );
	}

	public void ClickBattleHistoryBtn( long battleHistorySrl )
	{
		_isActivateCurrentBattle = false;

		// The dictionary indexer is used directly, so battleHistorySrl must be a key in
		// dictBattleHistory.
		CBattleHistory battleHistory = GSingleton<UserManager>.UniqueInstance.BattleHistoryManager.dictBattleHistory[battleHistorySrl];
		if( null != battleHistory )
		{
			if( true == battleHistory.bReceived )
			{
				OpenBattleHistoryInfoSubWindow( battleHistory );
			}
			else
			{
				// When the details are not yet received, this sends the request with the 8-byte
				// serial and shows the loading popup only if the send succeeds. No panel is opened
				// here.
				NetworkModule.OutPacket packet = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_GetBattleHistory );
				packet.Encode8( battleHistorySrl );
				if( MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( packet ) )
				{
					LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
				}
			}
		}
	}

	public void ClickLockBattleBtn()
	{
		Debug.Log( "절대잠금." );
	}

	public void ClickCurrentBattleBtn()
	{
		// Acts only when the current-quest panel is not already active. Clicking a past battle
		// clears the flag, so this can reopen the panel.
		if( false == _isActivateCurrentBattle )
		{
			NGUITools.SetActive( _battleHistoryInfoSubWindow.gameObject, false );
			NGUITools.SetActive( _questInfoSubWindow.gameObject, true );
			_questInfoSubWindow.Open();

			_isActivateCurrentBattle = true;
		}
	}

	public void OpenBattleHistoryInfoSubWindow( CBattleHistory battleHistory )
	{
		NGUITools.SetActive( _battleHistoryInfoSubWindow.gameObject, true );
		NGUITools.SetActive( _questInfoSubWindow.gameObject, false );
		_battleHistoryInfoSubWindow.Open( battleHistory );
	}

	public void OpenQuestInfoSubWindow()
	{
		// Refreshes the quest panel only while it is the panel showing.
		if( true == _isActivateCurrentBattle )
		{
			_questInfoSubWindow.Open();
		}
	}
}
