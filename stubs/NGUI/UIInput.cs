// Stand-in for NGUI: UIInput, UIToggle, UIPopupList (they keep the value the player or the game set).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}
}

public class UIToggle : MonoBehaviour
{
	bool mValue = false;

	public bool value
	{
		get { return mValue; }
		set { Set(value); }
	}

	public void Set(bool state)
	{
		mValue = state;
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
