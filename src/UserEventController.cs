/*
 * Shows one timer-event item when the user has any timer events, and manages a help text panel
 * that fades in with an alpha tween. FinishExplaneAnimation hides the panel again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserEventController : MonoBehaviour {
	public UserEventItem _pItem;
	
	public GameObject _objectExplane;
	public UILabel _labelExplane;
	public TweenAlpha _alphaExplane;
	
	void Start () {
	
	}
	
	public void Init() {
		TimerEventManager pManager = GSingleton<UserManager>.UniqueInstance.timerEventManager;
		if (pManager.m_dictEvent.Count > 0) {
			NGUITools.SetActive(_pItem.gameObject, true);
			// Only the first entry the enumeration yields is shown; the loop breaks after it.
			foreach (KeyValuePair<int,TimerEvent> pInfo in pManager.m_dictEvent) {
				_pItem.Init(pInfo.Value);
				break;
			}
		}
		else {
			NGUITools.SetActive(_pItem.gameObject, false);	
		}
	}
	
	
	void Update () {
	
	}
	
	public void OpenExplane(int nStringID) {
		NGUITools.SetActive(_objectExplane, true);
		
		_labelExplane.stringId = nStringID;
		// The tween is reset before playing, so reopening the help text always starts the fade
		// from its first frame.
		_alphaExplane.ResetToBeginning();
		_alphaExplane.PlayForward();
	}
	
	public void FinishExplaneAnimation() {
		NGUITools.SetActive(_objectExplane, false);
	}
}
