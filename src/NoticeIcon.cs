/*
 * Label that picks its background sprite by width. After each text change, text at least 60 units
 * wide uses the big sprite and narrower text uses the small one, so exactly one of them is
 * enabled.
 */
using UnityEngine;

public class NoticeIcon : MonoBehaviour 
{
    private const int maxSmallsize = 60;

    [SerializeField]
    private UILabel _noticeText;
    [SerializeField]
    private UISprite _big;
    [SerializeField]
    private UISprite _small;
    
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetText(string text)
    {
        _noticeText.text = text;
        _big.enabled = (_noticeText.localSize.x >= maxSmallsize);
        _small.enabled = (_noticeText.localSize.x < maxSmallsize);
    }

    public void SetText( int text)
    {
        _noticeText.stringId = text;
        _big.enabled = (_noticeText.localSize.x >= maxSmallsize);
        _small.enabled = (_noticeText.localSize.x < maxSmallsize);
    }
}
