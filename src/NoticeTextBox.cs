/*
 * Stack of fading notice labels in which the newest text always goes into the last label. Before
 * that, AddNotice shifts each visible label's text, colour and elapsed time down one slot, and
 * whatever slot 0 held is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeTextBox : MonoBehaviour {
    [SerializeField]
    UILabel[] NoticeLables;

    private List<string> _listText;

	// Use this for initialization

    public void OnEnable()
    {
        _listText = new List<string>();
    }

    public void OnDisable()
    {
        foreach( string text in _listText )
        {
            text.Remove(0);
        }
        _listText.Clear();
    }

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddNotice( string text , FadeAwayText.TextColor color )
    {
        RefreshLables();
        NoticeLables[NoticeLables.Length - 1].GetComponent<FadeAwayText>().ShowText(text, color, 0f);
    }

    private void RefreshLables()
    {
        // Walking upward from index 1 copies slot 1 into slot 0 before slot 2 into slot 1, so no
        // entry is copied twice. Hidden labels are not copied, so the slot below them keeps its
        // previous content.
        for (int i = 1; i < NoticeLables.Length; ++i)
        {
            if (NoticeLables[i].GetComponent<FadeAwayText>()._visible)
            {
                string show_text = NoticeLables[i].GetComponent<FadeAwayText>()._Text.text;
                float current_time = NoticeLables[i].GetComponent<FadeAwayText>()._currentTime;
                FadeAwayText.TextColor color = NoticeLables[i].GetComponent<FadeAwayText>()._color;
                NoticeLables[i - 1].GetComponent<FadeAwayText>().ShowText(show_text, color , current_time);
            }
        }
    }
}
