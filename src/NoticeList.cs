using UnityEngine;

/// <summary>
/// MelmevoList specialised for notice entries.
/// </summary>
public class NoticeList : MelmevoList<NoticeListData> {

}
