/*
 * Keeps received mail keyed by serial in a sorted dictionary, so enumeration runs in ascending
 * serial order. Decodefrom replaces the whole set from a packet, while InsertMail and Remove
 * change it one entry at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMailManager
{
    private SortedDictionary<long, MailInfo> dictMail = new SortedDictionary<long, MailInfo>();

    public int GetCount() { return dictMail.Count; }
    public MailInfo GetMail(long nSrl)
    {
        if (true == dictMail.ContainsKey(nSrl))
            return dictMail[nSrl];

        return null;
    }
    public List<MailInfo> GetList()
    {
        List<MailInfo> list = new List<MailInfo>();
        foreach(MailInfo info in dictMail.Values)
            list.Add(info);

        // Reversing gives descending serial order; for example, serials 3, 7, 9 come back as 9, 7,
        // 3.
        list.Reverse();
        return list;
    }

    public void InsertMail(MailInfo pMail)
    {
        // A serial that is already present makes Add throw.
        dictMail.Add(pMail.nSrl, pMail);
    }

    public void Remove(long nSrl)
    {
        if (true == dictMail.ContainsKey(nSrl))
            dictMail.Remove(nSrl);
    }

    public void Decodefrom(NetworkModule.InPacket iPacket)
    {
        dictMail.Clear();

        int nCount = (int)iPacket.Decode4();
        for (int i = 0; i < nCount; ++i)
        {
            MailInfo pMail = new MailInfo();
            pMail.Decodefrom(iPacket);

            dictMail.Add(pMail.nSrl, pMail);
        }
    }
}
