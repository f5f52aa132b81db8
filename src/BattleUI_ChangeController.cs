/*
 * Shows and hides a change panel made of a black backdrop, a portrait moved by a position tween,
 * and a static label. Open plays the tween forward, and OpenComplete, hooked as a one-shot finish
 * callback, reveals the label. Close hides the label, plays the tween back and notifies BattleUI,
 * then CloseComplete hides the backdrop. _bDoingAnimation is true from each start until its
 * completion callback runs.
 */
using UnityEngine;

public class BattleUI_ChangeController : MonoBehaviour {
    private float _fX;

    private BattleUI _battleFieldUI;

    public GameObject _objectBlack;

    public TweenPosition _tweenPortrait;
    public UILabel _labelStaticChange;

    private bool _bDoingAnimation;
    
	void Start () {
        // Finds the first BattleUI in the scene. Close calls it when the panel starts closing.
        _battleFieldUI = GameObject.FindObjectOfType<BattleUI>();

        NGUITools.SetActive(_objectBlack, false);
        NGUITools.SetActive(_labelStaticChange.gameObject, false);
	
	}
	
	void Update () {
	}
    public void Open()
    {
        NGUITools.SetActive(_objectBlack, true);

        _tweenPortrait.PlayForward();

        // Added as one-shot so it fires once per Open. The Remove in OpenComplete also drops it if
        // it is still registered.
        EventDelegate.Add(_tweenPortrait.onFinished, OpenComplete, true);
        _bDoingAnimation = true;
    }

    public void OpenComplete()
    {
        _bDoingAnimation = false;

        EventDelegate.Remove(_tweenPortrait.onFinished, OpenComplete);

        NGUITools.SetActive(_labelStaticChange.gameObject, true);
        NGUITools.SetActive(_objectBlack, true);
    }

    public void Close()
    {

        NGUITools.SetActive(_labelStaticChange.gameObject, false);
        _tweenPortrait.PlayReverse();
        // The backdrop stays visible during the reverse tween and is hidden only in CloseComplete.
        EventDelegate.Add(_tweenPortrait.onFinished, CloseComplete, true);
        _bDoingAnimation = true;

        _battleFieldUI.SetCloseChangePanel();


    }

    public void CloseComplete()
    {
        EventDelegate.Remove(_tweenPortrait.onFinished, CloseComplete);
        NGUITools.SetActive(_objectBlack, false);
        _bDoingAnimation = false;
    }


}
