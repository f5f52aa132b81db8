/*
 * Counts down to the next multiple of a fixed hour of the day and shows the remaining time in a
 * label. Init finds the target, adds UserManager's nTimeSpan and hands the seconds to a TimeClass;
 * Update subtracts frame time until the count reaches zero.
 */
using UnityEngine;

public class FixtedTimerText : MonoBehaviour
{
    [SerializeField]
    private UILabel _timeLabel;
    
    private float _time;
    private TimeClass _timer;
    
    public void Update()
    {
        if (_time == 0)
            return;
        
        _time -= Time.deltaTime;
        _timer.SetTime((int)_time);
		
		if(_timeLabel == null)
		{
			return;
		}
		
        if (_time <= 0)
        {
            _timeLabel.text = string.Empty;
            return;
        }
        
        _timeLabel.text = _timer.GetTime();
    }
    
    // 고정시간 타이머 시작
    public void Init(int fixedHour)
    {
        System.TimeSpan now = System.DateTime.Now.TimeOfDay; // 현재 시간
        System.TimeSpan targetTime = System.TimeSpan.Zero; // 목표 시간

        _time = 0;

        int hourCount = 1;
        // With fixedHour 6 at 13:30, the targets 6:00 and 12:00 are already past, and 18:00 gives
        // 16200 seconds.
        do
        {
            targetTime = new System.TimeSpan(fixedHour * hourCount, 0, 0);
            _time = (float)(targetTime - now).TotalSeconds;

            hourCount += 1;
        }
        while(now > targetTime);

        _time += GSingleton<UserManager>.UniqueInstance.nTimeSpan;
        _timer = new TimeClass();
        _timer.SetTime((int)_time);
    }
    
    // 남은 시간 리턴
    public string GetTimerString()
    {
        return _timer.GetTime();
    }
}
