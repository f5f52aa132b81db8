/*
 * Holds one notice entry's text, which starts as an empty string.
 */
using UnityEngine;

public class NoticeListData {

    public NoticeListData()
    {
        this.strNotice = string.Empty;
    }

    public string strNotice { get; set; }
}
