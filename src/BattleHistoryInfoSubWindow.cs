/*
 * Fills the detail panel for one finished battle from a CBattleHistory record. Open looks up a
 * localized title format string and fills its two slots through GetParamText. It then sets the
 * battle type icon, the single difficulty marker, the star row, one or two reward widgets and the
 * clear date. GetParamText maps each kind of title parameter to a CSV table and an ID field of the
 * record, and returns an empty string when the lookup fails. If the title text itself is missing,
 * Open logs an error and returns before it touches any widget.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHistoryInfoSubWindow : MonoBehaviour 
{
	[SerializeField]
	private UISprite _questTypeSprite;

	[SerializeField]
	private List< GameObject > _battleGradeList;

	[SerializeField]
	private UILabel _questTitleLabel;

	[SerializeField]
	private List< GameObject > _starList;

	[SerializeField]
	private UILabel _stageClearDateLabel;

	[SerializeField]
	private BattleReward _dubbleReward1;

	[SerializeField]
	private BattleReward _dubbleReward2;

	[SerializeField]
	private BattleReward _singleReward;


	/// <summary>
	/// Widgets are updated in place, so each call overwrites what the previous battle showed. An
	/// early return leaves that earlier content visible.
	/// </summary>
	public void Open( CBattleHistory battleHistoryData )
	{
		CSVData battleTitleData = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_title" );
		Constant.BATTLE_TITLE_PARAM param0 = Constant.BATTLE_TITLE_PARAM.BTP_NONE;
		Constant.BATTLE_TITLE_PARAM param1 = Constant.BATTLE_TITLE_PARAM.BTP_NONE;
		string questTitle = string.Empty;
		string param0text = string.Empty;
		string param1text = string.Empty;

		questTitle = Util.GetTextFromCSV( battleTitleData, battleHistoryData.nTitleID, "Subject_ID" );
		if( string.IsNullOrEmpty(questTitle) )
		{
			Debug.LogError( "BattleHistoryInfoSubWindow.Open, dataid:" + battleHistoryData.nTitleID + ", key column:Subject_ID" );
			return;
		}

		// The raw parameter ints are cast straight to the enum. A value with no matching case in
		// GetParamText produces an empty slot text.
		param0 = ( Constant.BATTLE_TITLE_PARAM )battleHistoryData.nTitleParam0;
		param1 = ( Constant.BATTLE_TITLE_PARAM )battleHistoryData.nTitleParam1;
		param0text = GetParamText( param0, battleHistoryData );
		param1text = GetParamText( param1, battleHistoryData );

		// questTitle acts as the format string: {0} and {1} receive the two parameter texts. An
		// empty parameter text leaves that slot blank, and a title without placeholders ignores
		// both.
		_questTitleLabel.text = string.Format( questTitle, param0text, param1text );
		// Appends the stage progress. btStageIndex is zero-based, so index 2 of 5 stages shows as
		// "(3/5)".
		_questTitleLabel.text = string.Format( "{0} ({1}/{2})", _questTitleLabel.text, battleHistoryData.btStageIndex + 1, battleHistoryData.btMaxStage );
		
		// 배틀 타입 마크 처리.
		_questTypeSprite.spriteName = Constants.EnumToString<Constant.BATTLE_TYPE>( ( Constant.BATTLE_TYPE )battleHistoryData.nBattleType );

		// 퀘스트 진행 등급 처리.
		for( int i = 0; i < _battleGradeList.Count; ++i )
		{
			// btDifficulty is one-based. Difficulty 2 turns on only element 1. Difficulty 0, or
			// one larger than the list, turns every marker off.
			if( battleHistoryData.btDifficulty - 1 != i )
				NGUITools.SetActive( _battleGradeList[i], false );
			else
				NGUITools.SetActive( _battleGradeList[i], true );
		}

		// 퀘스트 별 갯수 처리.
		for( int i = 0; i < _starList.Count; ++i )
		{
			// Turns on the first btStarCount stars. For example, 2 stars in a list of 3 turns on
			// elements 0 and 1 and turns off element 2. A count larger than the list turns on all
			// stars.
			if( i < battleHistoryData.btStarCount )
			{
				NGUITools.SetActive( _starList[i], true );
			}
			else
			{
				NGUITools.SetActive( _starList[i], false );
			}
		}

		// 보상 처리.
		if( battleHistoryData.nBattleRewardType2 != 0 )
		{
			NGUITools.SetActive( _dubbleReward1.gameObject, true );
			NGUITools.SetActive( _dubbleReward2.gameObject, true );
			NGUITools.SetActive( _singleReward.gameObject, false );
			_dubbleReward1.SetData( ( Constant.BATTLE_REWARD_TYPE )battleHistoryData.nBattleRewardType1, battleHistoryData.nRewardAmount1 );
			_dubbleReward2.SetData( ( Constant.BATTLE_REWARD_TYPE )battleHistoryData.nBattleRewardType2, battleHistoryData.nRewardAmount2 );
		}
		else
		{
			NGUITools.SetActive( _dubbleReward1.gameObject, false );
			NGUITools.SetActive( _dubbleReward2.gameObject, false );
			NGUITools.SetActive( _singleReward.gameObject, true );
			_singleReward.SetData( ( Constant.BATTLE_REWARD_TYPE )battleHistoryData.nBattleRewardType1, battleHistoryData.nRewardAmount1 );
		}

		// Month and day are written without zero padding, so month 9, day 5 prints as "9. 5".
		_stageClearDateLabel.text = string.Format( "Clear : {0}. {1}. {2}", battleHistoryData.stClearTime.Year,
			battleHistoryData.stClearTime.Month, battleHistoryData.stClearTime.Day );
	}

	/// <summary>
	/// Returns the text for one title slot. It looks up the table that matches param, keyed by the
	/// matching ID field of the record. BTP_NONE and any unhandled value return an empty string. A
	/// failed lookup logs the ID and key column, then returns an empty string.
	/// </summary>
	private string GetParamText( Constant.BATTLE_TITLE_PARAM param, CBattleHistory battleHistoryData )
	{
		string paramText = string.Empty;
		// All nine tables are fetched on every call, whichever case is taken.
		CSVData battleMapTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_MapName" );
		CSVData battleMapTableData2 = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_MapType" );
		CSVData battleNPCTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_NPCName" );
		CSVData battleNPCTableData2 = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_NPCRank" );
		CSVData heroTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "hero" );
		CSVData soldierTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "soldier" );
		CSVData heroMonsterTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "monster_hero" );
		CSVData soldierMonsterTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "monster_soldier" );
		CSVData itemTableData = ClassSingleton<CSVDataManager>.Instance.GetData( "item" );

		switch( param )
		{
			case Constant.BATTLE_TITLE_PARAM.BTP_NONE:
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_NPC_NAME:
				paramText = Util.GetTextFromCSV( battleNPCTableData, battleHistoryData.nNPCNameID, "NAME_ID" );
				if( string.IsNullOrEmpty( paramText ) )
				{
					Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nNPCNameID + ", key column:NAME_ID" );
					return string.Empty;
				}
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_NPC_RANK:
				paramText = Util.GetTextFromCSV( battleNPCTableData2, battleHistoryData.nNPCRankID, "RANK_NAME_ID" );
				if( string.IsNullOrEmpty( paramText ) )
				{
					Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nNPCRankID + ", key column:RANK_NAME_ID" );
					return string.Empty;
				}
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_MAP_NAME:
				paramText = Util.GetTextFromCSV( battleMapTableData, battleHistoryData.nFieldNameID, "BATTLEFIELD_NAME_ID" );
				if( string.IsNullOrEmpty( paramText ) )
				{
					Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nFieldNameID + ", key column:BATTLEFIELD_NAME_ID" );
					return string.Empty;
				}
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_MAP_TYPE:
				paramText = Util.GetTextFromCSV( battleMapTableData2, battleHistoryData.nFieldTypeID, "BATTLEFIELD_TYPE_ID" );
				if( string.IsNullOrEmpty( paramText ) )
				{
					Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nFieldTypeID + ", key column:BATTLEFIELD_TYPE_ID" );
					return string.Empty;
				}
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_HERO_NAME:
				// Hero IDs below 20000000 are looked up in the hero table and all others in
				// monster_hero, both through the NAME_ID column.
				if( battleHistoryData.nHeroID < 20000000 )
				{
					paramText = Util.GetTextFromCSV( heroTableData, battleHistoryData.nHeroID, "NAME_ID" );
					if( string.IsNullOrEmpty( paramText ) )
					{
						Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nHeroID + ", key column:NAME_ID" );
						return string.Empty;
					}
				}
				else
				{
					paramText = Util.GetTextFromCSV( heroMonsterTableData, battleHistoryData.nHeroID, "NAME_ID" );
					if( string.IsNullOrEmpty( paramText ) )
					{
						Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nHeroID + ", key column:NAME_ID" );
						return string.Empty;
					}
				}
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_SOLDIER_NAME:
				// Soldier IDs below 30000000 read the NAME column of the soldier table directly
				// instead of calling Util.GetTextFromCSV. That branch has no empty check and no
				// error log.
				if( battleHistoryData.nSoldierID < 30000000 )
				{
					paramText = soldierTableData.GetStringValue( battleHistoryData.nSoldierID, "NAME" );
				}
				else
				{
					paramText = Util.GetTextFromCSV( soldierMonsterTableData, battleHistoryData.nSoldierID, "NAME_ID" );
					if( string.IsNullOrEmpty( paramText ) )
					{
						Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + battleHistoryData.nSoldierID + ", key column:NAME_ID" );
						return string.Empty;
					}
				}
				break;

			case Constant.BATTLE_TITLE_PARAM.BTP_RANDOM_ITEM_NAME:
				// The item name is keyed by the first reward amount, cast to int, rather than by a
				// dedicated ID field of the record.
				paramText = Util.GetTextFromCSV( itemTableData, ( int )battleHistoryData.nRewardAmount1, "NAME_ID" );
				if( string.IsNullOrEmpty( paramText ) )
				{
					Debug.LogError( "BattleHistoryInfoSubWindow.GetParamText, dataid:" + ( int )battleHistoryData.nRewardAmount1 + ", key column:NAME_ID" );
					return string.Empty;
				}
				break;

		}
			


		return paramText;
	}
}
