/*
 * Shows a countdown number that drops by one each second with an alpha pulse and hides at zero.
 */
using UnityEngine;

public class CountText : MonoBehaviour {

	[SerializeField]
	UILabel _CountLabel;
	private float _hideTime;
	private float _currentTime;
	private float _startTime;
	private int _count;

    public void Awake()
    {
        _CountLabel.enabled = false;
    }

	
	public void StartTimeCounter(int count)  {
		// Cancelling first means a restart never runs two countdowns. Starting at 3 shows 3, then
		// 2, 1 and 0, at which point the label hides.
		CancelInvoke("DownCount");
		_count = count;
		_CountLabel.enabled = true;
		_CountLabel.text = _count.ToString();
		InvokeRepeating("DownCount", 1, 1);
	}

    public void DownCount()
    {
        
		_count-=1;
		_CountLabel.text = _count.ToString();
		GetComponent<TweenAlpha>().ResetToBeginning();
		GetComponent<TweenAlpha>().PlayForward();
		if(_count <= 0)
		{
			_CountLabel.enabled = false;
		}
    }
}
