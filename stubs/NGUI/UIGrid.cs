// Stand-in for NGUI: UIGrid (its children in order; nothing is laid out since nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	protected virtual void Start()
	{
		Reposition();
	}

	/// <summary>
	/// The grid's children in sibling order, inactive ones included.
	/// </summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
			list.Add(t.GetChild(i));
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return (index < list.Count) ? list[index] : null;
	}

	public void AddChild(Transform trans)
	{
		if (trans != null)
			trans.parent = transform;
	}

	/// <summary>
	/// Detaches the child at once, so the grid no longer counts it.
	/// </summary>
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform)
			return false;
		t.parent = null;
		return true;
	}

	/// <summary>
	/// Cell layout only places what is drawn; the stand-in draws nothing, so children keep their positions.
	/// </summary>
	public void Reposition()
	{
	}
}
