/*
 * Shows a list of notices and closes itself at once when given two or fewer entries. The
 * two-argument SetNoticeList also shows the list only when the server's notice version differs
 * from the version saved in PlayerPrefs. In that case it saves the new version. ClickClosed runs
 * the stored callback and hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeWindow : MonoBehaviour {

    [SerializeField]
    NoticeList _noticeList;

    public delegate void OnClosedDoing();

    OnClosedDoing _onClosedDoing = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ClickClosed()
    {
        if (_onClosedDoing != null)
        {
            _onClosedDoing.Invoke();
        }

        NGUITools.SetActive(this.gameObject, false);
    }

    public void SetNoticeList(List<NoticeListData> noticeList, OnClosedDoing onClosedDoing)
    {
        _onClosedDoing = onClosedDoing;

        // Two or fewer entries close the window immediately, and the callback still runs.
        if (noticeList.Count <= 2)
        {
            ClickClosed();
            return;
        }

        if (PlayerPrefs.HasKey("notice_ver") == false)
        {
            //값 초기화
            PlayerPrefs.SetString("notice_ver", "0");
        }

        string strNoticeVersion = PlayerPrefs.GetString("notice_ver");
        int iNoticeVersion = 0;
        // A version that is not a plain integer has its first character dropped before parsing, so
        // "v12" becomes 12. int.Parse throws if the rest still is not numeric.
        if (!int.TryParse(strNoticeVersion, out iNoticeVersion))
        {
            strNoticeVersion = strNoticeVersion.Substring(1);
            iNoticeVersion = int.Parse(strNoticeVersion);
        }

        string strRecentNoticeVersion = MonoSingleton<LoginController>.UniqueInstance._strNoticeVersion;
        int iRecentNoticeVersion = 0;
        if (!int.TryParse(strRecentNoticeVersion, out iRecentNoticeVersion))
        {
            strRecentNoticeVersion = strRecentNoticeVersion.Substring(1);
            iRecentNoticeVersion = int.Parse(strRecentNoticeVersion);
        }

        // The raw server string is saved, so the same prefix rule applies on the next comparison.
        // Matching versions close the window right away.
        if (iNoticeVersion != iRecentNoticeVersion)
        {
            PlayerPrefs.SetString("notice_ver", MonoSingleton<LoginController>.UniqueInstance._strNoticeVersion);
            _noticeList.SetData(noticeList, -1);
        }
        else
        {
            ClickClosed();
            return;
        }
    }

    /// <summary>
    /// This form stores no callback and skips the version check.
    /// </summary>
    public void SetNoticeList(List<NoticeListData> noticeList)
    {
        _onClosedDoing = null;

        if (noticeList.Count <= 2)
        {
            ClickClosed();
            return;
        }

        _noticeList.SetData(noticeList, -1);
    }
}
