/*
 * Draws one row of four battle history tiles and alternates the road pieces and the tile order
 * between even and odd rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHistoryListItem : MelmevoListItem<BattleHistoryListData> 
{
	[SerializeField]
	private List< GameObject > _evenNumberRoad;

	[SerializeField]
	private List< GameObject > _oddNumberRoad;

	[SerializeField]
	private List< BattleHistory > _battleHistoryList;

	public override void ImportData( int index, BattleHistoryListData data )
	{
		base.ImportData( index, data );

		if( _data != null )
		{
			// The row number is the first slot's Index divided by 4. On odd rows the tiles are
			// filled in reverse: Index 4 is row 1, so data 0..3 go to tiles 3..0. Each row needs
			// at least four entries.
			if( ( _data.BattleHistoryServerDataList[0].Index / 4 ) % 2 != 0 )
			{
				for( int i = 0; i < 2; ++i )
				{
					NGUITools.SetActive( _evenNumberRoad[i], false );
					NGUITools.SetActive( _oddNumberRoad[i], true );
				}

				for( int i = 0; i < 4; ++i )
				{
					_battleHistoryList[3 - i].Open( _data.BattleHistoryServerDataList[i] );
				}
			}
			else
			{
				for( int i = 0; i < 2; ++i )
				{
					NGUITools.SetActive( _evenNumberRoad[i], true );
					NGUITools.SetActive( _oddNumberRoad[i], false );
				}
				
				for( int i = 0; i < 4; ++i )
				{
					_battleHistoryList[i].Open( _data.BattleHistoryServerDataList[i] );
				}
			}
		}
	}
}
