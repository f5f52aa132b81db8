// Stand-in for NGUI: UIButtonColor, UIButton, UIButtonOffset, UIPlaySound. Buttons keep their state and run their onClick list when clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.grey;

	Color mDefaultColor = Color.white;
	protected State mState = State.Normal;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set { mDefaultColor = value; }
	}

	/// <summary>
	/// Puts the button in the given state; with nothing drawn there is no colour fade, so instant
	/// or not the state is taken at once.
	/// </summary>
	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}

	/// <summary>
	/// Press message: pressed while held, back to normal on release; a disabled button stays disabled.
	/// </summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled || mState == State.Disabled)
			return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;

	/// <summary>
	/// A disabled button ignores clicks.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && mState != State.Disabled; }
		set
		{
			if (isEnabled == value)
				return;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	/// <summary>
	/// Sprite shown in the normal state: it is put on the button's own UISprite.
	/// </summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal)
			{
				UISprite sprite = GetComponent<UISprite>();
				if (sprite != null)
					sprite.spriteName = value;
			}
		}
	}

	/// <summary>
	/// Click message: runs the onClick delegates while the button is enabled.
	/// </summary>
	protected virtual void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIButtonOffset : MonoBehaviour
{
}

public class UIPlaySound : MonoBehaviour
{
	/// <summary>
	/// Nothing is heard in the stand-in.
	/// </summary>
	public void Play()
	{
	}
}
