/*
 * Base for objects that SingletonManager.Reset clears by calling ResetData.
 */
using UnityEngine;

public abstract class ResetableClass
{
    public abstract void ResetData();
}
