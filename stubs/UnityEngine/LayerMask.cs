// Stand-in for the Unity engine: LayerMask (layer names: the built-in ones, and each project layer gets the next free index 8..31 when first named).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string>(new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" });

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			lock (s_Names)
			{
				int index = s_Names.IndexOf(layerName);
				if (index >= 0)
					return index;
				// An unknown name is given the next free index here, whereas Unity returns -1 for
				// any layer name not defined in the project.
				if (s_Names.Count >= 32)
					return -1;
				s_Names.Add(layerName);
				return s_Names.Count - 1;
			}
		}

		public static string LayerToName(int layer)
		{
			lock (s_Names)
				return layer >= 0 && layer < s_Names.Count ? s_Names[layer] : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
