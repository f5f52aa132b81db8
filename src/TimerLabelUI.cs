/*
 * Counts down from a set number once per second, replaying any TweenAlpha and TweenScale on the
 * object at each step. SettingTime stores the start value and the threshold below which the labels
 * appear. StartTimer hides both labels and restarts the UpdateTimer coroutine.
 */
using UnityEngine;
using System.Collections;

public class TimerLabelUI : MonoBehaviour 
{
	[SerializeField]
	private UILabel	_timerLabel;
    [SerializeField]
    private UILabel _SubLabel;


	private float _settingTime;
    private float _afterShowTime;
    
	public void SettingTime(float time, float afterTime)
	{
		_settingTime = time;
        _afterShowTime = afterTime;
		_timerLabel.text = _settingTime.ToString();
	}

	private IEnumerator UpdateTimer()
	{
        // Loops while the value is zero or more, so a start of 3 shows 3, 2, 1, 0 over four
        // seconds and then hides the timer label. The sub label stays enabled.
        while (_settingTime >= 0)
        {
            if (this.GetComponent<TweenAlpha>() != null)
            {
                this.GetComponent<TweenAlpha>().ResetToBeginning();
                this.GetComponent<TweenAlpha>().PlayForward();
            }

            if (this.GetComponent<TweenScale>() != null)
            {
                this.GetComponent<TweenScale>().ResetToBeginning();
                this.GetComponent<TweenScale>().PlayForward();
            }

			_timerLabel.text = _settingTime.ToString();

			_settingTime--;

            // The labels appear once the decremented value drops below _afterShowTime. With a
            // start of 5 and a threshold of 3, they appear on the tick that shows 3.
            if (_settingTime < _afterShowTime )
            {
                _SubLabel.enabled = true;
                _timerLabel.enabled = true;
            }

			yield return new WaitForSeconds(1.0f);
		}
        _timerLabel.enabled = false;
	}

	/// <summary>
	/// The count is not reset here. Without a fresh SettingTime call, a restart resumes from the
	/// current value, which is -1 after a finished run.
	/// </summary>
	public void StartTimer()
	{
        _timerLabel.enabled = false;
        _SubLabel.enabled = false;
		StopCoroutine("UpdateTimer");
		StartCoroutine("UpdateTimer");

	}


}
