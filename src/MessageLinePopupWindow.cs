/*
 * Shows a fading one-line message. AddLine moves the current line to a second label, which keeps
 * fading from where it was, and restarts the first label with new text. Update closes the window
 * once both alpha tweens have stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageLinePopupWindow : PopupUIWindowBase
{
	[SerializeField]
	private List<UILabel> _textLabelList;

	[SerializeField]
	private List<TweenAlpha> _textTweenList;

	[SerializeField]
	private float _aliveTime = 1f;

	/// <summary>
	/// The fade waits this long before starting, and it is included in the tween duration, which is
	/// _aliveTime plus this value.
	/// </summary>
	private float _delayTime = 1f;

	private bool _isStart;

	public override void Open(UIParam param)
	{
		_textLabelList[0].text = (param as MessagePopupWindowParam).Text;
		_textTweenList[0].duration = _aliveTime + _delayTime;
		_textTweenList[0].from = 1f;
		_textTweenList[0].delay = _delayTime;
		_textTweenList[0].Play(true);
		_isStart = true;
	}

	public override void Close()
	{
	}

	public void AddLine(UIParam param)
	{
		_textTweenList[1].ResetToBeginning();
		_textLabelList[1].text = _textLabelList[0].text;
		// Remaining time is the full duration minus the time already elapsed. With the defaults and
		// tweenFactor 0.25, that is 2 - 2 × 0.25 = 1.5s.
		_textTweenList[1].duration = (_aliveTime + _delayTime) - (_aliveTime + _delayTime) * _textTweenList[0].tweenFactor;
		_textTweenList[1].from = _textTweenList[0].value;
		// Copying the current alpha makes the moved line continue from its present opacity instead
		// of jumping back to full.
		_textTweenList[1].value = _textTweenList[0].value;
		_textTweenList[1].delay = _textTweenList[0].delay;
		_textTweenList[1].Play(true);
		_textTweenList[0].ResetToBeginning();
		_textLabelList[0].text = (param as MessagePopupWindowParam).Text;
		_textTweenList[0].duration = _aliveTime + _delayTime;
		_textTweenList[0].from = 1f;
		_textTweenList[0].delay = _delayTime;
		_textTweenList[0].Play(true);
	}

	private void Update()
	{
		// _isStart keeps the window from closing before Open has started the first tween.
		if (_isStart && !_textTweenList[0].enabled && !_textTweenList[1].enabled)
		{
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
		}
	}
}
