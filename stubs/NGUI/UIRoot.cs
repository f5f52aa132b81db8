// Stand-in for NGUI: UIRoot (the UI's design size), UICamera (the UI event camera's static state), UIFont (a bitmap font asset, no glyphs).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Object under the pointer; null while nothing is hovered (there is no pointer in the stand-in
	/// unless something sets it).
	/// </summary>
	public static GameObject hoveredObject;
}

public class UIFont : MonoBehaviour
{
}
