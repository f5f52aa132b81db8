/*
 * Models friends and friend search results decoded from server packets, plus a CFriendManager that
 * keeps friends in two dictionaries, one by user ID and one by CSN. Friends flagged as removed are
 * kept until DailyInit drops them, while the list getters filter and sort by name. SendFBAppFriend
 * sends the server the pool codes that match no known friend.
 */
using UnityEngine;

using NetworkModule;
using static PacketProtocol;
using System;
using System.Collections.Generic;

public class CFriend
{
    public UITexture texturePhoto;
    public string strPhotoUrl;
    public string strUserId;
    public string struserName;
    public int nCSN;
    public byte btSendedGift;
    public byte btReceivedGift;
    public short nLevel;
    public long nFame;
    public long nRankPoint;
    public byte btOnline;
    public byte btIsRemoved;

    public CFriend()
    {
    }

    public void DecodeFrom(InPacket iPacket)
    {
        strPhotoUrl = iPacket.DecodeStr();
        strUserId = iPacket.DecodeStr();
        struserName = iPacket.DecodeStr();
        nCSN = (int)iPacket.Decode4();
        btSendedGift = iPacket.Decode1();
        btReceivedGift = iPacket.Decode1();
        nLevel = (short)iPacket.Decode2();
        nFame = (long)iPacket.Decode8();
        nRankPoint = (long)iPacket.Decode8();
        btIsRemoved = iPacket.Decode1();
    }
}

/// <summary>
/// Same layout as CFriend, without the user ID, the gift flags and the removed flag.
/// </summary>
public class CSearchFriend
{
    public UITexture texturePhoto;
    public string strPhotoUrl;
    public string struserName;
    public int nCSN;
    public short nLevel;
    public long nFame;
    public long nRankPoint;

    public CSearchFriend()
    {
    }

    public void DecodeFrom(InPacket iPacket)
    {
        strPhotoUrl = iPacket.DecodeStr();
        struserName = iPacket.DecodeStr();
        nCSN = (int)iPacket.Decode4();
        nLevel = (short)iPacket.Decode2();
        nFame = (long)iPacket.Decode8();
        nRankPoint = (long)iPacket.Decode8();
    }
}

public class CFriendManager
{
    /// <summary>
    /// Both dictionaries hold the same CFriend objects; every method here that adds or removes
    /// friends touches both.
    /// </summary>
    public Dictionary<string, CFriend> dictFriendById = new Dictionary<string, CFriend>();
    public Dictionary<int, CFriend> dictFriendByCSN = new Dictionary<int, CFriend>();

    public CFriendManager()
    {
    }

    /// <summary>
    /// Counts CSN entries, which still include friends flagged as removed until DailyInit purges
    /// them.
    /// </summary>
    public int GetCount()
    {
        return this.dictFriendByCSN.Count;
    }

    private static int SortByName(CFriend o1, CFriend o2)
    {
        // String CompareTo is culture-sensitive and throws NullReferenceException if the first
        // name is null.
        return o1.struserName.CompareTo(o2.struserName);
    }
    public List<CFriend> GetList()
    {
        List<CFriend> friendList = new List<CFriend>();

        foreach (CFriend friend in this.dictFriendByCSN.Values)
        {
            // Removed friends stay stored but are hidden from this list.
            if (friend.btIsRemoved == 1)
                continue;

            friendList.Add(friend);
        }

        friendList.Sort(SortByName);

        return friendList;
    }

    public List<CFriend> GetSendGiftList()
    {
        List<CFriend> friendList = new List<CFriend>();

        foreach (CFriend friend in this.dictFriendByCSN.Values)
        {
            // Keeps only friends whose received-gift flag is exactly 1; the removed flag is not
            // checked here.
            if (friend.btReceivedGift != 1)
                continue;

            friendList.Add(friend);
        }

        friendList.Sort(SortByName);

        return friendList;
    }

    public void DecodeFrom(InPacket iPacket)
    {
        int nCount = (int)iPacket.Decode4();

        for (int i = 0; i < nCount; i++)
        {
            CFriend friend = new CFriend();
            friend.DecodeFrom(iPacket);

            // Duplicates are skipped rather than rejected, and each dictionary checks its own key,
            // so a friend can land in one dictionary but not the other.
            if (!this.dictFriendById.ContainsKey(friend.strUserId))
                this.dictFriendById.Add(friend.strUserId, friend);

            if (!this.dictFriendByCSN.ContainsKey(friend.nCSN))
                this.dictFriendByCSN.Add(friend.nCSN, friend);
        }
    }

    public bool GetFriend(string strFriend, out CFriend friend)
    {
        // Returns true with the stored friend, or false with friend set to null.
        friend = null;
        if (this.dictFriendById.ContainsKey(strFriend))
        {
            friend = this.dictFriendById[strFriend];
            return true;
        }

        return false;
    }

    public bool GetFriend(int nCSN, out CFriend friend)
    {
        friend = null;
        if (this.dictFriendByCSN.ContainsKey(nCSN))
        {
            friend = this.dictFriendByCSN[nCSN];
            return true;
        }

        return false;
    }

    public void DailyInit()
    {
        List<CFriend> deletelist = new List<CFriend>();

        // Removed friends are gathered first because removing from a Dictionary while enumerating
        // it throws InvalidOperationException.
        foreach (KeyValuePair<string, CFriend> pair in this.dictFriendById)
        {
            // Every friend's sent-gift flag is reset, removed or not.
            pair.Value.btSendedGift = 0;

            // 단지 삭제되었다는 짧은 정보만 갱신해줌
            if (pair.Value.btIsRemoved == 1)
            {
                deletelist.Add(pair.Value);
            }
        }

        for (int i = 0; i < deletelist.Count; i++)
        {
            this.dictFriendById.Remove(deletelist[i].strUserId);
            this.dictFriendByCSN.Remove(deletelist[i].nCSN);
        }
    }

    /// <summary>
    /// Add throws ArgumentException if the user ID or the CSN is already present; the ID dictionary
    /// is written first.
    /// </summary>
    public void InsertFriend(CFriend pFriend)
    {
        this.dictFriendById.Add(pFriend.strUserId, pFriend);
        this.dictFriendByCSN.Add(pFriend.nCSN, pFriend);
    }

    public void DeleteFriend(int nCSN)
    {
        CFriend deleteFriend = new CFriend();
        // Looks up by CSN to learn the user ID, then removes both entries; an unknown CSN changes
        // nothing.
        if (this.dictFriendByCSN.TryGetValue(nCSN, out deleteFriend))
        {
            this.dictFriendById.Remove(deleteFriend.strUserId);
            this.dictFriendByCSN.Remove(nCSN);
        }
    }

    /// <summary>
    /// Merges another manager's friends through its ID dictionary; any key already present here
    /// makes Add throw.
    /// </summary>
    public void UpdateFriendList(CFriendManager friendList)
    {
        foreach (KeyValuePair<string, CFriend> pair in friendList.dictFriendById)
        {
            this.dictFriendById.Add(pair.Key, pair.Value);
            this.dictFriendByCSN.Add(pair.Value.nCSN, pair.Value);
        }
    }

    /// <summary>
    /// Collects the FacebookController photo URL pool codes that match no friend user ID and sends
    /// them, count first, in one CI_UpdateFriendListRequest. The packet is sent even when the count
    /// is zero, and the result is always true.
    /// </summary>
    public bool SendFBAppFriend()
    {
        List<string> poolList = new List<string>();

        foreach (string code in MonoSingleton<FacebookController>.UniqueInstance.dictPhotoUrlPool.Keys)
        {
            CFriend friend = null;
            this.GetFriend(code, out friend);

            if (friend == null)
            {
                poolList.Add(code);
            }
        }

        OutPacket oPacket = new OutPacket(ECLIENTINTER.CI_UpdateFriendListRequest);

        oPacket.Encode4(poolList.Count);

        foreach (string code in poolList)
        {
            oPacket.EncodeStr(code);
        }

        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(oPacket);

        return true;
    }
}
