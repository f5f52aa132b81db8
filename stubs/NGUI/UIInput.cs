// Stand-in for NGUI: UIInput, UIToggle, UIPopupList (they keep the value the player or the game set;
// a toggle flips on a click and tells its onChange delegates).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// the label that shows what was typed
	public UILabel label;

	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null)
				label.text = mValue;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue = false;

	public bool value
	{
		get { return mValue; }
		set { Set(value); }
	}

	// a change runs the onChange delegates
	public void Set(bool state)
	{
		if (mValue == state)
			return;
		mValue = state;
		EventDelegate.Execute(onChange);
	}

	// Click message: the toggle flips
	void OnClick()
	{
		if (enabled)
			value = !value;
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	string mValue;

	public string value
	{
		get { return mValue; }
		set { mValue = value; }
	}
}
