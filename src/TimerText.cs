/*
 * Counts a label down from a number of seconds once per frame, showing a service text instead of a
 * time once the count reaches zero.
 */
using UnityEngine;

public class TimerText : MonoBehaviour
{
	[SerializeField]
	public UILabel _timeLabel;

	private float _time;

	private TimeClass _timer;

	public void SetTime(float time)
	{
		if (time <= 0f)
		{
			_timeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.NONE_STRING);
			_time = 0f;
			return;
		}
		_time = time;
		_timer = new TimeClass();
		// Fractional seconds are dropped for display: 90.7 shows as 90.
		_timer.SetTime((int)_time);
		_timeLabel.text = _timer.GetTime();
	}

	// Update is called once per frame
	void Update ()
	{
		// A time of exactly zero means there is no countdown to run.
		if (_time == 0f)
			return;

		_time -= Time.deltaTime;

		if (_time <= 0f)
		{
			_timeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.NONE_STRING);
			return;
		}

		_timer.SetTime( (int)_time );
		_timeLabel.text = _timer.GetTime();
	}
}
