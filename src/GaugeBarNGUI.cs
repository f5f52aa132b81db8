/*
 * Drives an NGUI progress bar and value label, either jumping straight to a new value or counting
 * toward it over frames. SetValue always refreshes the max label and _maxValue, then skips the
 * rest when the value and bar fill already match. Otherwise it starts AddValue or SubValue to step
 * _value toward the target each frame, or, with immediate set, writes _value, the fill and the
 * label at once. Subclasses override SetValue and call the base.
 */
using UnityEngine;
using System.Collections;

// 왼쪽에서 오른쪽으로 차오는 형태 게이지 바
public class GaugeBarNGUI : MonoBehaviour
{
	[SerializeField]
	protected UILabel _valueLabel;
	[SerializeField]
	protected UILabel _maxValueLabel;
	
	protected long _value = 0;		
	protected long _maxValue = 0;
	protected long _currentValue;
	protected long _targetValue;
	
    [SerializeField]
	private UISprite _shakingSprite;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	// value와 max값을 입력
	// immediate = true일 때, 즉시 값 적용
	public virtual void SetValue(long value, long maxValue = 0, bool immediate = false)
	{		
		if(_maxValueLabel != null)
		_maxValueLabel.text = string.Format("{0}{1}", ServiceText.GetSerivceText(ServiceText.eTextID.MAX_COLON), maxValue.ToString("N0"));
		
		_maxValue = maxValue;
		
		// SameState compares the current fill with _value/_maxValue, so a changed max still gets
		// through even when the value is unchanged.
		if((_value == value) && SameState() && !immediate)
			return;
						
		_targetValue = value;
		
		// 바로 바뀌지 않는 경우 (애니메이션 필요할 시)
		if(gameObject.activeInHierarchy && !immediate)
		{
			if(value > _value)
			{
				StartCoroutine(AddValue(_targetValue));
			}
			else if(value < _value)
			{		
				StartCoroutine(SubValue(_targetValue));
			}
			
			// An equal value with a different fill, as after a max change, only rescales the bar
			// through AdjustGauge.
			if(value == _value)
			{
				AdjustGauge();
			}
		}
		
		// 즉시 바뀌는 경우
		if(immediate)
		{
			_value = value;
			
			if(GetComponent<UIProgressBar>() != null)
			{
				if(maxValue != 0)
				{					
					// The float cast avoids integer division: 250 of 1000 gives 0.25.
					GetComponent<UIProgressBar>().value = _value / (float)maxValue;
				}
				else
				{
					GetComponent<UIProgressBar>().value = 0;
				}
			}
			
			if(_valueLabel != null)
			{
				_valueLabel.text = string.Format("{0:N0}", _value);
			}
		}
	}
    
	// 0 + value
	// targetValue 까지 차오름
	private IEnumerator AddValue(long targetValue)
	{
		StopCoroutine("AddValue");
		StopCoroutine("SubValue");
		
		float curTime = 0;
		
		if(_maxValue == 0)
		{
			StopCoroutine("MoveValue");
		}
		
		if(_shakingSprite == null)
		{
			StopCoroutine("AddValue");
			StopCoroutine("SubValue");
		}
		
		if(_shakingSprite != null)
		{
			iTween.ScaleTo(_shakingSprite.gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "looptype", "loop", "speed", 2.5f));
		}
		
		// Each frame lerps from the current _value toward the target by the accumulated time and
		// rounds up. From 0 to 100 with curTime 0.1 the value jumps to 10, and once curTime
		// reaches 1 it lands on the target.
		while(_value < _targetValue)
		{
			curTime += Time.deltaTime;
			float value = Mathf.Lerp(_value, targetValue, curTime);
			_value = Mathf.CeilToInt(value);
			_valueLabel.text = _value.ToString("N0");
			if(GetComponent<UIProgressBar>() != null)
			{
				if(_maxValue != 0)
				{
					GetComponent<UIProgressBar>().value = _value / (float)_maxValue;
				}
				else
				{
					GetComponent<UIProgressBar>().value = 0;
				}
			}
			yield return null;
		}
		
		if(_shakingSprite != null)
		{
			iTween.Stop(_shakingSprite.gameObject);
			_shakingSprite.gameObject.transform.localScale = new Vector3(1,1,1);
		}
		
		StopCoroutine("AddValue");
	}
	
	// value + X
	// targetValue 까지 내려옴
	private IEnumerator SubValue(long targetValue)
	{
		StopCoroutine("AddValue");
		StopCoroutine("SubValue");
		
		float curTime = 0;
		
		if(_maxValue == 0)
		{
			StopCoroutine("SubValue");
		}
		
		if(_shakingSprite == null)
		{
			StopCoroutine("AddValue");
			StopCoroutine("SubValue");
		}
		
		if(GetComponent<UIProgressBar>() != null)
		{
			StopCoroutine("SubValue");
		}
		
		if(_shakingSprite != null)
		{
			iTween.ScaleTo(_shakingSprite.gameObject, iTween.Hash("x", 1.2f, "y", 1.2f, "looptype", "loop", "speed", 2.5f));
		}
		
		while(_value > _targetValue)
		{
			curTime += Time.deltaTime;
			// Rounding up can hold _value above the target until the lerp step exceeds one unit,
			// or until curTime reaches 1 and Lerp returns the target itself.
			float value = Mathf.Lerp(_value, targetValue, curTime);
			_value = Mathf.CeilToInt(value);
			_valueLabel.text = _value.ToString("N0");
			
			if(GetComponent<UIProgressBar>() != null)
			{
				if(_maxValue != 0)
				{
					GetComponent<UIProgressBar>().value = _value / (float)_maxValue;
				}
				else
				{
					GetComponent<UIProgressBar>().value = 0;
				}
			}
			yield return null;
		}
		
		if(_shakingSprite != null)
		{
			iTween.Stop(_shakingSprite.gameObject);
			_shakingSprite.gameObject.transform.localScale = new Vector3(1,1,1);
		}
		
		StopCoroutine("SubValue");
	}
	
	// 상승, 하강 했을 때, 원래 상태에서는 변화가 없이 넘어가므로 게이지를 맞춰준다.
	private void AdjustGauge()
	{
		if(GetComponent<UIProgressBar>() == null)
		{
			return;
		}
			
		float value = (float)_value / (float)_maxValue;
		GetComponent<UIProgressBar>().value = value;
	}
	
	private bool SameState()
	{
		if(GetComponent<UIProgressBar>() == null)
		{
			return false;
		}
		
		bool same = false;
		float cur_value = GetComponent<UIProgressBar>().value;
		float target_value = (float)_value / (float)_maxValue;
		if(cur_value == target_value)
		{
			same = true;
		}
		
		return same;
	}
}
