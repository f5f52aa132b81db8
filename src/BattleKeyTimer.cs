/*
 * Shows the entry ticket count out of 5. While the count is below 5 and a refill time lies ahead,
 * it also shows a countdown. Start and RefreshTimer compute the seconds left, then start the
 * UpdateTimer coroutine, which ticks once a second until time runs out or the count reaches 5,
 * leaving only the count.
 */
using System;
using System.Collections;
using UnityEngine;

public class BattleKeyTimer : MonoBehaviour
{
    [SerializeField]
    private UILabel _keyCountLabel;

    [SerializeField]
    private string _keyCount;

    private TimeClass _Remaintimer;
    private float _time;

    public BattleKeyTimer()
    {
    }

    public void Start()
    {
        int buyCount = GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount;
        DateTime tDateTimeNow = DateTime.Now;

        TimeSpan span = GSingleton<UserManager>.UniqueInstance.UserInfo.dtUpdateTicketTimer - tDateTimeNow;
        
        // nTimeSpan is added as seconds; for example, a refill time 120 seconds ahead with
        // nTimeSpan 5 gives 125.
        _time = (float)span.TotalSeconds + GSingleton<UserManager>.UniqueInstance.nTimeSpan;

        _Remaintimer = new TimeClass();
        _Remaintimer.SetTime((int)_time);

        _keyCount = string.Format("{0} / {1} ", buyCount, 5);

        if ( 0 >= _time || buyCount >= 5)
        {
			_keyCountLabel.text = _keyCount;
        }
        else
        {
			_keyCountLabel.text = string.Format("{0} / 5 ({1})", buyCount, _Remaintimer.GetTime());
        }
        StartCoroutine("UpdateTimer");
    }

    public void Update()
    {

    }

	public void RefreshTimer()
	{
        // The coroutine is started by name, so stopping it by the same name works. Without this
        // step, two loops would each decrement _time.
        StopCoroutine("UpdateTimer");

        int buyCount = GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount;
        DateTime tDateTimeNow = DateTime.Now;
        
        TimeSpan span = (GSingleton<UserManager>.UniqueInstance.UserInfo.dtUpdateTicketTimer - tDateTimeNow);

        _time = (float)span.TotalSeconds + GSingleton<UserManager>.UniqueInstance.nTimeSpan;

        _Remaintimer = new TimeClass();
		_Remaintimer.SetTime((int)_time);

        _keyCount = string.Format("{0} / {1} ", buyCount, 5);

        if ( 0 >= _time || buyCount >= 5)
		{
            _keyCountLabel.text = _keyCount;
		}
		else
		{
			_keyCountLabel.text = string.Format("{0} / 5 ({1})", buyCount, _Remaintimer.GetTime());
		}
        StartCoroutine("UpdateTimer");
	}

	IEnumerator UpdateTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);
			
            // Subtracts one per tick instead of re-reading the clock.
            _time--;
            int buyCount = GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount;
            if ( 0 >= _time || buyCount >= 5)
			{
                _keyCount = string.Format("{0} / {1} ", buyCount, 5);
                _keyCountLabel.text = _keyCount;
               // The countdown then stays stopped until RefreshTimer starts it again.
               break;
			}

			_Remaintimer.SetTime((int)_time);
			_keyCountLabel.text = string.Format("{0} / 5({1})", buyCount, _Remaintimer.GetTime());
		}
	}
}
