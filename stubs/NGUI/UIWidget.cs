// Stand-in for NGUI: UIWidget, UIBasicSprite, UISprite, UITexture. Widgets keep their values and draw nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	Color mColor = Color.white;
	int mDepth = 0;
	int mWidth = 100;
	int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>
	/// A widget's alpha is the alpha of its colour.
	/// </summary>
	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	/// <summary>
	/// Size in the widget's own space (no scaling is applied: nothing is laid out).
	/// </summary>
	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	Flip mFlip = Flip.Nothing;
	float mFillAmount = 1f;

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	/// <summary>
	/// Filled part of the sprite, 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
