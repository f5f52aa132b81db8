// Stand-in for NGUI: UIInput, UIToggle, UIPopupList (they keep the value the player or the game set;
// a toggle flips on a click and tells its onChange delegates; one turned on turns off the others of
// its group; one that starts active is turned on when it starts; a popup list drops its items down on
// a click and tells its onChange delegates of the one picked).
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
	public int group = 0;
	public bool startsActive = false;

	bool mValue = false;

	void Start()
	{
		if (startsActive)
			value = true;
	}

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
		if (state && group != 0)
		{
			foreach (UIToggle other in Object.FindObjectsOfType<UIToggle>())
			{
				if (other != this && other.group == group)
					other.Set(false);
			}
		}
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
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue;

	// a new value tells the onChange delegates
	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value)
				return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	// Click message: the list drops down, a line for each item (a label and a button under the
	// list); a line's click picks its item and the list closes
	void OnClick()
	{
		if (!enabled || transform.Find("DropDown") != null)
			return;
		GameObject dropDown = new GameObject("DropDown");
		dropDown.transform.parent = transform;
		foreach (string item in items)
		{
			GameObject line = new GameObject(item);
			line.transform.parent = dropDown.transform;
			line.AddComponent<UILabel>().text = item;
			string picked = item;
			line.AddComponent<UIButton>().onClick.Add(new EventDelegate(delegate
			{
				Destroy(dropDown);
				value = picked;
			}));
		}
	}
}
