/*
 * Plays two tweens together in bursts. Each AnimationEnd call restarts both tweens until a random
 * number of plays is reached, then starts a random wait. Update ends the wait, resets the count
 * and calls AnimationEnd again. The first call must come from outside, because Update calls
 * AnimationEnd only after a wait.
 */
using UnityEngine;

public class UIAnimationController : MonoBehaviour {

    public UITweener _tween1;
    public UITweener _tween2;

    /// <summary>
    /// 애니메이션 1회에 몇번 재생할건지
    /// </summary>
    public int _countPerOneLoop;
   
    /// <summary>
    /// 1회 애니메이션의 최대 시간
    /// </summary>
    public float _durOfOneLoop;

    private int _valueCountPerOneLoop;
    private float _vlueDurOfOneLoop;

    private int _countOfCurrent = 0;

    private bool _delayCheck = false;

    private float _delayUpdateCheck = 0;

	// Use this for initialization
	void Start () {
        //default value
        _valueCountPerOneLoop = UnityEngine.Random.Range(1, _countPerOneLoop);
        // The integer Random.Range excludes its upper bound, so a _countPerOneLoop of 4 gives 1 to
        // 3. The first wait length falls between half and all of _durOfOneLoop.
        _vlueDurOfOneLoop = UnityEngine.Random.Range(_durOfOneLoop / 2.0f, _durOfOneLoop);
	}
	
	// Update is called once per frame
	void Update () {
	    if(_delayCheck && Time.time > _delayUpdateCheck)
        {
            _delayCheck = false;
            _delayUpdateCheck = 0;
            _countOfCurrent = 0;

	        AnimationEnd();
        }
	}


    public void AnimationEnd()
    {
        // Example with a target of 2: the first two calls play the tweens and raise the count from
        // 0 to 2. The third call starts a wait of one fifth to all of _durOfOneLoop and does not
        // play.
        if(_countOfCurrent >= _valueCountPerOneLoop)
        {
            //creat new valuable
            _valueCountPerOneLoop = UnityEngine.Random.Range(1, _countPerOneLoop);    
    
            _vlueDurOfOneLoop = UnityEngine.Random.Range(_durOfOneLoop/5, _durOfOneLoop);

            //delay


            _delayCheck = true;
            _delayUpdateCheck = Time.time + _vlueDurOfOneLoop;
            return;
        }
        else
        {
            ++_countOfCurrent;
        }

        // Both tweens restart from the beginning, so they stay in step.
        _tween1.ResetToBeginning();
        _tween1.PlayForward();

        _tween2.ResetToBeginning();
        _tween2.PlayForward();
    }
}
