/*
 * Pages through the user's mail, filling the fixed set of MailItem slots in pList, one slot per
 * mail, for each page. Init takes a snapshot of the mail list from the user's mail manager into
 * pServerData, toggles the empty-mailbox text, and then calls SetPage. SetPage fills the slots
 * from that snapshot. The left and right handlers keep the page within 1 and GetTotalPage. The
 * count and total-page labels are read from the manager on every SetPage call, while slot contents
 * come from the snapshot taken by the last Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailController : MonoBehaviour
{
    public UILabel labelGiftCount = null;
    public UILabel labelCurrentPage = null;
    public UILabel labelTotalPage = null;
    public GameObject objNoGiftText = null;
    /// <summary>
    /// One-based page number; SetPage, OnLeftClick and OnRightClick all rely on the first page
    /// being 1.
    /// </summary>
    public int nCurrentPage = 1;
    public List<MailItem> pList = new List<MailItem>();
    public MailGiftAlarm alarmObject = null;

    /// <summary>
    /// List snapshot from the last Init; SetPage reads slot data only from here.
    /// </summary>
    private List<MailInfo> pServerData = new List<MailInfo>();

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(int nPage)
    {
        nCurrentPage = nPage;

        CMailManager pClientData = GSingleton<UserManager>.UniqueInstance.MailManager;
        pServerData = pClientData.GetList();

        if(pServerData.Count == 0)
        {
            NGUITools.SetActive(objNoGiftText, true);
        }
        else
        {
            NGUITools.SetActive(objNoGiftText, false);
        }
      
        SetPage(nPage);
    }

    public void OpenGiftAlarm(string strWhat, string strName)
    {
        // The alarm object is activated before OpenAlarm, which activates it again itself.
        NGUITools.SetActive(alarmObject.gameObject, true);
        alarmObject.OpenAlarm(strWhat, strName);
    }

    public int GetTotalPage()
    {
        CMailManager pClientData = GSingleton<UserManager>.UniqueInstance.MailManager;
        // Ceiling division of the mail count by the slots per page. With 11 mails and 5 slots:
        // 11/5 = 2, and the remainder 1 adds a page, giving 3.
        int nTotalPage = (pClientData.GetCount() / pList.Count) + ((pClientData.GetCount() % pList.Count) > 0 ? 1 : 0);

        // With no mail the division gives 0, which is raised to 1 so the labels and the
        // right-click bound still show one page.
        if (nTotalPage <= 0)
        {
            nTotalPage++;
        }

        return nTotalPage;
    }

    public void SetPage(int nPage)
    {
        nCurrentPage = nPage;

        CMailManager pClientData = GSingleton<UserManager>.UniqueInstance.MailManager;
        this.labelGiftCount.text = pClientData.GetCount().ToString();
        this.labelCurrentPage.text = nCurrentPage.ToString();
        this.labelTotalPage.text = this.GetTotalPage().ToString();

        // The first mail index of the page is (page - 1) times the slot count; page 2 with 5 slots
        // starts at index 5. Slots past the end of the snapshot are hidden, not cleared.
        int nIndex = (nCurrentPage - 1) * pList.Count;
        int nCount = 0;
        for(int i = nIndex; i < nIndex + pList.Count; i++)
        {
            if(i >= pServerData.Count)
            {
                NGUITools.SetActive(pList[nCount].gameObject, false);
            }
            else
            {
                NGUITools.SetActive(pList[nCount].gameObject, true);
                pList[nCount].ImportData(pServerData[i]);
            }
            
            nCount++;
        }
    }

    public void OnLeftClick()
    {
        // Already on the first page, so nothing changes.
        if(nCurrentPage <= 1)
        {
            return;
        }

        nCurrentPage--;
        SetPage(nCurrentPage);
    }

    public void OnRightClick()
    {
        // Stops at the last page reported by GetTotalPage, which always returns at least 1.
        if((nCurrentPage) >= GetTotalPage())
        {
            return;
        }

        nCurrentPage++;
        SetPage(nCurrentPage);
    }
}
