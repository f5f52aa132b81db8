/*
 * Decodes pending friend requests, each with photo URL, user ID, name, CSN, level, fame and rank
 * point, and stores them by the requester's CSN. GetList returns a new list sorted by name and
 * leaves the dictionary untouched.
 */
using NetworkModule;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAddFriendRequest
{
    public UITexture texturePhoto;
    public string strPhotoUrl;
    public string strUserId;
    public string struserName;
    public int nFriendCSN;
    public short nLevel;
    public long nFame;
    public long nRankPoint;

    public CAddFriendRequest()
    {
    }

    public void DecodeFrom(InPacket iPacket)
    {
        strPhotoUrl = iPacket.DecodeStr();
        strUserId = iPacket.DecodeStr();
        struserName = iPacket.DecodeStr();
        nFriendCSN = (int)iPacket.Decode4();
        nLevel = (short)iPacket.Decode2();
        nFame = (long)iPacket.Decode8();
        nRankPoint = (long)iPacket.Decode8();
    }
}

public class CAddFriendRequestManager
{
    public Dictionary<int, CAddFriendRequest> dictRequest = new Dictionary<int, CAddFriendRequest>();

    public CAddFriendRequestManager()
    {
    }

    public void DecodeFrom(InPacket iPacket)
    {
        int nCount = (int)iPacket.Decode4();

        for (int i = 0; i < nCount; i++)
        {
            CAddFriendRequest request = new CAddFriendRequest();
            request.DecodeFrom(iPacket);

            // Decoding appends without clearing, so a CSN already held, from this packet or an
            // earlier one, makes Add throw ArgumentException.
            dictRequest.Add(request.nFriendCSN, request);
        }
    }

    public int GetCount()
    {
        return this.dictRequest.Count;
    }

    private static int SortByName(CAddFriendRequest o1, CAddFriendRequest o2)
    {
        // Culture-sensitive string comparison; a null name on the left throws
        // NullReferenceException.
        return o1.struserName.CompareTo(o2.struserName);
    }
    
    public List<CAddFriendRequest> GetList()
    {
        List<CAddFriendRequest> requestList = new List<CAddFriendRequest>();

        foreach (CAddFriendRequest request in this.dictRequest.Values)
        {
            requestList.Add(request);
        }

        requestList.Sort(SortByName);

        return requestList;
    }
}
