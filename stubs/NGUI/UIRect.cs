// Stand-in for NGUI: UIRect (base of widgets and panels: cached transform, alpha, left/right anchors). Nothing is drawn.
using System;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public float relative = 0f;
		public int absolute = 0;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	float mAlpha = 1f;

	public Transform cachedTransform { get { return transform; } }

	/// <summary>
	/// Opacity of this rectangle; widgets keep it in their colour, panels in their own value.
	/// </summary>
	public virtual float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
