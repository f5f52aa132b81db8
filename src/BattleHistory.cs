/*
 * Shows one tile of the battle history map in one of three states: a finished battle with its
 * battle type icon, the current battle, or a locked slot. Open picks the state from the server
 * data and turns on exactly one of the three child objects.
 */
using UnityEngine;

public class BattleHistory : MonoBehaviour 
{
	[SerializeField]
	private GameObject _battleHistory;

	[SerializeField]
	private GameObject _lockBattle;

	[SerializeField]
	private UISprite _battleTypeSprite;

	[SerializeField]
	private GameObject _currentBattle;

	[SerializeField]
	private UILabel _questIndexLabel;

	/// <summary>
	/// A value of -1 means the slot has no recorded battle. Open replaces it with data.Srl on every
	/// call.
	/// </summary>
	private long _battleHistorySrl = -1;
	public long BattleHistorySrl
	{
		get
		{
			return _battleHistorySrl;
		}
	}

	public void Open( BattleHistoryServerData data )
	{
		_battleHistorySrl = data.Srl;
		// Index is zero-based, so the label shows 1 for index 0.
		_questIndexLabel.text = string.Format( "{0}", data.Index + 1 );

		if( _battleHistorySrl != -1 )
		{
			NGUITools.SetActive( _battleHistory, true );
			NGUITools.SetActive( _lockBattle, false );
			NGUITools.SetActive( _currentBattle, false );

			_battleTypeSprite.spriteName = Constants.EnumToString<Constant.BATTLE_TYPE>( data.BattleType );
		}
		else
		{
			// A slot with no recorded battle is either the current one or locked.
			if( data.IsCurrent )
			{
				NGUITools.SetActive( _battleHistory, false );
				NGUITools.SetActive( _lockBattle, false );
				NGUITools.SetActive( _currentBattle, true );
			}
			else
			{
				NGUITools.SetActive( _battleHistory, false );
				NGUITools.SetActive( _lockBattle, true );
				NGUITools.SetActive( _currentBattle, false );
			}
		}
	}
}
