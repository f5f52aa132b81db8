/*
 * Declares an interface whose only member is a parameterless Release method.
 */
using UnityEngine;

public interface IPoolable
{
	void Release();
}
