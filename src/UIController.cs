/*
 * Holds one pending refresh callback; UpdateUI calls it once and then clears it.
 */
using UnityEngine;

public class UIController : Singleton<UIController> {

	public delegate void RefreshUI ();

	public RefreshUI TargetRefreshUI;

	public void UpdateUI()
	{
		// A callback bound to a static method has a null Target, so it is not called and stays
		// set.
		if(TargetRefreshUI != null && TargetRefreshUI.Target != null )
		{
			TargetRefreshUI();
			TargetRefreshUI = null;
		}
	}
}
