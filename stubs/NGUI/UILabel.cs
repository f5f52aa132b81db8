// Stand-in for NGUI: UILabel, with the project's own stringId extension (text from the game's string table). Draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	/// <summary>
	/// Looks a string id up in the game's string table. The game fills it when it loads the table
	/// (StringTable.Init); until then stringId leaves the text as it is.
	/// </summary>
	public static System.Func<int, string> stringLookup;

	string mText = "";
	int mStringId = -1;
	Overflow mOverflow = Overflow.ShrinkContent;
	Color mGradientTop = Color.white;
	Color mGradientBottom = Color.white;
	Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// Sets the text to the string-table entry with this id.
	/// </summary>
	public int stringId
	{
		get { return mStringId; }
		set
		{
			mStringId = value;
			if (stringLookup != null)
				text = stringLookup(value);
		}
	}

	// the language switch's broadcast (OptionManager.SetSelectedLocalize): a label with a string id reads it again
	void TextLocalize()
	{
		if (mStringId >= 0)
			stringId = mStringId;
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}
}
