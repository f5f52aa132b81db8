/*
 * Watches connection health by ping. While SceneLoader allows ping checks and no load is in
 * progress, FixedUpdate sends a ping packet every 5 seconds of game time. It keeps an alarm label,
 * built from a prefab, under the UIRoot. ReceivedResult measures the delay since _fSendTime: more
 * than 5 s shows the red state, more than 3 s shows the tweening warning, and anything less hides
 * the label. _fSendTime moves forward only when the previous ping was answered, so an unanswered
 * ping keeps the measured delay growing. IsTooLongDisconnect reports when that delay exceeds 180
 * s.
 */
using UnityEngine;

public class NetworkChecker : MonoSingleton<NetworkChecker> {

	// Use this for initialization
	void Start () {
	
	}

	//------------------------------

	public void Clear()
	{
		// Does nothing before the first ping has been sent. Otherwise it resets the timers and
		// flags so the next FixedUpdate sends a ping at once.
		if (_fSendTime == 0.0f) return;

		_fDoSendTime	= 0.0f;
		_bSendPing		= true;
		_fSendTime		= 0.0f;

		_bReceiveResult = true;
	}

	public void SetUseInApp()
	{
	}
	
	public void SetOffUseInApp()
	{
	}

	public bool IsTooLongDisconnect()
	{
		// Example: with the last send at 100 s and the time now 290 s, the delay is 190 s, which
		// is over 180, so this returns true.
		if (_fSendTime == 0.0f) return false;

		float fCurrentTime		= UnityEngine.Time.time;
		float fCurrentNetDelay	= fCurrentTime - _fSendTime;

		if (fCurrentNetDelay > 180.0f) // 3분동안 응답이 없으면 문제 발생
		{
			return true;
		}

		return false;
	}

	//------------------------------

	void CheckOnOffObject()
	{
		// The alarm object is built once and reused. If the prefab has no child named Label_Alarm,
		// _labelAlarm stays null and FixedUpdate returns before any ping is sent.
		if (_objOnOff == null)
		{
			GameObject objNetworkChecker = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UINetworkChecker", "NetworkChecker");
			if (objNetworkChecker != null)
			{
				GameObject objNetworkCheckerCopy	= GameObject.Instantiate(objNetworkChecker) as GameObject;
				_objOnOff							= objNetworkCheckerCopy.GetComponent<TweenAlpha>();

				Transform AlarmTransform = objNetworkCheckerCopy.transform.FindChild("Label_Alarm");
				if (AlarmTransform != null)
				{
					_labelAlarm = AlarmTransform.GetComponent<UILabel>();

					_labelAlarm.gradientTop		= Constants.PING_LOW_GRADIENT_UP_COLOR;
					_labelAlarm.gradientBottom	= Constants.PING_LOW_GRADIENT_DOWN_COLOR;
					_labelAlarm.effectColor		= Constants.PING_LOW_OUTLINE_COLOR;
				}

				NGUITools.SetActive(_objOnOff.gameObject, false);
			}
		}
	}

	void FixedUpdate()
	{
		if (ClassSingleton<SceneLoader>.Instance.StartPingCheck == false) return;
		if (ClassSingleton<SceneLoader>.Instance.IsLoading			== true) return;
		if (_bDointInappBuy											== true) return;

		CheckOnOffObject();
		ResetUIBatch();

		if (_objOnOff == null || _labelAlarm == null)
		{
			return;
		}

		float fCurrentTime = UnityEngine.Time.time;

		// A zero value means no ping has been scheduled yet. Example: at t = 12 a ping is flagged
		// and the next one is scheduled for t = 17.
		if (_fDoSendTime == 0.0f || _fDoSendTime < fCurrentTime)
		{
			_fDoSendTime	= fCurrentTime + 5.0f; // 5초마다 1번씩 전송한다.

			_bSendPing		= true;
		}

		if (_bSendPing)
		{
			// If the previous ping got no answer, _fSendTime keeps its old value, so the delay is
			// measured from the first unanswered ping.
			if (_bReceiveResult) // 정상 수신시에만 갱신
			{
				_fSendTime = fCurrentTime;
			}

			_bReceiveResult = false;
			_bSendPing 		= false;

			NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_PingRequest);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
		}

		// Shows the red state once 5 s have passed since _fSendTime with no answer, without
		// waiting for the reply to arrive.
		if (_bReceiveResult == false)
		{
			float fCurrentCheckAfter = fCurrentTime - _fSendTime;
			if (fCurrentCheckAfter > 5.0f)
			{
				SetRedState();
			}
		}
	}

	/// <summary>
	/// Moves the send time to now without marking the result as received.
	/// </summary>
	public void ReceiveChecked()
	{
		_fSendTime = UnityEngine.Time.time;
	}

	/// <summary>
	/// Example: a delay of 4 s shows the warning, 6 s shows the red state, and 2 s hides the label.
	/// </summary>
	public void ReceivedResult()
	{
		_bReceiveResult = true;

		CheckOnOffObject();
		ResetUIBatch();

		float fCurrentTime		= UnityEngine.Time.time;
		float fCurrentNetDelay	= fCurrentTime - _fSendTime;

		if (fCurrentNetDelay > 5.0f)
		{
			SetRedState();
		}
		else if (fCurrentNetDelay > 3.0f)
		{
			if (_objOnOff.gameObject.activeInHierarchy == false)
			{
				NGUITools.SetActive(_objOnOff.gameObject, true);
			}

			if (_objOnOff.enabled == false)
			{
				_objOnOff.enabled = true;
			}

			_labelAlarm.gradientTop		= Constants.PING_LOW_GRADIENT_UP_COLOR;
			_labelAlarm.gradientBottom	= Constants.PING_LOW_GRADIENT_DOWN_COLOR;
			_labelAlarm.effectColor		= Constants.PING_LOW_OUTLINE_COLOR;
		}
		else
		{
			if (_objOnOff.gameObject.activeInHierarchy == true)
			{
				NGUITools.SetActive(_objOnOff.gameObject, false);
			}

			if (_objOnOff.enabled == true)
			{
				_objOnOff.enabled = false;
			}
		}
	}

	/// <summary>
	/// Shows the label but turns its TweenAlpha off, unlike the over-3-second warning, which turns
	/// the tween on.
	/// </summary>
	void SetRedState()
	{
		if (_objOnOff.gameObject.activeInHierarchy == false)
		{
			NGUITools.SetActive(_objOnOff.gameObject, true);
		}

		if (_objOnOff.enabled == true)
		{
			_objOnOff.enabled = false;
		}

		_labelAlarm.gradientTop		= Constants.PING_VERY_LOW_GRADIENT_UP_COLOR;
		_labelAlarm.gradientBottom	= Constants.PING_VERY_LOW_GRADIENT_DOWN_COLOR;
		_labelAlarm.effectColor		= Constants.PING_VERY_LOW_OUTLINE_COLOR;
	}

	//------------------------------

	public void ResetUIBatch()
	{
		if (_objOnOff == null) return;

		// Reparents the alarm to the first UIRoot found whenever it has no parent or its parent is
		// not a UIRoot, then resets its position and scale.
		if (_objOnOff.transform.parent == null || _objOnOff.transform.parent.GetComponent<UIRoot>() == null)
		{
			UIRoot UIRoot_ = FindObjectOfType<UIRoot>();
			if (UIRoot_ != null)
			{
				_objOnOff.transform.parent			= UIRoot_.transform;
				_objOnOff.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
				_objOnOff.transform.localScale		= new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
	}

	//------------------------------

	public	TweenAlpha _objOnOff;
	public	UILabel _labelAlarm;

	private	float _fDoSendTime = 0.0f;
	private bool _bSendPing = true;

	private	float _fSendTime = 0.0f; // 마지막 보낸 시간
	
	private bool _bReceiveResult = true;

	private bool _bDointInappBuy = false; // 인앱 구매중에는 체크 중지한다. (계속 끊김)
}
