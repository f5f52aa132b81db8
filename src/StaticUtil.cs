/*
 * Tests whether every vector component lies strictly between -10000 and 10000.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class StaticUtil
{
	public static bool IsValidValue(Vector3 value)
	{
		// Bounds are exclusive, and NaN fails every comparison, returning false.
		if (value.x < 10000f && value.y < 10000f && value.z < 10000f &&
			value.x > -10000f && value.y > -10000f && value.z > -10000f)
		{
			return true;
		}
		return false;
	}
}
