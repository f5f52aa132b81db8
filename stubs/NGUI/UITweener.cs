// Stand-in for NGUI: UITweener, the base of the tweens: advances each frame by Time.deltaTime and runs onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mDelayLeft = 0f;
	float mFactor = 0f;
	float mDirection = 1f;

	/// <summary>
	/// How far the tween is, 0 (from) to 1 (to).
	/// </summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Advances the tween. The delay counts from the first frame after a (re)start; a Once tween that
	/// reaches its end (1 forward, 0 in reverse) stops and runs onFinished.
	/// </summary>
	protected void Update()
	{
		float delta = Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f)
				return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = (duration > 0f) ? delta / duration : 1f;
		mFactor += step * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f)
				mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (duration <= 0f || (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	void Finish()
	{
		Sample(mFactor, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	/// <summary>
	/// Sets the target to the value at factor.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	/// <summary>
	/// Each kind of tween sets its own value here; a plain UITweener (a placeholder for the
	/// scene's tween) only keeps time and runs onFinished.
	/// </summary>
	protected virtual void OnUpdate(float factor, bool isFinished)
	{
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Plays on from where the tween is, towards "to" (forward) or "from" (reverse); a Once tween
	/// already at that end finishes again on its next frame.
	/// </summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>
	/// Back to the start of the current direction ("from" when playing forward), delay included.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	/// <summary>
	/// Gets the tween of type T on go (adding it when missing) and starts it over, forward, for
	/// the given duration. The caller sets from and to.
	/// </summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.style = Style.Once;
		comp.duration = duration;
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.enabled = true;
		return comp;
	}

	/// <summary>
	/// A zero duration lands on "to" at once and finishes there.
	/// </summary>
	protected void FinishIfInstant()
	{
		if (duration <= 0f)
		{
			mFactor = 1f;
			Finish();
		}
	}
}
