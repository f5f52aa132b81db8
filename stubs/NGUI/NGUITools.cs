// Stand-in for NGUI: NGUITools and NGUIMath (the helpers the game calls: activation, children, destroy, depth, cameras, UI-space points). No sound is played.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Volume for UI sounds; kept, nothing is heard.
	/// </summary>
	public static float soundVolume = 1f;

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	/// <summary>
	/// A new empty object under parent, on the parent's layer, with an identity local transform.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>
	/// A copy of prefab under parent, on the parent's layer, at the parent's origin with unit scale.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null)
			return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>
	/// Destroys obj at the end of the frame; a GameObject leaves its parent at once, so it is no
	/// longer counted among the parent's children.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
			return;
		GameObject go = obj as GameObject;
		if (go != null)
			go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>
	/// The first camera whose culling mask includes layer, or null.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; ++i)
		{
			if ((cameras[i].cullingMask & mask) != 0)
				return cameras[i];
		}
		return null;
	}

	/// <summary>
	/// Puts the panels under go (or its widgets, when it has no panel) in front: depth raised by 1000.
	/// </summary>
	public static void BringForward(GameObject go)
	{
		AdjustDepth(go, 1000);
	}

	/// <summary>
	/// Puts the panels under go (or its widgets, when it has no panel) behind: depth lowered by 1000.
	/// </summary>
	public static void PushBack(GameObject go)
	{
		AdjustDepth(go, -1000);
	}

	static void AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null)
			return;
		UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
		if (panels.Length > 0)
		{
			for (int i = 0; i < panels.Length; ++i)
				panels[i].depth = panels[i].depth + adjustment;
			return;
		}
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; ++i)
			widgets[i].depth = widgets[i].depth + adjustment;
	}

	/// <summary>
	/// Tells the widgets under go that their parent changed; nothing is drawn, so there is nothing
	/// to rebuild.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}
}

public static class NGUIMath
{
	/// <summary>
	/// Moves the widget by (x, y) in its parent's space.
	/// </summary>
	public static void MoveWidget(UIRect w, float x, float y)
	{
		if (w == null)
			return;
		Transform t = w.cachedTransform;
		t.localPosition = t.localPosition + new Vector3(x, y, 0f);
	}

	/// <summary>
	/// A world point seen by worldCam, put where uiCam shows the same screen spot, in the space
	/// relativeTo's local position is in (its parent's).
	/// </summary>
	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		Vector3 viewport = worldCam.WorldToViewportPoint(worldPos);
		Vector3 uiWorld = uiCam.ViewportToWorldPoint(viewport);
		Transform parent = relativeTo.parent;
		return (parent != null) ? parent.InverseTransformPoint(uiWorld) : uiWorld;
	}
}
