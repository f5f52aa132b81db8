/*
 * Shows one timer event's icon and the time it has left, and opens its help text through the
 * controller. Init reads the icon and help text id from the "timer_event" CSV table and works out
 * the end time; Update then redraws the countdown at most once per second.
 */
using UnityEngine;

public class UserEventItem : MonoBehaviour {
	public UserEventController _controller;
	
	public UITexture _textureIcon;
	public UILabel _labelTime;
	
	public TimerEvent _eventData;
	
	float _fTimer;
	int _nExplaneStringID;
	
	int _nHour;
	int _nMinute;
	int _nSecond;
	
	// Use this for initialization
	void Start () {
	
	}

	public void Init (TimerEvent eventData) {
		_eventData = eventData;
		
		CSVData pCSVTimer = ClassSingleton<CSVDataManager>.Instance.GetData("timer_event");
		string sIconName = pCSVTimer.GetStringValue(_eventData.nID, "ICON");
		_nExplaneStringID = pCSVTimer.GetIntValue(_eventData.nID, "TEXT_ID");
		_textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", sIconName);
		
		// The end time on the Time.time clock: the event's length in minutes converted to seconds
		// and added to the current time.
		_fTimer = eventData.nDuringMinute * Constants.TIME_SECOND_PER_MINUTE + Time.time;
		SetTime((int)(_fTimer - Time.time));
	}
	
	void SetTime (int nSeconds) {
		// nMinute is the total number of minutes, not the remainder after hours. With both
		// constants at 60, 5400 seconds gives nHour 1 and shows the hour text; 1800 seconds gives
		// nHour 0 and nMinute 30.
		int nHour = nSeconds / Constants.TIME_SECOND_PER_MINUTE / Constants.TIME_MINUTE_PER_HOUR;
		int nMinute = nSeconds / Constants.TIME_SECOND_PER_MINUTE;
		if (nHour > 0){
			// The cached value skips rewriting the label while the displayed number is unchanged.
			if (_nHour == nHour) return;
			_nHour = nHour;
			_labelTime.text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(502), _nHour.ToString());
		}
		else if (nMinute > 0) {
			if (_nMinute == nMinute) return;
			_nMinute = nMinute;
			_labelTime.text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(504), _nMinute.ToString());	
		}
		else if (nSeconds > 0) {
			if (_nSecond == nSeconds) return;
			_nSecond = nSeconds;
			_labelTime.text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(507), _nSecond.ToString());	
		}
	}
	
	float _fUpdateTick;
	
	
	
	// Update is called once per frame
	void Update () {
		// Limits redraws to once per second by pushing the next allowed time one second ahead.
		if (_fUpdateTick > Time.time) return;
		_fUpdateTick = Time.time + 1f;
		SetTime((int)(_fTimer - Time.time));
	}
	
	public void ClickExplane() {
		_controller.OpenExplane(_nExplaneStringID);	
	}
}
