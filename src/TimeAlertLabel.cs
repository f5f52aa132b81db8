/*
 * Shows an alert label after a delay and keeps replaying the alpha tween on it for a set time.
 * StartTimer hides the label, stores both times and restarts the UpdateTimer coroutine. The
 * coroutine waits _hideTime, enables the label, and runs tween cycles until _showTime is used up.
 */
using UnityEngine;
using System.Collections;

public class TimeAlertLabel : MonoBehaviour 
{
    [SerializeField]
    private UILabel _AlertLabel;
    private float _hideTime;
    private float _showTime;
    private float _currentTime; 
    private float _startTime;
    [SerializeField]
    private TweenAlpha _tweenAlpha;

	public void Awake()
	{
        _AlertLabel.enabled = false;
	}
	
    private IEnumerator UpdateTimer()
    {
        yield return new WaitForSeconds(_hideTime);
        _AlertLabel.enabled = true;
        while ( _showTime > 0 )
        {
            _startTime = Time.time;

            this.GetComponent<TweenAlpha>().ResetToBeginning();
            this.GetComponent<TweenAlpha>().PlayForward();
            yield return new WaitForSeconds(_tweenAlpha.duration);
            // Real elapsed time is subtracted after each cycle, so the label stays up for whole
            // tween cycles until showTime is reached. For example, showTime 3 with a 1-second
            // tween gives three cycles.
            _showTime -= Time.time - _startTime;
        }
        _AlertLabel.enabled = false;
    }

    public void  StartTimer( float hidetTime, float showTime )
    {
            _AlertLabel.enabled = false;
            _hideTime = hidetTime;
            _showTime = showTime;
	
            StopCoroutine("UpdateTimer");
            StartCoroutine("UpdateTimer");
    }
}
