/// <summary>
/// Holds a duration split into days, hours, minutes and seconds and formats it as localized text
/// showing at most the two largest units.
/// </summary>
public class TimeClass
{
	public TimeClass()
	{
		Reset();
	}
	
	public int Day
	{
		get; set;
	}
	
	public int Hour
	{
		get; set;
	}
	
	public int Minute
	{
		get; set;
	}
	
	public int Second
	{
		get; set;
	}
	
	public void Reset()
	{
		Day = 0;
		Hour = 0;
		Minute = 0;
		Second = 0;
	}
	
	/// <summary>
	/// E.g. 3725 splits as Second 5, then 3720/60 = 62 minutes gives Minute 2, then 60/60 = 1 hour
	/// gives Hour 1 and Day 0. Negative input stays in Second and displays as the zero-second text.
	/// </summary>
	public void SetTime(int time)
	{
		Reset();
		if (time >= 60)
		{
			Second = time % 60;
			time -= Second;
			if (time >= 60)
			{
				time = time / 60 ;
				Minute = time % 60;
				time -= Minute;
				if (time >= 24)
				{
					time = time / 60;
					Hour = time % 24;
					time -= Hour;
					time = time / 24;
					Day = time;
				}
				else
				{
					Hour = time;
				}
			}
			else
			{
				Minute = time;
			}
		}
		else
		{
			Second = time;
		}
	}
	
	/// <summary>
	/// Shows the largest nonzero unit and, if nonzero, the next one down, e.g. 1 day 0 hours 5
	/// minutes shows only the day; lower units are dropped.
	/// </summary>
	public string GetTime()
	{
		string timeString = string.Empty;
		if (Day != 0)
		{
			timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_DAY),Day);
			if (Hour != 0)
			{
				timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.STRING_HOUR),timeString,Hour);
			}
		}
		else if (Hour != 0)
		{
			timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_HOUR),Hour);
			if (Minute != 0)
			{
				timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.STRING_MINUTE),timeString,Minute);
			}
		}
		else if (Minute != 0)
		{
			timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_MINETE),Minute);
			if (Second != 0)
			{
				timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.STRING_SECOND),timeString,Second);
			}
		}
		else
		{
			if (Second <= 0)
			{
				timeString = ServiceText.GetSerivceText(ServiceText.eTextID.ZERO_SECOND);
			}
			else
			{
				timeString = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_SECOND),Second);
			}
		}
		
		return timeString;
	}
}
