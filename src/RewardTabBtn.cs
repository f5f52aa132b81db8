/*
 * Exposes a tab button's state, mark sprite and title label read-only, so BattleRewardWindow can
 * recolor the tab and pick its panel.
 */
using UnityEngine;

public class RewardTabBtn : MonoBehaviour 
{
	[SerializeField] private RewardTabBtnState		_state;
	[SerializeField] private UISprite				_mark		= null;
	[SerializeField] private UILabel				_title		= null;

	public RewardTabBtnState	State		{get{return this._state;}}
	public UISprite				Mark		{get{return this._mark;}}
	public UILabel				Title		{get{return this._title;}}
}
