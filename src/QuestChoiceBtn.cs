/*
 * One quest-selection button that shows a battle's type sprite and a single difficulty marker,
 * with a position tween the owner switches on or off. SetData stores the button's index, and
 * callers read it back through Index to know which battle the button stands for.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestChoiceBtn : MonoBehaviour
{
	[SerializeField] private UISprite _questTypeSprite;
	[SerializeField] private List<GameObject> _battleGradeList;
	[SerializeField] private UITweener _questTypeSpriteTweenPosition;
   
    /// <summary>
    /// Stays -1 until SetData runs.
    /// </summary>
    private int _index = -1;

	/// <summary>
	/// Write-only. It acts only when the requested state differs from the tweener's current one, so
	/// setting the same value again neither restarts nor resets the tween.
	/// </summary>
	public bool TweenEnable
	{
		set
		{
			if(value)
			{
				if(!_questTypeSpriteTweenPosition.enabled)
				{
					_questTypeSpriteTweenPosition.enabled = value;
					_questTypeSpriteTweenPosition.PlayForward();
				}
			}
			else
			{
				if(_questTypeSpriteTweenPosition.enabled)
				{
					_questTypeSpriteTweenPosition.enabled = value;
					// Moves the sprite back to its rest position so it does not stay where the
					// tween left off.
					_questTypeSpriteTweenPosition.transform.localPosition = Vector3.zero;
				}
			}
		}
	}

    public int Index
    {
        get { return _index; }
    }

	public void SetData(int index, BattleStageInfo battleStageInfo)
	{
        _index = index;
		_questTypeSprite.spriteName = Constants.EnumToString<Constant.BATTLE_TYPE>(battleStageInfo.m_eSelectedBattleType);

		// m_eDifficulty is one-based against this list: difficulty 1 shows element 0, difficulty 3
		// shows element 2, and a value outside 1 to Count hides every marker.
		for(int i = 0; i < _battleGradeList.Count; i++)
		{
			if((int)battleStageInfo.m_eDifficulty - 1 != i)
			{
				NGUITools.SetActive(_battleGradeList[i], false);
			}
			else
			{
				NGUITools.SetActive(_battleGradeList[i], true);
			}
		}
	}
}
